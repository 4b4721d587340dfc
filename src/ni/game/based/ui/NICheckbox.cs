/*
 * A checkbox on NIButtonBase that shows one of eight sprites: the button state index, plus 4 when
 * checked. Each click toggles the checked flag in onBeforeClick and plays a sound. Every state
 * change or setChecked call refreshes the sprite from that combined index. Skin names come from
 * PNG files in the common checkboxes texture folder, and loading through serialization ends by
 * calling setSprites with the stored path.
 */
using System.IO;
using ni.algo.data;
using ni.events;
using ni.io.file;
using ni.serialization;
using ni.utils.str;
using UnityEngine;

namespace ni.game.based.ui
{
    [ExecuteInEditMode]
    public class NICheckbox : NIButtonBase
    {
        [SerializeField]
        private Sprite[] mySprites = new Sprite[8];
        public DropDownList CheckboxSkin = new DropDownList("CheckboxSkinEnum");
        private string mySpritesPath = string.Empty;
        private bool myChecked = false;

        public NICheckbox() 
        {
        }

        public override void serialize(JsonSerializer serializer)
        {
            base.serialize(serializer);
            serializer.add("spritesPath", mySpritesPath);
        }

        protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate)
        {
            mySpritesPath = serializer.getString("spritesPath", string.Empty);
            base._unSerializeImpl(serializer, false);
            if (callOnCreate)
                onCreated();

            setSprites(mySpritesPath);
        }
        protected int _getCurrentState()
        {
            int stateIndex = (int)getCurrentState();
            // Example: a state with value 2 shows sprite 2 unchecked and sprite 6 checked.
            if (myChecked)
                stateIndex = stateIndex + 4;
            return stateIndex;
        }

        protected override void onBeforeClick()
        {
            // NIButtonBase calls onBeforeClick before the listeners, so listeners already read the
            // toggled value.
            setChecked(!myChecked);
            if (StringUtils.isValidString(myClickSound))
                Core.audioManager.playSound(myClickSound, false);
            else
                Core.audioManager.playSound(SystemConstants.DefaultCheckboxClickSound);
        }

        /// <summary>
        /// Both arguments are ignored; the sprite depends only on the current state and the checked
        /// flag.
        /// </summary>
        protected override void onSetState(NIButtonStates previousState, NIButtonStates currentState)
        {
            updateSprite();
        }

        void updateSprite()
        {
            int stateIndex = _getCurrentState();
            if (mySprites[stateIndex] == null)
                log.e("red", "NICheckbox", "Sprite '" + mySpritesPath + "_" + stateIndex + "' for state " + stateIndex + " not found in button '" + name + "'");

            setSprite(mySprites[stateIndex]);
        }

        public void setChecked(bool isChecked)
        {
            // No state change is involved, so onSetState isn't called and the sprite is refreshed
            // directly.
            myChecked = isChecked;
            updateSprite();
        }

        public bool isChecked()
        {
            return myChecked;
        }

        public void setSprites(string pathTo8StateImage)
        {
            mySpritesPath = pathTo8StateImage;
            myPath = Str.create(pathTo8StateImage + "_0");
            for (int i = 0; i < mySprites.Length; i++)
            {
                Resource<Sprite> spriteState = Core.resourceManager.getResource<Sprite>(Str.create(pathTo8StateImage + "_" + i));
                // Each slot takes path_i for i from 0 to 7; a missing sprite is logged and its
                // slot left null.
                mySprites[i] = spriteState.resObject as Sprite;
                if (spriteState.resObject == null)
                    log.e("red", "NICheckbox", "Sprite '" + pathTo8StateImage + "_" + i + "' not found in button '" + name + "'");
            }
            SpriteRenderer mySpriteRenderer = gameObject.GetOrCreate<SpriteRenderer>();
            setState(NIButtonStates.up);
            setSprite(mySprites[0]);
            registerHoverCollider(getCollider());
        }

        public static string[] getCheckboxSkinNames()
        {
            log.i("green", "debug", "getSkinNames");
            string path = STDPath.AssetsResourcesCommonTexturesPath + "/ui/checkboxes/";

            // A missing folder is logged and gives an empty array.
            if (Directory.Exists(path))
            {
                string[] skinNames = Directory.GetFiles(path, "*.png");
                for (int i = 0; i < skinNames.Length; i++)
                {
                    skinNames[i] = Path.GetFileNameWithoutExtension(skinNames[i]);
                }

                return skinNames;
            }

            Debug.Log("Path does not exist: " + path);
            return new string[0];
        }

        [ni.attrs.button.Button]
        public void applyCheckboxSkin()
        {
            // A skin name maps to "Textures/ui/checkboxes/<name>", whose _0 to _7 sprites
            // setSprites loads.
            setSprites("Textures/ui/checkboxes/" + CheckboxSkin.value);
        }

        protected override void onHoverEnter()
        {
            base.onHoverEnter();
            // The sound plays even when the base ignored the hover because the checkbox is
            // disabled.
            if (StringUtils.isValidString(myHoverSound))
                Core.audioManager.playSound(myHoverSound, false);
            else
                Core.audioManager.playSound(SystemConstants.DefaultCheckboxHoverSound);
        }
    }
}
