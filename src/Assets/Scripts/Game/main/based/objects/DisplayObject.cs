/*
 * Base for scene objects drawn through a SpriteRenderer or through a shared material. Alpha
 * changes go to the sprite renderer's colour when one is found. Otherwise they go into the cached
 * material settings, which are then sent to the renderer's shared material. Unserialization
 * restores base state first, then transform data, and only then runs onCreated.
 */
using UnityEngine;
using ni.animation.mesh;

namespace ni.game.based
{

	public class DisplayObject : BaseObjectHolder
	{

		protected SpriteRenderer mySpriteRenderer;

		/// <summary>
		/// Last settings applied, kept so setAlpha can change only alpha and resend the rest
		/// unchanged.
		/// </summary>
		protected MaterialSettings myCurrentMaterialSettings = new MaterialSettings(Vector4.zero, Color.white);

		protected DisplayObject()
		{
		}

		protected override void onCreated()
		{
			//initialize sprite renderer
			mySpriteRenderer = gameObject.GetOrCreate<SpriteRenderer>();
		}

		/// <summary>
		/// Uses sharedMaterial, so the change reaches every renderer that shares this material
		/// asset.
		/// </summary>
		protected virtual void setMaterial(Material material)
		{
			var r = GetComponent<Renderer>();
			r.sharedMaterial = material;
		}

		protected virtual Material getMaterial()
		{
			var r = GetComponent<Renderer>();
			return r.sharedMaterial;
		}

		protected virtual void setMaterialSettings(MaterialSettings settings)
		{
			myCurrentMaterialSettings.myColor = settings.myColor;
			myCurrentMaterialSettings.myColorOffset = settings.myColorOffset;
			try
			{
				getMaterial().SetVector("_CustomColorOffset", settings.myColorOffset);
				getMaterial().SetColor("_Color", settings.myColor);
			}
			catch (MissingReferenceException ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// With no sprite renderer cached and no Renderer at all, a SpriteRenderer is added. If the
		/// Renderer found is that same SpriteRenderer, it is reused. If some other renderer type
		/// exists, the field stays null and alpha goes through the material.
		/// </summary>
		public virtual void setAlpha(float value)
		{
			if (mySpriteRenderer == null)
			{
				var sr = gameObject.GetComponent<Renderer>();
				var mr = gameObject.GetComponent<SpriteRenderer>();
				if (mr == null && sr == null)
				{
					//add custom renderer
					mySpriteRenderer = gameObject.AddComponent<SpriteRenderer>();
				}
				else if (mr == sr)
				{
					//reassign spriteRenderer
					mySpriteRenderer = mr;
				}
			}

			if (mySpriteRenderer == null)
			{
				myCurrentMaterialSettings.myColor.a = value;
				setMaterialSettings(myCurrentMaterialSettings);
			}
			else
			{
				Color color = mySpriteRenderer.color;
				color.a = value;
				mySpriteRenderer.color = color;
			}
		}

		public override void serialize(ni.serialization.JsonSerializer serializer)
		{
			serializeTransformData(serializer);
			base.serialize(serializer);
		}

		protected override void _unSerializeImpl(ni.serialization.JsonSerializer serializer, bool callOnCreate)
		{
			// Passes false so that onCreated runs only after the transform data has been restored,
			// not inside the base call.
			base._unSerializeImpl(serializer, false);
			unSerializeTransformData(serializer);
			if (callOnCreate)
			{
				onCreated();
			}
		}

	}
}
