// Stand-in for the Unity engine: the host's part, which Unity itself plays. It keeps the scene's
// objects, runs their life cycle frame by frame, loads scenes from registered builders and lets
// the caller set time, input and the data folder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<(Object obj, float time)> s_PendingDestroy = new List<(Object, float)>();
        static readonly List<Invocation> s_Invokes = new List<Invocation>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<(string name, Action build)> s_Scenes = new List<(string, Action)>();
        static float s_FixedAccumulator;
        internal static AsyncOperation s_PendingLoad;
        internal static int s_LoadedLevel;
        internal static string s_LoadedLevelName = "";
        static GameObject s_MouseOver, s_MouseDown;

        class Invocation { public MonoBehaviour target; public string method; public float time; public float repeat; }

        internal static IEnumerable<GameObject> Objects { get { return s_Objects.Where(o => !o.m_Destroyed).ToList(); } }
        public static bool QuitRequested { get; internal set; }

        // Empties the scene and sets time, input, physics and scenes back to their start.
        public static void Reset()
        {
            foreach (GameObject go in s_Objects.ToList()) if (!go.m_Destroyed && go.transform.parent == null) DestroyNow(go);
            s_Objects.Clear(); s_PendingDestroy.Clear(); s_Invokes.Clear(); s_Coroutines.Clear(); s_Scenes.Clear();
            s_FixedAccumulator = 0f; s_PendingLoad = null; s_LoadedLevel = 0; s_LoadedLevelName = ""; QuitRequested = false;
            s_MouseOver = null; s_MouseDown = null;
            Time.ResetTime();
            Input.ResetInput();
            Physics.ResetPhysics();
            PlayerPrefs.Forget();
            OutputState.Reset();
        }

        // The folder behind Application.persistentDataPath and PlayerPrefs.
        public static void SetDataFolder(string path)
        {
            System.IO.Directory.CreateDirectory(path);
            Application.s_PersistentDataPath = path;
            PlayerPrefs.Forget();
        }

        // A scene is what its builder makes; the order of registration is its build index.
        public static void RegisterScene(string name, Action build) { s_Scenes.Add((name, build)); }
        internal static int SceneCount { get { return s_Scenes.Count; } }
        internal static int SceneIndex(string name) { return s_Scenes.FindIndex(s => s.name == name); }

        // Loads a scene now, as the player does for the first scene.
        public static void LoadScene(string name) { DoLoad(name, SceneIndex(name)); }

        public static void SetAxis(string name, float value) { Input.s_Axes[name] = value; }
        public static void SetButton(string name, bool pressed) { Input.s_Buttons[name] = pressed; }
        public static void SetKey(KeyCode key, bool pressed) { Input.s_Keys[key] = pressed; }
        public static void SetMouseButton(int button, bool pressed) { Input.s_Keys[KeyCode.Mouse0 + button] = pressed; }
        public static void SetMousePosition(Vector3 position) { Input.mousePosition = position; }
        // The names Input.GetJoystickNames gives, one a connected pad.
        public static void SetJoystickNames(params string[] names) { Input.s_JoystickNames = names ?? new string[0]; }
        public static void ReleaseAllInput() { Input.s_Axes.Clear(); Input.s_Buttons.Clear(); Input.s_Keys.Clear(); }

        public static void Run(int frames, float deltaTime = 1f / 60f) { for (int i = 0; i < frames; i++) Step(deltaTime); }
        public static void RunSeconds(float seconds, float deltaTime = 1f / 60f) { Run(Mathf.CeilToInt(seconds / deltaTime - 0.001f), deltaTime); }

        // One frame as Unity orders it.
        public static void Step(float deltaTime)
        {
            Time.BeginFrame(deltaTime);
            CallStarts();
            s_FixedAccumulator += Time.deltaTime;
            float frameDelta = Time.deltaTime;
            while (s_FixedAccumulator >= Time.fixedDeltaTime - 1e-5f && Time.fixedDeltaTime > 0f)
            {
                s_FixedAccumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Time.fixedTime += Time.fixedDeltaTime;
                CallAll("FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
                ResumeCoroutines(c => c.m_Wait is WaitForFixedUpdate);
            }
            Time.deltaTime = frameDelta;
            SendMouseEvents();
            CallAll("Update");
            RunInvokes();
            foreach (GameObject go in s_Objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (Component c in go.m_Components.ToArray()) if (!(c is MonoBehaviour) && !c.m_Destroyed) c.EngineUpdate(Time.deltaTime);
            // Here yield null, WaitForSeconds and finished loads resume after the engine
            // components' per-frame work such as animation time; Unity resumes them right after
            // Update, before its internal animation update.
            ResumeCoroutines(c => !(c.m_Wait is WaitForEndOfFrame) && !(c.m_Wait is WaitForFixedUpdate));
            CallAll("LateUpdate");
            // OnGUI runs once per frame here; Unity calls it several times a frame, once per GUI
            // event such as layout and repaint.
            CallAll("OnGUI");
            ResumeCoroutines(c => c.m_Wait is WaitForEndOfFrame);
            DestroyPending();
            Input.EndFrame();
            if (s_PendingLoad != null) FinishLoad();
        }

        // Unity's mouse messages, before Update: the collider under the pointer gets OnMouseEnter,
        // OnMouseOver and OnMouseExit; the one the left button went down on gets OnMouseDown,
        // OnMouseDrag while held, and on release OnMouseUpAsButton (if still under the pointer)
        // and OnMouseUp.
        static void SendMouseEvents()
        {
            GameObject hit = MouseHit();
            if (Input.GetMouseButtonDown(0))
            {
                s_MouseDown = hit;
                if (hit != null) Messages.Send(hit, "OnMouseDown", null);
            }
            else if (!Input.GetMouseButton(0))
            {
                GameObject down = s_MouseDown;
                s_MouseDown = null;
                if (down != null)
                {
                    if (down == hit) Messages.Send(down, "OnMouseUpAsButton", null);
                    Messages.Send(down, "OnMouseUp", null);
                }
            }
            else if (s_MouseDown != null) Messages.Send(s_MouseDown, "OnMouseDrag", null);

            if (hit == s_MouseOver)
            {
                if (hit != null) Messages.Send(hit, "OnMouseOver", null);
            }
            else
            {
                if (s_MouseOver != null) Messages.Send(s_MouseOver, "OnMouseExit", null);
                if (hit != null) { Messages.Send(hit, "OnMouseEnter", null); Messages.Send(hit, "OnMouseOver", null); }
            }
            s_MouseOver = hit;
        }

        // The nearest collider a camera sees under the pointer, cameras taken from the lowest depth
        // up: a later camera's hit wins, and one that clears the screen hides the hits behind it.
        static GameObject MouseHit()
        {
            GameObject hit = null;
            foreach (Camera camera in Camera.allCameras)
            {
                if (!camera.isActiveAndEnabled || !camera.pixelRect.Contains(new Vector2(Input.mousePosition.x, Input.mousePosition.y))) continue;
                RaycastHit info;
                int mask = camera.cullingMask & camera.eventMask & Physics.DefaultRaycastLayers;
                if (Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out info, camera.farClipPlane - camera.nearClipPlane, mask)) hit = info.collider.gameObject;
                else if (camera.clearFlags == CameraClearFlags.Skybox || camera.clearFlags == CameraClearFlags.SolidColor) hit = null;
            }
            return hit;
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            foreach (GameObject go in s_Objects.ToArray())
                foreach (Component c in go.m_Components.ToArray())
                    if (c is MonoBehaviour b) yield return b;
        }

        static void CallStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (MonoBehaviour b in Behaviours().ToList())
                {
                    if (b.m_Started || b.m_Destroyed || !b.m_Awoken || !b.isActiveAndEnabled) continue;
                    b.m_Started = true; any = true;
                    Call(b, "Start");
                }
            }
        }

        static void CallAll(string message)
        {
            foreach (MonoBehaviour b in Behaviours().ToList())
                if (!b.m_Destroyed && b.m_Started && b.isActiveAndEnabled)
                {
                    if (message == "OnGUI") GUILayout.s_Top = 0f;
                    Call(b, message);
                }
        }

        static void Call(MonoBehaviour b, string message)
        {
            MethodInfo m = Messages.Find(b.GetType(), message);
            if (m != null && m.GetParameters().Length == 0) Messages.Call(b, m, null);
        }

        internal static void Register(GameObject go) { s_Objects.Add(go); }

        internal static void ComponentAdded(Component c) { Refresh(c); }

        internal static void Activate(GameObject go) { foreach (Transform t in go.transform.SelfAndDescendants().ToList()) foreach (Component c in t.gameObject.m_Components.ToArray()) Refresh(c); }
        internal static void Deactivate(GameObject go) { foreach (Component c in go.m_Components.ToArray()) Refresh(c); }
        internal static void EnabledChanged(Behaviour b) { Refresh(b); }
        internal static void ActivityMayHaveChanged(GameObject go, bool wasActive)
        {
            if (wasActive != go.activeInHierarchy) Activate(go);
        }

        // Brings a script's Awake/OnEnable/OnDisable in line with its object's activity.
        internal static void Refresh(Component c)
        {
            if (!(c is MonoBehaviour b) || b.m_Destroyed || !s_Objects.Contains(b.gameObject)) return;
            bool active = b.gameObject.activeInHierarchy;
            if (active && !b.m_Awoken)
            {
                b.m_Awoken = true;
                Call(b, "Awake");
                active = !b.m_Destroyed && b.gameObject.activeInHierarchy;
            }
            bool shouldBeEnabled = active && b.enabled && !b.m_Destroyed;
            if (shouldBeEnabled && !b.m_OnEnableCalled) { b.m_OnEnableCalled = true; Call(b, "OnEnable"); }
            else if (!shouldBeEnabled && b.m_OnEnableCalled) { b.m_OnEnableCalled = false; Call(b, "OnDisable"); }
            if (!active && b.m_Awoken) StopCoroutines(b, co => true);
        }

        internal static void ScheduleDestroy(Object obj, float delay) { s_PendingDestroy.Add((obj, Time.time + delay)); }

        static void DestroyPending()
        {
            var due = s_PendingDestroy.Where(p => p.time <= Time.time + 1e-5f).ToList();
            s_PendingDestroy.RemoveAll(p => p.time <= Time.time + 1e-5f);
            foreach (var p in due) if (!p.obj.m_Destroyed) DestroyNow(p.obj);
        }

        internal static void DestroyNow(Object obj)
        {
            // A Transform passed here takes its whole GameObject with it; Unity refuses to destroy
            // a Transform on its own and logs an error.
            if (obj is GameObject go)
            {
                // As in Unity, the whole hierarchy's scripts get OnDisable before any of its
                // components goes, so they still find their object's other components.
                foreach (Transform t in go.transform.SelfAndDescendants().Reverse().ToList())
                    foreach (Component c in t.gameObject.m_Components.ToArray())
                        if (c is MonoBehaviour b && !b.m_Destroyed && b.m_OnEnableCalled) { b.m_OnEnableCalled = false; Call(b, "OnDisable"); }
                foreach (Transform t in go.transform.SelfAndDescendants().Reverse().ToList())
                {
                    foreach (Component c in t.gameObject.m_Components.ToArray()) DestroyComponent(c);
                    t.gameObject.m_Destroyed = true;
                    s_Objects.Remove(t.gameObject);
                }
                Transform parent = go.transform.parent;
                if (parent != null) parent.m_Children.Remove(go.transform);
            }
            else if (obj is Transform tr) DestroyNow(tr.gameObject);
            else if (obj is Component comp) { DestroyComponent(comp); comp.gameObject.m_Components.Remove(comp); }
            else obj.m_Destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.m_Destroyed) return;
            if (c is MonoBehaviour b)
            {
                if (b.m_OnEnableCalled) { b.m_OnEnableCalled = false; Call(b, "OnDisable"); }
                if (b.m_Awoken) Call(b, "OnDestroy");
                StopCoroutines(b, co => true);
                CancelInvoke(b, null);
            }
            c.m_Destroyed = true;
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float delay, float repeat)
        {
            s_Invokes.Add(new Invocation { target = target, method = method, time = Time.time + delay, repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            s_Invokes.RemoveAll(i => i.target == (object)target && (method == null || i.method == method));
        }
        static void RunInvokes()
        {
            foreach (Invocation i in s_Invokes.OrderBy(i => i.time).ToList())
            {
                if (!s_Invokes.Contains(i) || i.time > Time.time + 1e-5f) continue;
                if (i.target.m_Destroyed) { s_Invokes.Remove(i); continue; }
                if (i.repeat > 0f) i.time += i.repeat; else s_Invokes.Remove(i);
                // An Invoke naming a method the script lacks is dropped silently here, while Unity
                // logs an error that the method couldn't be called.
                MethodInfo m = Messages.Find(i.target.GetType(), i.method);
                if (m != null) Messages.Call(i.target, m, null);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var co = new Coroutine { m_Owner = owner, m_MethodName = methodName };
            co.m_Routines.Push(routine);
            // On an inactive object the coroutine is marked done without running and without a
            // message; Unity logs an error that the coroutine couldn't be started because the game
            // object is inactive.
            if (!owner.gameObject.activeInHierarchy) { co.m_Done = true; return co; }
            s_Coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine co in s_Coroutines.Where(c => c.m_Owner == (object)owner && which(c)).ToList()) Finish(co);
        }

        static void Finish(Coroutine co)
        {
            co.m_Done = true;
            s_Coroutines.Remove(co);
            foreach (Coroutine waiting in s_Coroutines.Where(c => c.m_Wait == co).ToList()) { waiting.m_Wait = null; Advance(waiting); }
        }

        // Runs a coroutine up to its next yield and notes what it waits for.
        static void Advance(Coroutine co)
        {
            while (!co.m_Done)
            {
                if (co.m_Owner.m_Destroyed) { Finish(co); return; }
                IEnumerator top = co.m_Routines.Peek();
                if (!top.MoveNext())
                {
                    co.m_Routines.Pop();
                    if (co.m_Routines.Count == 0) { Finish(co); return; }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested) { co.m_Routines.Push(nested); continue; }
                if (current is Coroutine child && child.m_Done) continue;
                co.m_Wait = current;
                co.m_WaitFrame = Time.frameCount;
                if (current is WaitForSeconds w) co.m_WaitUntil = Time.time + w.m_Seconds;
                return;
            }
        }

        static void ResumeCoroutines(Func<Coroutine, bool> phase)
        {
            foreach (Coroutine co in s_Coroutines.ToList())
            {
                if (co.m_Done || !s_Coroutines.Contains(co) || !phase(co)) continue;
                object wait = co.m_Wait;
                if (wait is Coroutine) continue;
                if (wait is WaitForSeconds) { if (Time.time + 1e-5f < co.m_WaitUntil) continue; }
                else if (wait is AsyncOperation op) { if (!op.isDone) continue; }
                else if (!(wait is WaitForEndOfFrame) && co.m_WaitFrame >= Time.frameCount) continue;
                co.m_Wait = null;
                Advance(co);
            }
        }

        internal static void RequestLoad(AsyncOperation op) { s_PendingLoad = op; }

        static void FinishLoad()
        {
            AsyncOperation op = s_PendingLoad;
            if (!op.allowSceneActivation) { op.m_Progress = 0.9f; return; }
            s_PendingLoad = null;
            DoLoad(op.m_SceneName, op.m_SceneIndex);
            op.m_Progress = 1f;
            op.m_IsDone = true;
        }

        static void DoLoad(string name, int index)
        {
            if (name == null && index >= 0 && index < s_Scenes.Count) name = s_Scenes[index].name;
            foreach (GameObject go in s_Objects.ToList())
                if (!go.m_Destroyed && go.transform.parent == null && !go.m_DontDestroy) DestroyNow(go);
            s_PendingDestroy.Clear();
            s_LoadedLevel = index;
            s_LoadedLevelName = name ?? "";
            Time.timeSinceLevelLoad = 0f;
            if (index >= 0 && index < s_Scenes.Count) s_Scenes[index].build();
            foreach (GameObject go in s_Objects.ToList()) if (!go.m_Destroyed) Messages.Send(go, "OnLevelWasLoaded", index);
        }

        internal static void Quit()
        {
            QuitRequested = true;
            foreach (GameObject go in s_Objects.ToList()) Messages.Send(go, "OnApplicationQuit", null);
        }
    }
}
