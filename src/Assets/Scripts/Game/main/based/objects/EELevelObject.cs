/*
 * Keeps a level's entities in ordered per-layer lists, where list order sets depth through
 * updateZOrder, and saves and loads them layer by layer. _unSerializeImpl creates entities from
 * JSON and places them on their layers. onLoaded collects spot entities, links overlapping spots
 * into a graph, attaches spot-blocking objects to their nearest spot and creates tasks from
 * levelTask triggers. Inside onLoaded, buildGraph runs before blockers are attached because it
 * writes each spot's graph node into its SpotComponent. Task completion is watched only between
 * startTasksListening and stopTasksListening, and destroying the object stops it.
 */
using System.Collections.Generic;
using UnityEngine;
using ni.algo.collection;
using ni.algo.graph;
using ni.animation.mesh;
using ni.ee;
using ni.ee.components;
using ni.events;
using ni.serialization;
using ni.time;
using ni.utils.draw;
using ni.utils.str;
using System;
using ni.game.based.grid;
using ni.game.spots;
using ni.game.logic;

namespace ni.game.based
{

    /// <summary>
    /// Event carrying the entity the pointer started hovering.
    /// </summary>
    public class EntityHoverEnterEvent : AbstractEvent
    {
        public VersionedEntity entity;

        public EntityHoverEnterEvent(VersionedEntity entity)
        {
            this.entity = entity;
        }
    }

    public class EntityHoverLeaveEvent : AbstractEvent
    {
        public VersionedEntity entity;

        public EntityHoverLeaveEvent(VersionedEntity entity)
        {
            this.entity = entity;
        }
    }

    public class EELevelObject : LevelObject
    {

		/// <summary>
		/// Blackboard key under which onLoaded stores the spot a blocker occupies.
		/// </summary>
		private static readonly Str str_BlockedSpot = Str.create("BlockedSpot");


        //layers
        private List<VersionedEntity>[] myGameObjects = initialiseLayers();
        /// <summary>
        /// Splits 100 z units evenly among layers; with 4 layers each gets 25, so layer 2 starts at
        /// z = -50.
        /// </summary>
        private float LAYERS_DISTANCE = 100f / SystemConstants.LayersNumber;

		//Graph для спотов
		private Graph<SpotNode> myGraph = new Graph<SpotNode>();
        /// <summary>
        /// Spot entities, assigned in onLoaded; buildGraph, getSpots and both nearest-spot searches
        /// read it, so they need onLoaded to have run.
        /// </summary>
        private IAutoArrayRO<Entity> mySpots;

		/// <summary>
		/// Container for editor link lines; each buildGraph destroys the previous one and creates a
		/// new one.
		/// </summary>
		private BaseObject myTechnicalObject;

		/// <summary>
		/// Set by the first findNearestSpot call, after which the cached arrays below are reused;
		/// no method in this class clears it.
		/// </summary>
		private bool isSpotInfoInited = false;

		protected IListenerHolder myTriggerEventListenerHolder;

        //Задание
        private List<Task> myTasks = new List<Task> ();

        /// <summary>
        /// Parallel caches filled by findNearestSpot: the same index holds a spot and its 2D
        /// position.
        /// </summary>
        private AutoArray<Spot> _spots = new AutoArray<Spot>(8);
		private AutoArray<Vector2> _spotsPositions = new AutoArray<Vector2>(8);

		private static List<Str> spotTypeNamesList = new List<Str>
		{
			Str.create ("spot_blue"),
			Str.create ("spot_yellow"),
			Str.create ("spot_green")
		};

		public EELevelObject()
        {
        }

		/// <summary>
		/// Gives every layer an empty list at construction, so addEntity can index any layer
		/// without a null check.
		/// </summary>
		private static List<VersionedEntity>[] initialiseLayers()
		{
			var array = new List<VersionedEntity>[SystemConstants.LayersNumber];
			for (int i = 0; i < SystemConstants.LayersNumber; i++)
			{
				array[i] = new List<VersionedEntity>();
			}
			return array;
		}

		public Graph<SpotNode> getSpotGraph()
		{
			return myGraph;
		}

