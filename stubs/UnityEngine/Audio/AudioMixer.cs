// Stand-in for Unity's UnityEngine.Audio mixer assets: they hold their names and exposed parameters; nothing is mixed.
using System;
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly List<AudioMixerGroup> myGroups = new List<AudioMixerGroup>();

        public AudioMixer()
        {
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
    }
}
