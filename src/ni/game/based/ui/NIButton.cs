/*
 * A sprite button: it loads four sprites named path_0 to path_3 and shows the one whose index
 * equals the current NIButtonStates value, while NIButtonBase drives state changes and clicks.
 * Entering the down state nudges child TextObjects down by 0.01 world units and leaving it moves
 * them back, with myWasDown guarding so the nudge isn't applied twice. Clicks and hovers play the
 * configured sound or a system default, and skin names come from PNG files in the common buttons
 * texture folder.
 */
using System.IO;
using ni.algo.data;
using ni.events;
using ni.game.based.text;
using ni.io.file;
using ni.serialization;
using ni.utils.str;
using UnityEngine;

namespace ni.game.based.ui
{
    [ExecuteInEditMode]
    public class NIButton : NIButtonBase
    {
        /// <summary>
        /// Indexed by the NIButtonStates value; slot 0 is also the sprite set on load.
        /// </summary>
        [SerializeField]
        private Sprite[] mySprites = new Sprite[4];
        public DropDownList Skin = new DropDownList("ButtonSkinEnum");
        private string mySpritesPath = string.Empty;
        public ni.editors.NIButtonSkinApplier SkinApplier;
        private bool myWasDown = false;

        public NIButton()
        {
        }
        protected override void onCreated()
        {
            base.onCreated();
            SkinApplier = new ni.editors.NIButtonSkinApplier(this);
        }
        public override void serialize(JsonSerializer serializer)
        {
            base.serialize(serializer);
            serializer.add("spritesPath", mySpritesPath);
        }

        protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate)
        {
            // The path is read before base and onCreated run, and setSprites comes last because it
            // needs the button fully created.
            mySpritesPath = serializer.getString("spritesPath", string.Empty);
            base._unSerializeImpl(serializer, false);
            if (callOnCreate) 
                onCreated();
            
            setSprites(mySpritesPath);
        }

        protected override void onSetState(NIButtonStates previousState, NIButtonStates currentState)
        {
            int stateIndex = (int)currentState;
            // A missing sprite is logged, and setSprite is still called with null.
            if (mySprites[stateIndex] == null)
                log.e("red", "NIButton", "Sprite '" + mySpritesPath + "_" + stateIndex +"' for state " + stateIndex + " not found in button '"+name+"'");

            setSprite(mySprites[stateIndex]);
            if (!myWasDown && currentState == NIButtonStates.down)
            {
                myWasDown = true;
                TextObject[] textObjects = GetComponentsInChildren<TextObject>();
                foreach (TextObject textObj in textObjects)
                {
                    Vector3 pos = textObj.gameObject.transform.position;
                    textObj.gameObject.transform.position = pos.SetY(pos.y - 0.01f);
                }
            }
            else if (myWasDown && currentState != NIButtonStates.down)
            {
                myWasDown = false;
                TextObject[] textObjects = GetComponentsInChildren<TextObject>();
                foreach (TextObject textObj in textObjects)
                {
                    Vector3 pos = textObj.gameObject.transform.position;
                    textObj.gameObject.transform.SetY(pos.y + 0.01f);
                }
            }
        }

        public void setSprites(string pathTo4StateImage)
        {
            mySpritesPath = pathTo4StateImage;
            // myPath records the name of the first state sprite.
            myPath = Str.create(pathTo4StateImage+"_0");
            for (int i = 0; i < mySprites.Length; i++)
            {
                Resource<Sprite> spriteState = Core.resourceManager.getResource<Sprite>(Str.create(pathTo4StateImage + "_" + i));
                // Missing sprites are logged and left null instead of stopping the load.
                if (spriteState == null || spriteState.resObject == null)
                    log.e("red", "NIButton", "Sprite '" + pathTo4StateImage + "_" + i + "' not found in button '"+name+"'");
                mySprites[i] = spriteState != null ? spriteState.resObject : null;
            }
            SpriteRenderer mySpriteRenderer = gameObject.GetOrCreate<SpriteRenderer>();
            // setState does nothing when the state is already up, so the up sprite is also set
            // directly.
            setState(NIButtonStates.up);
            setSprite(mySprites[0]);
            registerHoverCollider(getCollider());
        }

        /// <summary>
        /// Lists PNG files in the common buttons folder and strips path and extension, so
        /// ".../ui/buttons/blue.png" gives "blue".
        /// </summary>
        public static string[] getSkinNames()
        {
            log.i("green", "debug", "getSkinNames");
            string[] skinNames = Directory.GetFiles(STDPath.AssetsResourcesCommonTexturesPath + "/ui/buttons/", "*.png");
            for (int i = 0; i < skinNames.Length; i++)
            {
                skinNames[i] = Path.GetFileNameWithoutExtension(skinNames[i]);
            }

            return skinNames;
        }

        public void applySkin()
        {
            // A skin name maps to "Textures/ui/buttons/<name>", whose _0 to _3 sprites setSprites
            // loads.
            setSprites("Textures/ui/buttons/" + Skin.value);
        }

        protected override void onBeforeClick()
        {
            base.onBeforeClick();
            // A custom click sound from serialization takes precedence; otherwise the default
            // click sound plays.
            if (StringUtils.isValidString(myClickSound))
                Core.audioManager.playSound(myClickSound, false);
            else
                Core.audioManager.playSound(SystemConstants.DefaultButtonClickSound);
        }

        protected override void onHoverEnter()
        {
            base.onHoverEnter();
            if (StringUtils.isValidString(myHoverSound))
                Core.audioManager.playSound(myHoverSound, false);
            else
                Core.audioManager.playSound(SystemConstants.DefaultButtonHoverSound);
        }
    }
}
