/*
 * Plays sound by event name. Each public Play_ member hands its own name to Post or PostMusic,
 * which look it up in audioData and play the clip found. Effects go on an AudioSource of the
 * target object, added when missing, or on this object's shared effects source, scaled by the
 * "SFX" bus. Music goes on one music source, scaled by "Music". Stop_ members turn their name back
 * into the Play_ name and stop the target's source only if it still holds that clip. Stored states
 * and RTPC values shape no playback in this class.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// The game's sound front end (Wwise style). Each Play_ member posts the event of its own name: the event's clip from
/// the AudioData plays on an AudioSource of the given object (or of this one); an event with no entry plays nothing.
/// A Stop_ member stops what its Play_ twin started. States and RTPC values are kept so that they can be read back.
/// </summary>
public class AudioHQ : MonoBehaviour
{
	/// <summary>
	/// Holds the AudioHQ whose Awake ran last. OnDestroy clears it only if the object being
	/// destroyed is still the one held, so destroying an older copy does not wipe a newer one.
	/// </summary>
	public static AudioHQ instance { get; private set; }

	/// <summary>
	/// With no data assigned every lookup misses, so each Play_ call is silent and both buses read
	/// 1.
	/// </summary>
	public AudioData audioData;

	/// <summary>
	/// Set by the worm's dig Play_ member and cleared by its Stop_ member and by UnloadSoundbanks.
	/// </summary>
	public bool RockDigOn { get; private set; }
	/// <summary>
	/// Set by the worm's spit-prep Play_ member and cleared by UnloadSoundbanks or by any outside
	/// caller through its public setter.
	/// </summary>
	public bool RockSpitPrepOn { get; set; }

	/// <summary>
	/// Added in Awake. PlayOn rewrites its loop flag from each event's Loop, so the looping set in
	/// Awake lasts only until the first track plays.
	/// </summary>
	private AudioSource musicSource;
	/// <summary>
	/// Carries every effect posted with no target or with this object as target. Each such post
	/// swaps its clip and cuts off the effect before.
	/// </summary>
	private AudioSource sfxSource;
	/// <summary>
	/// Keyed by state group; a later SetState for the same group overwrites the earlier value.
	/// </summary>
	private readonly Dictionary<string, string> states = new Dictionary<string, string>();
	private readonly Dictionary<string, float> rtpcs = new Dictionary<string, float>();

	private void Awake()
	{
		instance = this;
		// Every play and Stop_MX uses these source fields, so nothing may post before this Awake
		// has run.
		musicSource = gameObject.AddComponent<AudioSource>();
		musicSource.loop = true;
		sfxSource = gameObject.AddComponent<AudioSource>();
	}

	private void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	// ---- posting ----

	private AudioHQEvent FindEvent(string eventName)
	{
		// With no data the lookup returns null and callers play nothing.
		if (audioData == null)
			return null;
		foreach (AudioHQEvent e in audioData.AudioEvents)
		{
			// The first match in list order wins. Names compare ignoring case, and entries without
			// a clip are skipped, so a clipless entry does not hide a later one of the same name.
			if (e != null && e.Clip != null && string.Equals(e.EventName, eventName, System.StringComparison.OrdinalIgnoreCase))
				return e;
		}
		return null;
	}

	private float BusVolume(string bus)
	{
		if (audioData != null)
		{
			foreach (AudioHQSettings s in audioData.MainAudioSettings)
			{
				// Bus names compare exactly, with case, unlike event names. The first settings
				// entry named for the bus gives the multiplier.
				if (s != null && s.Name == bus)
					return s.Volume;
			}
		}
		// No data, or no entry for the bus, leaves the volume unscaled.
		return 1f;
	}

	private AudioSource SourceOf(GameObject target, bool add)
	{
		// A destroyed target compares equal to null in Unity, so its sound falls back to the
		// shared effects source. A post aimed at this object goes there too.
		if (target == null || target == gameObject)
			return sfxSource;
		// GetComponent returns the first AudioSource, so a target with several always uses the
		// same one.
		AudioSource source = target.GetComponent<AudioSource>();
		// Posting passes add true and creates a source. Stopping passes false and gets null back,
		// so a stop never adds a component.
		if (source == null && add)
			source = target.AddComponent<AudioSource>();
		return source;
	}

	private static void PlayOn(AudioSource source, AudioHQEvent e, float busVolume)
	{
		// Swapping the clip and calling Play restarts the source from the new clip's start,
		// whatever it held before.
		source.clip = e.Clip;
		source.loop = e.Loop;
		// Volume is fixed at play time. An event Volume of 0.8 on a bus of 0.5 plays at 0.4, and a
		// later bus change does not reach sources already playing.
		source.volume = e.Volume * busVolume;
		source.Play();
	}

	/// <summary>
	/// The compiler fills eventName with the calling member's name. Each Play_ wrapper's name must
	/// therefore equal its event's name in the data, ignoring case.
	/// </summary>
	private void Post(GameObject target, [CallerMemberName] string eventName = null)
	{
		AudioHQEvent e = FindEvent(eventName);
		// The source is fetched only after a match, so an event with no entry adds no AudioSource
		// to its target.
		if (e != null)
			PlayOn(SourceOf(target, true), e, BusVolume("SFX"));
	}

	// Stops on the target what the Play_ event of the same name started.
	private void StopEvent(GameObject target, [CallerMemberName] string eventName = null)
	{
		// Drops the five-letter "Stop_" prefix and adds "Play_", so Stop_SX_Floater_Hum looks up
		// Play_SX_Floater_Hum. The caller's name must start with Stop_.
		AudioHQEvent e = FindEvent("Play_" + eventName.Substring("Stop_".Length));
		AudioSource source = SourceOf(target, false);
		// The clip check stops the source only while it still holds this event's clip. A different
		// sound played on that source since then keeps going.
		if (e != null && source != null && source.clip == e.Clip)
			source.Stop();
	}

	private void PostMusic([CallerMemberName] string eventName = null)
	{
		// Music takes no target. It always uses musicSource and the "Music" bus, so a new track
		// replaces the one playing.
		AudioHQEvent e = FindEvent(eventName);
		if (e != null)
			PlayOn(musicSource, e, BusVolume("Music"));
	}

	private static void ForEachSource(System.Action<AudioSource> action)
	{
		// Reaches every AudioSource on an active object in the loaded scenes, including those this
		// class never created.
		foreach (AudioSource source in FindObjectsOfType<AudioSource>())
			action(source);
	}

	// ---- states and RTPCs ----

	public void SetState(string stateGroup, string state) { states[stateGroup] = state; }
	/// <summary>
	/// An unset group reads back as null.
	/// </summary>
	public string GetState(string stateGroup) { string state; return states.TryGetValue(stateGroup, out state) ? state : null; }
	public void SetRTPC(string rtpc, float value) { rtpcs[rtpc] = value; }
	/// <summary>
	/// An unset RTPC reads back as 0.
	/// </summary>
	public float GetRTPC(string rtpc) { float value; return rtpcs.TryGetValue(rtpc, out value) ? value : 0f; }

	/// <summary>
	/// Stores the loot box type's enum name as the state value.
	/// </summary>
	public void SetState_Player_Loot_Type(Loot.LootBoxTypes lootType) { SetState("Player_Loot_Type", lootType.ToString()); }
	public void Set_Player_Combat_RTPC(int value) { SetRTPC("Player_Combat", value); }
	// Meant to set "Player_Health" from the players' health, which needs PlayersManagementSystem (not in the build yet).
	public void Set_Player_Health_RTPC() { }
	public void Set_SX_Boss_Worm_RockDig_Dig_RTCP(float time, float duration)
	{
		// Stores dig progress as a percentage. Time 1.5 of duration 3 gives 50, and time past the
		// duration clamps to 100. A duration of zero or less stores 0 instead of dividing.
		SetRTPC("SX_Boss_Worm_RockDig_Dig", duration > 0f ? Mathf.Clamp01(time / duration) * 100f : 0f);
	}

	// ---- whole mix ----

	public void PauseAllAudio() { ForEachSource(s => s.Pause()); }
	/// <summary>
	/// UnPause resumes only sources that are paused, so sources stopped since PauseAllAudio stay
	/// silent.
	/// </summary>
	public void ResumeAllAudio() { ForEachSource(s => s.UnPause()); }
	public void UnloadSoundbanks()
	{
		// Unloads no data. It stops every active source, music included, then clears both worm
		// flags so they no longer report sounds that were stopped.
		ForEachSource(s => s.Stop());
		RockDigOn = false;
		RockSpitPrepOn = false;
	}

	// ---- music ----

	public void Play_MX() { PostMusic(); }
	/// <summary>
	/// Posts under the name PlayBiomeMusic, since CallerMemberName passes the method name, so the
	/// data needs an entry of that name.
	/// </summary>
	public void PlayBiomeMusic() { PostMusic(); }
	/// <summary>
	/// Stops whatever music is playing with no clip check, unlike the Stop_ members built on
	/// StopEvent.
	/// </summary>
	public void Stop_MX() { musicSource.Stop(); }
	/// <summary>
	/// Each track replaces the one before it on the music source.
	/// </summary>
	public void Play_MX_Milera_Frank() { PostMusic(); }
	public void Play_MX_Milera_Fredric() { PostMusic(); }
	public void Play_MX_Milera_Garrel() { PostMusic(); }
	public void Play_MX_Milera_Laurence() { PostMusic(); }
	public void Play_MX_Milera_Recluse() { PostMusic(); }
	public void Play_MX_Milera_Vernon() { PostMusic(); }

	// ---- sound effects ----

	public void Play_SX_Enemy_Damage_Taken(string enemyType, GameObject target = null)
	{
		// The enemy type is stored as the Enemy_Type state first. The clip is still chosen by
		// event name alone, so every enemy type plays the same clip.
		SetState("Enemy_Type", enemyType);
		Post(target);
	}
	/// <summary>
	/// The flag is set before posting, so RockDigOn reads true even when the data has no clip and
	/// nothing plays.
	/// </summary>
	public void Play_SX_Boss_Worm_RockDig_Dig(GameObject target = null) { RockDigOn = true; Post(target); }
	/// <summary>
	/// Clears the flag whether or not the stop finds its clip on the target.
	/// </summary>
	public void Stop_SX_Boss_Worm_RockDig_Dig(GameObject target = null) { RockDigOn = false; StopEvent(target); }
	/// <summary>
	/// No Stop_ member here resets this flag.
	/// </summary>
	public void Play_SX_Boss_Worm_RockSpit_Prep(GameObject target = null) { RockSpitPrepOn = true; Post(target); }

	/// <summary>
	/// Each member below posts the event named after itself onto target, or onto the shared effects
	/// source when target is null.
	/// </summary>
	public void Play_SX_Ambient_Clean(GameObject target = null) { Post(target); }
	/// <summary>
	/// A _Loop event repeats only if its data entry's Loop flag is set; PlayOn copies that flag
	/// onto the source.
	/// </summary>
	public void Play_SX_Boss_Adjudicator_Forestvortex_Loop(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_Adjudicator_Laser_Shoot_Loop(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_Builder_Ambient(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_Builder_BlockSmash(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_Builder_Blocksmash_Lift(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_Builder_Death(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_Builder_Fire(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_Builder_Fire_Post(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_Builder_Fire_Prep(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_Builder_Movement(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_Builder_Spawn(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_Die_Ambient(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_Die_BombAttack(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_Die_BombAttack_Shoot(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_Die_Death(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_Die_DeathSphere(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_Die_Deathsphere_Enrage(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_Die_Forcefield_Activate(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_Die_Forcefield_Deactivate(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_Die_Hanginglaser(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_Die_Laser(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_Die_Spawn(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_Die_Spike(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_Die_Stomp(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_Foundry_Ambient(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_Foundry_Belt_Movement(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_Foundry_Death_Gun(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_Foundry_Grinder_Close(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_Foundry_Grinder_Open(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_Foundry_Laser(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_Foundry_Movement(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_Foundry_Spawn(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_FracturedGuardian_Death(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_FracturedGuardian_DirectSpike(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_FracturedGuardian_FlyingPunch_Impact(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_FracturedGuardian_FlyingPunch_Launch(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_FracturedGuardian_FlyingPunch_Return(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_FracturedGuardian_GroundSpike(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_FracturedGuardian_GroundSpike_Activate(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_FracturedGuardian_Punch(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_FracturedGuardian_Spawn(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_Kraken_Blob_Impact(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_Machine_Ambient(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_Machine_BulletAttack(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_Machine_Death(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_Machine_GroundFire(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_Machine_Movement(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_Machine_SpiderDrop(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_Machine_Spiderlift(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_Spawner_Ambient(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_Spawner_Death(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_Spawner_Forcefield_PowerDown(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_Spawner_Forcefield_PowerUp(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_Spawner_Spawn(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_Turtle_Ambient(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_Turtle_Death(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_Turtle_Fire_Loop(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_Turtle_Fire_Pulse(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_Turtle_Footstep(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_Turtle_Impact(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_Turtle_Roar(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_Turtle_Stomp(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_Turtle_Stonepole_Break(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_WS_Ambient(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_WS_Breath(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_WS_Idle_Roar(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_WS_Lash_Attack_Emerge(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_WS_Lash_Attack_Return(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_WS_Lash_Attack_Shadowcast(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_WS_Lash_Attack_Submerge(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_WS_Mortar_Fire(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_WS_Mortar_Ready(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_WS_Spawn(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_Worm_Ambient(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_Worm_RockDig_Emerge(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_Worm_RockDig_GroundHit(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_Worm_RockDig_Initial(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_Worm_RockSpit_RockDrop(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_Worm_Slam_Impact(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_Worm_Slam_Initial(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_Worm_Slam_Lift(GameObject target = null) { Post(target); }
	public void Play_SX_Boss_Worm_Spawn(GameObject target = null) { Post(target); }
	public void Play_SX_Charger_Charge(GameObject target = null) { Post(target); }
	public void Play_SX_Charger_Death(GameObject target = null) { Post(target); }
	public void Play_SX_Charger_Red_TrippleBullet(GameObject target = null) { Post(target); }
	public void Play_SX_Charger_Spawn(GameObject target = null) { Post(target); }
	/// <summary>
	/// A target with no AudioSource gains one on the first post that finds a clip, and keeps it for
	/// later posts and stops.
	/// </summary>
	public void Play_SX_Crate_Smash(GameObject target = null) { Post(target); }
	public void Play_SX_Floater_Blue_Discharge(GameObject target = null) { Post(target); }
	public void Play_SX_Floater_Death(GameObject target = null) { Post(target); }
	public void Play_SX_Floater_Green_Discharge(GameObject target = null) { Post(target); }
	/// <summary>
	/// Any other event posted on the same target replaces the hum, since one source carries one
	/// clip. Stop_SX_Floater_Hum then leaves that newer clip playing.
	/// </summary>
	public void Play_SX_Floater_Hum(GameObject target = null) { Post(target); }
	public void Play_SX_Floater_Red_Discharge(GameObject target = null) { Post(target); }
	public void Play_SX_Floater_Spawn(GameObject target = null) { Post(target); }
	public void Play_SX_Grassland_Break_Pot(GameObject target = null) { Post(target); }
	public void Play_SX_Grassland_Break_TallGrass(GameObject target = null) { Post(target); }
	public void Play_SX_Grassland_Break_ToolRack(GameObject target = null) { Post(target); }
	public void Play_SX_Hostile_Bomb_Explode(GameObject target = null) { Post(target); }
	public void Play_SX_Hub_Ambient(GameObject target = null) { Post(target); }
	public void Play_SX_Infected_Alert(GameObject target = null) { Post(target); }
	public void Play_SX_Infected_Attack(GameObject target = null) { Post(target); }
	public void Play_SX_Infected_Death(GameObject target = null) { Post(target); }
	public void Play_SX_Infected_Spawn(GameObject target = null) { Post(target); }
	public void Play_SX_Lootchest_Open(GameObject target = null) { Post(target); }
	public void Play_SX_Milera_Boss_Final_Hit(GameObject target = null) { Post(target); }
	public void Play_SX_Milera_Boss_Spawner_Electrical_Zap(GameObject target = null) { Post(target); }
	public void Play_SX_Milera_Endgame_Trophy_and_Banner_Spawn(GameObject target = null) { Post(target); }
	public void Play_SX_Milera_Fire_Small_Indoors_Loop(GameObject target = null) { Post(target); }
	public void Play_SX_Milera_Glass_Breaking(GameObject target = null) { Post(target); }
	public void Play_SX_Milera_Golem_2_Handed(GameObject target = null) { Post(target); }
	public void Play_SX_Milera_Journal_Page_Swapping_Page(GameObject target = null) { Post(target); }
	public void Play_SX_Milera_Loot_Armor_Unlocked(GameObject target = null) { Post(target); }
	public void Play_SX_Milera_Loot_Dye_Unlocked(GameObject target = null) { Post(target); }
	public void Play_SX_Milera_Loot_Enchantment_Unlocked(GameObject target = null) { Post(target); }
	public void Play_SX_Milera_Loot_Sword_Unlocked(GameObject target = null) { Post(target); }
	public void Play_SX_Milera_Machine_Breaking(GameObject target = null) { Post(target); }
	public void Play_SX_Milera_Mushroom_Cut(GameObject target = null) { Post(target); }
	public void Play_SX_Milera_Rock_Crystals_Breaking(GameObject target = null) { Post(target); }
	/// <summary>
	/// Untargeted player sounds share sfxSource with every other untargeted effect, so the next
	/// untargeted post cuts them off.
	/// </summary>
	public void Play_SX_Player_Death(GameObject target = null) { Post(target); }
	public void Play_SX_Player_Defeated(GameObject target = null) { Post(target); }
	public void Play_SX_Player_Hurt(GameObject target = null) { Post(target); }
	public void Play_SX_Player_Pickup_Armor(GameObject target = null) { Post(target); }
	public void Play_SX_Player_Pickup_Health(GameObject target = null) { Post(target); }
	public void Play_SX_Player_Pickup_Loot(GameObject target = null) { Post(target); }
	public void Play_SX_Player_Soulshot(GameObject target = null) { Post(target); }
	public void Play_SX_Player_Teleporter_Placed(GameObject target = null) { Post(target); }
	public void Play_SX_Player_Teleporter_Recall(GameObject target = null) { Post(target); }
	public void Play_SX_Player_Victorious(GameObject target = null) { Post(target); }
	public void Play_SX_Portal_Activate(GameObject target = null) { Post(target); }
	public void Play_SX_Reaper_Attack(GameObject target = null) { Post(target); }
	public void Play_SX_Reaper_Death(GameObject target = null) { Post(target); }
	public void Play_SX_Reaper_Spawn(GameObject target = null) { Post(target); }
	public void Play_SX_Shrine_Buff(GameObject target = null) { Post(target); }
	public void Play_SX_Shrine_Debuff(GameObject target = null) { Post(target); }
	public void Play_SX_Skitterbot_Mortar_Explosion(GameObject target = null) { Post(target); }
	public void Play_SX_Skitterbot_Mortar_Shoot(GameObject target = null) { Post(target); }
	public void Play_SX_Slime_Death(GameObject target = null) { Post(target); }
	public void Play_SX_Slime_Movement(GameObject target = null) { Post(target); }
	public void Play_SX_Slime_Spawn(GameObject target = null) { Post(target); }
	public void Play_SX_Swarm_Attack(GameObject target = null) { Post(target); }
	public void Play_SX_Swarm_Death(GameObject target = null) { Post(target); }
	public void Play_SX_Swarm_Idle(GameObject target = null) { Post(target); }
	public void Play_SX_Turret_BulletAttack(GameObject target = null) { Post(target); }
	public void Play_SX_Turret_BulletImpact(GameObject target = null) { Post(target); }
	public void Play_SX_Turret_Death(GameObject target = null) { Post(target); }
	public void Play_SX_Turret_Dig(GameObject target = null) { Post(target); }
	public void Play_SX_Turret_Emerge(GameObject target = null) { Post(target); }
	public void Play_SX_Turret_Gray_BombAttack(GameObject target = null) { Post(target); }
	public void Play_SX_Turret_Hum(GameObject target = null) { Post(target); }
	public void Play_SX_Turret_Submerge(GameObject target = null) { Post(target); }
	public void Play_SX_Tutorial_Flamethrower_Loop(GameObject target = null) { Post(target); }
	/// <summary>
	/// Stop_SX_UI_Dye_Rotate must get the same target as this post, or none for both, to reach the
	/// source holding the clip.
	/// </summary>
	public void Play_SX_UI_Dye_Rotate(GameObject target = null) { Post(target); }
	public void Play_SX_UI_Dye_Select(GameObject target = null) { Post(target); }
	public void Play_SX_UI_Lootchest_Close(GameObject target = null) { Post(target); }
	public void Play_SX_UI_Lootchest_Next(GameObject target = null) { Post(target); }
	public void Play_SX_UI_Lootchest_Open(GameObject target = null) { Post(target); }
	public void Play_SX_UI_Menu_Back(GameObject target = null) { Post(target); }
	public void Play_SX_UI_Menu_Checkbox(GameObject target = null) { Post(target); }
	public void Play_SX_UI_Menu_Close(GameObject target = null) { Post(target); }
	public void Play_SX_UI_Menu_Move(GameObject target = null) { Post(target); }
	public void Play_SX_UI_Menu_Open(GameObject target = null) { Post(target); }
	public void Play_SX_UI_Menu_Select(GameObject target = null) { Post(target); }
	public void Play_SX_UI_Menu_Slider(GameObject target = null) { Post(target); }
	public void Play_SX_UI_NPC_Dialogue_Close(GameObject target = null) { Post(target); }
	public void Play_SX_UI_NPC_Dialogue_Open(GameObject target = null) { Post(target); }
	public void Play_SX_UI_Patch_Note(GameObject target = null) { Post(target); }
	public void Play_SX_Zach_Adjudicator_Building(GameObject target = null) { Post(target); }
	public void Play_SX_Zach_Adjudicator_Death(GameObject target = null) { Post(target); }
	public void Play_SX_Zach_Adjudicator_Grid_Attack_Charging(GameObject target = null) { Post(target); }
	public void Play_SX_Zach_Adjudicator_Laser_Charging(GameObject target = null) { Post(target); }
	public void Play_SX_Zach_Adjudicator_Laser_Fire_Initial_Blast(GameObject target = null) { Post(target); }
	public void Play_SX_Zach_Adjudicator_Laser_Overloaded(GameObject target = null) { Post(target); }
	public void Play_SX_Zach_Adjudicator_Pursuit_Launch(GameObject target = null) { Post(target); }
	public void Play_SX_Zach_Adjudicator_Pursuit_Return(GameObject target = null) { Post(target); }
	public void Play_SX_Zach_Adjudicator_Recovering(GameObject target = null) { Post(target); }
	public void Play_SX_Zach_Endgame_Trophy_and_Banner_Spawn(GameObject target = null) { Post(target); }

	/// <summary>
	/// Each Stop_ member below finds its Play_ twin by name through StopEvent. A target without an
	/// AudioSource is left as it is.
	/// </summary>
	public void Stop_SX_Ambient_Clean(GameObject target = null) { StopEvent(target); }
	public void Stop_SX_Boss_Adjudicator_Forestvortex_Loop(GameObject target = null) { StopEvent(target); }
	public void Stop_SX_Boss_Adjudicator_Laser_Shoot_Loop(GameObject target = null) { StopEvent(target); }
	public void Stop_SX_Boss_Adjudicator_Sphere(GameObject target = null) { StopEvent(target); }
	public void Stop_SX_Boss_Die_Hanginglaser(GameObject target = null) { StopEvent(target); }
	public void Stop_SX_Boss_Die_Laser(GameObject target = null) { StopEvent(target); }
	public void Stop_SX_Boss_Foundry_Belt_Movement(GameObject target = null) { StopEvent(target); }
	public void Stop_SX_Boss_Foundry_Laser(GameObject target = null) { StopEvent(target); }
	public void Stop_SX_Boss_Foundry_Movement(GameObject target = null) { StopEvent(target); }
	public void Stop_SX_Boss_FracturedGuardian_GroundSpike(GameObject target = null) { StopEvent(target); }
	public void Stop_SX_Boss_Machine_Movement(GameObject target = null) { StopEvent(target); }
	public void Stop_SX_Boss_Turtle_Fire_Loop(GameObject target = null) { StopEvent(target); }
	public void Stop_SX_Floater_Hum(GameObject target = null) { StopEvent(target); }
	public void Stop_SX_Slime_Movement(GameObject target = null) { StopEvent(target); }
	public void Stop_SX_Turret_Dig(GameObject target = null) { StopEvent(target); }
	public void Stop_SX_Turret_Hum(GameObject target = null) { StopEvent(target); }
	public void Stop_SX_Tutorial_Flamethrower_Loop(GameObject target = null) { StopEvent(target); }
	public void Stop_SX_UI_Dye_Rotate(GameObject target = null) { StopEvent(target); }
	public void Stop_SX_Zach_Adjudicator_Pursuit_Launch(GameObject target = null) { StopEvent(target); }
	public void Stop_SX_Zach_Adjudicator_Repairing_Loop(GameObject target = null) { StopEvent(target); }
}
