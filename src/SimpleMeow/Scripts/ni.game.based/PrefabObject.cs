/*
 * Wraps a prefab loaded from a resource path as a child of a DisplayObject and saves the path, a
 * deferred flag and a local XY offset. Unless deferred, unserializing instantiates the prefab
 * right away; deferred ones wait for createPrefab or setFromResource.
 */
namespace ni.game.based
{
    using UnityEngine;

    using ni.editors;
    using ni.serialization;
    using ni.attrs.button;
    using ni.exceptions;
    using ni.resources;
    using ni.utils.debug;
    using ni.utils.math;
    using ni.utils.str;


    public class PrefabObject : DisplayObject
	{
	    protected PrefabObject()
	    {
	    }
	    
		protected override void onCreated ()
		{
		}
	    
	    public override void serialize(JsonSerializer serializer)
	    {
	        serializer.add("class", GetType().ToString());
			serializer.add("resPath", myResPath);
			
			serializer.add("deffered", myIsDeffered);
			
            // The live instance position is read back first, so an instance moved in the scene
            // saves its new offset.
            if(myPrefabInstance != null)
            {
	            myObjectX = myPrefabInstance.transform.localPosition.x;
	            myObjectY = myPrefabInstance.transform.localPosition.y;
            }
			
			// Zero offsets are left out, and unSerialize defaults them to 0.
			if (myObjectX != 0)
			{
				serializer.add("objX", myObjectX);
			}
			if (myObjectY != 0)
			{
				serializer.add("objY", myObjectY);
			}
			
			serializeTransformData(serializer);
			serializeFeatures(serializer);
	    }
	    
	    public override void unSerialize(JsonSerializer serializer)
	    {
			myResPath = serializer.getStr("resPath");

			myIsDeffered = serializer.getBool("deffered", false);
			myObjectX = serializer.getFloat("objX", 0);
			myObjectY = serializer.getFloat("objY", 0);
        
			if(!myIsDeffered)
			{
				setFromResource(myResPath);
			}
	    	
			unSerializeTransformData(serializer);
            unSerializeFeatures(serializer);
            
            gameObject.name = serializer.getString("name", string.Empty);
            // The generic default name is replaced with "PrefabObject".
            if(gameObject.name == "BaseObject")
            {
                gameObject.name = "PrefabObject";
            }
        }

		[Button]
		public void createPrefab()
		{
			setFromResource(myResPath);
		}
		
        public GameObject getPrefabInstance()
        {
            return myPrefabInstance;
        }

		public void destroyPrefabInstance()
		{
			destroy(myPrefabInstance);
			myPrefabInstance = null;
		}
		
		public TPrefabInstance getPrefabInstance<TPrefabInstance>()
		{
			// Needs an instance to exist, so deferred objects must call createPrefab first.
			return myPrefabInstance.GetComponent<TPrefabInstance>();
		}
		
        public void setFromResource(Str resPath)
        {
            // Any previous instance is destroyed, so at most one exists at a time.
            if (myPrefabInstance != null)
            {
                destroy(myPrefabInstance);
                myPrefabInstance = null;
            }
            
            myResPath = resPath;
            Resource<GameObject> resource = Core.resourceManager.getResource<GameObject>(resPath);
            if(resource == null)
            {
                Debug.LogError("Cannot find resource: " + resPath);
                // A missing resource is logged and thrown, leaving no instance behind.
                throw new IllegalStateException("Cannot find resource: " + resPath);
            }
            
            GameObject go = resource.resObject;
            Guard.NullLocalVariable(go, "go");
            
			myPrefabInstance = GameObject.Instantiate<GameObject>(go);
			addChild(myPrefabInstance);
			// The saved offset is applied with Z 0, and the scale is reset to 1.
			myPrefabInstance.transform.localPosition = new Vector3(myObjectX, myObjectY, 0);
			myPrefabInstance.transform.localScale = Vector3.one;
        }

		public PrefabActivator PrefabActivator;
        private GameObject myPrefabInstance;

        public bool myIsDeffered;
        public Str myResPath = Str.create("Prefabs/smoke");
        public float myObjectX;
        public float myObjectY;
	}
}
