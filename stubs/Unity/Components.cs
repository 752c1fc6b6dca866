// Stand-in for the Unity engine (not Unity itself): assets and built-in components as plain holders of the values the
// game's scripts set and read. Nothing is drawn or heard; a playing flag stands for sound and particles.
using System;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width, height;
    }

    public enum TextureFormat { RGBA32, RGB24, ARGB32 }
    public enum TextureWrapMode { Repeat, Clamp }

    public class Texture2D : Texture
    {
        public TextureWrapMode wrapMode;

        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>
        /// The format and mipmap arguments are ignored in this stub, while Unity creates the
        /// texture in that format and with or without a mipmap chain.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
    }

    public class RenderTexture : Texture { }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        public Vector2 pivot;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot };
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 extents { get { return size * 0.5f; } }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        /// <summary>
        /// Reading this gives the same shared material every time in this stub, while Unity's
        /// material property makes a copy for the renderer on first access.
        /// </summary>
        public Material material = new Material();
        /// <summary>
        /// A plain field that keeps its default unless something sets it, while Unity computes it
        /// from the rendered geometry in world space.
        /// </summary>
        public Bounds bounds;
        public int sortingOrder;
        public string sortingLayerName = "Default";
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public bool orthographic = true;

        /// <summary>The enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public Camera worldCamera;
        public bool overrideSorting;
        public int sortingOrder;
        public string sortingLayerName = "Default";
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public class AudioSource : Behaviour
    {
        float volumeValue = 1f;

        public AudioClip clip;
        public bool loop, mute, playOnAwake = true;
        public float pitch = 1f;
        public bool isPlaying { get; private set; }
        public float volume { get { return volumeValue; } set { volumeValue = Mathf.Clamp01(value); } }
        /// <summary>How many sounds PlayOneShot has started.</summary>
        public int oneShots { get; private set; }

        public void Play() { isPlaying = true; }
        public void Pause() { isPlaying = false; }
        public void UnPause() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip) { oneShots++; }
        public void PlayOneShot(AudioClip clip, float volumeScale) { oneShots++; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }
        public bool playOnAwake = true;
        public float startSpeed, startSize, startLifetime;
        public Color startColor = Color.white;

        public void Play() { isPlaying = true; isPaused = false; }
        public void Pause() { isPlaying = false; isPaused = true; }
        public void Stop() { isPlaying = false; isPaused = false; }
    }

    public class EllipsoidParticleEmitter : Component
    {
        public bool emit = true;
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        public readonly System.Collections.Generic.Dictionary<string, object> parameters =
            new System.Collections.Generic.Dictionary<string, object>();

        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && (bool)v; }
        /// <summary>
        /// The trigger stays set here until overwritten, so GetBool keeps answering true for it,
        /// while Unity clears a trigger once a transition uses it.
        /// </summary>
        public void SetTrigger(string name) { parameters[name] = true; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        /// <summary>
        /// Only records the name under the key "state" in this stub, while Unity switches the
        /// animator into that state.
        /// </summary>
        public void Play(string stateName) { parameters["state"] = stateName; }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public bool isKinematic, useGravity = true;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity, gravityScale = 1f;
        public bool isKinematic;
    }
}
