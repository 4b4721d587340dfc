/*
 * Extra level editor window choices; NONE is zero, so it is the default.
 */
namespace ni.leveleditor {

    public enum AdditionalWindowType {
        NONE,
        PROPERTIES,
        LAYERS,
        GLOBALS
    }

}
