/*
 * Saves and restores a map spot entity as key/value data on a JsonSerializer, and builds that
 * entity around its Spot scene object. createEntity assembles the components and the Spot, hides
 * or tints its renderer outside editor mode, registers the entity and hooks up hover events.
 * serialize and unSerialize then move the spot type, name, labels, position and dots through the
 * shared myEntity. Both call the base class first and the dots last, so the two passes keep the
 * same order.
 */
using ni.ee;
using ni.ee.components;
using ni.game.based;
using ni.utils.math;
using ni.utils.str;

namespace ni.serialization
{
	public class SpotSerializer : CommonSerializer
	{
		/// <summary>
		/// Spot type given at construction; createEntity applies it to the new Spot and getInfo
		/// reports it, while unSerialize writes the saved type straight onto the Spot instead.
		/// </summary>
		int myType = 0;

		public SpotSerializer( int type )
		{
			myType = type;
		}

		public override void unSerialize( JsonSerializer serializer )
		{
			base.unSerialize ( serializer );

			SpotComponent spotComp = myEntity.getComponent<SpotComponent>( SpotComponent.index );
			// Key "t" holds the spot type written by serialize.
			spotComp.mySpot.myType = serializer.getInt( "t" );

			TransformDataComponent dataComp = myEntity.getComponent<TransformDataComponent>( TransformDataComponent.index );

			NameComponent nameComp = myEntity.getComponent<NameComponent>( NameComponent.index );
			nameComp.setName( myEntity, serializer.getStr( "nameComponentData" ) );

			LabelComponent labelComponent = myEntity.getComponent<LabelComponent>( LabelComponent.index );
			// Labels are stored as one ';'-joined string, so "a;b" adds labels a and b in that
			// order.
			ni.utils.str.Str[] labelStrings = serializer.getStr( "labelComponentData" ).split( ';' );
			for( int i = 0; i < labelStrings.Length; i++ )
			{
				labelComponent.addLabel( myEntity, labelStrings[ i ] );
			}

			// Position goes onto the transform data component, not directly onto the Spot's
			// transform.
			dataComp.x = serializer.getFloat( "x" );
			dataComp.y = serializer.getFloat( "y" );

			unSerializeDots( serializer );
		}

		public override void serialize( JsonSerializer serializer )
		{
			base.serialize( serializer );

			SpotComponent spotComp = myEntity.getComponent<SpotComponent>( SpotComponent.index );
			TransformDataComponent dataComp = myEntity.getComponent<TransformDataComponent>( TransformDataComponent.index );

			// The "type" tag marks the record as a spot; unSerialize does not read it back.
			serializer.add( "type", "spot" );
			serializer.add( "t", spotComp.mySpot.myType );

			NameComponent nameComp = myEntity.getComponent<NameComponent>( NameComponent.index );
			// The name is written only when it is set, so an unnamed spot has no nameComponentData
			// key.
			if( ni.utils.str.Str.isNullOrEmpty( nameComp.Name ) == false )
			{
				serializer.add( "nameComponentData", nameComp.Name.String );
			}

			LabelComponent labelComponent = myEntity.getComponent<LabelComponent>( LabelComponent.index );
			string labelComponentData = string.Empty;
			System.Collections.Generic.List<ni.utils.str.Str> labels = labelComponent.myLabels;
			// Joins labels with ';' and no trailing separator: {a, b} gives "a;b", a single label
			// gives "a", and no labels give an empty string.
			for( int i = 0; i < labels.Count; i++ )
			{
				if( i == labels.Count - 1 ) labelComponentData += labels[ i ].String;
				else labelComponentData += labels[ i ].String + ";";
			}
			// Skips the key when isValidString rejects the joined text, as when there are no
			// labels.
			if( labelComponentData.isValidString() )
			{
				serializer.add( "labelComponentData", labelComponentData );
			}

			// Coordinates are stored after roundXdigits(2).
			serializer.add( "x", dataComp.x.roundXdigits( 2 ) );
			serializer.add( "y", dataComp.y.roundXdigits( 2 ) );

			serializeDots( serializer );
		}

