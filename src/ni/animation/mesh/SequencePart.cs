using ni.utils.str;

namespace ni.animation.mesh
{
    /** An animator attached to a sequence of another animator (or to the whole animator as a part) */
    public class SequencePart
    {
        public MeshAnimator mySequencePart;
        // name of the main sequence (or of the part) the part belongs to
        public Str mySequenceName;
        // full name of the part's sequence as it is written in the animator's data
        public Str myOriginalSequenceName;
        public SequenceAlignment myAlignment = SequenceAlignment.NORMAL;
        public SequenceAlignment myTimeAlignment = SequenceAlignment.NORMAL;
        // independent parts play their own sequence of the same name instead of following the owner's frames
        public bool myIndependent;
    }
}
