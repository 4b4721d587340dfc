// Stand-in for Unity's UnityEngine.Audio mixer groups: nothing is mixed.
namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
    }
}
