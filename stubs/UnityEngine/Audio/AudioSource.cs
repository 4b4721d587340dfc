// Stand-in for Unity's AudioSource, AudioClip and AudioListener: nothing is heard, but playback runs on the game's unscaled clock so isPlaying and time behave (a clip ends after its length; AudioListener.pause holds sources that don't ignore it).
using System;

namespace UnityEngine
{
    public enum AudioDataLoadState
    {
        Unloaded = 0,
        Loading = 1,
        Loaded = 2,
        Failed = 3
    }

    public enum AudioClipLoadType
    {
        DecompressOnLoad = 0,
        CompressedInMemory = 1,
        Streaming = 2
    }

    public sealed class AudioClip : Object
    {
        private int mySamples;
        private int myChannels = 1;
        private int myFrequency = 44100;
        private AudioDataLoadState myLoadState = AudioDataLoadState.Loaded;
        private float[] myData;

        private AudioClip()
        {
        }

        // As Unity: a clip of lengthSamples samples per channel at frequency Hz (length = lengthSamples / frequency seconds).
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            if (lengthSamples < 0) throw new ArgumentException("AudioClip.Create: lengthSamples can't be negative");
            if (channels <= 0) throw new ArgumentException("AudioClip.Create: channels must be positive");
            if (frequency <= 0) throw new ArgumentException("AudioClip.Create: frequency must be positive");
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.mySamples = lengthSamples;
            clip.myChannels = channels;
            clip.myFrequency = frequency;
            clip.myData = new float[(long)lengthSamples * channels];
            return clip;
        }

        public float length { get { return myFrequency > 0 ? (float)mySamples / myFrequency : 0f; } }

        public int samples { get { return mySamples; } }

        public int channels { get { return myChannels; } }

        public int frequency { get { return myFrequency; } }

        public AudioDataLoadState loadState { get { return myLoadState; } }

        public AudioClipLoadType loadType { get { return AudioClipLoadType.DecompressOnLoad; } }

        public bool preloadAudioData { get { return true; } }

        public bool loadInBackground { get { return false; } }

        public bool LoadAudioData()
        {
            myLoadState = AudioDataLoadState.Loaded;
            return true;
        }

        public bool UnloadAudioData()
        {
            myLoadState = AudioDataLoadState.Unloaded;
            return true;
        }

        public bool GetData(float[] data, int offsetSamples)
        {
            if (data == null || myData == null) return false;
            long start = (long)offsetSamples * myChannels;
            for (long i = 0; i < data.Length && start + i < myData.Length; i++) data[i] = myData[start + i];
            return true;
        }

        public bool SetData(float[] data, int offsetSamples)
        {
            if (data == null || myData == null) return false;
            long start = (long)offsetSamples * myChannels;
            for (long i = 0; i < data.Length && start + i < myData.Length; i++) myData[start + i] = data[i];
            return true;
        }
    }

    public class AudioBehaviour : Behaviour
    {
    }

    public sealed class AudioListener : AudioBehaviour
    {
        private static float ourVolume = 1f;
        private static bool ourPause;
        private static float ourPausedSince;
        private static float ourPausedTotal;

        public static float volume
        {
            get { return ourVolume; }
            set { ourVolume = Mathf.Clamp01(value); }
        }

        public static bool pause
        {
            get { return ourPause; }
            set
            {
                if (value == ourPause) return;
                float now = Time.unscaledTime;
                if (value) ourPausedSince = now;
                else ourPausedTotal += now - ourPausedSince;
                ourPause = value;
            }
        }

        // Total unscaled time the listener has been paused, up to now.
        internal static float StandInPausedTotal(float now)
        {
            return ourPausedTotal + (ourPause ? now - ourPausedSince : 0f);
        }
    }

    public sealed class AudioSource : AudioBehaviour
    {
        private AudioClip myClip;
        private float myVolume = 1f;
        private float myPitch = 1f;
        private bool myPlaying;
        private bool myPaused;
        // Playback position in clip seconds at the last sync, and the clock values of that sync.
        private float myPosition;
        private float mySyncedAt;
        private float mySyncedListenerPause;
        // A one-shot holds isPlaying until this clock time (listener pauses not counted).
        private float myOneShotEnd = float.NegativeInfinity;

        public AudioClip clip
        {
            get { return myClip; }
            set { myClip = value; }
        }

        public float volume
        {
            get { return myVolume; }
            set { myVolume = Mathf.Clamp01(value); }
        }

        public float pitch
        {
            get { return myPitch; }
            set { Sync(); myPitch = value; }
        }

        public bool loop { get; set; }

        public bool mute { get; set; }

        public bool playOnAwake { get; set; }

        public bool ignoreListenerPause { get; set; }

        public bool ignoreListenerVolume { get; set; }

        public int priority { get; set; }

        public float spatialBlend { get; set; }

        public float panStereo { get; set; }

        public bool bypassEffects { get; set; }

        public UnityEngine.Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }

        private float Now()
        {
            return Time.unscaledTime;
        }

        // Moves the playback position on to now: the clock less any listener pause (unless ignored), times the pitch.
        private void Sync()
        {
            float now = Now();
            float listenerPaused = AudioListener.StandInPausedTotal(now);
            if (myPlaying && !myPaused)
            {
                float elapsed = now - mySyncedAt;
                if (!ignoreListenerPause) elapsed -= listenerPaused - mySyncedListenerPause;
                if (elapsed > 0f) myPosition += elapsed * Math.Abs(myPitch);
                float len = myClip != null ? myClip.length : 0f;
                if (loop)
                {
                    if (len > 0f) myPosition %= len;
                }
                else if (myPosition >= len)
                {
                    myPosition = 0f;
                    myPlaying = false;
                }
            }
            mySyncedAt = now;
            mySyncedListenerPause = listenerPaused;
        }

        public bool isPlaying
        {
            get
            {
                Sync();
                return (myPlaying && !myPaused) || Now() < myOneShotEnd;
            }
        }

        public float time
        {
            get { Sync(); return myPosition; }
            set
            {
                Sync();
                float len = myClip != null ? myClip.length : 0f;
                myPosition = Math.Max(0f, Math.Min(value, len));
            }
        }

        public int timeSamples
        {
            get { return myClip != null ? (int)(time * myClip.frequency) : 0; }
            set { if (myClip != null) time = (float)value / myClip.frequency; }
        }

        public void Play()
        {
            Sync();
            if (myClip == null) return;
            myPosition = 0f;
            myPlaying = true;
            myPaused = false;
        }

        public void Play(ulong delay)
        {
            Play();
        }

        public void PlayDelayed(float delay)
        {
            Play();
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) return;
            float end = Now() + clip.length / Math.Max(0.01f, Math.Abs(myPitch));
            if (end > myOneShotEnd) myOneShotEnd = end;
        }

        public void Stop()
        {
            Sync();
            myPlaying = false;
            myPaused = false;
            myPosition = 0f;
            myOneShotEnd = float.NegativeInfinity;
        }

        public void Pause()
        {
            Sync();
            if (myPlaying) myPaused = true;
        }

        public void UnPause()
        {
            Sync();
            myPaused = false;
        }
    }
}
