// Stand-in for Unity's UnityEngine.Audio mixer assets: they hold their names and exposed parameters; nothing is mixed.
using System;
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> myParameters = new Dictionary<string, float>();
        private readonly List<AudioMixerGroup> myGroups = new List<AudioMixerGroup>();

        public AudioMixer()
        {
        }

        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        public bool SetFloat(string name, float value)
        {
            myParameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return myParameters.TryGetValue(name, out value);
        }

        public bool ClearFloat(string name)
        {
            return myParameters.Remove(name);
        }

        // Groups whose name contains subPath (all of them for null or empty).
        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            List<AudioMixerGroup> res = new List<AudioMixerGroup>();
            foreach (AudioMixerGroup g in myGroups)
            {
                if (string.IsNullOrEmpty(subPath) || (g.name != null && g.name.IndexOf(subPath, StringComparison.Ordinal) >= 0)) res.Add(g);
            }
            return res.ToArray();
        }

        internal void StandInAddGroup(AudioMixerGroup group)
        {
            myGroups.Add(group);
        }
    }

    public class AudioMixerGroup : Object
    {
        private AudioMixer myMixer;

        public AudioMixerGroup()
        {
        }

        public AudioMixerGroup(AudioMixer mixer, string name)
        {
            myMixer = mixer;
            this.name = name;
            if (mixer != null) mixer.StandInAddGroup(this);
        }

        public AudioMixer audioMixer { get { return myMixer; } }
    }
}
