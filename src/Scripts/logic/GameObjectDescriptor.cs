/*
 * Holds a definition read from JSON (role, names, animation sequence, base roles and features) and
 * attaches it to or detaches it from entities. unSerialize fills the fields and builds the binding
 * key that the manager uses to match entities. bind runs each feature's bind, records the role
 * with the manager and, when a bind hook is set, puts a left-click listener on the entity's mesh
 * animator. unbind undoes these steps and needs the same entity instance so that the stored
 * listener is found.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using ni.algo.collection;
using ni.ee;
using ni.ee.components;
using ni.animation.mesh;
using ni.serialization;
using ni.utils.str;
using ni.events;
using ni.async;

using ni.game.based;
using ni.game.logic.features;
using ni.game.logic.craft;
using ni.utils.math;
using ni.game.gameresources;
using ni.game.gameresources.events;

namespace ni.game.logic
{
	public class GameObjectDescriptor : ISerializable
	{
		private Str myRoleType;
		private String mySelectorType;
		private Str myName;
		private String myLocalizedName;
		private Str mySequence;
		private String myObjName;
		private Str myBindingKey;
		/// <summary>
		/// Stays null unless "baseRole" is non-empty; the value is split on ';', so "a;b" gives
		/// ["a", "b"].
		/// </summary>
		private Str[] myBaseRole;

		private Str myRole = Str.Empty;
		private bool mySpotBlocker;
		/// <summary>
		/// Features are kept in a list, which sets bind order, and in a map keyed by each feature's
		/// own getName(); addFeature and removeFeature update both together.
		/// </summary>
		private List<FeatureBase> myFeatures = new List<FeatureBase>();
		private HashMap<Str, FeatureBase> myFeaturesByName = new HashMap<Str, FeatureBase>();
		/// <summary>
		/// One click delegate per bound entity, so unbind can remove exactly the delegate that bind
		/// added to the animator.
		/// </summary>
		private Dictionary<VersionedEntity, VoidDelegate> myClickListeners = new Dictionary<VersionedEntity, VoidDelegate>();

		public GameObjectDescriptor()
		{
		}

		public Str getRole()
		{
			return myRole;
		}

		public Str getName()
		{
			return myName;
		}

		public void setLocalizedName(String localizedName)
		{
			myLocalizedName = localizedName;
		}

		public String getLocalizedName()
		{
			// Without a "name.locale" entry the name is wrapped in percent signs, so name "tree"
			// gives "%tree%".
			if (myLocalizedName.isValidString())
			{
				return myLocalizedName;
			}
			else
			{
				return "%" + getName() + "%";
			}
		}

		public Str getSequence()
		{
			return mySequence;
		}

		public String getObjName()
		{
			return myObjName;
		}

		public Str getBindingKey()
		{
			return myBindingKey;
		}

		public bool isSpotBlocker()
		{
			return mySpotBlocker;
		}

		/// <summary>
		/// The manager's callers treat a null lookup result from this map type as absent; the same
		/// holds for an unknown feature name here.
		/// </summary>
		public FeatureBase getFeature(Str featureName)
		{
			return myFeaturesByName[featureName];
		}

		public Str getRoleType()
		{
            return myRoleType;
        }

		public String getSelectorType()
		{
			return mySelectorType;
		}

        public Str[] getBaseRole() {
		    return myBaseRole;
        }

		public void unSerialize(JsonSerializer serializer)
		{
            myRole = serializer.getStr("role");
            myRoleType = serializer.getStr("roleType");
			mySelectorType = serializer.getString("selectorType");
			myName = serializer.getStr("name");
			// The null default leaves the field empty, so getLocalizedName uses its fallback.
			myLocalizedName = serializer.getString("name.locale", null);
			mySequence = serializer.getStr("sequence");
			myObjName = serializer.getString("objName");
            Str baseRole = serializer.getStr("baseRole");
            if (!baseRole.isNullOrEmpty())
            {
                myBaseRole = baseRole.split(';');
            }
			mySpotBlocker = serializer.getBool("spotBlocker", false);
            // The key is the name, then "#"+sequence if the sequence is non-empty, then
            // "$"+objName if objName is non-empty. Name "tree", sequence "idle" and objName "oak"
            // give "tree#idle$oak"; with no sequence the key is "tree$oak". These forms must match
            // the keys that the manager's getGameObjectDescriptor tries.
            String tmpBindingKey = myName.String;

            if (!mySequence.isNullOrEmpty())
            {
                tmpBindingKey = tmpBindingKey + "#" + mySequence;
            }

            if (!String.IsNullOrEmpty(myObjName))
            {
                tmpBindingKey = tmpBindingKey + "$" + myObjName;
            }
            myBindingKey = Str.create(tmpBindingKey);

			JsonSerializer.Array itemsArray = serializer.getArray("features");

			if (itemsArray != null)
			{
				for (int i = 0; i < itemsArray.size(); i++)
				{
					JsonSerializer jsonSerializer = itemsArray.getItem(i);

					// Each array item becomes a feature through FeatureFabric; addFeature then
					// keys it by the feature's getName().
					FeatureBase feature = FeatureFabric.loadFromJson(jsonSerializer);

					addFeature(jsonSerializer.getString("name"), feature);
				}
			}
		}

		public void removeFeature(Str name)
		{
			// A null lookup means no such feature, so removing an unknown name does nothing.
			FeatureBase tmpFeature = myFeaturesByName[name];

			if (tmpFeature != null)
			{
				removeFeature(tmpFeature);
			}
		}

		public void removeFeature(FeatureBase feature)
		{
			// The loop runs backwards so that RemoveAt does not shift items not yet visited, and
			// every occurrence of the instance is removed.
			for (int i = myFeatures.Count - 1; i >= 0; i--)
			{
				if (myFeatures[i] == feature)
				{
					myFeatures.RemoveAt(i);
				}
			}
			myFeaturesByName.Remove(feature.getName());
		}

		public void addFeature(String name, FeatureBase feature)
		{
			// Removing the instance first stops a re-added feature from appearing twice in the
			// list.
			removeFeature(feature);

			myFeatures.Add(feature);
			myFeaturesByName.Add(feature.getName(), feature);
		}

		public void serialize(JsonSerializer serializer)
		{
		}

		public void bind(VersionedEntity entity)
		{
			if (SystemConstants.DebugMode) {
				String str = "null";
				if (entity != null) {
					NameComponent nc = entity.getComponent<NameComponent>(NameComponent.index);
					if (nc == null) {
						str = entity.ToString();
					} else {
						str = nc.GameObjectType.String;
					}
					str = str + " (ver." + entity.getVersion() + ")";
				}
				log.info("Called GameObjectDescriptor.bind() for entity " + str + ", myFeatures.Count = " + myFeatures.Count + ", myRole = " + myRole + ", myBindingKey = " + myBindingKey);
			}
			// Features are bound in list order, before the role is recorded with the manager.
			for (int i = 0; i < myFeatures.Count; i++)
			{
				myFeatures[i].bind(entity);
			}

			Core.gameObjectDescriptorManager._addRole(myRole, entity);

			// The click listener is installed only when a bind hook is set and the entity has a
			// mesh animator component.
			if (GameObjectDescriptorManager.bindHook != null)
			{
				GameObjectDescriptorManager.bindHook.Invoke(entity, this);

				MeshAnimatorComponent comp = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);

				if (comp != null)
				{
					// A click fires EntityClickEvent, then "buttonClick:EntityWithType_<type>" if
					// the serializer component has a non-empty object type, then
					// "buttonClick:EntityWithName_<name>" if the name component has a non-empty
					// name.
					VoidDelegate clickListener =
						delegate()
						{
							EventRouter er = Core.eventRouter;
							er.fireEvent(new EntityClickEvent(entity));
							
							SerializerComponent sc = entity.getComponent<SerializerComponent>(SerializerComponent.index);
							if ((sc != null) && (!sc.mySerializer.getObjectType().isNullOrEmpty()))
							{
								er.fireEvent(new ActionEvent("buttonClick:EntityWithType_" + sc.mySerializer.getObjectType()));
							}
							
							NameComponent nc = entity.getComponent<NameComponent>(NameComponent.index);
							if ((nc != null) && (!nc.Name.isNullOrEmpty()))
							{
								er.fireEvent(new ActionEvent("buttonClick:EntityWithName_" + nc.Name));
							}
						};
					// The delegate is keyed by entity so that unbind can find and remove this
					// exact delegate.
					myClickListeners[entity] = clickListener;
					comp.meshAnimator.addLBClickListener(clickListener);
				}
			}
		} // bind()

		public void unbind(VersionedEntity entity)
		{
			if (SystemConstants.DebugMode) {
				String str = "null";
				if (entity != null) {
					NameComponent nc = entity.getComponent<NameComponent>(NameComponent.index);
					if (nc == null) {
						str = entity.ToString();
					} else {
						str = nc.GameObjectType.String;
					}
					str = str + " (ver." + entity.getVersion() + ")";
				}
				log.info("Called GameObjectDescriptor.unbind() for entity " + str + ", myFeatures.Count = " + myFeatures.Count + ", myRole = " + myRole + ", myBindingKey = " + myBindingKey);
			}
			// The steps roughly reverse bind: hook, click listener, features, then the role entry.
			GameObjectDescriptorManager.unbindHook?.Invoke(entity, this);
			VoidDelegate clickListener;
			if (myClickListeners.TryGetValue(entity, out clickListener))
			{
				myClickListeners.Remove(entity);
				entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index).meshAnimator.removeLBClickListener(clickListener);
			}
			for (int i = 0; i < myFeatures.Count; i++)
			{
				myFeatures[i].unbind(entity);
			}
			Core.gameObjectDescriptorManager._removeRole(myRole, entity);
		}

	} // class GameObjectDescriptor
}
