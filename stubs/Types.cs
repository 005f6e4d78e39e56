// Stand-in for the Unity engine's values, device input and built-in components, as far as the
// scripts in src/ use them. Nothing is drawn and no sound is played: Animation and AudioSource
// record what plays; colliders are boxes. Also the empty namespaces the scripts import.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    /// <summary>Kept as its Euler angles: nothing here turns one vector by another.</summary>
    public struct Quaternion
    {
        internal Vector3 euler;

        public static Quaternion Euler(Vector3 euler) => new Quaternion { euler = euler };
    }

    public static class Mathf
    {
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
    }

    public static class Time
    {
        /// <summary>The fixed step of each frame; the host may set another.</summary>
        public static float deltaTime = 1f / 60;
    }

    public static class Random
    {
        static readonly System.Random source = new System.Random();

        public static int Range(int min, int max) => source.Next(min, max);

        public static float Range(float min, float max) => min + (float)source.NextDouble() * (max - min);
    }

    /// <summary>The device: tilt and axes are whatever the host or a test sets.</summary>
    public static class Input
    {
        public static Vector3 acceleration;
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var value) ? value : 0;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public enum SendMessageOptions { DontRequireReceiver }

    public class AudioClip : Object { }

    public class AnimationClip : Object { }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float pitch = 1;
        public bool isPlaying;

        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;
    }

    public class Animation : Component
    {
        public AnimationClip clip;
        /// <summary>The name of the clip last started.</summary>
        public string playing;

        public void Play() => playing = clip.name;

        public void Play(string animation) => playing = animation;

        public void CrossFade(string animation) => playing = animation;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    /// <summary>A box trigger of the given size around its object's position.</summary>
    public class Collider : Component
    {
        public Vector3 size = new Vector3(1, 1, 1);

        internal bool Overlaps(Collider other)
        {
            Vector3 a = transform.position, b = other.transform.position;
            return Math.Abs(a.x - b.x) * 2 < size.x + other.size.x
                && Math.Abs(a.y - b.y) * 2 < size.y + other.size.y
                && Math.Abs(a.z - b.z) * 2 < size.z + other.size.z;
        }
    }
}

// Namespaces the scripts import and never use: a namespace needs a type to be imported.
namespace UnityEngine.Networking { internal static class Unused { } }

namespace Boo.Lang.Runtime { internal static class Unused { } }