		/// <summary>
		/// Nodes are added in mySpots order, so node j is spot j. Each new node is tested against
		/// all earlier ones and linked both ways when the two radii sum to more than their
		/// distance. Radii 1 and 0.5 at distance 1.2 link, but at exactly 1.5 they do not. Types 0
		/// and 1 are never linked to each other.
		/// </summary>
		public void buildGraph()
		{
			myGraph.clear();
			SpotNode.clearBlockers();
			//Создание узлов
			for (int i = 0; i < mySpots.size(); i++)
			{
				var node = myGraph.addNode(new SpotNode(mySpots[i], false));
				Vector2 pos2D = node.getValue().myPosition;
				int type = node.getValue().myType;
				float radius = node.getValue().myRadius;
				//Связь с предыдущими спотами
				for (int j = 0; j < i; j++)
				{
					Node<SpotNode> anotherNode = myGraph.getNode(j);
					int anotherType = anotherNode.getValue().myType;
					if ((type == 0 && anotherType == 1) || (type == 1 && anotherType == 0))
						continue;
					Vector2 anotherPos2D = anotherNode.getValue().myPosition;
					float dist = (pos2D - anotherPos2D).magnitude;

					if (radius + anotherNode.getValue().myRadius > dist)
					{
						node.linkBiDirection(anotherNode);
					}
				}
			}
			if (myTechnicalObject != null)
			{
				myTechnicalObject.destroy();
			}
			if (Core.EDITOR_MODE)
			{
				myTechnicalObject = BaseObject.createObject<BaseObject>(null, true);
				myTechnicalObject.name = "Techinal Layer";

				//Обновление связей в SpotData и создание линий
				for (int i = 0; i < myGraph.getNodesCount(); i++)
				{
					Node<SpotNode> cur = myGraph.getNode(i);
					Transform trans1 = cur.getValue().myEntity.getComponent<TransformComponent>(TransformComponent.index).myTransform;
					if (!trans1.gameObject.activeSelf)
					{
						continue;
					}
					// Stores the node in the spot so blockers found through findNearestSpot can be
					// registered on it. In this editor branch, inactive spots skip this step.
					cur.getValue().myEntity.getComponent<SpotComponent>(SpotComponent.index).mySpot.mySpotData = cur.getValue();
					List<Node<SpotNode>> nodeList = cur.getChildren();
					for (int j = 0; j < nodeList.Count; j++)
					{
						Node<SpotNode> child = nodeList[j];
						Transform trans2 = child.getValue().myEntity.getComponent<TransformComponent>(TransformComponent.index).myTransform;
						if (!trans2.gameObject.activeSelf)
						{
							continue;
						}
						// Lines sit one unit toward negative z from both spots.
						var line = DrawUtils.createLine(trans1.position + new Vector3(0, 0, -1), trans2.position + new Vector3(0, 0, -1), 0.025f, 0.025f);
						myTechnicalObject.addChild(line.gameObject, Vector3.zero);
					}
				}
			}
			else
			{
				myTechnicalObject = BaseObject.createObject<BaseObject>(null, true);
				myTechnicalObject.name = "Techinal Layer";
				//Обновление связей в SpotData
				for (int i = 0; i < myGraph.getNodesCount(); i++)
				{
					Node<SpotNode> cur = myGraph.getNode(i);
					cur.getValue().myEntity.getComponent<SpotComponent>(SpotComponent.index).mySpot.mySpotData = cur.getValue();
				}
			}
		}

		/// <summary>
		/// Linear scan on squared XY distance, ignoring z. A strict comparison keeps the first of
		/// equally near spots, and the result is -1 when there are no spots. In editor mode each
		/// spot's frame is also reset to its type.
		/// </summary>
		public int findNearestSpotIndex(Vector3 position)
		{
			int index = -1;
			var spots = getSpots();
			if (spots.size() > 0)
			{
				float bestDist = float.MaxValue;
				for (int i = 0; i < spots.size(); i++)
				{
					var spot = spots[i].getComponent<SpotComponent>(SpotComponent.index);
					if (Core.EDITOR_MODE)
					{
						spot.mySpot.setFrame(spot.mySpot.getType());
					}
					Vector2 pos = (Vector2)spots[i].getComponent<TransformDataComponent>(TransformDataComponent.index).positionAsVector3();					
					float dist = ((Vector2)position - pos).sqrMagnitude;
					if (dist < bestDist)
					{
						bestDist = dist;
						index = i;
					}
				}
			}
			return index;
		}
        
