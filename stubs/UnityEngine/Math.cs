// Stand-in for Unity's math types (Vector2, Vector3, Mathf, Random, LayerMask): not Unity. Only the
// called members, written from the callers.
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// Prints three components, as the Vector3 form with a trailing 0.00, where Unity's Vector2
    /// prints only x and y.
    /// </summary>
    [Serializable]
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0, 0);

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);

        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);

        public static Vector2 SmoothDamp(Vector2 current, Vector2 target, ref Vector2 currentVelocity,
                                         float smoothTime, float maxSpeed, float deltaTime)
        {
            return new Vector2(Mathf.SmoothDamp(current.x, target.x, ref currentVelocity.x, smoothTime, maxSpeed, deltaTime),
                               Mathf.SmoothDamp(current.y, target.y, ref currentVelocity.y, smoothTime, maxSpeed, deltaTime));
        }

        public override string ToString() => ((Vector3) this).ToString();
    }

    [Serializable]
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }

    public static class Mathf
    {
        public const float PI = (float) Math.PI;

        public static float Sin(float f) => (float) Math.Sin(f);

        public static float Clamp01(float value) => Math.Max(0f, Math.Min(1f, value));

        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);

        /// <summary>Goes from 0 up to length and back down, over and over.</summary>
        public static float PingPong(float t, float length)
        {
            var cycle = t - (float) Math.Floor(t / (length * 2f)) * length * 2f;
            return length - Math.Abs(cycle - length);
        }

        /// <summary>A critically damped spring toward target that takes about smoothTime to get there and
        /// does not overshoot it.</summary>
        public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime,
                                       float maxSpeed, float deltaTime)
        {
            smoothTime = Math.Max(0.0001f, smoothTime);
            var omega = 2f / smoothTime;
            var x = omega * deltaTime;
            var decay = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
            var maxChange = maxSpeed * smoothTime;
            var change = Math.Max(-maxChange, Math.Min(maxChange, current - target));
            var temp = (currentVelocity + omega * change) * deltaTime;
            currentVelocity = (currentVelocity - omega * temp) * decay;
            var output = current - change + (change + temp) * decay;
            if (target - current > 0f == output > target)
            {
                output = target;
                currentVelocity = 0f;
            }

            return output;
        }
    }

    public static class Random
    {
        private static System.Random _random = new System.Random();

        public static void InitState(int seed)
        {
            // The seed starts a System.Random, so a given seed yields System.Random's sequence,
            // not the numbers Unity's own generator gives for that seed.
            _random = new System.Random(seed);
        }

        /// <summary>max is exclusive; a range of 0 gives min.</summary>
        public static int Range(int min, int max) => max <= min ? min : _random.Next(min, max);
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator LayerMask(int value) => new LayerMask {value = value};
        public static implicit operator int(LayerMask mask) => mask.value;

        /// <summary>Unity's built-in layers; -1 for any other name.</summary>
        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(new[] {"Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI"}, layerName);
        }
    }
}
