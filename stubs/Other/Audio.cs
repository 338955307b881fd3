// Stand-in for Unity's Audio module (AudioClip, AudioSource, AudioSettings); Unity is not rebuilt here.
// No sound is made: a source plays on the engine's unscaled clock, and isPlaying runs out at the clip's length.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        AudioClip() { }

        public int samples { get; private set; }
        public int frequency { get; private set; }
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
        }
    }

    public static class AudioSettings
    {
        // Seconds since the start, on the engine's unscaled clock.
        public static double dspTime { get { return Time.unscaledTime; } }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;

        // For the host's look: the last clip given to PlayOneShot.
        [System.NonSerialized] public AudioClip lastOneShot;

        bool playing;
        AudioClip playingClip;
        double startTime;
        readonly List<KeyValuePair<AudioClip, double>> oneShots = new List<KeyValuePair<AudioClip, double>>();

        public void Play() { Begin(AudioSettings.dspTime); }
        public void PlayScheduled(double time) { Begin(time); }

        void Begin(double at)
        {
            playing = clip != null;
            playingClip = clip;
            startTime = at;
        }

        public void Stop()
        {
            playing = false;
            oneShots.Clear();
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null) return;
            lastOneShot = clip;
            oneShots.Add(new KeyValuePair<AudioClip, double>(clip, AudioSettings.dspTime));
        }

        // A scheduled clip counts as playing before it starts, as in Unity.
        public bool isPlaying
        {
            get
            {
                if (!enabled || gameObject == null || !gameObject.activeInHierarchy) return false;
                double now = AudioSettings.dspTime;
                if (playing && !loop && now - startTime >= playingClip.length) playing = false;
                oneShots.RemoveAll(s => now - s.Value >= s.Key.length);
                return playing || oneShots.Count > 0;
            }
        }
    }
}
