// The stand-in's own frame driver (not a Unity API): there is no engine loop here, so the example and the
// tests run frames with it. One frame: Awake/OnEnable/Start for newly active behaviours, Update, coroutines,
// tweens, then pending destroys; then Time advances by DeltaTime.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class FrameDriver
    {
        /// <summary>
        /// A fixed step: every RunFrame adds exactly this to time, unlike Unity, whose
        /// Time.deltaTime follows the real length of each frame.
        /// </summary>
        public const float DeltaTime = 1f / 30f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static float time;
        internal static int frame;
        internal static bool inFrame;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        // The running frame, or between frames the last one run: coroutines and tweens stamped with it
        // move again only in a later frame.
        internal static int thisFrame { get { return inFrame ? frame : frame - 1; } }

        public static void RunFrame()
        {
            inFrame = true;
            MonoBehaviour[] list = behaviours.ToArray();
            foreach (MonoBehaviour b in list)
            {
                if (!b.gameObject.activeInHierarchy) continue;
                // Awake, and OnEnable below, wait here for the next RunFrame, whereas Unity sends
                // them at once when a component is added to an active object or the object is
                // created.
                if (!b.awoken)
                {
                    b.awoken = true;
                    Call(b, "Awake");
                }
                if (b.enabled && !b.enableCalled)
                {
                    b.enableCalled = true;
                    Call(b, "OnEnable");
                }
            }
            foreach (MonoBehaviour b in list)
            {
                if (b.awoken && !b.started && b.isActiveAndEnabled && !b.destroyed)
                {
                    b.started = true;
                    if (Call(b, "Start") is IEnumerator routine) b.Run(routine, null);
                }
            }
            foreach (MonoBehaviour b in list)
            {
                if (b.started && b.isActiveAndEnabled && !b.destroyed) Call(b, "Update");
            }
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.Ready()) c.Step();
            }
            DG.Tweening.DOTween.Step(DeltaTime);
            DestroyPending();
            coroutines.RemoveAll(c => c.done);
            Input.anyKeyDown = false;
            time += DeltaTime;
            frame++;
            inFrame = false;
        }

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n; i++) RunFrame();
        }

        /// <summary>Runs frames until done() holds (checked before each frame) or maxFrames have run.</summary>
        public static bool RunUntil(Func<bool> done, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (done()) return true;
                RunFrame();
            }
            return done();
        }

        /// <summary>Forgets every object, behaviour, coroutine and tween; time back to 0; input cleared.</summary>
        public static void Reset()
        {
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            pendingDestroy.Clear();
            DG.Tweening.DOTween.Clear();
            time = 0f;
            frame = 0;
            inFrame = false;
            Input.anyKeyDown = false;
            UnityEngine.EventSystems.EventSystem.current = null;
            RenderSettings.skybox = null;
            RenderSettings.sun = null;
        }

        // Unity finds its messages by name on the type and its bases, private ones included.
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            }
            methods[(type, name)] = found;
            return found;
        }

        static object Call(MonoBehaviour b, string name)
        {
            MethodInfo m = FindMethod(b.GetType(), name);
            if (m == null) return null;
            try
            {
                return m.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                // A message that throws is printed to the console and the frame goes on; Unity
                // reports the exception through its own log instead.
                Console.WriteLine(e.InnerException);
                return null;
            }
        }

        internal static void StopCoroutinesBelow(GameObject g)
        {
            foreach (Coroutine c in coroutines)
            {
                for (Transform t = c.owner.transform; t != null; t = t.parentTransform)
                {
                    if (t.owner == g) c.done = true;
                }
            }
        }

        // Destroy takes effect here, at the end of the frame.
        static void DestroyPending()
        {
            Object[] list = pendingDestroy.ToArray();
            pendingDestroy.Clear();
            foreach (Object o in list)
            {
                if (o.destroyed) continue;
                if (o is GameObject g)
                {
                    StopCoroutinesBelow(g);
                    g.transform.SetParentKeepLocal(null);
                    DestroyTree(g);
                }
                else if (o is Component c)
                {
                    c.gameObject.components.Remove(c);
                    DestroyComponent(c);
                }
                else
                {
                    o.destroyed = true;
                }
            }
        }

        static void DestroyTree(GameObject g)
        {
            g.destroyed = true;
            objects.Remove(g);
            foreach (Component c in g.components) DestroyComponent(c);
            foreach (Transform child in g.transform.children) DestroyTree(child.gameObject);
        }

        /// <summary>
        /// No OnDisable or OnDestroy is sent to a destroyed behaviour, unlike Unity, which sends
        /// OnDisable to enabled ones and OnDestroy to those that had awoken.
        /// </summary>
        static void DestroyComponent(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour b)
            {
                behaviours.Remove(b);
                foreach (Coroutine co in coroutines)
                {
                    if (co.owner == b) co.done = true;
                }
            }
        }
    }
}
