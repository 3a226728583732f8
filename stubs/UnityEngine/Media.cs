// Stand-in for the Unity engine: animation and audio. The clips are placeholders; the speaker prints each clip that starts.
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class AnimationState
    {
        public float normalizedTime;
    }

    public class Animation : Behaviour
    {
        internal string clip;
        float time;

        public AnimationState this[string name]
        {
            // Each read makes a new state, so writing normalizedTime has no effect, unlike Unity;
            // the time is not scaled by clip length, so every clip lasts one second.
            get { return new AnimationState { normalizedTime = name == clip ? time : 0 }; }
        }

        public void Play(string name)
        {
            clip = name;
            time = 0;
        }

        public bool IsPlaying(string name)
        {
            return name == clip && time < 1;
        }

        internal override void Tick()
        {
            time += Time.deltaTime;
        }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        bool playing;
        float time;

        public bool isPlaying { get { return playing && (loop || time < clip.length); } }

        public void Play()
        {
            if (clip != null && enabled)
            {
                playing = true;
                time = 0;
                Device.Print("play " + clip.name);
            }
        }

        public void Stop()
        {
            playing = false;
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            Device.Print("play " + clip.name);
        }

        internal override void Tick()
        {
            time += 1 / 60f;
        }

        internal override void Switched()
        {
            if (enabled)
            {
                Play();
            }
            else
            {
                Stop();
            }
        }
    }

    public static class Resources
    {
        public static Object[] LoadAll(string path)
        {
            var folder = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (!Directory.Exists(folder))
            {
                return new Object[0];
            }
            // Only .wav files load here, each as an AudioClip, unlike Unity's Resources, which
            // holds any asset type.
            return Directory.GetFiles(folder, "*.wav").OrderBy(f => f).Select(Clip).ToArray();
        }

        static Object Clip(string file)
        {
            var bytes = File.ReadAllBytes(file);
            float bytesPerSecond = 1, data = 0;
            for (int at = 12; at + 8 <= bytes.Length; at += 8 + BitConverter.ToInt32(bytes, at + 4))
            {
                var id = Encoding.ASCII.GetString(bytes, at, 4);
                if (id == "fmt ")
                {
                    bytesPerSecond = BitConverter.ToInt32(bytes, at + 16);
                }
                if (id == "data")
                {
                    data = BitConverter.ToInt32(bytes, at + 4);
                }
            }
            return new AudioClip { name = Path.GetFileNameWithoutExtension(file), length = data / bytesPerSecond };
        }
    }
}
