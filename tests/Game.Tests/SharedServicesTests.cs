/*
 * Exercises three shared services on a fresh scene from SceneTest: the object pool, the audio
 * event player and controller rumble. Each test drives the service's static instance and then
 * steps the engine, checking state only after the frames the service needs to act, so the order of
 * calls and steps matters.
 */
using DralaVia.Pooling;
using UnityEngine;
using Xunit;

public class SharedServicesTests : SceneTest
{
    /// <summary>
    /// A pooled component that counts its pool callbacks, so the test can see how often Initialize
    /// and Deactivate run on one object.
    /// </summary>
    class Counter : MonoBehaviour, iPoolable
    {
        public int initialized, deactivated;
        public void Initialize() => initialized++;
        public void Deactivate() => deactivated++;
    }

    [Fact]
    public void PooledObjectIsReusedAndInitialisedEachTime()
    {
        var prefab = new GameObject("Shrapnel");
        prefab.SetActive(false);
        prefab.AddComponent<Counter>();
        // The pool is made before any Instantiate call, and the test later expects the very same
        // object back, showing reuse rather than a new copy.
        ObjectPoolingManager.instance.CreatePool(prefab, 1, 1);

        GameObject first = ObjectPoolingManager.instance.Instantiate(prefab, new Vector3(1f, 0f, 2f), Quaternion.identity);
        Assert.True(first.activeSelf);
        Assert.Equal(new Vector3(1f, 0f, 2f), first.transform.position);
        // Returning an object to the pool deactivates it rather than destroying it: it survives,
        // inactive, with Deactivate called once.
        ObjectPoolingManager.instance.Destroy(first);
        Assert.False(first.activeSelf);
        Assert.Equal(1, first.GetComponent<Counter>().deactivated);

        GameObject second = ObjectPoolingManager.instance.Instantiate(prefab, Vector3.zero, Quaternion.identity);
        Assert.Same(first, second);
        // Two Initialize counts on one object show that Initialize runs on every take from the
        // pool, not only when the copy is made.
        Assert.Equal(2, second.GetComponent<Counter>().initialized);

        var stray = new GameObject("Stray");
        // An object the pool never made is destroyed outright, which Unity applies after the
        // frame, so the test steps once before checking; == null is Unity's check for a destroyed
        // object.
        ObjectPoolingManager.instance.Destroy(stray);
        Engine.Step(1);
        Assert.True(stray == null);
    }

    [Fact]
    public void AudioEventPlaysItsClipOnlyWhenAudioDataHasIt()
    {
        var data = ScriptableObject.CreateInstance<AudioData>();
        var clip = Resources.Load<AudioClip>("Audio/RockSpit_Prep");
        data.AudioEvents.Add(new AudioHQEvent { EventName = "Play_SX_Boss_Worm_RockSpit_Prep", Clip = clip });
        var hq = new GameObject("AudioHQ").AddComponent<AudioHQ>();
        hq.audioData = data;
        var chest = new GameObject("Chest");

        // The chest gets an AudioSource playing the clip registered under this event's name in the
        // AudioData.
        AudioHQ.instance.Play_SX_Boss_Worm_RockSpit_Prep(chest);
        AudioSource source = chest.GetComponent<AudioSource>();
        Assert.Same(clip, source.clip);
        Assert.True(source.isPlaying);

        var jar = new GameObject("Jar");
        // An event with no entry in the AudioData adds no AudioSource to its target.
        AudioHQ.instance.Play_SX_Ambient_Clean(jar);
        Assert.Null(jar.GetComponent<AudioSource>());
    }

    [Fact]
    public void RumbleEndsAfterItsTime()
    {
        // A modifier of 1 leaves the requested strength unscaled, so motor 0 reads the 0.8 asked
        // for.
        ControllerRumble.rumbleModifier = 1f;
        ControllerRumble.Get.AddRumble(0.5f, new Vector2(0.8f, 0.4f));
        Rewired.Player pad = Rewired.ReInput.players.GetPlayer(0);
        Assert.Equal(0.8f, pad.GetVibration(0), 3);

        // Thirty steps are expected to outlast the half-second rumble; both motors, 0 and 1, must
        // then be back at zero.
        Engine.Step(30);
        Assert.Equal(0f, pad.GetVibration(0));
        Assert.Equal(0f, pad.GetVibration(1));
    }
}
