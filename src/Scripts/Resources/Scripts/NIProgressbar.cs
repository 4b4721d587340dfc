/*
 * Shows a sprite-based progress bar whose filled part is a segment of a child Multiline named
 * "bar". A skin comes from one sprite path: "_0" is the background with a matching box collider,
 * "_bar" the bar texture and "_1" an optional child "upperLayer". setValue only stores the clamped
 * value. The per-frame update registered in onCreated compares the wanted segment width with the
 * current one and rewrites the bar's UVs and part width when they differ. Only the sprite path is
 * serialized, and restoring it reapplies the whole skin.
 */
namespace ni.game.based.ui {
    using UnityEngine;
    using ni.ui;
    using ni.algo.data;
    using ni.utils.str;
    using ni.resources;
    using ni.io.file;
    using ni.serialization;
    using ni.attrs.button;
    using System.IO;

    [ExecuteInEditMode]
    public class NIProgressbar : SpriteObject {
        private Multiline myBar;
        private SpriteObject myUpperLayer;
        private float myMaxValue = 100.0f;
        private float myMinValue = 0.0f;
        private float myCurrentValue = 0.0f;
        /// <summary>
        /// Horizontal UV bounds and width of the bar as found on first lookup; every redraw scales
        /// from these.
        /// </summary>
        private float myBarMinUVX;
        private float myBarMaxUVX;
        private float myBarWidth;
        private string mySpritesPath = string.Empty;

        public DropDownList Skin = new DropDownList("ProgressbarSkinEnum");

        protected override void onCreated() {
            base.onCreated();

            registerForUpdates();
        }

        /// <summary>
        /// Finds and caches the child once; the UV bounds and width are read at that moment, so
        /// they describe the bar as it was first found.
        /// </summary>
        public Multiline getMyBar() {
            if (myBar == null) {
                myBar = getChildByName<Multiline>("bar");
                if (myBar == null) {
                    Debug.LogError("bar was not found for UIWindowTasksObject object");
                    return null;
                }

                myBarMinUVX = myBar.myUVX[1];
                myBarMaxUVX = myBar.myUVX[3];
                myBarWidth = myBar.getWindowWidth();
            }
            return myBar;
        }

        public float getValue() {
            return myCurrentValue;
        }

        /// <summary>
        /// Clamps into [min, max] but does not redraw; onUpdateEvent picks up the change on its
        /// next run.
        /// </summary>
        public void setValue(float value) {
            if (value < myMinValue) {
                myCurrentValue = myMinValue;
            } else if (value > myMaxValue) {
                myCurrentValue = myMaxValue;
            } else {
                myCurrentValue = value;
            }
        }

        /// <summary>
        /// The range setters do not re-clamp the current value.
        /// </summary>
        public void setMinValue(float value) {
            myMinValue = value;
        }

        public float getMaxValue() {
            return myMaxValue;
        }

        public void setMaxValue(float value) {
            myMaxValue = value;
        }

        public override void serialize(JsonSerializer serializer) {
            base.serialize(serializer);
            serializer.add("spritesPath", mySpritesPath);
        }

        protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate = false) {
            mySpritesPath = serializer.getString("spritesPath", string.Empty);
            base._unSerializeImpl(serializer, false);

            // The skin is applied after the base has read its data, and onCreated runs only after
            // that.
            setSprites(mySpritesPath);

            if (callOnCreate) {
                onCreated();
            }
        }

        public void setSprites(string pathToImage) {
            mySpritesPath = pathToImage;

            // A missing background is only logged; the renderer and collider are still added, but
            // the sprite and collider size are left as they were.
            Resource<Sprite> background = Core.resourceManager.getResource<Sprite>(Str.create(pathToImage + "_0"));
            if (background == null || background.resObject == null) {
                log.e("red", "NIProgressbar", "Sprite \"" + pathToImage + "_0\" not found in progressbar \"" + name + "\"");
            }
            gameObject.GetOrCreate<SpriteRenderer>();
            setCollider(gameObject.GetOrCreate<BoxCollider>());
            if (background != null && background.resObject != null) {
                setSprite(background.resObject);
                setColliderSize(background.resObject.bounds.size.x, background.resObject.bounds.size.y);
            }

            if (getMyBar() != null) {
                getMyBar().setTexture(Str.create(pathToImage + "_bar"));
            }

            // The upper layer is looked up again on every call and may be absent; its sprite path
            // is also stored on the child.
            myUpperLayer = getChildByName<SpriteObject>("upperLayer");
            if (myUpperLayer != null) {
                myUpperLayer.myPath = Str.create(pathToImage + "_1");
                background = Core.resourceManager.getResource<Sprite>(Str.create(pathToImage + "_1"));
                if (background.resObject == null) {
                    log.e("red", "NIProgressbar", "Sprite \"" + pathToImage + "_1\" not found in progressbar \"" + name + "\"");
                }
                myUpperLayer.setSprite(background.resObject);
            }
        }

        public static string[] getSkinNames() {
            log.i("green", "debug", "getSkinNames");
            // Skin names are the PNG file names without extension in the progressbars texture
            // folder, so a file blue.png yields blue.
            string[] str = Directory.GetFiles(STDPath.AssetsResourcesCommonTexturesPath + "/ui/progressbars/", "*.png");
            for (int i = 0; i < str.Length; ++i) {
                str[i] = Path.GetFileNameWithoutExtension(str[i]);
            }
            return str;
        }

        [Button]
        public void applySkin() {
            // Skin.value is joined to the resource folder, so it must name a sprite set with the
            // _0 and _bar parts and an optional _1 part.
            setSprites("Textures/ui/progressbars/" + Skin.value);
        }

        protected override void onUpdateEvent() {
            if (getMyBar() != null) {
                // Fraction of the value range scaled to the bar's UV span: with UV 0.2 to 0.8 and
                // value 50 of 0..100 this gives 0.3, so myUVX[2] becomes 0.5 and part 3 gets 0.3
                // times the stored width.
                float percentValue = (myBarMaxUVX - myBarMinUVX) * (myCurrentValue - myMinValue) / (myMaxValue - myMinValue);
                // Rebuilding only when the part width differs keeps the per-frame update from
                // reapplying an unchanged bar.
                if (getMyBar().getPartWidth(3) != percentValue * myBarWidth) {
                    getMyBar().myUVX[2] = myBarMaxUVX - percentValue;
                    getMyBar().setPartWidth(3, percentValue * myBarWidth);
                    getMyBar().applyModifications();
                }
            }
        }
    }
}
