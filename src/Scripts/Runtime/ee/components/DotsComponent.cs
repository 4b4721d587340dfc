/*
 * Keeps dot markers (id, data string, owner, position, editor visibility) in two places: a
 * per-entity list on each component and a static global list shared by all entities, plus a static
 * list of dot type names. loadDotsConfig fills the static lists from a type config and from a
 * registry file that names one file per global dot. addGlobalDot and removeGlobalDot change the
 * global list and write the affected dot's file, and each such write rebuilds the registry. The
 * static helpers turn a named dot on an entity into an absolute position using the scale, pivot
 * and XY angle from its TransformDataComponent.
 */
using System;
using System.Collections.Generic;
using ni.algo.collection;
using ni.game.spots;
using ni.game.logic;
using ni.io.file;
using ni.serialization;
using ni.utils.str;
using UnityEngine;
using System.IO;


namespace ni.ee.components
{
    public class DotsComponent : EntityComponent
    {
        /// <summary>
        /// Component type index passed to getComponent to fetch this component from an entity;
        /// copyDot uses it that way.
        /// </summary>
        public static int index = ComponentType.getFor(typeof(DotsComponent)).getIndex();
        /// <summary>
        /// Dots owned by this entity; cleared by _sys_reset, searched linearly by getFirstDotByData
        /// and getDotById, and rewritten by copyDot.
        /// </summary>
        public AutoArray<Dot> myDots = new AutoArray<Dot>(8);

        /// <summary>
        /// Shared by every entity; rebuilt from disk by loadDotsConfig and kept in step with the
        /// per-dot files by addGlobalDot and removeGlobalDot.
        /// </summary>
        private static AutoArray<Dot> myGlobalDots = new AutoArray<Dot>(8);
        /// <summary>
        /// Dot type names, filled by loadDotsConfig and written back by saveDotsConfig; getDotTypes
        /// hands out this same list, so edits made through it are what the next save writes.
        /// </summary>
        private static List<Str> DOT_TYPES = new List<Str>();

        /// <summary>
        /// Resource names read by loadDotsConfig; they have no extension and no
        /// Assets/Resources/Common prefix, while the save methods write full paths under
        /// Assets/Resources/Common/Config.
        /// </summary>
        private static readonly Str strConfigDotsConfig = Str.create("Config/dotsConfig");
        private static readonly Str strConfigDotsRegistry = Str.create("Config/do_not_commit_me_dotsConfig");
        /// <summary>
        /// Folder with one file per global dot, named by the dot id; for example, id 42 is written
        /// to dots/42.txt.
        /// </summary>
        private static string dotsPath = "Assets/Resources/Common/Config/dots/";
        
        public DotsComponent()
        {
        }

        public override void _sys_reset()
        {
            // Only the per-entity list is cleared; the static global list stays as it is.
            myDots.clear();
        }

        /// <summary>
        /// Returns the first dot, in insertion order, whose data equals the given value, or null
        /// when none matches.
        /// </summary>
        public Dot getFirstDotByData(Str data)
        {
            for (int i = 0; i < myDots.size(); i++)
            {
                if (myDots[i].myData == data)
                {
                    return myDots[i];
                }
            }

            return null;
        }

        public void addDot(Dot dot)
        {
            myDots.add(dot);
        }

