// The stand-in's player loop: what Unity does between the scripts (messages, time, coroutines,
// Invoke, destruction at the end of the frame). The host and the tests drive it through Step/Run.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Each Step advances time by exactly this, where Unity's frame time follows the real
        /// clock.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        internal static readonly List<GameObject> s_Roots = new List<GameObject>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<Object> s_PendingDestroy = new List<Object>();
        internal static bool s_Building;
        private static float s_FixedAccumulator;
        private static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Frames run so far.</summary>
        public static int FrameCount { get; private set; }

        /// <summary>Run at the start of each frame, before the scripts (the event system, the phone).</summary>
        public static event Action BeforeUpdate;

        internal sealed class InvokeCall
        {
            public readonly string Method;
            public readonly float Time;

            public InvokeCall(string method, float time)
            {
                Method = method;
                Time = time;
            }
        }

        /// <summary>Every live object of the scene, parents before children, in sibling order.</summary>
        internal static List<GameObject> AllSceneObjects()
        {
            var list = new List<GameObject>();
            foreach (var root in s_Roots.ToArray()) Collect(root.transform, list);
            return list;
        }

        private static void Collect(Transform t, List<GameObject> list)
        {
            if (t.gameObject.m_Destroyed) return;
            list.Add(t.gameObject);
            foreach (var c in t.m_Children.ToArray()) Collect(c, list);
        }

        private static List<MonoBehaviour> LiveBehaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in AllSceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (var c in go.m_Components.ToArray())
                {
                    var mb = c as MonoBehaviour;
                    if (mb != null && !mb.m_Destroyed && mb.m_Enabled && mb.m_Awoken) list.Add(mb);
                }
            }
            return list;
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            MethodInfo m;
            if (s_Methods.TryGetValue((type, name), out m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            }
            s_Methods[(type, name)] = m;
            return m;
        }

        /// <summary>Calls a message method by name; an exception is written to stderr, as Unity logs it.</summary>
        internal static object CallMethod(MonoBehaviour mb, string name, object arg)
        {
            var m = FindMethod(mb.GetType(), name);
            if (m == null) return null;
            try
            {
                var ps = m.GetParameters();
                var result = m.Invoke(mb, ps.Length == 0 ? null : new[] { arg });
                var routine = result as System.Collections.IEnumerator;
                // Unity runs only some messages, such as Start, as a coroutine when they return an
                // IEnumerator; here any message that returns one is started as a coroutine.
                if (routine != null) mb.StartCoroutine(routine);
                return result;
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
                return null;
            }
        }

        public static void LogException(Exception e)
        {
            Console.Error.WriteLine("Exception: " + e);
        }

        internal static void Awaken(MonoBehaviour mb)
        {
            if (mb.m_Awoken) return;
            mb.m_Awoken = true;
            CallMethod(mb, "Awake", null);
            if (mb.m_Enabled && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) Enable(mb);
        }

        internal static void Enable(MonoBehaviour mb)
        {
            if (mb.m_EnableSent) return;
            mb.m_EnableSent = true;
            CallMethod(mb, "OnEnable", null);
        }

        internal static void Disable(MonoBehaviour mb)
        {
            if (!mb.m_EnableSent) return;
            mb.m_EnableSent = false;
            CallMethod(mb, "OnDisable", null);
        }

        /// <summary>The object became active in the hierarchy: Awake and OnEnable down its tree.</summary>
        internal static void Activated(GameObject go)
        {
            if (!go.m_ActiveSelf || go.m_Destroyed) return;
            foreach (var c in go.m_Components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb == null || mb.m_Destroyed) continue;
                if (!mb.m_Awoken) Awaken(mb);
                else if (mb.m_Enabled) Enable(mb);
            }
            foreach (var child in go.transform.m_Children.ToArray()) Activated(child.gameObject);
        }

        /// <summary>The object left the hierarchy's active part: OnDisable, and its coroutines stop.</summary>
        internal static void Deactivated(GameObject go)
        {
            if (!go.m_ActiveSelf && go.activeInHierarchy) return;
            foreach (var c in go.m_Components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb == null) continue;
                Disable(mb);
                mb.StopAllCoroutines();
            }
            foreach (var child in go.transform.m_Children.ToArray())
            {
                if (child.gameObject.m_ActiveSelf) Deactivated(child.gameObject);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
            var go = obj as GameObject;
            if (go != null)
            {
                foreach (var child in go.transform.m_Children.ToArray()) DestroyNow(child.gameObject);
                foreach (var c in go.m_Components.ToArray()) DestroyComponent(c);
                go.transform.m_Children.Clear();
                var p = go.transform.m_Parent;
                if (p != null) p.m_Children.Remove((RectTransform)go.transform);
                else s_Roots.Remove(go);
                go.m_Destroyed = true;
                return;
            }
            var comp = obj as Component;
            if (comp != null)
            {
                if (comp is Transform) DestroyNow(comp.gameObject);
                else
                {
                    DestroyComponent(comp);
                    comp.gameObject.m_Components.Remove(comp);
                }
                return;
            }
            obj.m_Destroyed = true;
        }

        private static void DestroyComponent(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb != null && !mb.m_Destroyed)
            {
                if (mb.m_GameObject.m_InScene && mb.m_Awoken)
                {
                    Disable(mb);
                    mb.StopAllCoroutines();
                    mb.m_Invokes.Clear();
                    CallMethod(mb, "OnDestroy", null);
                }
            }
            c.m_Destroyed = true;
        }

        /// <summary>One frame of 1/60 s: fixed steps, Update, coroutines, Invoke, LateUpdate, end of frame.</summary>
        public static void Step()
        {
            FrameCount++;
            Time.Advance(FrameTime);
            BeforeUpdate?.Invoke();

            s_FixedAccumulator += Time.deltaTime;
            while (s_FixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0)
            {
                s_FixedAccumulator -= Time.fixedDeltaTime;
                foreach (var mb in LiveBehaviours()) if (IsLive(mb)) CallMethod(mb, "FixedUpdate", null);
            }

            foreach (var mb in LiveBehaviours())
            {
                if (!mb.m_Started && IsLive(mb))
                {
                    mb.m_Started = true;
                    CallMethod(mb, "Start", null);
                }
            }
            foreach (var mb in LiveBehaviours()) if (mb.m_Started && IsLive(mb)) CallMethod(mb, "Update", null);
            foreach (var go in AllSceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (var c in go.m_Components.ToArray())
                {
                    var b = c as Behaviour;
                    if (c is ITicking && !c.m_Destroyed && (b == null || b.m_Enabled)) ((ITicking)c).Tick();
                }
            }

            RunCoroutines(c => !c.m_WaitEndOfFrame && !c.Waiting);
            RunInvokes();
            foreach (var mb in LiveBehaviours()) if (mb.m_Started && IsLive(mb)) CallMethod(mb, "LateUpdate", null);
            RunCoroutines(c => c.m_WaitEndOfFrame);

            foreach (var obj in s_PendingDestroy.ToArray()) DestroyNow(obj);
            s_PendingDestroy.Clear();
            Input.EndFrame();
        }

        private static bool IsLive(MonoBehaviour mb)
        {
            return !mb.m_Destroyed && mb.m_Enabled && mb.m_GameObject.activeInHierarchy;
        }

        private static void RunCoroutines(Func<Coroutine, bool> ready)
        {
            s_Coroutines.RemoveAll(c => c.m_Done || c.m_Owner.m_Destroyed);
            foreach (var co in s_Coroutines.ToArray())
            {
                if (co.m_Done || co.m_Owner.m_Destroyed || !ready(co)) continue;
                co.Step();
            }
        }

        private static void RunInvokes()
        {
            foreach (var go in AllSceneObjects())
            {
                foreach (var c in go.m_Components.ToArray())
                {
                    var mb = c as MonoBehaviour;
                    if (mb == null || mb.m_Destroyed || mb.m_Invokes.Count == 0 || !go.activeInHierarchy) continue;
                    foreach (var call in mb.m_Invokes.ToArray())
                    {
                        if (call.Time > Time.time || !mb.m_Invokes.Contains(call)) continue;
                        mb.m_Invokes.Remove(call);
                        CallMethod(mb, call.Method, null);
                    }
                }
            }
        }

        /// <summary>Runs the loop for this many seconds of game time.</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames; i++) Step();
        }

        /// <summary>Sends a message to every live MonoBehaviour, as Unity does for OnApplicationPause/Quit.</summary>
        public static void Broadcast(string message, object arg)
        {
            foreach (var mb in LiveBehaviours()) CallMethod(mb, message, arg);
        }

        /// <summary>
        /// The screen as a text listing: what each active, visible object shows, back to front
        /// (texts, images, buttons), then the music playing and the sounds played since the last listing.
        /// </summary>
        public static List<string> Describe()
        {
            var lines = new List<string>();
            var objects = AllSceneObjects()
                .Select((go, i) => new { go, order = (long)(go.GetComponentsInParent<Canvas>().LastOrDefault()?.sortingOrder ?? 0) * 1000000 + i })
                .OrderBy(x => x.order).Select(x => x.go);
            foreach (var go in objects)
            {
                if (!go.activeInHierarchy || go.GetComponentsInParent<CanvasGroup>().Any(g => g.alpha <= 0)) continue;
                foreach (var c in go.m_Components)
                {
                    var b = c as Behaviour;
                    if (b != null && !b.enabled) continue;
                    var text = c as UI.Text;
                    if (text != null && text.text.Trim().Length > 0) lines.Add("text   " + go.name + ": " + text.text.Replace("\n", " / "));
                    var image = c as UI.Image;
                    if (image != null && image.sprite != null) lines.Add("image  " + go.name + ": " + image.sprite.name);
                    var raw = c as UI.RawImage;
                    if (raw != null && raw.texture != null) lines.Add("image  " + go.name + ": " + raw.texture.name);
                    if (c is UI.Button) lines.Add("button " + go.name);
                    var audio = c as AudioSource;
                    if (audio != null && audio.isPlaying && audio.loop) lines.Add("music  " + audio.clip.name);
                }
            }
            if (AudioSource.Played.Count > 0) lines.Add("sounds " + string.Join(", ", AudioSource.Played));
            AudioSource.Played.Clear();
            lines.AddRange(IMobileSdkAdsUnityPlugin.Describe());
            foreach (var video in Object.FindObjectsOfType<AdfurikunMovieRewardUtility>()) lines.AddRange(video.Describe());
            lines.AddRange(PhoneStandIn.Describe());
            return lines;
        }

        /// <summary>Empties the scene and restarts time, PlayerPrefs and the caches (a new start of the game).</summary>
        public static void Reset()
        {
            foreach (var root in s_Roots.ToArray()) DestroyNow(root);
            s_Roots.Clear();
            s_Coroutines.Clear();
            s_PendingDestroy.Clear();
            s_FixedAccumulator = 0;
            FrameCount = 0;
            Time.Reset();
            Application.isQuitting = false;
            PlayerPrefs.Reload();
            Resources.ClearCache();
            Input.EndFrame();
            AudioSource.Played.Clear();
            EventSystems.EventSystem.ResetPointer();
        }
    }
}
