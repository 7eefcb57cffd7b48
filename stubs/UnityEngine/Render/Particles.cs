// Stand-in for Unity's ParticleSystem: it keeps its settings and whether it plays or emits; no particles are simulated.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        internal bool playing = true; // a system set to play on awake
        internal bool emissionEnabled = true;

        public float startSize { get; set; } = 1f; // obsolete in Unity (main.startSize)
        public bool enableEmission { get => emissionEnabled; set => emissionEnabled = value; } // obsolete in Unity (emission.enabled)
        public EmissionModule emission => new EmissionModule(this);

        // Play and Stop act on the child systems too, as Unity's defaults do.
        public void Play() { foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true)) ps.playing = true; }
        public void Stop() { foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true)) ps.playing = false; }

        // Like Unity's module structs, a copy writes through to its system.
        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }
            public bool enabled { get => system.emissionEnabled; set => system.emissionEnabled = value; }
        }
    }
}
