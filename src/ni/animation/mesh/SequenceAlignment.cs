namespace ni.animation.mesh
{
    /** Where a sequence part is placed against its main sequence (LEFT .. SHADOW),
     *  or when it is played (IN before it, OUT after it, NORMAL with it) */
    public enum SequenceAlignment
    {
        NORMAL,
        LEFT,
        RIGHT,
        UP,
        DOWN,
        TOP,
        BOTTOM,
        SHADOW,
        IN,
        OUT
    }
}
