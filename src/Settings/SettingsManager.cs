/*
 * Keeps gameplay and sound options in two structs and mirrors each change into PlayerPrefs under a
 * fixed key. Every setter writes the struct field and the stored int together, so the two stay in
 * step. The SetInitial methods read the stored values back and replay them through the setters.
 * When no key exists, gameplay toggles default to on, sound toggles to off and volumes to 100.
 */
using UnityEngine;

namespace Settings
{
    public class SettingsManager : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake; the last SettingsManager to wake wins.
        /// </summary>
        public static SettingsManager instance { get; private set; }

        /// <summary>
        /// Structs are value types, so the setters change these fields in place, and a copy read
        /// elsewhere does not follow later changes.
        /// </summary>
        public SettingsManager.GameplaySettings _GameplaySettings;
        public SettingsManager.SoundSettings _SoundSettings;

        void Awake()
        {
            instance = this;
        }
        private void SetInitialGameplaySettings()
        {
            // The default of 1 treats a missing key as on; any stored value other than 1 counts as
            // off.
            int val = PlayerPrefs.GetInt("EnemyHealthBars", 1);
            if (val == 1)
            {
                SetEnemyHealthBars(true);
            }
            else
            {
                SetEnemyHealthBars(false);
            }
            val = PlayerPrefs.GetInt("DamagePopups", 1);
            if (val == 1)
            {
                SetDamagePopups(true);
            }
            else
            {
                SetDamagePopups(false);
            }
            val = PlayerPrefs.GetInt("ControllerRumble", 1);
            if (val == 1)
            {
                SetControllerRumble(true);
            }
            else
            {
                SetControllerRumble(false);
            }

            val = PlayerPrefs.GetInt("StartTutorial", 1);
            if (val == 1)
            {
                SetTutorial(true);
            }
            else
            {
                SetTutorial(false);
            }
        }

        public void SetEnemyHealthBars(bool on)
        {
            if (on)
            {
                _GameplaySettings.enemyHealthBars = true;
                // PlayerPrefs.SetInt changes the value in memory; Unity writes it to disk on
                // PlayerPrefs.Save or a normal quit.
                PlayerPrefs.SetInt("EnemyHealthBars", 1);
            }
            else
            {
                _GameplaySettings.enemyHealthBars = false;
                PlayerPrefs.SetInt("EnemyHealthBars", 0);
            }
        }
        public void SetDamagePopups(bool on)
        {
            if (on)
            {
                _GameplaySettings.damagePopups = true;
                PlayerPrefs.SetInt("DamagePopups", 1);
            }
            else
            {
                _GameplaySettings.damagePopups = false;
                PlayerPrefs.SetInt("DamagePopups", 0);
            }
        }
        public void SetControllerRumble(bool on)
        {
            if (on)
            {
                // Also pushes the choice to the ControllerRumble object returned by
                // ControllerRumble.Get, before updating the struct and PlayerPrefs.
                ControllerRumble.Get.isOn = true;
                _GameplaySettings.controllerRumble = true;
                PlayerPrefs.SetInt("ControllerRumble", 1);
            }
            else
            {
                ControllerRumble.Get.isOn = false;
                _GameplaySettings.controllerRumble = false;
                PlayerPrefs.SetInt("ControllerRumble", 0);
            }
        }

        public void SetTutorial(bool on)
        {
            if (on)
            {
                _GameplaySettings.startTutorial = true;
                PlayerPrefs.SetInt("StartTutorial", 1);
            }
            else
            {
                _GameplaySettings.startTutorial = false;
                PlayerPrefs.SetInt("StartTutorial", 0);
            }
        }

        /// <summary>
        /// One bool per toggle; each is false until set, since a bool struct field defaults to
        /// false.
        /// </summary>
        public struct GameplaySettings
        {
            public bool enemyHealthBars;
            public bool damagePopups;
            public bool controllerRumble;
            public bool startTutorial;
        }


        private void SetInitialSoundSettings()
        {
            // Toggles default to 0 here, and only a stored 1 calls the setter; otherwise the field
            // keeps its current value and PlayerPrefs is not written.
            int val = PlayerPrefs.GetInt("AllSounds", 0);
            if (val == 1)
            {
                SetAll(true);
            }

            val = PlayerPrefs.GetInt("Music", 0);
            if (val == 1)
            {
                SetMusic(true);
            }

            // Volumes are applied whatever their value, with 100 when no key exists; nothing
            // clamps the range.
            val = PlayerPrefs.GetInt("MusicVolume", 100);
            SetMusicVolume(val);

            val = PlayerPrefs.GetInt("SFX", 0);
            if (val == 1)
            {
                SetSFX(true);
            }

            val = PlayerPrefs.GetInt("SFXVolume", 100);
            SetSFXVolume(val);

            val = PlayerPrefs.GetInt("Weather", 0);
            if (val == 1)
            {
                SetWeather(true);
            }

            val = PlayerPrefs.GetInt("WeatherVolume", 100);
            SetWeatherVolume(val);
        }
        public void SetAll(bool on)
        {
            if (on)
            {
                _SoundSettings.All = true;
                PlayerPrefs.SetInt("AllSounds", 1);
            }
            else
            {
                _SoundSettings.All = false;
                PlayerPrefs.SetInt("AllSounds", 0);
            }
        }

        public void SetMusic(bool on)
        {
            if (on)
            {
                _SoundSettings.Music = true;
                PlayerPrefs.SetInt("Music", 1);
            }
            else
            {
                _SoundSettings.Music = false;
                PlayerPrefs.SetInt("Music", 0);
            }
        }
        public void SetMusicVolume(int num)
        {
            // Stores num exactly as given, so the range is whatever callers pass.
            _SoundSettings.MusicVolume = num;
            PlayerPrefs.SetInt("MusicVolume", num);
        }
        public void SetSFX(bool on)
        {
            if (on)
            {
                _SoundSettings.SFX = true;
                PlayerPrefs.SetInt("SFX", 1);
            }
            else
            {
                _SoundSettings.SFX = false;
                PlayerPrefs.SetInt("SFX", 0);
            }
        }
        public void SetSFXVolume(int num)
        {
            _SoundSettings.SFXVolume = num;
            PlayerPrefs.SetInt("SFXVolume", num);
        }
        public void SetWeather(bool on)
        {
            if (on)
            {
                _SoundSettings.Weather = true;
                PlayerPrefs.SetInt("Weather", 1);
            }
            else
            {
                _SoundSettings.Weather = false;
                PlayerPrefs.SetInt("Weather", 0);
            }
        }
        public void SetWeatherVolume(int num)
        {
            _SoundSettings.WeatherVolume = num;
            PlayerPrefs.SetInt("WeatherVolume", num);
        }
        /// <summary>
        /// Each volume is a plain int stored under its own key beside its on/off flag.
        /// </summary>
        public struct SoundSettings
        {
            public bool All;
            public bool Music;
            public int MusicVolume;
            public bool SFX;
            public int SFXVolume;
            public bool Weather;
            public int WeatherVolume;
        }
    }
}