        /// <summary>
        /// Scans the cache from last to first with a strict comparison, so a tie goes to the
        /// highest index, unlike findNearestSpotIndex. Returns null when there are no spots.
        /// </summary>
        public Spot findNearestSpot(Vector3 position)
		{
			if (!isSpotInfoInited)
			{
				var spots = getSpots();
				for (int i = 0; i < spots.size(); i++)
				{
					var spot = spots[i].getComponent<SpotComponent>(SpotComponent.index);
					_spots[i] = spot.mySpot;
					_spotsPositions[i] = (Vector2)spots[i].getComponent<TransformDataComponent>(TransformDataComponent.index).positionAsVector3();                
				}
				isSpotInfoInited = true;
			}
			int index = -1;
            if (_spots.size() > 0)
            {
                float bestDist = float.MaxValue;
                for (int i = _spots.size() - 1; i >= 0; i--)
                {
                    float dist = ((Vector2)position - _spotsPositions[i]).sqrMagnitude;
                    if (dist < bestDist)
                    {
                        bestDist = dist;
                        index = i;
                    }
                }
            }
			if (index == -1)
			{
				return null;
			}
            return _spots[index];
		}


		public List<VersionedEntity> getEntities(int layer)
		{
			return myGameObjects[layer];
		}

		public IAutoArrayRO<Entity> getSpots()
		{
			return mySpots;
		}

		/// <summary>
		/// Appends the entity, making it the topmost on the layer, records the layer in
		/// LayerComponent and reparents its transform under the grid layer at its saved position.
		/// It does not remove the entity from a previous layer, so callers moving entities must do
		/// that first, as changeEntityLayer does.
		/// </summary>
		public void addEntity(int layer, Entity entity)
		{
			List<VersionedEntity> list = myGameObjects[layer];
			list.Add((VersionedEntity)entity);
			LayerComponent layerComponent = entity.getComponent<LayerComponent>(LayerComponent.index);
			layerComponent.myLayer = layer;
			TransformComponent transformComponent = entity.getComponent<TransformComponent>(TransformComponent.index);
			TransformDataComponent transformDataComponent = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);
			getGridLayer().addChild(transformComponent.myTransform.gameObject, transformDataComponent.positionAsVector3());
		}

		/// <summary>
		/// Relies on LayerComponent.myLayer naming the list that actually holds the entity.
		/// </summary>
		public void removeEntity(Entity entity)
		{
			LayerComponent layerComponent = entity.getComponent<LayerComponent>(LayerComponent.index);
			int layer = layerComponent.myLayer;
			myGameObjects[layer].Remove((VersionedEntity)entity);
		}

		/// <summary>
		/// Changes entity layer.
		/// </summary>
		/// <param name="layer">Layer.</param>
		/// <param name="entity">Entity.</param>
		public void changeEntityLayer(int layer, Entity entity)
		{
			LayerComponent layerComponent = entity.getComponent<LayerComponent>(LayerComponent.index);
			int oldLayer = layerComponent.myLayer;
			myGameObjects[oldLayer].Remove((VersionedEntity)entity);
			addEntity(layer, entity);
		}

		/// <summary>
		/// The entity must be in its layer's list. It swaps with its upper neighbour, and the end
		/// of the list is the top.
		/// </summary>
		public void moveEntityUpOnLayer(Entity entity)
		{
			//Получение списка GameObjects на данном слое
			LayerComponent layerComponent = entity.getComponent<LayerComponent>(LayerComponent.index);
			List<VersionedEntity> list = myGameObjects[layerComponent.myLayer];
			int curIndex = list.IndexOf((VersionedEntity)entity);
			//Выход, если поиска наверх нету
			if (curIndex == (list.Count - 1))
				return;
			//Перестановка
			var tmp = list[curIndex + 1];
			list[curIndex + 1] = (VersionedEntity)entity;
			list[curIndex] = tmp;
		}

		public void moveEntityDownOnLayer(Entity entity)
		{
			//Получение списка GameObjects на данном слое
			LayerComponent layerComponent = entity.getComponent<LayerComponent>(LayerComponent.index);
			List<VersionedEntity> list = myGameObjects[layerComponent.myLayer];
			int curIndex = list.IndexOf((VersionedEntity)entity);
			//Выход, если поиска вниз нету
			if (curIndex == 0)
				return;
			//Перестановка
			var tmp = list[curIndex - 1];
			list[curIndex - 1] = (VersionedEntity)entity;
			list[curIndex] = tmp;
		}

