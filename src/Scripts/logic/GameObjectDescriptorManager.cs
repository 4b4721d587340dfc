/*
 * Keeps the registries that turn roles into entities: descriptors by role and by binding key,
 * optional per-role factories, per-role-type handlers, lists of entities holding each role, and
 * craft recipes by name and type. createAndBindEntity builds an entity for a role and by default
 * binds it. bindEntity finds the descriptor matching the entity's animator name, current sequence
 * and name component, then lets that descriptor bind. The descriptors' bind and unbind call back
 * into _addRole and _removeRole to keep the entity lists current.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using ni.ee;
using ni.serialization;
using ni.algo.collection;
using ni.utils.str;

using ni.game.logic.craft;
using ni.ee.components;
using ni.animation.mesh;
using ni.game.based;

namespace ni.game.logic
{
	public class GameObjectDescriptorManager
	{
		public delegate void DelegateBindingHook(VersionedEntity entity, GameObjectDescriptor god);

		/// <summary>
		/// These are static hooks shared by every manager. GameObjectDescriptor.bind calls
		/// bindHook, and only while bindHook is set does it also attach click listeners.
		/// </summary>
		public static DelegateBindingHook bindHook = null;
		public static DelegateBindingHook unbindHook = null;

		private HashMap<Str, GameObjectDescriptor> myRoles = new HashMap<Str, GameObjectDescriptor>();
		/// <summary>
		/// Keyed by GameObjectDescriptor.getBindingKey(), such as "tree#idle$oak". It is searched
		/// by getGameObjectDescriptor with fallbacks.
		/// </summary>
		private HashMap<Str, GameObjectDescriptor> myBindings = new HashMap<Str, GameObjectDescriptor>();
		private HashMap<Str, EntityFabric> myFabrics = new HashMap<Str, EntityFabric>();
		private HashMap<Str, EntityFunction> myRoleTypeHandlers = new HashMap<Str, EntityFunction>();
		/// <summary>
		/// Per role, holds the entities whose descriptor is bound, stored as entity.getOwner().
		/// </summary>
		private HashMap<Str, List<VersionedEntity>> myEntityRoles = new HashMap<Str, List<VersionedEntity>>();
		private HashMap<Str, CraftRecipe> myCraftRecipesByName = new HashMap<Str, CraftRecipe>();
		private HashMap<Str, List<CraftRecipe>> myCraftRecipesByType = new HashMap<Str, List<CraftRecipe>>();
		private List<Str> myCraftRecipeTypes = new List<Str>();
		private List<CraftRecipe> myCraftRecipes = new List<CraftRecipe>();
		private GameObjectDescriptor myEmptyGameObjectDescriptor = new GameObjectDescriptor();

		public GameObjectDescriptorManager()
		{
		}

		public void registerRoleFabric(Str role, EntityFabric fabric)
		{
			myFabrics.Add(role, fabric);
		}

		public void registerRoleTypeHandler(Str roleType, EntityFunction handler)
		{
            myRoleTypeHandlers.Add(roleType, handler);
        }

		public EntityFunction getRoleTypeHandler(Str roleType)
		{
            EntityFunction result;
	        result = myRoleTypeHandlers[roleType];
	        return result;
        }

		/** Factory */
		public delegate VersionedEntity EntityFabric();
		public delegate void EntityFunction(VersionedEntity entity, Str role);

		/// <summary>
		/// Each descriptor is entered under both its role and its binding key, so a role or a key
		/// can resolve to it.
		/// </summary>
		public void registerDescriptor(GameObjectDescriptor gameObjectDescriptor)
		{
			myRoles.Add(gameObjectDescriptor.getRole(), gameObjectDescriptor);
			myBindings.Add(gameObjectDescriptor.getBindingKey(), gameObjectDescriptor);
		}

		public GameObjectDescriptor getDescriptor(Str role)
		{
			return myRoles[role];
		}

		public GameObjectDescriptor getEmptyDescriptor()
		{
			return myEmptyGameObjectDescriptor;
		}

		public void registerCraftDescriptor(JsonSerializer jsonCraft)
		{
			CraftRecipe craft = new CraftRecipe();
			craft.unSerialize(jsonCraft);

			Str name = craft.getName();

			// A recipe with a repeated name is appended to the list again, but the by-name map
			// keeps only the last one.
			myCraftRecipes.Add(craft);
			myCraftRecipesByName[name] = craft;
			Str type = craft.getType();

			// Recipes with an empty type go only into the list and the name map.
			// myCraftRecipeTypes records each type once, in the order it is first seen.
			if (!type.isNullOrEmpty())
			{
				List<CraftRecipe> craftsByType = myCraftRecipesByType[type];

				if (craftsByType == null)
				{
					craftsByType = new List<CraftRecipe>();
					myCraftRecipesByType.Add(type, craftsByType);
					myCraftRecipeTypes.Add(type);
				}
				craftsByType.Add(craft);
			}
		}

		public List<Str> getCraftRecipeTypes()
		{
			return myCraftRecipeTypes;
		}

		public List<CraftRecipe> getCraftRecipes()
		{
			return myCraftRecipes;
		}

		public CraftRecipe getCraftRecipeByName(Str recipeName)
		{
			return myCraftRecipesByName[recipeName];
		}

		public List<CraftRecipe> getCraftRecipesByType(Str recipeType)
		{
			return myCraftRecipesByType[recipeType];
		}

		/// <summary>
		/// Returns false when the type has no recipes or none reports isAvailable for the access
		/// level.
		/// </summary>
		public bool isAnyCraftRecipeAvailable(Str recipeType, int accessLevel)
		{
			List<CraftRecipe> craftRecipes = getCraftRecipesByType(recipeType);

			if (craftRecipes == null)
			{
				return false;
			}

			for (int i = 0; i < craftRecipes.Count; i++)
			{
				CraftRecipe craft = craftRecipes[i];
				
				if (craft.isAvailable(accessLevel))
				{
					return true;
				}
			}
			return false;
		}

		public VersionedEntity createAndBindEntity(Str role, bool bind = true)
		{
			// A null result means the role was never registered; the error is logged and null is
			// returned.
			GameObjectDescriptor god = myRoles[role];

			if (god == null)
			{
				Debug.LogError("Cannot find gameDescriptor for role = " + role);
				return null;
			}
			VersionedEntity entity;

			// A registered factory takes precedence; otherwise a MeshAnimatorSerializer builds the
			// entity from the descriptor's name.
			EntityFabric entityFabric = myFabrics[role];

			if (entityFabric != null)
			{
				entity = entityFabric();
			}
			else
			{
				MeshAnimatorSerializer serializer = new MeshAnimatorSerializer(god.getName());

				entity = serializer.createEntity();
			}

			// An optional setup step chosen by the descriptor's role type, run before the sequence
			// is set and before binding.
			EntityFunction roleTypeHandler = myRoleTypeHandlers[god.getRoleType()];

			if (roleTypeHandler != null)
			{
				roleTypeHandler(entity, role);
			}
			MeshAnimatorComponent meshAnimatorComponent = (MeshAnimatorComponent)entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
			MeshAnimator meshAnimator = meshAnimatorComponent.meshAnimator;
			meshAnimator.setSequence(god.getSequence());
			TransformComponent tc = entity.getComponent<TransformComponent>(TransformComponent.index);
			// The transform's game object is parented under the current level's grid layer.
			EELevelObject level = LevelObject.getLevelObject() as EELevelObject;
			level.getGridLayer().addChild(tc.myTransform.gameObject);
			// Binding matches on the current sequence, so it happens after setSequence.
			if (bind)
			{
				bindEntity(entity);
			}
			return entity;
		}

		public GameObjectDescriptor getGameObjectDescriptor(Str descriptorName)
		{
			return myBindings[descriptorName];
		}

		public void bindEntity(VersionedEntity entity)
		{
			// If no descriptor matches, the entity is left unchanged and no component is added.
			GameObjectDescriptor god = getGameObjectDescriptor(entity);

			if (god == null)
			{
				return;
			}
			GameObjectDescriptorComponent component = entity.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);

			if (component == null)
			{
				component = entity.addComponentAndReturn<GameObjectDescriptorComponent>(
					(GameObjectDescriptorComponent) Core.entityEngine.createComponent<GameObjectDescriptorComponent>()
				);
			}
			else
			{
				// A descriptor that was bound before is unbound first, so its features, click
				// listener and role entry are removed before the new one binds.
				if (component.myGameObjectDescriptor != null)
				{
					component.myGameObjectDescriptor.unbind(entity);
				}
			}
			component.myGameObjectDescriptor = god;
			god.bind(entity);
		}

		public GameObjectDescriptor getGameObjectDescriptor(VersionedEntity entity)
		{
			MeshAnimatorComponent component = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);

			if (component == null)
			{
				return null;
			}
			NameComponent nc = entity.getComponent<NameComponent>(NameComponent.index);

			// A missing name component passes null as the object name.
			return getGameObjectDescriptor(component.meshAnimator.getName(), component.meshAnimator.getCurrentSequenceName(), nc != null ? nc.Name : null);
		}

		/// <summary>
		/// The lookup tries four keys in order: name#sequence$objName, then name#sequence, then
		/// name$objName, then the bare name. With "tree", "idle" and "oak" these are
		/// "tree#idle$oak", "tree#idle", "tree$oak" and "tree". It returns null when none is
		/// registered.
		/// </summary>
		public GameObjectDescriptor getGameObjectDescriptor(Str name, Str sequence, Str ObjName)
		{
			String str1 = name.String + "#" + sequence;
			String str2 = str1 + "$" + ObjName;

			GameObjectDescriptor god = myBindings[Str.create(str2)];

			if (god == null)
			{
				god = myBindings[Str.create(str1)];
				if (god == null)
				{
					god = myBindings[Str.create(name.String + "$" + ObjName)] ?? myBindings[name];
					if (god == null)
					{
						return null;
					}
				}
			}
			return god;
		}

		/// <summary>
		/// The role's list is created on first use. The owner of the entity, not the entity passed
		/// in, is what gets stored.
		/// </summary>
		public void _addRole(Str role, VersionedEntity entity)
		{
			List<VersionedEntity> list = myEntityRoles[role];

			if (list == null)
			{
				list = new List<VersionedEntity>();
				myEntityRoles.Add(role, list);
			}
			list.Add((VersionedEntity)entity.getOwner());
		}

		/// <summary>
		/// The owner is removed, which mirrors what _addRole stored; a role with no list is
		/// ignored.
		/// </summary>
		public void _removeRole(Str role, Entity entity)
		{
			List<VersionedEntity> list = myEntityRoles[role];

			if (list != null)
			{
				list.Remove((VersionedEntity)entity.getOwner());
			}
		}

		/// <summary>
		/// An unknown role gets an empty list that is stored in the map. The returned list is the
		/// same instance that later _addRole calls fill.
		/// </summary>
		public List<VersionedEntity> getEntitiesWithRole(Str role)
		{
			List<VersionedEntity> result = myEntityRoles[role];

			if (result == null)
			{
				result = new List<VersionedEntity>();
				myEntityRoles.Add(role, result);
			}
			return result;
		}
	} // class GameObjectDescriptorManager
}