		public override CommonSerializer create()
		{
			// Produces a fresh serializer carrying the same spot type, so one configured instance
			// can stamp out serializers for further entities.
			SpotSerializer serializer = new SpotSerializer( myType );
			return serializer;
		}

		public override ni.ee.VersionedEntity createEntity()
		{
			ni.ee.VersionedEntity entity = base.createEntity();
			TransformComponent transformComponent = entity.getComponent<TransformComponent>( TransformComponent.index );
			// The base entity must already carry a TransformComponent; the SpotComponent and its
			// Spot object are added here.
			SpotComponent spotComponent = entity.addComponentAndReturn<SpotComponent>( Core.entityEngine.createComponent<SpotComponent>() );
			spotComponent.mySpot = Spot.createObject<Spot>( null, true );
			// Setup takes a fixed size value of 0.24 and the editor-mode flag, and the type is
			// applied after setup.
			spotComponent.mySpot.setup( 0.24f, Core.EDITOR_MODE );
			spotComponent.mySpot.setType( myType );

			DotsComponent dotsComp = myEntity.addComponentAndReturn<DotsComponent>( Core.entityEngine.createComponent<DotsComponent>() );
			// Dots are cleared before addGlobalDots adds the shared ones.
			dotsComp.myDots.clear();
			addGlobalDots ();

			NameComponent nameComp = myEntity.getComponent<NameComponent>( NameComponent.index );
			nameComp.GameObjectType = ni.utils.str.Str.create( "spot" );

			// Outside the editor the spot mesh is hidden. In debug mode it is instead drawn white
			// at 15% opacity, and it is shown unless the ShowSpotsInPlayMode debug setting is
			// false, which defaults to true.
			if( Core.EDITOR_MODE == false )
			{
				UnityEngine.Renderer renderer = spotComponent.mySpot.GetComponent<UnityEngine.MeshRenderer>();
				if( SystemConstants.DebugMode )
				{
					UnityEngine.Color color = UnityEngine.Color.white;
					color.a = 0.15f;

					renderer.material.color = color;
					renderer.enabled = ni.utils.debug.DebugConfig.getBool( "ShowSpotsInPlayMode", true );
				}
				else
				{
					renderer.enabled = false;
				}
			}
			// The Spot sits at the origin with a z of 0.001. Its transform becomes the entity's
			// transform before the entity is handed to the engine.
			spotComponent.mySpot.transform.position = new UnityEngine.Vector3( 0, 0, 0.001f );
			transformComponent.myTransform = spotComponent.mySpot.transform;
			Core.entityEngine.addEntity( entity );

			// Hover enter and leave on the Spot are re-raised as entity events for myEntity.
			spotComponent.mySpot.addOnHoverEnterDelegate(delegate
			{
				Core.eventRouter.fireEvent( new EntityHoverEnterEvent( myEntity ) );
			});
			spotComponent.mySpot.addOnHoverLeaveDelegate(delegate
			{
				Core.eventRouter.fireEvent( new EntityHoverLeaveEvent( myEntity ) );
			});
			return entity;
		}

		public override void setClickDelegate( ni.async.VoidDelegate clickDelegate )
		{
			SpotComponent spotComponent = myEntity.getComponent<SpotComponent>( SpotComponent.index );
			// Assigns the Spot's single click delegate, replacing any earlier one.
			spotComponent.mySpot.myClickDelegate = clickDelegate;
		}
		
		public override string getInfo()
		{
			LayerComponent layerComponent = myEntity.getComponent<LayerComponent>( LayerComponent.index );
			// Builds one line per field, each ended by CR LF. For layer 2 and type 1 the following
			// lines read "layer: 2" and "type: 1", and a name line follows only when a name is
			// set.
			string info = getObjectType().String + "\r\n";
			
			info += "layer: " + layerComponent.myLayer + "\r\n";
			info += "type: " + myType + "\r\n";
			
			NameComponent nameComp = myEntity.getComponent<NameComponent>( NameComponent.index );
			if( ni.utils.str.Str.isNullOrEmpty( nameComp.Name ) == false )
			{
				info += "name: " + nameComp.Name + "\r\n";
			}
			return info;
		}

	}
}
