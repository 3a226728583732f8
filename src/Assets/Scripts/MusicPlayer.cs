/*
 * Plays random tracks from the Resources "Music" folder on its own AudioSource without looping,
 * and starts another random track whenever the current one ends. The static Enabled flag, toggled
 * by the main menu, makes Update stop playback and Play skip new tracks.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]
public class MusicPlayer : MonoBehaviour
{
    public static MusicPlayer Instance;

    public static bool Enabled = true;

    List<AudioClip> sounds;
    private bool looped = false;

    // Use this for initialization
    void Start()
    {
        Instance = this;

        sounds = new List<AudioClip>();
        LoadSounds();

        PlayRandomTrack();
    }

    void LoadSounds()
    {
        Object[] tracks = Resources.LoadAll("Music");

        foreach (Object item in tracks)
        {
            sounds.Add((AudioClip)item);
        }
    }

    void Play(int i)
    {
        if (Enabled)
        {
            try
            {
                GetComponent<AudioSource>().clip = sounds[i];
                GetComponent<AudioSource>().loop = false;
                GetComponent<AudioSource>().Play();
            }
            catch
            {               
                //do nothing
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!Enabled)
        {
            GetComponent<AudioSource>().Stop();
        }
        else if (!GetComponent<AudioSource>().isPlaying)
        {
            PlayRandomTrack();
        }
    }

    void PlayRandomTrack()
    {
        // Random.value can return 1, so the index is clamped: with 4 tracks, 1.0 gives 4, clamped
        // to 3. An empty list gives -1, and Play's catch swallows the indexing error.
        int randNumber = Mathf.Min((int)(Random.value * sounds.Count), sounds.Count - 1);
        Play(randNumber);
    }
}
