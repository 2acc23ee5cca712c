/*
 * Indexes the assigned clips by name once at start, then plays a requested clip on one shared
 * source, cutting off whatever it played before.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public Dictionary<string, AudioClip> EffectDic = new Dictionary<string, AudioClip>();

    public static AudioManager Instance;
    public AudioClip[] AudioEffects;
    public AudioSource EffectSource;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        foreach (AudioClip item in AudioEffects)
        {
            // Duplicate clip names make Add throw.
            EffectDic.Add(item.name, item);
        }
    }

    public void PlayAudioEffect(string effectName)
    {
        // Unknown names throw KeyNotFoundException.
        EffectSource.clip = EffectDic[effectName];
        EffectSource.Play();
    }
}
