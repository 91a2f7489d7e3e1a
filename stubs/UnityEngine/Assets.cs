// Stand-in for the Unity engine (UnityEngine.dll): assets (textures, sprites, text, fonts, audio, bundles) and the
// components that play them (AudioSource, Animator). Assets keep their data; nothing is drawn or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureFormat { ARGB4444 = 2, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        Color32[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
        }

        public void SetPixels32(Color32[] colors)
        {
            if (colors.Length < width * height) throw new ArgumentException("Array size must be at least width*height");
            pixels = (Color32[])colors.Clone();
        }

        public void Apply() { }

        // Reads the size of a PNG or JPEG image; the pixels stay blank. Other data leaves the texture as it was.
        public bool LoadImage(byte[] data)
        {
            int w = 0, h = 0;
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                w = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                h = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            }
            else if (data.Length > 4 && data[0] == 0xFF && data[1] == 0xD8)
            {
                for (int i = 2; i + 9 < data.Length && data[i] == 0xFF;)
                {
                    int marker = data[i + 1], len = (data[i + 2] << 8) | data[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        h = (data[i + 5] << 8) | data[i + 6];
                        w = (data[i + 7] << 8) | data[i + 8];
                        break;
                    }
                    i += 2 + len;
                }
            }
            if (w <= 0 || h <= 0) return false;
            width = w;
            height = h;
            pixels = null;
            return true;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, name = texture.name };
        }
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; private set; }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }

        public TextAsset() { bytes = new byte[0]; }
        public TextAsset(string text) { bytes = System.Text.Encoding.UTF8.GetBytes(text); }
    }

    public struct CharacterInfo
    {
        public int index;
        public Rect uv;
        public Rect vert;
        public float width;
    }

    public class Font : Object
    {
        public CharacterInfo[] characterInfo = new CharacterInfo[0];
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    // No asset bundle format exists here: no file loads as a bundle (Unity answers null for such a file too).
    public class AssetBundle : Object
    {
        public static AssetBundle LoadFromFile(string path)
        {
            Debug.LogError("Unable to read header from archive file: " + path);
            return null;
        }

        public Object LoadAsset(string name, Type type) { return null; }

        public void Unload(bool unloadAllLoadedObjects) { }
    }

    // Keeps the clip and settings the game gives it; there is no audio device, so nothing sounds.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;

        public void Play() { }
        public void PlayDelayed(float delay) { }
        public void PlayOneShot(AudioClip c) { }
        public void Stop() { }
    }

    // Holds the parameters the game sets; there are no animation clips to run.
    public class Animator : Behaviour
    {
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        Dictionary<string, int> ints = new Dictionary<string, int>();
        public string state { get; private set; }

        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { bool v; bools.TryGetValue(name, out v); return v; }
        public void SetInteger(string name, int value) { ints[name] = value; }
        public void Play(string stateName) { state = stateName; }
    }
}
