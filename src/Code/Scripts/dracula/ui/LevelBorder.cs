/*
 * UI window holding a border mesh that can be stretched horizontally to match the camera width.
 */
using UnityEngine;
using ni.camera;
using ni.game.based;
using ni.game.based.ui;
using ni.tween;
using ni.ui;
using ni.utils.str;

namespace dracula.ui {
    public class LevelBorder : UIWindowBase {
        private MeshAnimatorObject myBorder;
        
        public LevelBorder() : base() { }
        
        protected override void onCreated() {
            myBorder = getChildByName<MeshAnimatorObject>("Border");
        }

        public void fitToWidth() {
            // Scales x by getMaxX21x9 divided by 9.6, so 9.6 keeps scale 1 and 12 gives 1.25.
            myBorder.transform.localScale = myBorder.transform.localScale.SetX(CameraUtils.getMaxX21x9() / 9.6f);
        }
    } //End class
} //End namespace
