/*
 * Sprite-based display object that can be saved, loaded, hovered and clicked through an optional
 * box collider. Loading restores the hover flag, the collider state and the sprite path first,
 * then runs onCreated, which builds the collider from the sprite's size. The wanted collider state
 * is kept in a field, so it can be applied to a collider that is created or assigned later. Hover
 * only changes the look: setMaterialSettings swaps in the hover settings while the pointer is over
 * the object, and lazily allocates a material owned by this object, which is freed on destroy.
 */
using ni.resources;
using UnityEngine;
using ni.utils.str;
using ni.serialization;
using ni.utils.debug;
using ni.utils.material;

namespace ni.game.based
{
    public class SpriteObject : DisplayObject
    {
        //!! Хелперы
        private MaterialSettings myHoverMaterialSettings = new MaterialSettings(
            new Vector4(SystemConstants.HoverColorOffsetRed, SystemConstants.HoverColorOffsetGreen, SystemConstants.HoverColorOffsetBlue, 0f),
            StringUtils.fromHex(SystemConstants.HoverColorMultiplier));
        
        //! Конструктор
        protected SpriteObject()
        {
        }
        
        /// <summary>
        /// Replaces the settings applied while hovered; the new value shows on the next hover enter
        /// or leave, or on the next setMaterialSettings call.
        /// </summary>
        public void setHoverMaterialSettings(MaterialSettings hoverMaterialSettings)
        {
            myHoverMaterialSettings = hoverMaterialSettings;
        }

        public SpriteRenderer getRenderer()
        {
            // The lookup runs again on every call until a SpriteRenderer is found, because a
            // Renderer of another type casts to null.
            if (myRenderer == null)
            {
                myRenderer = gameObject.GetComponent<Renderer>() as SpriteRenderer;
            }
            return myRenderer;
        }


		//! \brief Анимированный ли спрайт
        private bool bAnimated;
        public Str myPath; //!< Путь к спрайту

        private bool myIsHoverable;
        private bool myIsHover;
        private Collider myCollider;
        private bool myIsColliderEnabled;
        
        private bool myHasOwnMaterial;
        
        private SpriteRenderer myRenderer;

        public override void serialize(JsonSerializer serializer)
        {
            base.serialize(serializer);

            // isHoverable is written only when true, because loading defaults it to false; the
            // collider state is read from the live collider when there is one.
            if (myIsHoverable) serializer.add("isHoverable", myIsHoverable);
            serializer.add("isColliderEnabled", isColliderEnabled());
            if (myPath != null)
            {
                serializer.add("file", myPath);
            }
        }

        protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate)
        {
            // The base is told not to run onCreated, so it runs once below, after the hover flag
            // and the sprite are restored; setHoverable in onCreated needs the sprite's size.
            base._unSerializeImpl(serializer, false);

            myIsHoverable = serializer.getBool("isHoverable", false);
            setColliderEnabled(serializer.getBool("isColliderEnabled", true));
            myPath = serializer.getStr("file");

            if (!Str.isNullOrEmpty(myPath))
            {
                setSprite(myPath);
            }

            if (callOnCreate)
            {
                onCreated();
            }            
        }


		protected void setColliderEnabled(bool state)
        {
            // The flag is stored even with no collider, so setHoverable and setCollider can apply
            // it later.
            myIsColliderEnabled = state;

            if (myCollider != null)
            {
                myCollider.enabled = state;
            }
        }

		protected bool isColliderEnabled()
        {
            var state = myIsColliderEnabled;
            if (myCollider != null)
            {
                state = myCollider.enabled;
            }

            return state;
        }

        
        protected override void onCreated()
        {
            base.onCreated();
            setHoverable(myIsHoverable);
        }
        

        protected override void onUpdateEvent()
        {
            base.onUpdateEvent();
            // The flag is set on the first update; later updates return here right after the base
            // update.
            if (bAnimated)
            {
                return;
            }
            
            bAnimated = true;
        }




        protected override void onDestroyEvent()
        {
            // Free some stuff
            if (myHasOwnMaterial)
            {
                MaterialUtils.freeMaterialComplexTint(this.getMaterial());
            }
        }

        //! Убрать текстуру
        public void removeSprite()
        {
            SpriteRenderer sr = getRenderer();
            if (!sr)
            {
                sr = this.addComponent<SpriteRenderer>();
            }
            sr.sprite = null;
        }