		/// <summary>
		/// Moves the entity to the end of its layer's list; the other entities keep their relative
		/// order.
		/// </summary>
		public void moveEntityTopUpOnLayer(Entity entity)
		{
			//Получение списка GameObjects на данном слое
			LayerComponent layerComponent = entity.getComponent<LayerComponent>(LayerComponent.index);
			List<VersionedEntity> list = myGameObjects[layerComponent.myLayer];
			int curIndex = list.IndexOf((VersionedEntity)entity);
			//Выход, если поиска наверх нету
			if (curIndex == (list.Count - 1))
				return;
			//Перемещение
			list.RemoveAt(curIndex);
			list.Insert(list.Count, (VersionedEntity)entity);
		}

		public void moveEntityTopDownOnLayer(VersionedEntity entity)
		{
			//Получение списка GameObjects на данном слое
			LayerComponent layerComponent = entity.getComponent<LayerComponent>(LayerComponent.index);
			List<VersionedEntity> list = myGameObjects[layerComponent.myLayer];
			int curIndex = list.IndexOf((VersionedEntity)entity);
			//Выход, если поиска вниз нету
			if (curIndex == 0)
				return;
			//Перемещение
			list.RemoveAt(curIndex);
			list.Insert(0, (VersionedEntity)entity);
		}

		/// <summary>
		/// Sorts first, which reorders the caller's list in place. Moving ascending entries to the
		/// end one by one keeps their relative order: entries at 1 and 3 end up last, in that same
		/// order.
		/// </summary>
		public void moveEntitiesTopUpOnLayers(List<VersionedEntity> entities)
		{
			entities = sortByLayerAndPositionOnLayer(entities);
			for (int i = 0; i < entities.Count; i++)
			{
				moveEntityTopUpOnLayer(entities[i]);
			}
		}

		public void moveEntitiesTopDownOnLayers(List<VersionedEntity> entities)
		{
			entities = sortByLayerAndPositionOnLayer(entities);
			// Reverse order, because each entity is inserted at index 0.
			for (int i = entities.Count - 1; i >= 0; i--)
			{
				moveEntityTopDownOnLayer(entities[i]);
			}
		}

		private List<VersionedEntity> sortByLayerAndPositionOnLayer(List<VersionedEntity> entities)
		{
			// Orders by layer, then by current index within the layer list.
			entities.Sort((VersionedEntity x, VersionedEntity y) =>
			{
				int layerX = x.getComponent<LayerComponent>(LayerComponent.index).myLayer;
				int layerY = y.getComponent<LayerComponent>(LayerComponent.index).myLayer;
				if (layerX == layerY)
				{
					List<VersionedEntity> list = myGameObjects[layerX];
					return list.IndexOf(x) - list.IndexOf(y);
				}
				return layerX - layerY;
			});

			return entities;
		}

		/// <summary>
		/// Swaps layers.
		/// </summary>
		/// <param name="layer">Layer.</param>
		/// <param name="anotherLayer">Another layer.</param>
		public void swapLayers(int layer, int anotherLayer)
		{
			// Equal or out-of-range layers are ignored silently.
			if (layer == anotherLayer || layer < 0 || anotherLayer < 0 || layer >= myGameObjects.Length || anotherLayer >= myGameObjects.Length)
			{
				return;
			}
			var list1 = myGameObjects[layer];
			for (int i = 0; i < list1.Count; i++)
			{
				Entity entity = list1[i];
				LayerComponent layerComponent = entity.getComponent<LayerComponent>(LayerComponent.index);
				layerComponent.myLayer = anotherLayer;
			}
			var list2 = myGameObjects[anotherLayer];
			for (int i = 0; i < list2.Count; i++)
			{
				Entity entity = list2[i];
				LayerComponent layerComponent = entity.getComponent<LayerComponent>(LayerComponent.index);
				layerComponent.myLayer = layer;
			}
			// Only the list references and myLayer values change; z values stay as they are until
			// updateZOrder runs.
			myGameObjects[layer] = list2;
			myGameObjects[anotherLayer] = list1;
		}

