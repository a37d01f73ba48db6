// Stand-in for Unity's plain components and assets (Unity is not here): Camera, audio, animation, renderers, wheels hold their values.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private const float VerticalFieldOfView = 60f;

        /// <summary>Nothing is drawn here.</summary>
        public void Render() { }

        /// <summary>Perspective projection of a world point: (pixel x, pixel y from the bottom, depth along forward).</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = transform.InverseTransformDirection(position - transform.position);
            // Unity uses the camera's own fieldOfView; here it is fixed at 60 degrees.
            float focal = Screen.height * 0.5f / (float)Math.Tan(VerticalFieldOfView * 0.5f * Math.PI / 180.0);
            return new Vector3(Screen.width * 0.5f + local.x * focal / local.z,
                               Screen.height * 0.5f + local.y * focal / local.z,
                               local.z);
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1f;
        public float volume = 1f;
        /// <summary>Sounds started (Play and PlayOneShot), for a run to read; a played clip plays until Stop.</summary>
        public int started;

        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; started++; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip) { started++; }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
    }

    public class AudioClip : Object { }

    public class Animation : Behaviour
    {
        private readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        /// <summary>The state of the named clip, made on first access.</summary>
        public AnimationState this[string name]
        {
            get
            {
                // Unity gives null for a name with no clip.
                if (!states.TryGetValue(name, out AnimationState state))
                    states[name] = state = new AnimationState { name = name };
                return state;
            }
        }
    }

    public class AnimationState
    {
        public string name;
        public bool enabled;
        public float speed = 1f;
        public float time;
        public float weight;
    }

    public class AnimationClip : Object { }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        /// <summary>The vertices as last set (a host reads them); Unity starts with two.</summary>
        public Vector3[] positions = new Vector3[2];
        public bool useWorldSpace = true;
        public float startWidth = 1f, endWidth = 1f;
        public Color startColor = Color.white, endColor = Color.white;

        public void SetVertexCount(int count) => Array.Resize(ref positions, Math.Max(0, count));

        /// <summary>Out-of-range indices are ignored (Unity logs an error).</summary>
        public void SetPosition(int index, Vector3 position)
        {
            if (index >= 0 && index < positions.Length) positions[index] = position;
        }

        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
    }

    public class Material : Object
    {
        public Texture mainTexture;
    }

    public class Texture : Object { }

    public class Texture2D : Texture { }

    public class TextAsset : Object
    {
        /// <summary>The file's text; the host sets it.</summary>
        public string text;
    }

    public class WheelCollider : Collider
    {
        public float brakeTorque;
        public float motorTorque;
        public float radius = 0.5f;
        /// <summary>
        /// Unity's rpm is read-only, from physics; here it changes only when assigned.
        /// </summary>
        public float rpm;
        public float steerAngle;
    }
}
