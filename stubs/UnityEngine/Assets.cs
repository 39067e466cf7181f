// Stand-in for the Unity engine: text, textures, sprites, sound and the canvas components (nothing is drawn or heard).
using System;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; private set; }
    }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; private set; }
        public int height { get; private set; }

        /// <summary>Reads the size from the PNG header; the pixels are not kept.</summary>
        public bool LoadImage(byte[] data)
        {
            byte[] signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
            if (data == null || data.Length < 24 || !data.AsSpan(0, 8).SequenceEqual(signature))
            {
                return false;
            }
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return true;
        }
    }

    public class Sprite : Object
    {
        /// <summary>
        /// Every argument is ignored here, while Unity builds the sprite from the texture's rect
        /// and pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite();
        }
    }

    public class AudioClip : Object
    {
        /// <summary>Seconds.</summary>
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        private float playingUntil;

        /// <summary>True while a clip plays, in frame time.</summary>
        public bool isPlaying
        {
            get { return Time.time < playingUntil; }
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip == null)
            {
                Debug.LogWarning("PlayOneShot was called with a null AudioClip");
                return;
            }
            Debug.Log("Sound: " + clip.name);
            playingUntil = Math.Max(playingUntil, Time.time + clip.length);
        }
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera,
        WorldSpace
    }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public bool pixelPerfect;
        public int sortingOrder;
    }

    public class CanvasGroup : Behaviour
    {
        public bool interactable = true;
    }
}
