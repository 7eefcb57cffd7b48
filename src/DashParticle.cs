using UnityEngine;
using System.Collections;
using DralaVia.Pooling;

/// <summary>
/// Pooled particle effect. Go turns emission on and returns the object to ObjectPoolingManager
/// after two seconds, Deactivate turns emission off, and RetrieveP makes the effect follow another
/// object.
/// </summary>
public class DashParticle : MonoBehaviour, iPoolable {

    private ParticleSystem _Particle;
    [HideInInspector]
    public ParticleSystemRenderer _ParticleRenderer;
    /// <summary>
    /// Kept so that a repeat RetrieveP can stop the running follow before starting a new one.
    /// </summary>
    private IEnumerator _Coroutine;

    private void Awake() {
        _Particle = GetComponent<ParticleSystem>();
        _ParticleRenderer = GetComponent<ParticleSystemRenderer>();
    }

    public void Initialize() {

    }

    public void Deactivate() {
        _Particle.enableEmission = false;
    }

    public void Go() {
        _Particle.enableEmission = true;
        StartCoroutine(WaitDestroy());
    }

    public void RetrieveP(GameObject other) {
        if (_Coroutine != null) {
            StopCoroutine(_Coroutine);
            _Coroutine = null;
        }
        _Coroutine = Retrieve(other);
        StartCoroutine(_Coroutine);
    }

    /// <summary>
    /// Each frame it closes 20% of the gap to the target's X and Z at height 0 and blends rotation
    /// the same way, so a 10-unit gap becomes 8 after one frame. It runs until stopped.
    /// </summary>
    public IEnumerator Retrieve(GameObject other) {
        bool go = true;

        while (go) {
            transform.position = Vector3.Lerp(transform.position,
                new Vector3(other.transform.position.x, 0.0f, other.transform.position.z), 
                0.2f);
            transform.rotation = Quaternion.Lerp(transform.rotation,
                other.transform.rotation, 
                0.2f);
            yield return null;
        }
    }

    private IEnumerator WaitDestroy() {
        yield return new WaitForSeconds(2.0f);
        ObjectPoolingManager.instance.Destroy(this.gameObject);
    } 
}
