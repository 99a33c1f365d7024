/*
 * Holds a named clip and plays it one-shot on the AudioSource given by Set, which must come before
 * Play, at pitch 1 or a random 0.8 to 1.2.
 */
using UnityEngine;

[System.Serializable]
public class Sound 
{
    AudioSource source;

    [SerializeField] string name;
    [SerializeField] AudioClip clip;

    public void Set(AudioSource source)
    {
        this.source = source;
    }
    public string Name
    {
        get { return this.name; }
    }
    public void Play(float volume, bool pitch = false)
    {
        if (pitch)
            source.pitch = Random.Range(0.8f, 1.2f);
        else
            source.pitch = 1;

        source.PlayOneShot(clip, volume);
    }
}
