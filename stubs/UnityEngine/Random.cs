// Stand-in for the Unity engine API (UnityEngine): Random (xorshift128 with seedable state, as Unity).
using System;

namespace UnityEngine
{
    public static class Random
    {
        static uint _x, _y, _z, _w;
        static Random() => InitState(Environment.TickCount);

        public static void InitState(int seed)
        {
            uint s = (uint)seed;
            _x = s; _y = _x * 1812433253u + 1; _z = _y * 1812433253u + 1; _w = _z * 1812433253u + 1;
        }
        static uint Next()
        {
            uint t = _x ^ (_x << 11);
            _x = _y; _y = _z; _z = _w;
            return _w = _w ^ (_w >> 19) ^ t ^ (t >> 8);
        }
        public static float value => (Next() & 0x7FFFFF) / (float)0x7FFFFF;
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;
        public static int Range(int minInclusive, int maxExclusive)
        {
            // When maxExclusive is at or below minInclusive this stub returns minInclusive; Unity
            // returns it only when the two are equal and otherwise swaps them.
            if (maxExclusive <= minInclusive) return minInclusive;
            return minInclusive + (int)(Next() % (uint)(maxExclusive - minInclusive));
        }
        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f), a = Range(0f, 2f * Mathf.PI), r = Mathf.Sqrt(1f - z * z);
                return new Vector3(r * Mathf.Cos(a), r * Mathf.Sin(a), z);
            }
        }
        public static Vector3 insideUnitSphere => onUnitSphere * Mathf.Pow(value, 1f / 3f);
    }
}
