/*
 * Stores lists of audio events and main audio settings as an asset that can be created from
 * Unity's Create menu.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu (fileName = "AudioData", menuName = "AudioData", order = 5)]
public class AudioData : ScriptableObject
{
	public string ForceUpdateString;
	public List<AudioHQEvent> AudioEvents = new List<AudioHQEvent>();
	public List<AudioHQSettings> MainAudioSettings = new List<AudioHQSettings>();
}
