/*
 * Shows one of two sprites and switches to the second while the pointer hovers over its box
 * collider. setSprites loads "<path>_0" and "<path>_1", shows the first, sizes the collider to it
 * and registers the collider for hover events. The hover callbacks then swap the sprites. Only the
 * path is serialized, and the sprites are reloaded from it on unserialize. A skin name picked from
 * png files in a folder can be applied through a button.
 */
using System.IO;
using ni.algo.data;
using ni.io.file;
using ni.resources;
using ni.serialization;
using ni.attrs.button;
using ni.ui;
using ni.utils.str;
using UnityEngine;

namespace ni.game.based.ui {
	/// <summary>
	/// Hoverable sprite object
	/// </summary>
	[ExecuteInEditMode]
	public class HoverableSpriteObject : SpriteObject {

		public delegate void onButtonPressed(NIButton self);

		public DropDownList Skin = new DropDownList("HoverableSpriteObjectSkinEnum");

		private bool myIsHovered = false;

		[SerializeField]
		private Sprite[] mySprites = new Sprite[2];

		private string mySpritesPath = string.Empty;

		public HoverableSpriteObject() {
		}

        protected override void onCreated() {
	        registerForUpdates();
        }

        public override void serialize(JsonSerializer serializer) {
			base.serialize(serializer);
			serializer.add("spritesPath", mySpritesPath);
        }

        protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate) {
			// A missing key gives an empty path, so "_0" and "_1" are looked up.
			this.mySpritesPath = serializer.getString("spritesPath", string.Empty);
			setSprites(mySpritesPath);

			// Passing false stops the base from calling onCreated, so it runs at most once, just
			// below.
			base._unSerializeImpl(serializer, false);
			if (callOnCreate) {
				onCreated();
			}
		}

		public bool isHovered() {
			return myIsHovered;
		}

		public void setSprites(string pathTo2StateImage) {
			mySpritesPath = pathTo2StateImage;
			// For "ui/btn" this gives "ui/btn_0".
			myPath = Str.create(pathTo2StateImage + "_0");
			for (int i = 0; i < mySprites.Length; i++) {
				// With "ui/btn", index 0 loads "ui/btn_0" (normal) and index 1 loads "ui/btn_1"
				// (hovered); a missing one stays null and is logged.
				var res = Core.resourceManager.getResource<Sprite>(Str.create(pathTo2StateImage + "_" + i));
				this.mySprites[i] = res != null ? res.resObject : null;

				if (this.mySprites[i] == null) {
					log.e("red", "HoverableSpriteObject", "Sprite '" + pathTo2StateImage + "_" + i + "' not found in hoverableSpriteObject '" + this.name + "'");
				}
            }

            gameObject.GetOrCreate<SpriteRenderer>();
			setCollider(gameObject.GetOrCreate<BoxCollider>());
            myIsHovered = false;
            // The collider is sized only when the normal sprite was found.
            if (this.mySprites[0] != null) {
                setSprite(this.mySprites[0]);
                setColliderSize(this.mySprites[0].bounds.size.x, this.mySprites[0].bounds.size.y);
            }
            registerHoverCollider(this.getCollider());
        }

        protected override void onHoverEnter() {
            myIsHovered = true;
            // This is null if the hover sprite was not found.
            setSprite(this.mySprites[1]);
        }

        protected override void onHoverLeave() {
            myIsHovered = false;
            setSprite(this.mySprites[0]);
        }

        public static string[] getSkinNames() {
			log.i("green", "debug", "getSkinNames");
			string res = STDPath.AssetsResourcesCommonTexturesPath + "/ui/hoverable_sprites/";
			if (Directory.Exists(res)) {
				var files = Directory.GetFiles(res, "*.png");
				for (int j = 0; j < files.Length; j++) {
					// For example, ".../red.png" becomes "red".
					files[j] = Path.GetFileNameWithoutExtension(files[j]);
				}
				return files;
			}
            return new string[] { };
        }

        [Button]
        public void applySkin()
        {
	        // Skin "red" gives "Textures/ui/hoverable_sprites/red".
	        setSprites(
		        $"Textures/ui/hoverable_sprites/{this.Skin.value}"
	        );
        }
    }
}
