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

    public sealed class AudioClip : Object
    {
        private int mySamples;
        private int myFrequency = 44100;
        private AudioDataLoadState myLoadState = AudioDataLoadState.Loaded;

        private AudioClip()
        {
        }

        public float length { get { return myFrequency > 0 ? (float)mySamples / myFrequency : 0f; } }

        public AudioDataLoadState loadState { get { return myLoadState; } }
    }

    public class AudioBehaviour : Behaviour
    {
    }

    public sealed class AudioListener : AudioBehaviour
    {
        private static bool ourPause;
        private static float ourPausedSince;
        private static float ourPausedTotal;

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

        public bool loop { get; set; }

        public bool mute { get; set; }

        public bool playOnAwake { get; set; }

        public bool ignoreListenerPause { get; set; }

        public int priority { get; set; }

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

        public void Play()
        {
            Sync();
            if (myClip == null) return;
            myPosition = 0f;
            myPlaying = true;
            myPaused = false;
        }
    }
}