		/// <summary>
		/// The last list entry gets the smallest z, and each earlier entry is 0.001 larger. For
		/// layer 2 with a spacing of 10 and 3 entities: list[2] = -20.003, list[1] = -20.002,
		/// list[0] = -20.001. Dead entities are removed during the loop, and iterating backwards
		/// keeps the unvisited indices valid. The starting offset counts them before removal.
		/// </summary>
		public void updateZOrder(int layer)
		{
			var list = myGameObjects[layer];
			float z = -layer * LAYERS_DISTANCE;
			z -= 0.001f * list.Count;
			for (int i = list.Count - 1; i >= 0; i--)
			{
				var entity = list[i];
				if (entity.isAlive())
				{
					TransformDataComponent transformDataComponent = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);
					transformDataComponent.z = z;
					z += 0.001f;
				}
				else
				{
					list.RemoveAt(i);
				}
			}
		}

		public void updateZOrder()
		{
			for (int i = 0; i < myGameObjects.Length; i++)
			{
				updateZOrder(i);
			}
		}


		public override void onLoaded()
		{
			TimeManager.setPause(true);

			// Z order is set before the graph is built; blockers are attached after buildGraph has
			// stored nodes in the spots.
			updateZOrder();
			//BlockSpot
			mySpots = Core.entityEngine.getEntitiesFor(Group.one(typeof(SpotComponent)).get());
			buildGraph();

			IAutoArrayRO<Entity> objects = Core.entityEngine.getEntitiesFor(Group.one(typeof(GameObjectDescriptorComponent)).get());

            Core.entityEngine.addEntityListener(Group.all(typeof(NameComponent)).get(), new NamedObjects());
			for (int i = 0; i < objects.size(); i++)
			{
				VersionedEntity entity = (VersionedEntity)objects[i].getOwner();
				GameObjectDescriptorComponent gameObjectDescriptorComponent = entity.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);
				if (gameObjectDescriptorComponent.myGameObjectDescriptor.isSpotBlocker())
				{
					//Find closest spot
					var dot = DotsComponent.getDotForEntity(entity, SystemStrings.str_blocker);
					if (dot == null)
						dot = DotsComponent.getDotForEntity(entity, SystemStrings.str_pivot);
					Vector3 point = DotsComponent.getDotAbsolutePositionForEntity(entity, dot);
					var savedSpot = findNearestSpot(point);
					if (savedSpot != null)
					{
						//Отметка в blackboard
						BlackboardComponent blackboardComponent = entity.getComponent<BlackboardComponent>(BlackboardComponent.index);
						blackboardComponent.myBlackboard[str_BlockedSpot] = savedSpot;

						//Добавление в SpotData
						savedSpot.mySpotData.addBlocker(entity);
					}
				}
			}

            //If we have a task - we MUST build it
            myTasks.Clear();
			// Only actions of exactly two dot-separated parts starting with levelTask create
			// tasks. levelTask.collect gives a task named collect, while levelTask.a.b is skipped.
			Trigger[] tList = getTriggers();
			for (int i = 0; i < tList.Length; ++i)
			{
				string[] actionList = tList[i].getAction ().Split ('.');
				if ((actionList.Length == 2) && (actionList [0] == "levelTask"))
					{
					Task task = BaseObject.createObject<Task>(null, true);
					task.init (actionList[1], tList[i]);
					myTasks.Add (task);
					}
			}
		}


		/// <summary>
		/// Hook called once per loaded entity, with the layer index taken from its position in the
		/// saved layers array.
		/// </summary>
		protected virtual void onEntityLoaded(int layer, Entity entity)
		{
			addEntity(layer, entity);
		}


		protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate)
		{
			base._unSerializeImpl(serializer, callOnCreate);
			var layers = serializer.getArray("layers");
			for (int i = 0; i < layers.size(); i++)
			{
				var serJson = layers.getItem(i);
				var objects = serJson.getArray("objects");
				for (int j = 0; j < objects.size(); j++)
				{
					var entityJson = objects.getItem(j);
					var entity = createEntity(entityJson);
					onEntityLoaded(i, entity);
				}
			}

			// Ensures the trigger listener is removed when this object is destroyed.
			addDestroyHandler(new HookHandler(() =>
			{
				//remove task listening
				stopTasksListening();
            }), null);

			if (!Core.EDITOR_MODE)
			{
				updateZOrder();
			}
		}

		public Task getTask(int index)
		{
			return myTasks[index];
		}

		public int getTasksCount()
		{
			return myTasks.Count;
		}

		public void startTasksListening()
		{
			// Each levelTask trigger event re-checks every task; the loop stops at the first
			// incomplete one, and completion is only logged.
			myTriggerEventListenerHolder = this.listenEvents<TriggerEvent>((TriggerEvent evt) =>
			{
				string[] actionList = evt.TRIGGER_ACTION.Split('.');
				if ((actionList.Length == 2) && (actionList[0] == "levelTask") && (myTasks.Count > 0))
				{
                    bool allTasksComplete = true;
                    for (int i = 0; i < myTasks.Count; ++i)
					{
                        if (!myTasks[i].isComplete())
                        {
                            allTasksComplete = false;
							break;
						}
					}

					if (allTasksComplete)
                    {
						Debug.Log("All tasks completed");
					}
				}
			}, false);
		}

		public void stopTasksListening()
		{
			if (myTriggerEventListenerHolder != null)
			{
				myTriggerEventListenerHolder.unlisten();
				myTriggerEventListenerHolder = null;
			}
		}

		public override void serialize(JsonSerializer serializer)
		{
			base.serialize(serializer);
			// Writes one object per layer in list order, so the saved order restores the same draw
			// order.
			var layers = serializer.addArray("layers");
			for (int i = 0; i < myGameObjects.Length; i++)
			{
				var layerJson = layers.addItem();
				List<VersionedEntity> list = myGameObjects[i];
				var objectsJson = layerJson.addArray("objects");
				for (int j = 0; j < list.Count; j++)
				{
					var objectJson = objectsJson.addItem();
					Entity entity = list[j];
					LayerComponent layerComponent = entity.getComponent<LayerComponent>(LayerComponent.index);
					// Rewrites myLayer to the list index so the saved data and the in-memory state
					// agree.
					layerComponent.myLayer = i;
					SerializerComponent serializerComponent = entity.getComponent<SerializerComponent>(SerializerComponent.index);
					serializerComponent.mySerializer.serialize(objectJson);
				}
			}
		}

		protected override void onCreated()
		{
			registerForUpdates();
			base.onCreated();
		}

		public static List<Str> getSpotTypeNames()
        {
            return spotTypeNamesList;
        }

		/// <summary>
		/// The type field selects the serializer: meshAnimator and splineAnimator use
		/// MeshAnimatorSerializer, and spot uses SpotSerializer with t defaulting to 0. Any other
		/// type returns null. Outside editor mode, animators not marked isDecor are bound to the
		/// descriptor manager.
		/// </summary>
		public static Entity createEntity(JsonSerializer entityJson)
		{
			string type = entityJson.getString("type", string.Empty);
			VersionedEntity entity = null;
			if (type == "meshAnimator" || type == "splineAnimator")
			{
				MeshAnimatorSerializer serializer = new MeshAnimatorSerializer(entityJson);
				entity = serializer.createEntity();
				serializer.unSerialize(entityJson);

				createPositionComponent(entityJson, entity);
				if (!Core.EDITOR_MODE)
				{
					if (!entityJson.getBool("isDecor", false))
					{
						Core.gameObjectDescriptorManager.bindEntity(entity);
					}
				}
			}
			if (type == "spot")
			{
				SpotSerializer serializer = new SpotSerializer(entityJson.getInt("t", 0));
				entity = serializer.createEntity();
				serializer.unSerialize(entityJson);
				createPositionComponent(entityJson, entity);
			}

			return entity;
		}

		/// <summary>
		/// Reads x and y through getFloatRounded2, defaulting to 0; z is not read here, and
		/// updateZOrder assigns it.
		/// </summary>
		private static void createPositionComponent(JsonSerializer entityJson, Entity entity)
		{
			TransformDataComponent positionComponent = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);
			positionComponent.x = entityJson.getFloatRounded2("x", 0.0f);
			positionComponent.y = entityJson.getFloatRounded2("y", 0.0f);
		}

        /// <summary>
        /// On entity removal, unregisters its name, when it is non-empty, and its label.
        /// </summary>
        private class NamedObjects : EntityListener
        {

            public void entityAdded(Entity entity)
            {
            }

            public void entityRemoved(Entity entity)
            {
                var nameComponent = entity.getComponent<NameComponent>(NameComponent.index);
                if (!Str.isNullOrEmpty(nameComponent.Name))
                {
                    NameComponent.removeEntity(nameComponent.Name, (VersionedEntity)entity.getOwner());
                }
                LabelComponent.removeEntity((VersionedEntity)entity.getOwner());
            }

        }
		
    }
}
