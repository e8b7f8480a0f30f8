// Stand-in for the Unity components and assets that this project uses (SpriteRenderer, TextMesh,
// Animation, AudioSource, Sprite, AudioClip, RectTransform) and for Resources. Not Unity: nothing
// is drawn or heard; Animation records what plays and AudioSource reports the clip it plays.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class SpriteRenderer : Behaviour
    {
        public Color color = Color.white;
    }

    public class TextMesh : Component
    {
        public string text = string.Empty;
    }

    public class RectTransform
    {
        public Vector2 offsetMin;
    }

    public class AnimationState
    {
        public float time;
    }

    public class Animation : Behaviour
    {
        /// <summary>The clip playing, or null once stopped.</summary>
        public string playing;
        [NonSerialized] private readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public AnimationState this[string clip]
        {
            get
            {
                if (!states.ContainsKey(clip))
                {
                    states[clip] = new AnimationState();
                }
                return states[clip];
            }
        }

        public void Play(string clip)
        {
            playing = clip;
        }

        public void Stop()
        {
            playing = null;
        }

        public void Sample()
        {
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool playOnAwake = true;

        public void PlayOneShot(AudioClip sound)
        {
            Debug.Log("[sound] " + sound?.name);
        }

        public void Stop()
        {
        }
    }

    /// <summary>Holds what the player registers under each path.</summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            return registered.TryGetValue(path, out var found) ? found : null;
        }

        /// <summary>Takes the object out of the scene, as a prefab asset.</summary>
        public static void Register(string path, GameObject prefab)
        {
            PlayerLoop.roots.Remove(prefab);
            PlayerLoop.Refresh(prefab);
            registered[path] = prefab;
        }
    }
}
