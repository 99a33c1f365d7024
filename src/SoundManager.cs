/*
 * Keeps one sound player alive across scene loads, giving each configured Sound its own child
 * GameObject with an AudioSource and indexing it by name. Play looks a sound up by that name and
 * does nothing for an unknown one.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    Dictionary<string, Sound> soundDic = new Dictionary<string, Sound>();
    public static SoundManager instance;

    [SerializeField] Sound[] sounds;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        for (int i = 0; i < sounds.Length; i++)
        {
            var go = new GameObject(string.Format("No.{0} {1}", i, sounds[i].Name));
            go.transform.parent = transform;

            sounds[i].Set(go.AddComponent<AudioSource>());
            // Dictionary.Add throws on a repeated name, so every Sound needs a distinct Name.
            soundDic.Add(sounds[i].Name, sounds[i]);
        }
    }

    public void Play(string soundName, bool randomPitch = false, float volume = 1)
    {
        if (soundDic.ContainsKey(soundName))
        {
            soundDic[soundName].Play(volume, randomPitch);
        }
    }
}
