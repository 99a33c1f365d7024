// Stand-in for the Unity engine: sprites, animation, camera, screen, sound and saved settings.
// They keep their values and draw nothing; a sound played is printed. Written from the game's
// calls, not from Unity's source.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Animator : Component
    {
        /// <summary>
        /// The state last played.
        /// </summary>
        public string state;

        public void Play(string stateName, int layer)
        {
            state = stateName;
        }
    }

    public class Camera : Component
    {
        public float orthographicSize = 5;

        /// <summary>
        /// The first active camera.
        /// </summary>
        public static Camera main { get => FindObjectOfType<Camera>(); }
    }

    public static class Screen
    {
        public static int width { get => 1920; }
        public static int height { get => 1080; }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    /// <summary>
    /// The speaker: each sound played is printed with its volume.
    /// </summary>
    public class AudioSource : Component
    {
        public float pitch = 1;

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            Console.WriteLine("♪ {0} {1:0.##}", clip.name, volumeScale);
        }
    }

    /// <summary>
    /// Kept in a small file in the working folder.
    /// </summary>
    public static class PlayerPrefs
    {
        const string FILE = "PlayerPrefs.txt";

        public static int GetInt(string key, int defaultValue)
        {
            return Load().TryGetValue(key, out var value) ? value : defaultValue;
        }
        public static void SetInt(string key, int value)
        {
            var prefs = Load();
            prefs[key] = value;
            var lines = new List<string>();
            foreach (var pair in prefs)
                lines.Add(pair.Key + "=" + pair.Value);
            File.WriteAllLines(FILE, lines);
        }
        static Dictionary<string, int> Load()
        {
            var prefs = new Dictionary<string, int>();
            if (File.Exists(FILE))
            {
                foreach (var line in File.ReadAllLines(FILE))
                {
                    int i = line.LastIndexOf('=');
                    if (i > 0)
                        prefs[line.Substring(0, i)] = int.Parse(line.Substring(i + 1));
                }
            }
            return prefs;
        }
    }
}
