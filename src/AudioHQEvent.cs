using UnityEngine;

/// <summary>An AudioHQ event of the AudioData: the name it is posted by and the clip it plays.</summary>
[System.Serializable]
public class AudioHQEvent
{
	public string EventName;
	public AudioClip Clip;
	public float Volume = 1f;
	public bool Loop;
}

/// <summary>A volume of the AudioData's main settings, by bus name ("Music", "SFX").</summary>
[System.Serializable]
public class AudioHQSettings
{
	public string Name;
	public float Volume = 1f;
}
