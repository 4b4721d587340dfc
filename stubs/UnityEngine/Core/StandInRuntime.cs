// Stand-in for Unity's native runtime: the registry of live objects, the MonoBehaviour lifecycle, coroutines, Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class StandInRuntime
    {
        private static readonly List<GameObject> ourGameObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> ourBehaviours = new List<MonoBehaviour>();
        private static readonly List<Object> ourOtherObjects = new List<Object>();
        private static readonly List<MonoBehaviour> ourPendingStarts = new List<MonoBehaviour>();
        private static readonly List<Object> ourPendingDestroys = new List<Object>();
        private static readonly List<KeyValuePair<Object, float>> ourTimedDestroys = new List<KeyValuePair<Object, float>>();
        private static readonly List<Coroutine> ourCoroutines = new List<Coroutine>();
        private static bool ourSuppressLifecycle;

        private const BindingFlags MethodFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> ourMethodCache0 = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> ourMethodCache1 = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        // ---------------------------------------------------------------- registry

        internal static void registerGameObject(GameObject go) { ourGameObjects.Add(go); }

        /// <summary>A prefab asset: a GameObject kept out of the scene (not found, updated or listed; Instantiate copies it in).</summary>
        internal static void makeAsset(GameObject go) { ourGameObjects.Remove(go); ourOtherObjects.Add(go); }

        internal static void registerObject(Object o) { ourOtherObjects.Add(o); }

        internal static List<GameObject> liveGameObjects()
        {
            List<GameObject> list = new List<GameObject>(ourGameObjects.Count);
            foreach (GameObject go in ourGameObjects) if (!go.myDestroyed) list.Add(go);
            return list;
        }

        /// <summary>The live root objects in creation order (the scene's root list).</summary>
        internal static List<GameObject> rootGameObjects()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in ourGameObjects) if (!go.myDestroyed && go.transform.parent == null) list.Add(go);
            return list;
        }

        /// <summary>The live root objects of one scene, in creation order.</summary>
        internal static List<GameObject> rootGameObjects(int sceneHandle)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in ourGameObjects)
                if (!go.myDestroyed && go.transform.parent == null && go.mySceneHandle == sceneHandle) list.Add(go);
            return list;
        }

        internal static List<Object> findObjectsOfType(Type type, bool includeInactive)
        {
            List<Object> result = new List<Object>();
            if (type == null) return result;
            if (type.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(type) || type.IsInterface)
            {
                foreach (GameObject go in ourGameObjects.ToArray())
                {
                    if (go.myDestroyed || (!includeInactive && !go.activeInHierarchy)) continue;
                    if (type.IsInstanceOfType(go)) result.Add(go);
                    foreach (Component c in go.myComponents)
                    {
                        if (c.myDestroyed || !type.IsInstanceOfType(c)) continue;
                        result.Add(c);
                    }
                }
            }
            // Objects kept outside the scene are added too, including prefab GameObjects moved
            // here by makeAsset and loaded assets, and includeInactive does not filter them;
            // Unity's FindObjectsOfType leaves assets out.
            ourOtherObjects.RemoveAll(o => o.myDestroyed);
            foreach (Object o in ourOtherObjects)
            {
                if (!type.IsInstanceOfType(o)) continue;
                result.Add(o);
            }
            return result;
        }

        internal static GameObject findGameObject(string name)
        {
            if (name == null) return null;
            if (name.IndexOf('/') < 0)
            {
                foreach (GameObject go in ourGameObjects)
                    if (!go.myDestroyed && go.name == name && go.activeInHierarchy) return go;
                return null;
            }
            bool fromRoot = name.StartsWith("/");
            string path = name.TrimStart('/');
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            string rest = slash < 0 ? "" : path.Substring(slash + 1);
            foreach (GameObject go in ourGameObjects)
            {
                if (go.myDestroyed || go.name != first || !go.activeInHierarchy) continue;
                if (fromRoot && go.transform.parent != null) continue;
                Transform found = rest.Length == 0 ? go.transform : go.transform.Find(rest);
                if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
            }
            return null;
        }

        // ---------------------------------------------------------------- messages

        internal static MethodInfo findMethod(Type type, string name, int paramCount)
        {
            Dictionary<Type, Dictionary<string, MethodInfo>> byType = paramCount == 0 ? ourMethodCache0 : paramCount == 1 ? ourMethodCache1 : null;
            Dictionary<string, MethodInfo> cache = null;
            MethodInfo method;
            if (byType != null)
            {
                if (!byType.TryGetValue(type, out cache))
                {
                    cache = new Dictionary<string, MethodInfo>();
                    byType[type] = cache;
                }
                if (cache.TryGetValue(name, out method)) return method;
            }
            method = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(MethodFlags))
                {
                    if (m.Name != name || m.IsAbstract || m.IsGenericMethodDefinition || m.GetParameters().Length != paramCount) continue;
                    method = m;
                    break;
                }
                if (method != null) break;
            }
            if (cache != null) cache[name] = method;
            return method;
        }

        /// <summary>Calls a message method by name, if the behaviour's type has it; exceptions are logged as Unity does.</summary>
        internal static bool callMessage(MonoBehaviour mb, string name)
        {
            MethodInfo m = findMethod(mb.GetType(), name, 0);
            if (m == null) return false;
            invokeLogged(mb, m, null);
            return true;
        }

        internal static bool callMessage(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = findMethod(mb.GetType(), name, 1);
            if (m == null) return false;
            invokeLogged(mb, m, new object[] { arg });
            return true;
        }

        private static object invokeLogged(object target, MethodInfo m, object[] args)
        {
            try
            {
                object result = m.Invoke(target, args);
                IEnumerator routine = result as IEnumerator;
                // Unity runs a Start that returns IEnumerator as a coroutine.
                if (routine != null && m.Name == "Start" && target is MonoBehaviour) startCoroutine((MonoBehaviour)target, routine);
                return result;
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        // ---------------------------------------------------------------- components

        internal static Component addComponent(GameObject go, Type type)
        {
            if (go == null || go.myDestroyed) throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
            if (type == null || !typeof(Component).IsAssignableFrom(type))
            {
                Debug.LogError("AddComponent asking for invalid type");
                return null;
            }
            if (type.IsAbstract || type.IsInterface)
            {
                Debug.LogError("Cannot add component of type '" + type.Name + "' because it is abstract.");
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (typeof(RectTransform).IsAssignableFrom(type) && !(go.myTransform is RectTransform))
                {
                    replaceTransform(go, new RectTransform());
                    return go.myTransform;
                }
                return null;
            }
            addRequiredComponents(go, type);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.myGameObject = go;
            go.myComponents.Add(c);
            BoxCollider box = c as BoxCollider;
            if (box != null) box.fitToMesh();
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                ourBehaviours.Add(mb);
                if (!ourSuppressLifecycle && go.activeInHierarchy)
                {
                    awake(mb);
                    if (!mb.myDestroyed && mb.enabledRaw && go.activeInHierarchy) enable(mb);
                }
            }
            return c;
        }

        private static void addRequiredComponents(GameObject go, Type type)
        {
            foreach (object attr in type.GetCustomAttributes(true))
            {
                Type at = attr.GetType();
                if (at.Name != "RequireComponent") continue;
                List<Type> required = new List<Type>();
                foreach (FieldInfo f in at.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (f.FieldType == typeof(Type)) required.Add((Type)f.GetValue(attr));
                if (required.Count == 0)
                    foreach (PropertyInfo p in at.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                        if (p.PropertyType == typeof(Type) && p.CanRead) required.Add((Type)p.GetValue(attr, null));
                foreach (Type r in required)
                    if (r != null && r != type && go.GetComponent(r) == null) addComponent(go, r);
            }
        }

        private static void replaceTransform(GameObject go, Transform replacement)
        {
            Transform old = go.myTransform;
            replacement.myGameObject = go;
            replacement.copyLocalFrom(old);
            replacement.myParent = old.myParent;
            if (old.myParent != null)
            {
                int index = old.myParent.myChildren.IndexOf(old);
                old.myParent.myChildren[index] = replacement;
            }
            foreach (Transform child in old.myChildren)
            {
                child.myParent = replacement;
                replacement.myChildren.Add(child);
            }
            old.myChildren.Clear();
            int ci = go.myComponents.IndexOf(old);
            go.myComponents[ci] = replacement;
            go.myTransform = replacement;
            old.myDestroyed = true;
        }

        // ---------------------------------------------------------------- lifecycle

        private static void awake(MonoBehaviour mb)
        {
            if (mb.stAwoken) return;
            mb.stAwoken = true;
            callMessage(mb, "Awake");
        }

        private static void enable(MonoBehaviour mb)
        {
            if (mb.stEnabled || mb.myDestroyed) return;
            mb.stEnabled = true;
            if (!mb.stStarted && !mb.stStartPending)
            {
                mb.stStartPending = true;
                ourPendingStarts.Add(mb);
            }
            callMessage(mb, "OnEnable");
        }

        private static void disable(MonoBehaviour mb)
        {
            if (!mb.stEnabled) return;
            mb.stEnabled = false;
            callMessage(mb, "OnDisable");
        }

        internal static void onBehaviourEnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || mb.myDestroyed || ourSuppressLifecycle) return;
            if (!mb.stAwoken || mb.myGameObject == null || !mb.myGameObject.activeInHierarchy) return;
            if (mb.enabledRaw) enable(mb);
            else disable(mb);
        }

        /// <summary>Called when a GameObject's activeInHierarchy changes: Awake/OnEnable or OnDisable through its subtree.</summary>
        internal static void onHierarchyActiveChanged(GameObject go, bool isActive)
        {
            if (ourSuppressLifecycle) return;
            if (isActive) activateTree(go);
            else deactivateTree(go);
        }

        private static void activateTree(GameObject go)
        {
            if (go.myDestroyed || !go.activeInHierarchy) return;
            foreach (Component c in go.myComponents.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.myDestroyed) continue;
                if (!go.activeInHierarchy) return;
                awake(mb);
                if (!mb.myDestroyed && mb.enabledRaw && go.activeInHierarchy) enable(mb);
            }
            foreach (Transform child in go.myTransform.myChildren.ToArray())
                if (child.myGameObject.activeSelfRaw) activateTree(child.myGameObject);
        }

        private static void deactivateTree(GameObject go)
        {
            if (go.myDestroyed) return;
            foreach (Component c in go.myComponents.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.myDestroyed) continue;
                stopAllCoroutines(mb);
                disable(mb);
            }
            foreach (Transform child in go.myTransform.myChildren.ToArray())
                if (child.myGameObject.activeSelfRaw) deactivateTree(child.myGameObject);
        }

        private static bool canReceiveUpdates(MonoBehaviour mb)
        {
            return !mb.myDestroyed && mb.stEnabled && mb.enabledRaw && mb.myGameObject != null && mb.myGameObject.activeInHierarchy;
        }

        internal static void runPendingStarts()
        {
            int guard = 0;
            while (ourPendingStarts.Count > 0 && guard++ < 1000)
            {
                MonoBehaviour[] batch = ourPendingStarts.ToArray();
                ourPendingStarts.Clear();
                foreach (MonoBehaviour mb in batch)
                {
                    mb.stStartPending = false;
                    if (mb.myDestroyed || mb.stStarted) continue;
                    if (!canReceiveUpdates(mb)) continue; // will be queued again on its next OnEnable
                    mb.stStarted = true;
                    callMessage(mb, "Start");
                }
            }
        }

        /// <summary>Calls a parameterless message on every started, active and enabled behaviour.</summary>
        internal static void callOnAll(string message)
        {
            // Behaviours are called in the order they were added to ourBehaviours, clones
            // included; Unity's Script Execution Order settings are not consulted.
            foreach (MonoBehaviour mb in ourBehaviours.ToArray())
            {
                if (!mb.stStarted || !canReceiveUpdates(mb)) continue;
                callMessage(mb, message);
            }
        }

        /// <summary>Calls a message on every live behaviour, active or not, with one argument (OnApplicationPause/Focus).</summary>
        internal static void callOnAllAwake(string message, object arg)
        {
            foreach (MonoBehaviour mb in ourBehaviours.ToArray())
            {
                if (mb.myDestroyed || !canReceiveUpdates(mb)) continue;
                if (arg == null) callMessage(mb, message);
                else callMessage(mb, message, arg);
            }
        }

        // ---------------------------------------------------------------- destroy

        internal static void destroy(Object obj, float delay)
        {
            if (ReferenceEquals(obj, null) || obj.myDestroyed) return;
            if (delay > 0f)
            {
                ourTimedDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
                return;
            }
            if (obj.myDestroyPending) return;
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed. Destroy the GameObject instead.");
                return;
            }
            obj.myDestroyPending = true;
            ourPendingDestroys.Add(obj);
        }

        internal static void processDestroys()
        {
            for (int i = ourTimedDestroys.Count - 1; i >= 0; i--)
            {
                if (ourTimedDestroys[i].Value > Time.time) continue;
                Object o = ourTimedDestroys[i].Key;
                ourTimedDestroys.RemoveAt(i);
                destroyImmediate(o);
            }
            int guard = 0;
            while (ourPendingDestroys.Count > 0 && guard++ < 100)
            {
                Object[] batch = ourPendingDestroys.ToArray();
                ourPendingDestroys.Clear();
                foreach (Object o in batch) destroyImmediate(o);
            }
        }

        internal static void destroyImmediate(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.myDestroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                destroyGameObject(go);
                return;
            }
            Component c = obj as Component;
            if (c != null)
            {
                if (c is Transform)
                {
                    if (c.myGameObject != null && c.myGameObject.myTransform == c) { Debug.LogError("Destroying the transform component is not allowed."); return; }
                    c.myDestroyed = true;
                    return;
                }
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                {
                    disable(mb);
                    if (mb.stAwoken) callMessage(mb, "OnDestroy");
                    stopAllCoroutines(mb);
                    ourBehaviours.Remove(mb);
                }
                c.myDestroyed = true;
                if (c.myGameObject != null) c.myGameObject.myComponents.Remove(c);
                return;
            }
            // An asset or ScriptableObject.
            MonoBehaviourLike(obj, "OnDisable");
            MonoBehaviourLike(obj, "OnDestroy");
            obj.myDestroyed = true;
            ourOtherObjects.Remove(obj);
        }

        private static void MonoBehaviourLike(Object obj, string message)
        {
            if (!(obj is ScriptableObject)) return;
            for (Type t = obj.GetType(); t != null && t != typeof(ScriptableObject); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(MethodFlags))
                {
                    if (m.Name != message || m.GetParameters().Length != 0) continue;
                    invokeLogged(obj, m, null);
                    return;
                }
            }
        }

        private static void destroyGameObject(GameObject go)
        {
            List<GameObject> tree = new List<GameObject>();
            sendOnDestroy(go, tree);
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.myComponents)
                {
                    c.myDestroyed = true;
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null) ourBehaviours.Remove(mb);
                }
                g.myDestroyed = true;
                ourGameObjects.Remove(g);
            }
            Transform t = go.myTransform;
            if (t.myParent != null)
            {
                t.myParent.myChildren.Remove(t);
                t.myParent = null;
            }
        }

        // OnDisable and OnDestroy go to a parent before its children; a child that an OnDestroy moves out of the dying tree
        // (a pool taking back its object) is not destroyed with it.
        private static void sendOnDestroy(GameObject g, List<GameObject> tree)
        {
            tree.Add(g);
            foreach (Component c in g.myComponents.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.myDestroyed) continue;
                disable(mb);
                if (mb.stAwoken) callMessage(mb, "OnDestroy");
                stopAllCoroutines(mb);
            }
            foreach (Transform child in g.myTransform.myChildren.ToArray())
            {
                if (child.myParent == g.myTransform) sendOnDestroy(child.myGameObject, tree);
            }
        }

        /// <summary>Destroys every live object (the end of the player).</summary>
        internal static void destroyAll()
        {
            // the last made first: the scene's own objects (its camera) outlive the windows the game made later
            List<GameObject> roots = rootGameObjects();
            roots.Reverse();
            foreach (GameObject go in roots) destroyImmediate(go);
            foreach (Object o in ourOtherObjects.ToArray()) destroyImmediate(o);
        }

        // ---------------------------------------------------------------- instantiate

        internal static Object instantiate(Object original)
        {
            if (ReferenceEquals(original, null) || original.myDestroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");

            GameObject sourceRoot = original as GameObject;
            if (sourceRoot == null && original is Component) sourceRoot = ((Component)original).myGameObject;
            if (sourceRoot == null)
            {
                Object copy = cloneAsset(original);
                return copy;
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject cloneRoot;
            bool savedSuppress = ourSuppressLifecycle;
            ourSuppressLifecycle = true;
            try
            {
                cloneRoot = cloneStructure(sourceRoot, map);
                foreach (KeyValuePair<Object, Object> pair in map)
                    if (pair.Key is Component && !(pair.Key is Transform)) copyFields(pair.Key, pair.Value, map);
                cloneRoot.name = sourceRoot.name + "(Clone)";
                cloneRoot.mySceneHandle = SceneManagement.SceneManager.activeHandle;
                Transform t = cloneRoot.myTransform;
                t.position = sourceRoot.myTransform.position;
                t.rotation = sourceRoot.myTransform.rotation;
                t.localScale = sourceRoot.myTransform.lossyScale;
            }
            finally
            {
                ourSuppressLifecycle = savedSuppress;
            }
            if (!ourSuppressLifecycle && cloneRoot.activeInHierarchy) activateTree(cloneRoot);
            return map[original];
        }

        private static GameObject cloneStructure(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject clone = new GameObject(source.name);
            map[source] = clone;
            clone.activeSelfRaw = source.activeSelfRaw;
            clone.tag = source.tag;
            clone.layer = source.layer;
            clone.isStatic = source.isStatic;
            clone.hideFlags = source.hideFlags;
            if (source.myTransform is RectTransform)
            {
                RectTransform rt = new RectTransform();
                replaceTransform(clone, rt);
                rt.copyRectFrom((RectTransform)source.myTransform);
            }
            clone.myTransform.copyLocalFrom(source.myTransform);
            map[source.myTransform] = clone.myTransform;
            foreach (Component c in source.myComponents)
            {
                if (c is Transform || c.myDestroyed) continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.myGameObject = clone;
                clone.myComponents.Add(cc);
                Behaviour b = c as Behaviour;
                if (b != null) ((Behaviour)cc).enabledRaw = b.enabledRaw;
                MonoBehaviour mb = cc as MonoBehaviour;
                if (mb != null) ourBehaviours.Add(mb);
                map[c] = cc;
            }
            foreach (Transform child in source.myTransform.myChildren)
            {
                GameObject childClone = cloneStructure(child.myGameObject, map);
                childClone.myTransform.myParent = clone.myTransform;
                clone.myTransform.myChildren.Add(childClone.myTransform);
            }
            return clone;
        }

        private static Object cloneAsset(Object original)
        {
            Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
            copyFields(original, copy, new Dictionary<Object, Object>());
            copy.name = original.name + "(Clone)";
            if (copy is ScriptableObject) registerObject(copy);
            return copy;
        }

        private static bool isEngineBaseType(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                || t == typeof(ScriptableObject) || t == typeof(GameObject) || t == typeof(Transform);
        }

        private static bool hasAttribute(MemberInfo m, string name)
        {
            foreach (object a in m.GetCustomAttributes(true)) if (a.GetType().Name == name) return true;
            return false;
        }

        /// <summary>Copies the values Unity would serialize, remapping references into the cloned hierarchy.</summary>
        private static void copyFields(object source, object target, Dictionary<Object, Object> map)
        {
            Assembly engine = typeof(Object).Assembly;
            for (Type t = source.GetType(); t != null && t != typeof(object) && !isEngineBaseType(t); t = t.BaseType)
            {
                bool engineType = t.Assembly == engine;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral) continue;
                    if (!engineType && !isSerializedField(f)) continue;
                    f.SetValue(target, copyValue(f.GetValue(source), map, engineType, 0));
                }
            }
        }

        private static bool isSerializedField(FieldInfo f)
        {
            if (f.IsNotSerialized || hasAttribute(f, "NonSerializedAttribute")) return false;
            if (!f.IsPublic && !hasAttribute(f, "SerializeField") && !hasAttribute(f, "SerializeReference")) return false;
            // A SerializeReference field of interface or abstract type fails isSerializableType
            // and is not copied, though Unity serializes such fields.
            return isSerializableType(f.FieldType, 0);
        }

        private static bool isSerializableType(Type t, int depth)
        {
            if (depth > 3) return false;
            // Here decimal counts as serializable, though Unity's serializer does not store
            // decimal fields.
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            // Arrays and lists whose elements are arrays or lists pass this check and are copied,
            // while Unity does not serialize such nested collections.
            if (t.IsArray) return t.GetArrayRank() == 1 && isSerializableType(t.GetElementType(), depth + 1);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return isSerializableType(t.GetGenericArguments()[0], depth + 1);
            if (t.Assembly == typeof(Object).Assembly && t.IsValueType) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsGenericType) return false;
            return t.IsSerializable || hasAttribute(t, "SerializableAttribute");
        }

        private static object copyValue(object value, Dictionary<Object, Object> map, bool engineType, int depth)
        {
            if (value == null) return null;
            Object uo = value as Object;
            if (!ReferenceEquals(uo, null))
            {
                Object mapped;
                return map.TryGetValue(uo, out mapped) ? mapped : uo;
            }
            Type t = value.GetType();
            // Values nested more than four arrays, lists or serializable classes deep are shared
            // with the source instead of copied; Unity's serializer goes ten levels deep.
            if (t.IsPrimitive || t.IsEnum || value is string || depth > 4) return value;
            Array array = value as Array;
            if (array != null)
            {
                if (array.Rank != 1) return array.Clone();
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(copyValue(array.GetValue(i), map, engineType, depth + 1), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList source = (IList)value;
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in source) copy.Add(copyValue(item, map, engineType, depth + 1));
                return copy;
            }
            if (t.IsValueType) return value;
            if (engineType) return value; // other engine-held references (delegates, events, helpers) are shared
            if (t.IsSerializable && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                object copy = Activator.CreateInstance(t, true);
                for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                    foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsInitOnly && !f.IsLiteral && isSerializedField(f))
                            f.SetValue(copy, copyValue(f.GetValue(value), map, false, depth + 1));
                return copy;
            }
            return value;
        }

        // ---------------------------------------------------------------- coroutines

        internal static Coroutine startCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (owner.myDestroyed) return null;
            if (owner.myGameObject == null || !owner.myGameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(owner, routine);
            step(co);
            if (!co.finished) ourCoroutines.Add(co);
            return co;
        }

        internal static void stopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in ourCoroutines.ToArray())
                if (co.owner == owner) finish(co);
        }

        private static void finish(Coroutine co)
        {
            if (co.finished) return;
            co.finished = true;
            co.stack.Clear();
            ourCoroutines.Remove(co);
            foreach (Coroutine waiter in ourCoroutines.ToArray())
            {
                if (waiter.waitingOn != co || waiter.finished) continue;
                waiter.waitingOn = null;
                waiter.waitKind = Coroutine.WaitKind.None;
                step(waiter);
            }
        }

        /// <summary>Runs a coroutine until its next yield and records what it waits for.</summary>
        private static void step(Coroutine co)
        {
            co.waitKind = Coroutine.WaitKind.None;
            co.waitingOn = null;
            co.yieldFrame = Time.frameCount;
            while (!co.finished)
            {
                if (co.stack.Count == 0) { finish(co); return; }
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    finish(co);
                    return;
                }
                if (co.finished) return;
                if (!moved)
                {
                    co.stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current == null) { co.waitKind = Coroutine.WaitKind.NextFrame; return; }
                WaitForSeconds wfs = current as WaitForSeconds;
                if (wfs != null)
                {
                    co.waitKind = Coroutine.WaitKind.Time;
                    co.resumeTime = Time.time + wfs.seconds;
                    return;
                }
                if (current is WaitForEndOfFrame) { co.waitKind = Coroutine.WaitKind.EndOfFrame; return; }
                if (current is WaitForFixedUpdate) { co.waitKind = Coroutine.WaitKind.FixedUpdate; return; }
                Coroutine inner = current as Coroutine;
                if (inner != null)
                {
                    if (inner.finished) continue;
                    co.waitKind = Coroutine.WaitKind.Coroutine;
                    co.waitingOn = inner;
                    return;
                }
                IEnumerator nested = current as IEnumerator;
                if (nested != null)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.waitKind = Coroutine.WaitKind.NextFrame;
                return;
            }
        }

        internal static void resumeCoroutines(Coroutine.WaitKind phase)
        {
            foreach (Coroutine co in ourCoroutines.ToArray())
            {
                if (co.finished) continue;
                if (co.owner.myDestroyed) { finish(co); continue; }
                bool ready = false;
                switch (co.waitKind)
                {
                    case Coroutine.WaitKind.None:
                    case Coroutine.WaitKind.NextFrame:
                        ready = phase == Coroutine.WaitKind.NextFrame && co.yieldFrame < Time.frameCount;
                        break;
                    case Coroutine.WaitKind.Time:
                        ready = phase == Coroutine.WaitKind.NextFrame && co.yieldFrame < Time.frameCount && Time.time >= co.resumeTime;
                        break;
                    case Coroutine.WaitKind.EndOfFrame:
                        ready = phase == Coroutine.WaitKind.EndOfFrame;
                        break;
                    case Coroutine.WaitKind.FixedUpdate:
                        ready = phase == Coroutine.WaitKind.FixedUpdate;
                        break;
                }
                if (!ready) continue;
                step(co);
            }
        }
    }
}