        //! Задать текстуру
        public void setSprite(UnityEngine.Sprite sprite)
        {
            Guard.NullArgument(sprite, "Sprite parameter is null");
            
            SpriteRenderer sr = getRenderer();
            if (!sr)
            {
                sr = this.addComponent<SpriteRenderer>();
            }
            sr.sprite = sprite;
        }

        //! Задать текстуру
        public void setSprite(Str pathName, bool isCommon = false)
        {
            // The path is recorded even if loading fails, so it is still saved; a missing resource
            // only logs a warning and leaves the current sprite.
            myPath = pathName;
            Resource<Sprite> sr;
            if (isCommon)
            {
                sr = Core.resourceManager.getCommonResource<Sprite>(pathName);
            }
            else
            {
                sr = Core.resourceManager.getResource<Sprite>(pathName);
            }

            if (sr != null && sr.resObject != null)
            {
                setSprite(sr.resObject);
            }
            else
            {
                Debug.LogWarning("Cannot find sprite resource: " + pathName);
            }
        }

        //! Получить размер текстуры
        public Vector2 getSize()
        {
            // Size in world units from the sprite bounds; a sprite must already be assigned.
            return getRenderer().sprite.bounds.size;
        }


        //! Получить размер текстуры
	    public Vector2 getSizeInPixels()
		{
            Sprite s = getRenderer().sprite;
			return s.rect.size;
		}

        protected override void setMaterialSettings(MaterialSettings settings)
        {
            // The requested settings become the base look even while hovered, so onHoverLeave can
            // restore them.
            myCurrentMaterialSettings.myColor = settings.myColor;
            myCurrentMaterialSettings.myColorOffset = settings.myColorOffset;
            
            if (myIsHover)
            {
                settings = myHoverMaterialSettings;
            }
            
            try
            {
                if (!myHasOwnMaterial)
                {
                    // A material is made for this object the first time settings are applied, so
                    // tint changes don't reach other objects.
                    var mat = MaterialUtils.allocMaterialComplexTint("spriteObject: " + this.name);
                    setMaterial(mat);
                    myHasOwnMaterial = true;
                }

                getMaterial().SetVector("_CustomColorOffset", settings.myColorOffset);
                getMaterial().SetColor("_Color", settings.myColor);
            }
            catch (MissingReferenceException exc)
            {
                throw exc;
            }
        }


		public void setHoverable(bool isHoverable)
		{
			myIsHoverable = isHoverable;
			if (isHoverable)
			{
				myCollider = gameObject.GetOrCreate<BoxCollider>();

				// The box matches the sprite bounds with zero depth, so a sprite must be set
				// before the object turns hoverable.
				setColliderSize(getSize().x, getSize().y);
                setColliderEnabled(myIsColliderEnabled);

                // Updates are registered only when the collider is enabled.
                if (isColliderEnabled())
				{
					registerForUpdates();
				}
			}
			else
			{
				// Only the reference is cleared, so registerHoverCollider below receives null.
				myCollider = null;
			}

			registerHoverCollider(myCollider);
		}
		
        
		public Collider getCollider()
		{
			return myCollider ;
		}


        public void setCollider(Collider collider)
        {
            myCollider = collider;
            setColliderEnabled(myIsColliderEnabled);
        }
        
        protected virtual void setColliderSize(float width, float height)
        {
            var boxCollider = myCollider as BoxCollider;
            boxCollider.size = new Vector3(width, height, 0.0f);
        }

		public virtual float getColliderWidth()
		{
		    // Assumes the collider is a BoxCollider; subclasses can override this for other
		    // shapes.
		    var boxCollider = myCollider as BoxCollider;
		    return boxCollider.size.x;
		}

		public virtual float getColliderHeight()
		{
            var boxCollider = myCollider as BoxCollider;
		    return  boxCollider.size.y;
		}
		
		protected override void onHoverEnter()
		{
			// The hover flag is kept even when not hoverable, but the look only changes for
			// hoverable objects.
			myIsHover = true;
			if (myIsHoverable)
			{
				setMaterialSettings(myCurrentMaterialSettings);
			}
		}
		
		protected override void onHoverLeave()
		{
			myIsHover = false;
			if (myIsHoverable)
			{
				setMaterialSettings(myCurrentMaterialSettings);
			}
		}
    }
}
