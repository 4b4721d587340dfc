/*
 * Button visual states; none is -1, below the 0–3 range of the real states.
 */
namespace ni.game.based.ui {

    public enum NIButtonStates {
        none = -1,
        up = 0,
        hover = 1,
        down = 2,
        disabled = 3
    };

}
