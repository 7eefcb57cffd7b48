// Stand-in for Particle Playground (particle asset): PlaygroundParticlesC and its splines keep the values set on them; nothing is simulated or drawn.
using System;
using System.Collections.Generic;
using PlaygroundSplines;
using UnityEngine;

namespace ParticlePlayground
{
    public class PlaygroundParticlesC : MonoBehaviour
    {
        public bool emit = true;
        public bool loop = true;
        public bool clearParticlesOnEmissionStop;
        public float sizeMin = 1f;
        public float sizeMax = 1f;
        public float initialRotationMin;
        public float initialRotationMax;
        public Vector3 scatterScale = Vector3.one;
        public List<PlaygroundSpline> splines = new List<PlaygroundSpline>();

        /// <summary>
        /// Only sets the emit field here; no particles start or stop, unlike the asset, whose
        /// Emit(bool) turns emission on or off.
        /// </summary>
        public void Emit(bool setEmission) => emit = setEmission;
    }
}

namespace PlaygroundSplines
{
    public class PlaygroundSpline : MonoBehaviour
    {
        public List<TransformNode> transformNodes = new List<TransformNode>();
    }

    [Serializable]
    public class TransformNode
    {
        public Transform transform;
        public Vector3 position;

        public void SetPosition(Vector3 newPosition)
        {
            position = newPosition;
            if (transform != null) transform.position = newPosition;
        }
    }
}
