using UnityEngine;

namespace Util
{
    /// <summary>
    /// Smooth 3D value noise: a pseudo-random value on each integer lattice point, blended with a smoothstep curve.
    /// </summary>
    public static class Noise
    {
        /// <summary>
        /// Returns a smooth noise value in 0..1 for the given point (continuous, the same point always gives the same value).
        /// </summary>
        public static float GetNoise(float x, float y, float z)
        {
            int x0 = (int)Mathf.Floor(x);
            int y0 = (int)Mathf.Floor(y);
            int z0 = (int)Mathf.Floor(z);
            float tx = Fade(x - x0);
            float ty = Fade(y - y0);
            float tz = Fade(z - z0);

            float c00 = Mathf.Lerp(Lattice(x0, y0, z0), Lattice(x0 + 1, y0, z0), tx);
            float c10 = Mathf.Lerp(Lattice(x0, y0 + 1, z0), Lattice(x0 + 1, y0 + 1, z0), tx);
            float c01 = Mathf.Lerp(Lattice(x0, y0, z0 + 1), Lattice(x0 + 1, y0, z0 + 1), tx);
            float c11 = Mathf.Lerp(Lattice(x0, y0 + 1, z0 + 1), Lattice(x0 + 1, y0 + 1, z0 + 1), tx);

            return Mathf.Lerp(Mathf.Lerp(c00, c10, ty), Mathf.Lerp(c01, c11, ty), tz);
        }

        static float Fade(float t)
        {
            return t * t * (3f - 2f * t);
        }

        //Hashes a lattice point to a value in 0..1
        static float Lattice(int x, int y, int z)
        {
            unchecked
            {
                uint h = (uint)x * 374761393u + (uint)y * 668265263u + (uint)z * 2147483647u;
                h = (h ^ (h >> 13)) * 1274126177u;
                h ^= h >> 16;
                return (h & 0xFFFFFF) / (float)0xFFFFFF;
            }
        }
    }
}
