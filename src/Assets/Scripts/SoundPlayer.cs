/*
 * Loads every clip from the Resources "Sounds" folder into a static name-to-clip map and plays
 * clips by name, either one-shot or looped. Because the maps and flags are static, PlaySound needs
 * no instance, but Awake must have run first; Awake rebuilds both maps each time a SoundPlayer
 * awakes. A forced sound mutes the music player for the clip's length, and Update unmutes it once
 * that time has counted down.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;

public class SoundPlayer : MonoBehaviour
{    
    public static SoundPlayer instance;

    public static bool Enabled = true;

    static Dictionary<string, AudioClip> sounds;
    static Dictionary<string, AudioSource> soundsLooped;

    void Awake()
    {
        instance = this;

        sounds = new Dictionary<string, AudioClip>();
        soundsLooped = new Dictionary<string, AudioSource>();

        LoadSounds();
    }

    private void LoadSounds()
    {
        Object[] sounds = Resources.LoadAll("Sounds");
        foreach (Object item in sounds)
        {
            AudioClip clip = (AudioClip)item;
            SoundPlayer.sounds.Add(clip.name, clip);
        }
    }

    //Чтобы поставить на паузу музыку
    static bool muteMusicMode = false;
    static float muteMusic = 0; 
    /// <summary>
    /// Counts down only while music is enabled. The countdown uses scaled deltaTime, so a zero
    /// timeScale is lifted to 1 to let it advance; when it ends, time is set to 0 and the music is
    /// unmuted.
    /// </summary>
    void Update()
    {
        if (MusicPlayer.Enabled)
        {
            if (muteMusicMode)
            {
                if (Time.deltaTime == 0)
                {
                    Time.timeScale = 1;
                }
                if (muteMusic > 0) //если музыку выключали
                {
                    muteMusic -= Time.deltaTime;
                }
                else
                {
                    Time.timeScale = 0;
                    MusicPlayer.Instance.GetComponent<AudioSource>().mute = false;
                    muteMusicMode = false;
                }
            }
        }
    }

    /// <summary>
    /// Creates one extra AudioSource per name on the first request and reuses it afterwards;
    /// returns true only when this call started playback.
    /// </summary>
    public bool PlayLoopSound(string name) 
    {
        if (Enabled)
        {

            if (!soundsLooped.ContainsKey(name))
            {
                soundsLooped.Add(name, gameObject.AddComponent<AudioSource>());
                soundsLooped[name].clip = sounds[name];
                soundsLooped[name].Play();
                return true;
            }
            else
            {
                if (!soundsLooped[name].isPlaying)
                {
                    soundsLooped[name].Play();
                    return true;
                }
                return false;
            }
        }
        
        return false;
    }



    public static void PlaySound(string name, bool forced = false)
    {
        if (Enabled)
        {
            if (forced)
            {
                Time.timeScale = 1;
                muteMusicMode = true;
                muteMusic = sounds[name].length;
                MusicPlayer.Instance.GetComponent<AudioSource>().mute = true;
            }

            try
            {
                if(!sounds.ContainsKey(name))
                {
                    // An unknown name is treated as a substring and one matching key is picked at
                    // random, so "hit" could pick "hit1" or "hit2"; if none match, indexing the
                    // empty list throws and the catch logs the message.
                    name = GetRandomSound(name);
                }
                AudioSource.PlayClipAtPoint(sounds[name], Vector3.zero);            
            }
            catch
            {
                Debug.Log("No sound founded");
            }
        }
    }

    static string GetRandomSound(string name)
    {
        var names = new List<string>();
        foreach (var item in sounds)
        {
            if (item.Key.Contains(name))
            {
                names.Add(item.Key);
            }
        }
        return names[(int)(Random.value * (names.Count))];
    }
}
