// A plain stand-in for the Unity engine (not Unity): vectors, colours, cameras, renderers, animation
// and sound. Clips and meshes are blank placeholders; sound is one line on the console.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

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

        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 down => new Vector3(0, -1, 0);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public class Camera : Behaviour
    {
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public void SetColor(string name, Color value)
        {
            colors[name] = value;
        }

        public Color GetColor(string name)
        {
            return colors.TryGetValue(name, out var value) ? value : default;
        }
    }

    public class MeshRenderer : Behaviour
    {
        public Material[] materials { get; set; } = { new Material() };
    }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// volumeScale is ignored in this stub; Unity scales the shot's volume by it.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            Console.WriteLine("Sound: " + clip.name);
        }
    }

    /// <summary>
    /// Only two wrap modes exist in this stub; Unity's WrapMode also has Default, PingPong and
    /// ClampForever.
    /// </summary>
    public enum WrapMode { Once, Loop }

    public class AnimationClip : Object
    {
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }
    }

    public class AnimationState
    {
        public float speed { get; set; } = 1f;
        internal AnimationClip clip;
    }

    /// <summary>
    /// Named clips. A clip plays until its length, at its state's speed in scaled time, or for ever
    /// when it loops. CrossFade switches at once.
    /// </summary>
    public class Animation : Behaviour
    {
        private Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        internal string playing;
        private double startedAt;

        public AnimationState this[string name]
        {
            get { return states.TryGetValue(name, out var state) ? state : null; }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            states[newName] = new AnimationState { clip = clip };
        }

        public bool Play(string animation)
        {
            if (this[animation] == null)
            {
                return false;
            }
            playing = animation;
            startedAt = Engine.now;
            return true;
        }

        public void CrossFade(string animation)
        {
            Play(animation);
        }

        public void Stop()
        {
            playing = null;
        }

        public bool isPlaying
        {
            get
            {
                var state = playing == null ? null : this[playing];
                return state != null && (state.clip.wrapMode == WrapMode.Loop || (Engine.now - startedAt) * state.speed < state.clip.length);
            }
        }

        internal override Component Copy()
        {
            var copy = (Animation)base.Copy();
            copy.states = states.ToDictionary(s => s.Key, s => new AnimationState { clip = s.Value.clip, speed = s.Value.speed });
            return copy;
        }
    }
}