        /// <summary>
        /// Same linear scan by id; if several dots share an id, the earliest one wins.
        /// </summary>
        public Dot getDotById(long id)
        {
            for (int i = 0; i < myDots.size(); i++)
            {
                if (myDots[i].myId == id)
                {
                    return myDots[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the live static list, not a copy.
        /// </summary>
        public static List<Str> getDotTypes()
        {
            return DOT_TYPES;
        }

        /// <summary>
        /// Exposes the same global array through its read-only interface; addGlobalDot and
        /// removeGlobalDot are the shown ways to change it.
        /// </summary>
        public static IAutoArrayRO<Dot> getGlobalDots()
        {
            return myGlobalDots;
        }

        public static void loadDotsConfig()
        {
            // Both lists are cleared first, so a repeated call reloads instead of appending, and a
            // missing file leaves its list empty.
            DOT_TYPES.Clear();
            myGlobalDots.clear();

            {
                var json = JsonSerializer.createFromTextFile(strConfigDotsConfig);

                if (json != null)
                {

                    // Each item of dotTypes contributes its type string, kept in file order.
                    var dotTypes = json.getArray("dotTypes");
                    for (int i = 0; i < dotTypes.size(); i++)
                    {
                        Str type = (dotTypes.getItem(i)).getStr("type");
                        DOT_TYPES.Add(type);
                    }
                }
            }

            {
                var json = JsonSerializer.createFromTextFile(strConfigDotsRegistry);

                if (json != null)
                {

                    // The registry lists only file paths; each dot's fields are read from its own
                    // file.
                    var dotTypes = json.getArray("globalDots");
                    for (int i = 0; i < dotTypes.size(); i++)
                    {
                        Str path = (dotTypes.getItem(i)).getStr("path");
                        var serializer = JsonSerializer.createFromTextFile(path);
                        // Removed dots keep their file with a deleted flag, and the registry is
                        // built from the folder listing, so such entries are skipped here.
                        if (serializer.getBool("deleted", false))
                        {
                            continue;
                        }
                        Dot dot = new Dot();
                        // Missing keys fall back to id 0, position 0 on each axis, and visible in
                        // the editor.
                        dot.myId = serializer.getLong("id", 0);
                        dot.myData = serializer.getStr("data");
                        dot.myOwner = serializer.getStr("owner");
                        dot.myPosition = new Vector3(serializer.getFloat("x", 0), serializer.getFloat("y", 0), serializer.getFloat("z", 0));
                        dot.myIsVisibleInEditor = serializer.getBool("isVisibleInEditor", true);
                        myGlobalDots.add(dot);
                    }
                }
            }            
        }

        /// <summary>
        /// Writes one dot to its own file, then regenerates the registry so the next loadDotsConfig
        /// sees that file.
        /// </summary>
        private static void saveDotConfig(Dot dot, bool deleted)
        {
            JsonSerializer serializer = new JsonSerializer();

            serializer.add("id", dot.myId);
            serializer.add("data", dot.myData.String);
            serializer.add("owner", dot.myOwner.String);
            serializer.add("x", dot.myPosition.x);
            serializer.add("y", dot.myPosition.y);
            serializer.add("z", dot.myPosition.z);
            // Visibility is written only when false; loadDotsConfig defaults a missing value to
            // true, so both states round-trip.
            if (!dot.myIsVisibleInEditor)
            {
                serializer.add("isVisibleInEditor", false);
            }

            // A deletion overwrites the file with this flag instead of removing it, and
            // loadDotsConfig skips flagged entries.
            if (deleted)
            {
                serializer.add("deleted", true);
            }

            TextFile textFile = new TextFile(dotsPath + dot.myId.ToString() + ".txt");
            textFile.write(serializer.serialize());

            prepareRegistry();
        }

        /// <summary>
        /// Writes only the dot type list; global dots are saved one file at a time by
        /// saveDotConfig.
        /// </summary>
        public static void saveDotsConfig()
        {
            JsonSerializer serializer = new JsonSerializer();

            JsonSerializer.Array dotTypes = serializer.addArray("dotTypes");

            foreach (Str type in DOT_TYPES)
            {
                JsonSerializer jsonSerializer = dotTypes.addItem();
                jsonSerializer.add("type", type.String);
            }

            string path = "Assets/Resources/Common/Config/dotsConfig.txt";

            TextFile textFile = new TextFile(path);
            textFile.write(serializer.serialize());
        }

        /// <summary>
        /// True only for a dot whose id is in the global list at a different position; Unity's
        /// Vector3 inequality treats differences inside its small tolerance as equal, and a dot
        /// with no global match gives false.
        /// </summary>
        public static bool isGlobalMovedDot(Dot dot)
        {
            Dot globalDot = getGlobalDotById(dot.myId);
            if (globalDot != null)
            {
                return dot.myPosition != globalDot.myPosition;
            }

            return false;
        }

        public static bool isGlobalDot(Dot dot)
        {
            return getGlobalDotById(dot.myId) != null;
        }

        /// <summary>
        /// Linear scan; returns the first global dot with this id, or null.
        /// </summary>
        public static Dot getGlobalDotById(long id)
        {
            for (int i = 0; i < myGlobalDots.size(); i++)
            {
                if (myGlobalDots[i].myId == id)
                {
                    return myGlobalDots[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Matches on owner and data together; id is ignored.
        /// </summary>
        public static Dot getGlobalDot(Str owner, Str data)
        {
            for (int i = 0; i < myGlobalDots.size(); i++)
            {
                if (myGlobalDots[i].myOwner == owner && myGlobalDots[i].myData == data)
                {
                    return myGlobalDots[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Stores a new Dot built from the caller's id, data, owner and position, so reassigning
        /// fields on the caller's object later leaves the global entry alone; the entry is written
        /// to disk at once.
        /// </summary>
        public static void addGlobalDot(Dot dot)
        {
            Dot newDot = new Dot();
            newDot.myId = dot.myId;
            newDot.myData = dot.myData;
            newDot.myOwner = dot.myOwner;
            newDot.myPosition = dot.myPosition;

            myGlobalDots.add(newDot);

            saveDotConfig(newDot, false);
        }

        /// <summary>
        /// Walks backwards so removals don't shift entries not yet visited. An entry is removed
        /// when its id equals a non-negative dot id, or when owner and data both match. Every match
        /// is written back with the deleted flag, and each write rebuilds the registry.
        /// </summary>
        public static void removeGlobalDot(Dot dot)
        {
            for (int i = myGlobalDots.size() - 1; i >= 0; i--)
            {
                if (dot.myId >= 0 && dot.myId == myGlobalDots[i].myId)
                {
                    saveDotConfig(myGlobalDots.removeByIndex(i), true);
                }
                else if (dot.myOwner == myGlobalDots[i].myOwner && dot.myData == myGlobalDots[i].myData)
                {
                    saveDotConfig(myGlobalDots.removeByIndex(i), true);
                }
            }
        }

        /// <summary>
        /// On the target entity, replaces all dots whose data equals dotName with the source's
        /// matching dots. The same Dot objects are added, so both entities then share them. A null
        /// or empty name does nothing.
        /// </summary>
        public static void copyDot(Entity fromEntity, Entity toEntity, Str dotName)
        {
            if (!Str.isNullOrEmpty(dotName))
            {
                DotsComponent fromDotsComponent = fromEntity.getComponent<DotsComponent>(index);
                DotsComponent toDotsComponent = toEntity.getComponent<DotsComponent>(index);

                AutoArray<Dot> toDots = toDotsComponent.myDots;
                // The backward loop keeps indexes valid while removing.
                for (int i = toDots.size() - 1; i >= 0; i--)
                {
                    if (toDots[i].myData == dotName)
                    {
                        toDots.removeByIndex(i);
                    }
                }

                AutoArray<Dot> fromDots = fromDotsComponent.myDots;
                for (int i = 0; i < fromDots.size(); i++)
                {
                    Dot fromDot = fromDots[i];
                    if (fromDot.myData == dotName)
                    {
                        toDots.add(fromDot);
                    }
                }
            }
        }

        /// <summary>
        /// Looks the dot up through the entity's SerializerComponent, not through myDots; returns
        /// null for an empty name or when no serializer is set.
        /// </summary>
        public static Dot getDotForEntity(Entity baseEntity, Str dotName)
        {
            if (!Str.isNullOrEmpty(dotName))
            {
                SerializerComponent serializerComponent =
                    baseEntity.getComponent<SerializerComponent>(SerializerComponent.index);
                if (serializerComponent != null && serializerComponent.mySerializer != null)
                {
                    return serializerComponent.mySerializer.getFirstDotByName(dotName);
                }
            }

            return null;
        }

        public static bool isDotExistsForEntity(Entity baseEntity, Str dotName)
        {
            if (baseEntity == null)
            {
                Debug.LogError("Searching dot for null Entity");
            }

            Dot dot = getDotForEntity(baseEntity, dotName);
            return dot != null;
        }

        /// <summary>
        /// When the named dot exists, the position comes from the overload below; otherwise the
        /// transform position minus its pivot is returned.
        /// </summary>
        public static Vector3 getDotAbsolutePositionForEntity(Entity baseEntity, Str dotName)
        {
            if (baseEntity == null)
            {
                Debug.LogError("Getting dot for null Entity");
            }

            Dot dot = getDotForEntity(baseEntity, dotName);

            TransformDataComponent tdc =
                baseEntity.getComponent<TransformDataComponent>(TransformDataComponent.index);
            if (tdc == null)
            {
                Debug.LogError("tdc of entity is null, Type:" +
                               baseEntity.getComponent<NameComponent>(NameComponent.index).GameObjectType);
            }

            if (dot != null)
            {
                return getDotAbsolutePositionForEntity(baseEntity, dot, tdc);
            }

            return tdc.positionAsVector3() - tdc.pivot;
        }

        //currently set ignoreFlip to true for dot displayed, and set it to false for the Prefab is actually rotated.
        public static Vector3 getDotAbsolutePositionForEntity(Entity baseEntity, Dot dot, TransformDataComponent tdc = null, bool ignoreFlip = false)
        {
            if (baseEntity == null)
            {
                Debug.LogError("Getting dot for null Entity");
            }

            // Callers that already hold the transform data can pass it to skip this lookup.
            if (tdc == null)
            {
                tdc =
                    baseEntity.getComponent<TransformDataComponent>(TransformDataComponent.index);
            }

            if (tdc == null)
            {
                Debug.LogError("tdc of entity is null, Type:" +
                               baseEntity.getComponent<NameComponent>(NameComponent.index).GameObjectType);
            }

            if (dot != null)
            {
                float scaleX = tdc.getScaleX();
                float scaleY = tdc.getScaleY();

                // With ignoreFlip, a negative scale (a mirrored axis) is made positive, so the dot
                // offset is not mirrored.
                if (scaleX < 0 && ignoreFlip)
                {
                    scaleX = -scaleX;
                }

                if (scaleY < 0 && ignoreFlip)
                {
                    scaleY = -scaleY;
                }

                Vector3 absDotPos;
                // The pivot dot is offset from the transform position directly; every other dot is
                // offset from the position minus the pivot, and both get z lowered by 0.001.
                // Example: transform (10,5,0), pivot (1,1,0), scale (2,1), dot (3,2,0) that is not
                // the pivot dot gives (10-1+2*3, 5-1+1*2, -0.001) = (15,6,-0.001).
                if (dot.myData == SystemStrings.str_pivot)
                {
                    absDotPos = new Vector3(tdc.x + scaleX * dot.myPosition.x, tdc.y + scaleY * dot.myPosition.y,
                        tdc.z + dot.myPosition.z - 0.001f); 
                }
                else
                {
                    absDotPos = new Vector3(tdc.x - tdc.pivot.x + scaleX * dot.myPosition.x, tdc.y - tdc.pivot.y + scaleY * dot.myPosition.y,
                        tdc.z - tdc.pivot.z + dot.myPosition.z - 0.001f); 
                }

                // Rotates the point counterclockwise by the XY angle, in degrees, around the
                // transform's x,y, and keeps z. Continuing the example at 90 degrees, the offset
                // (5,1) becomes (-1,5), giving about (9,10).
                float rad = tdc.getXYAngle() * Mathf.Deg2Rad;
                float a11 = Mathf.Cos(rad);
                float a12 = Mathf.Sin(rad);
                float x = tdc.x + (absDotPos.x - tdc.x) * a11 + (tdc.y - absDotPos.y) * a12;
                float y = tdc.y + (absDotPos.x - tdc.x) * a12 + (absDotPos.y - tdc.y) * a11;

                return new Vector3(x, y, absDotPos.z);
            }

            // Without a dot this returns the transform position itself, unlike the name-based
            // overload, which subtracts the pivot.
            return tdc.positionAsVector3();
        }

        /// <summary>
        /// Prefers the small selector dot and falls back to the big one; returns null when the
        /// entity has neither.
        /// </summary>
        public static Dot getBaseCenterDotForEntity(Entity entity)
        {
            Dot dot = getDotForEntity(entity, SystemStrings.str_smallSelector);
            if (dot == null)
            {
                dot = getDotForEntity(entity, SystemStrings.str_bigSelector);
            }

            return dot;
        }

        /// <summary>
        /// Rebuilds the registry from scratch by listing every .txt file under the dots folder, so
        /// the registry mirrors the folder, including files with the deleted flag. Each path is
        /// stored in the resource form loadDotsConfig reads: Config/dots/ plus the file name
        /// without extension.
        /// </summary>
        public static void prepareRegistry()
        {

            JsonSerializer serializer = new JsonSerializer();

            JsonSerializer.Array dots = serializer.addArray("globalDots");

            string writeToPath = "Assets/Resources/Common/Config/do_not_commit_me_dotsConfig.txt";

            string dotsPath = "Assets/Resources/Common/Config/dots/";
            foreach (string file in Directory.GetFiles(dotsPath, "*.txt", SearchOption.AllDirectories))
            {
                JsonSerializer dot = dots.addItem();
                dot.add("path", "Config/dots/" + Path.GetFileNameWithoutExtension(file));
            }

            TextFile textFile = new TextFile(writeToPath);
            textFile.write(serializer.serialize());
        }
    }
}
