/*
 * Loads game configuration from a JSON serializer and spreads it across the global Core managers.
 * unSerialize first registers two logic variables, then fills a name-to-resource map from the
 * "resources" array, then loads one descriptor file for each entry in "gameObjectsDescriptors".
 * Each descriptor file adds role descriptors, craft entries and calculated float variables to the
 * managers, and the model records which file each role descriptor came from. serialize writes
 * nothing. The two lookup methods only return data once unSerialize has run.
 */
using ni.algo.collection;
using ni.serialization;
using ni.utils.debug;
using ni.game.gameresources;
using ni.utils.str;
using UnityEngine;
using ni.game.logic;
using ni.utils;
using ni.game.based;
using ni.user;
using System;
using ni.core;
using ni.game;
using ni.manuscript;
using ni.@async;
using ni.game.logic.workqueue;

namespace ni.core {
public class DataModel : ISerializable {
	/// <summary>
	/// Keyed by each resource's own name and filled only in unSerialize.
	/// </summary>
	private HashMap<Str, GameResource> myResourcesMap = new HashMap<Str, GameResource>();

	public DataModel() : base() { 
	
	}

	public GameResource getResource(Str name){
		return myResourcesMap[name];
	}

    /// <summary>
    /// The relative path is used to read the file. The full path is only stored in the
    /// descriptor-to-file map. For example, file "units.json" is read from
    /// "Config/descriptors/units.json" and recorded as
    /// "Resources/Common/Config/descriptors/units.json".
    /// </summary>
    private static string descriptorsPath = "Config/descriptors/";
    private static string descriptorsFullPath = "Resources/Common/Config/descriptors/";

    private HashMap<GameObjectDescriptor, string> myGameObjectDescriptorFileMap = new HashMap<GameObjectDescriptor, string>();

    public virtual void serialize(JsonSerializer serializer) {
		// empty
	}

    public virtual void unSerialize(JsonSerializer serializer) {
        // These two variables start at 0 and are registered before any resource or descriptor data
        // is read.
        LogicManager logicManager = Core.logicManager;
        logicManager.addVariableFloat(Str.create("levelTime"), Str.create("time"), 0);
        logicManager.addVariableInt(SystemStrings.str_IsTutorialActive, Str.create("tutorial"), 0);

		JsonSerializer.Array resources = serializer.getArray("resources");
		if (resources != null) {
			for (int i = 0; i < resources.size(); i++) {
				JsonSerializer item = resources.getItem(i);
				GameResource res = new GameResource();
				res.unSerialize(item);
				myResourcesMap.Add(res.getName(), res);
			}
		}

        JsonSerializer.Array gameObjectsDescriptors = serializer.getArray("gameObjectsDescriptors");
        if (gameObjectsDescriptors != null) {
            for (int i = 0; i < gameObjectsDescriptors.size(); i++) {
                JsonSerializer item = gameObjectsDescriptors.getItem(i);
                // An entry without a "file" key passes an empty string, which
                // loadGameObjectsDescriptor skips.
                loadGameObjectsDescriptor(item.getString("file", string.Empty));
            }
        }
	}

    private void loadGameObjectsDescriptor(string file) {
        if(!StringUtils.isValidString(file)) {
            return;
        }

        JsonSerializer gameObjectDescriptorSerializer = JsonSerializer.createFromTextFile(Str.create(descriptorsPath + file));
        // A file that cannot be read is logged and skipped, and the remaining entries still load.
        if(gameObjectDescriptorSerializer == null) {
            Debug.LogError("Invalid description file: " + file);
            return;
        }

        JsonSerializer.Array roles = gameObjectDescriptorSerializer.getArray("roles");
        if(roles != null) {
            for (int i = 0; i < roles.size(); i++) {
                JsonSerializer item = roles.getItem(i);
                GameObjectDescriptor descriptor = new GameObjectDescriptor();
                descriptor.unSerialize(item);

                Core.gameObjectDescriptorManager.registerDescriptor(descriptor);

                // Assigning through the indexer means a descriptor met again keeps its latest
                // file.
                myGameObjectDescriptorFileMap[descriptor] = descriptorsFullPath + file;
            }
        }

        JsonSerializer.Array craft = gameObjectDescriptorSerializer.getArray("craft");
        if(craft != null) {
            for (int i = 0; i < craft.size(); i++) {
                JsonSerializer item = craft.getItem(i);
                Core.gameObjectDescriptorManager.registerCraftDescriptor(item);
            }
        }

        // регистрация иммануализированных вычислимых переменных
        JsonSerializer.Array calcvars = gameObjectDescriptorSerializer.getArray("calcvars");
        if (calcvars != null) {
            for (int i = 0; i < calcvars.size(); i++) {
                JsonSerializer item = calcvars.getItem(i);
                // A calcvar without "value" defaults to 0.
                Core.logicManager.addVariableFloat(item.getStr("name"), Str.create("clearAfterLevelLoading"), item.getFloat("value", 0.0f));
            }
        }
    }

    public string getGameObjectDescriptorFileName(GameObjectDescriptor descriptor) {
        // A descriptor not loaded from any file gets an empty string rather than an indexer
        // lookup.
        if(myGameObjectDescriptorFileMap.Contains(descriptor)) {
            return myGameObjectDescriptorFileMap[descriptor];
        }

        return string.Empty;
    }
}

}
