// Stand-in for the Unity 4 engine (not Unity's code): the frame loop that runs the scripts, and the
// static services they call (Application, Time, Screen, Input, Physics, Resources, PlayerPrefs,
// Debug, WWW). A host (the console player, or a test) registers scenes and prefabs, resets the
// engine, loads scene 0 and then runs frames while it moves the pointer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Routine { public MonoBehaviour owner; public IEnumerator body; public string name; public int frame; public float due; }
        internal class Invocation { public MonoBehaviour owner; public string name; public float due, rate; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static List<Component> awakeLater;
        internal static bool buildingTemplate;
        internal static int frameCount, levelToLoad = -1;
        internal static float time;
        static GameObject pressedObject;

        /// <summary>Scene builders by build index: each creates the objects of its scene.</summary>
        public static Action[] Scenes = new Action[0];
        /// <summary>Builds the prefab that Resources.Load asks for by path, or gives null.</summary>
        public static Func<string, GameObject> Prefabs = path => null;

        public static Vector3 Pointer;
        internal static bool pointerHeld, pointerPressed, pointerReleased;
        internal static readonly List<KeyCode> keysUp = new List<KeyCode>();
        public static Touch[] Touches = new Touch[0];

        /// <summary>Starts afresh: every object is destroyed and PlayerPrefs are read from the given file.</summary>
        public static void Reset(string playerPrefsFile)
        {
            foreach (GameObject go in objects.ToArray()) DestroyNow(go);
            destroyQueue.Clear(); routines.Clear(); invokes.Clear(); behaviours.Clear(); prefabs.Clear();
            frameCount = 0; time = 0f; levelToLoad = -1;
            pressedObject = null; pointerHeld = pointerPressed = pointerReleased = false;
            keysUp.Clear(); Touches = new Touch[0];
            PlayerPrefs.Open(playerPrefsFile);
        }

        /// <summary>Loads the first scene as the app starts: Awake, then Start on the first frame.</summary>
        public static void Start() { BuildScene(0); }

        public static IEnumerable<GameObject> Objects { get { return objects.ToArray(); } }

        /// <summary>Builds a prefab: its objects are templates that never run and are not found.</summary>
        public static GameObject Template(Func<GameObject> build)
        {
            buildingTemplate = true;
            try { return build(); } finally { buildingTemplate = false; }
        }

        public static void Press() { pointerPressed = pointerHeld = true; }
        public static void Release() { pointerReleased = true; pointerHeld = false; }
        public static void KeyUp(KeyCode key) { keysUp.Add(key); }

        public static void Quit()
        {
            foreach (MonoBehaviour b in behaviours.ToArray()) if (b) Call(b, "OnApplicationQuit", null);
        }

        /// <summary>One frame: mouse events, pending Starts, Update, invokes, coroutines, end-of-frame
        /// destroys, then a pending level load.</summary>
        public static void Frame()
        {
            frameCount++;
            time += Time.deltaTime;
            MouseEvents();
            // Start runs here for disabled behaviours too, unlike Unity, which waits until a
            // script is enabled before calling its Start.
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b && !b.started) { b.started = true; Call(b, "Start", null); }
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b && b.started && b.enabled && Method(b.GetType(), "Update") != null) Call(b, "Update", null);
            foreach (Invocation i in invokes.ToArray())
            {
                if (i.due > time + 1e-4f || !invokes.Contains(i)) continue;
                if (i.rate > 0f) i.due += i.rate; else invokes.Remove(i);
                if (i.owner) Call(i.owner, i.name, null);
            }
            foreach (Routine r in routines.ToArray())
                if (r.frame < frameCount && r.due <= time + 1e-4f && routines.Contains(r)) Step(r);
            foreach (Object o in destroyQueue.ToArray()) DestroyNow(o);
            destroyQueue.Clear();
            if (levelToLoad >= 0) LoadLevel();
            pointerPressed = pointerReleased = false;
            keysUp.Clear();
        }

        /// <summary>
        /// Only OnMouseDown, OnMouseUp, OnMouseUpAsButton and OnMouseOver are sent here; Unity also
        /// sends OnMouseEnter, OnMouseExit and OnMouseDrag.
        /// </summary>
        static void MouseEvents()
        {
            Vector3 world = Camera.main != null ? Camera.main.ScreenToWorldPoint(Pointer) : Pointer;
            Collider hit = Raycast(world, 0, float.MaxValue);
            GameObject over = hit != null ? hit.gameObject : null;
            if (pointerPressed)
            {
                pressedObject = over;
                if (over) over.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
            }
            else if (pointerReleased && pressedObject)
            {
                if (over == pressedObject) pressedObject.SendMessage("OnMouseUpAsButton", SendMessageOptions.DontRequireReceiver);
                if (pressedObject) pressedObject.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
                pressedObject = null;
            }
            if (over) over.SendMessage("OnMouseOver", SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>The nearest enabled collider in front of the origin (along +z) under its x and y.</summary>
        internal static Collider Raycast(Vector3 origin, int layerMask, float distance)
        {
            Collider best = null;
            foreach (GameObject go in objects)
            {
                float z = go.transform.position.z;
                if (go.destroyed || z <= origin.z || z - origin.z > distance) continue;
                if (layerMask != 0 && (layerMask & 1 << go.layer) == 0) continue;
                foreach (Component c in go.components)
                    if (c is Collider col && col.enabled && !col.destroyed && col.Contains(origin.x, origin.y)
                        && (best == null || z < best.transform.position.z))
                        best = col;
            }
            return best;
        }

        internal static GameObject Prefab(string path)
        {
            if (!prefabs.TryGetValue(path, out GameObject prefab)) prefabs[path] = prefab = Template(() => Prefabs(path));
            return prefab;
        }

        internal static void Attach(GameObject go, Component c)
        {
            c.gameObject = go;
            go.components.Add(c);
            if (go.template) return;
            if (awakeLater != null) awakeLater.Add(c); else Awake(c);
        }

        static void Awake(Component c)
        {
            if (c.destroyed || c.gameObject.destroyed) return;
            c.awakened = true;
            if (c is MonoBehaviour b)
            {
                behaviours.Add(b);
                Call(b, "Awake", null);
            }
        }

        /// <summary>As Unity's serialiser leaves them: null public List, array and string fields become empty.</summary>
        internal static void SetSerialisedDefaults(Component c)
        {
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (f.GetValue(c) != null) continue;
                if (f.FieldType == typeof(string)) f.SetValue(c, "");
                else if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                    f.SetValue(c, Activator.CreateInstance(f.FieldType));
            }
        }

        /// <summary>Copies a whole hierarchy with every field of every component; references to
        /// objects inside it point at the copy. The root is named "X(Clone)" before any Awake.</summary>
        internal static GameObject Clone(GameObject original, Vector3? position = null, Quaternion? rotation = null)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<Component> outer = awakeLater;
            awakeLater = new List<Component>();
            GameObject copy = CopyTree(original, null, map);
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Value is Component c && !(c is Transform)) CopyFields(pair.Key, c, map);
            copy.name = original.name + "(Clone)";
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            List<Component> created = awakeLater;
            awakeLater = outer;
            foreach (Component c in created) if (outer != null) outer.Add(c); else Awake(c);
            return copy;
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.parent = parent;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localScale = source.transform.localScale;
            go.transform.rotation = source.transform.rotation;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component copy = (Component)c.ShallowCopy();
                copy.awakened = copy.started = false;
                map[c] = copy;
                Attach(go, copy);
            }
            foreach (Transform child in source.transform.children) CopyTree(child.gameObject, go.transform, map);
            return go;
        }

        static void CopyFields(Object source, Component copy, Dictionary<Object, Object> map)
        {
            for (Type t = copy.GetType(); t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(copy, CopyValue(f.GetValue(source), map));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Material m) return new Material(m);
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            return value;
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) DestroyNow(c);
                go.destroyed = true;
                go.transform.parent = null;
                objects.Remove(go);
                return;
            }
            Component comp = (Component)obj;
            if (comp is MonoBehaviour b && b.awakened) Call(b, "OnDestroy", null);
            comp.destroyed = true;
            if (!(comp is Transform)) comp.gameObject.components.Remove(comp);
            behaviours.Remove(comp as MonoBehaviour);
            routines.RemoveAll(r => r.owner == (object)comp);
            invokes.RemoveAll(i => i.owner == (object)comp);
        }

        static void BuildScene(int index)
        {
            Application.loadedLevel = index;
            awakeLater = new List<Component>();
            Scenes[index]();
            List<Component> created = awakeLater;
            awakeLater = null;
            foreach (Component c in created) Awake(c);
        }

        static void LoadLevel()
        {
            int index = levelToLoad;
            levelToLoad = -1;
            foreach (GameObject go in objects.ToArray())
                if (!go.transform.root.gameObject.kept) DestroyNow(go);
            BuildScene(index);
            foreach (MonoBehaviour b in behaviours.ToArray()) if (b) Call(b, "OnLevelWasLoaded", index);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body, string name)
        {
            Routine r = new Routine { owner = owner, body = body, name = name };
            routines.Add(r);
            Step(r);
            return new Coroutine();
        }

        static void Step(Routine r)
        {
            bool more;
            try { more = r.body.MoveNext(); }
            catch (Exception e) { Report(e); more = false; }
            if (!more) { routines.Remove(r); return; }
            // Any yielded value but WaitForSeconds resumes the routine on the next frame here,
            // while Unity waits for a yielded coroutine to finish.
            WaitForSeconds wait = r.body.Current as WaitForSeconds;
            r.frame = frameCount;
            r.due = time + (wait != null ? wait.seconds : 0f);
        }

        /// <summary>The message method as Unity finds it: the most derived type first, private methods
        /// of base classes included.</summary>
        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                         .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            return methods[(type, name)] = found;
        }

        /// <summary>Calls a message if the behaviour has it; an exception is logged, as Unity does.</summary>
        internal static bool Call(MonoBehaviour target, string name, object argument)
        {
            MethodInfo m = Method(target.GetType(), name);
            if (m == null) return false;
            try { m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { argument }); }
            catch (TargetInvocationException e) { Report(e.InnerException); }
            return true;
        }

        static void Report(Exception e) { Console.Error.WriteLine("Exception: " + e); }
    }

    public static class Application
    {
        public static int loadedLevel { get; internal set; }
        public static void LoadLevel(int index) { Engine.levelToLoad = index; }
        /// <summary>The browser's stand-in: the address is printed on standard output.</summary>
        public static void OpenURL(string url) { Console.Out.WriteLine("open URL " + url); }

        public static SystemLanguage systemLanguage
        {
            // Only Russian and English come out here, from the current UI culture; Unity reports
            // the device's language among many.
            get { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ru" ? SystemLanguage.Russian : SystemLanguage.English; }
        }
    }

    public static class Time
    {
        /// <summary>
        /// Every frame counts as exactly one sixtieth of a second in this stub, unlike Unity, which
        /// measures the real time of the last frame.
        /// </summary>
        public static float deltaTime { get { return 1f / 60f; } }
        public static float time { get { return Engine.time; } }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is fixed at 720 by 1280 pixels here, unlike Unity, which reports the real
        /// display or window.
        /// </summary>
        public static int width { get { return 720; } }
        public static int height { get { return 1280; } }
    }

    public static class Input
    {
        public static Vector3 mousePosition { get { return Engine.Pointer; } }
        /// <summary>
        /// Only Mouse0 while the pointer is held answers true here; Unity reports every key.
        /// </summary>
        public static bool GetKey(KeyCode key) { return key == KeyCode.Mouse0 && Engine.pointerHeld; }
        /// <summary>
        /// Keys count as released only when the host calls KeyUp, and Release does not add Mouse0,
        /// unlike Unity, where GetKeyUp(KeyCode.Mouse0) is true on the frame the button goes up.
        /// </summary>
        public static bool GetKeyUp(KeyCode key) { return Engine.keysUp.Contains(key); }
        public static Touch[] touches { get { return Engine.Touches; } }
        public static int touchCount { get { return Engine.Touches.Length; } }
        public static Touch GetTouch(int index) { return Engine.Touches[index]; }
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, float.MaxValue, 0);
        }

        /// <summary>
        /// The direction is never used here: every ray runs along +z and hits by x and y alone, and
        /// a layerMask of 0 means every layer, while Unity casts along the given direction and a
        /// mask of 0 hits nothing.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            Collider hit = Engine.Raycast(ray.origin, layerMask, distance);
            // Only transform is filled in; Unity also gives the hit point, normal, distance and
            // collider.
            hitInfo = new RaycastHit { transform = hit != null ? hit.transform : null };
            return hit != null;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
    }

    public static class Resources
    {
        /// <summary>TextAsset: Resources/path.txt beside the program; GameObject: the host's prefab;
        /// Material: a blank placeholder named as the asset.</summary>
        public static Object Load(string path, Type type)
        {
            if (type == typeof(TextAsset))
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
                return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) : null;
            }
            if (type == typeof(Material)) return new Material(Path.GetFileName(path));
            return Engine.Prefab(path);
        }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        static string file;

        internal static void Open(string path)
        {
            file = path;
            values.Clear();
            if (File.Exists(path))
                foreach (string line in File.ReadAllLines(path))
                    if (line.Contains('\t')) values[line.Substring(0, line.IndexOf('\t'))] = line.Substring(line.IndexOf('\t') + 1);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return values.TryGetValue(key, out string v) && v.StartsWith("i:") ? int.Parse(v.Substring(2)) : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return values.TryGetValue(key, out string v) && v.StartsWith("s:") ? v.Substring(2) : defaultValue;
        }

        public static void SetInt(string key, int value) { Set(key, "i:" + value); }
        public static void SetString(string key, string value) { Set(key, "s:" + value); }

        static void Set(string key, string value)
        {
            values[key] = value;
            // Every Set rewrites the whole file at once, unlike Unity, which writes its
            // preferences on Save or on quitting.
            File.WriteAllLines(file, values.Select(p => p.Key + "\t" + p.Value));
        }
    }

    public static class WWW
    {
        public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }
    }
}
