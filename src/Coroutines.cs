using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = System.Object;

/// <summary>
/// This class allows to start coroutines from non-monobehaviour class
/// HOW TO USE:
///   1. Call by using Coroutines.Start(method)
///   2. Optionally create owner of coroutine and call it like Coroutines.Start(owner, method);
///   
/// CALLING SPECIFIC METHODS
///   1. GameObject.StartCoroutine("SpecificCoroutine", DateTime.Now);
///   2. Coroutines.Start(gameObject, "SpecificCoroutine", DateTime.Now);
/// </summary>
[AddComponentMenu("")]
public class Coroutines : MonoBehaviour
{

    /// <summary>
    /// Holds gameobject for the class
    /// </summary>
    private static Coroutines m_Instance;

    /// <summary>
    /// Holds all coroutines
    /// </summary>
    private FastList<Holder> m_Holders = new FastList<Holder>();

    /// <summary>
    /// Returns singleton instance
    /// </summary>
    private static Coroutines Instance
    {
        get
        {
            // Created lazily on first use, so any call that goes through Instance, including
            // IsBusy and every Start overload, creates the host object; Stop, StopAll and
            // DontStopOnLoad read m_Instance directly and never create it.
            if (m_Instance == null)
            {
                // Throws outside play mode, since the host object and its coroutines only run
                // while the player is running.
                if (!Application.isPlaying)
                {
                    throw new Exception("You CAN'T use Coroutines class in editor");
                }
                GameObject container = new GameObject("Coroutines");
                // HideAndDontSave keeps the host out of the hierarchy and out of saved scenes.
                container.hideFlags = HideFlags.HideAndDontSave;
                m_Instance = container.AddComponent<Coroutines>();
                // Keeps the host alive across scene loads; OnLevelWasLoaded decides which
                // coroutines survive.
                DontDestroyOnLoad(container);
            }
            return m_Instance;
        }
    }

    /// <summary>
    /// Test if instance of coroutine is busy
    /// </summary>
    /// <param name="coroutine">Active coroutine to test - result of Coroutines.Start() method</param>
    /// <returns></returns>
    public static bool IsBusy(Coroutine coroutine)
    {
        if (coroutine == null) return false;
        // Stopped or finished holders have their Coroutine cleared, so they stop matching here
        // even before Cleanup removes them.
        if (Instance.m_Holders.FindIndex(obj => obj.Coroutine == coroutine) == -1) return false;
        return true;
    }

    /// <summary>
    /// Test if any coroutine of certain owner is busy
    /// </summary>
    /// <param name="owner">Owner of coroutine</param>
    /// <returns></returns>
    public static bool IsBusy(object owner)
    {
        if (owner == null) return false;
        if (Instance.m_Holders.FindIndex(obj => obj.Owner == owner) == -1) return false;
        return true;
    }

    /// <summary>
    /// Starts coroutine rutine
    /// </summary>
    /// <param name="routine">Method to call</param>
    public static Coroutine Start(IEnumerator routine, bool dontStopOnLoad = false)
    {
        return Instance.StartCoroutine(routine, null, null, dontStopOnLoad);
    }

    /// <summary>
    /// Starts coroutine
    /// </summary>
    /// <param name="owner">Class that will own started coroutine - useful for stopping coroutines or coroutines with same name</param>
    /// <param name="routine">Method to call</param>
    public static Coroutine Start(object owner, IEnumerator routine, bool dontStopOnLoad = false)
    {
        return Instance.StartCoroutine(routine, owner, null, dontStopOnLoad);
    }

    /// <summary>
    /// Starts coroutine by using lambda expression
    /// e.g. Coroutines.Start(() => TestCoroutine());
    /// </summary>
    /// <param name="routine">Method to call</param>
    public static Coroutine Start(Func<IEnumerator> routine, bool dontStopOnLoad = false)
    {
        // The delegate's Target becomes the owner and its Method the tracked method, so Stop(Func)
        // can later match on that pair; Target is null for static methods.
        return Instance.StartCoroutine(routine(), routine.Target, routine.Method, dontStopOnLoad);
    }

    /// <summary>
    /// Starts coroutine by using lambda expression
    /// e.g. Coroutines.Start(x => TestCoroutine(x), 5);
    /// </summary>
    /// <param name="routine">Method to call</param>
    /// <param name="arg">Argument of method</param>
    public static Coroutine Start<T>(Func<T, IEnumerator> routine, T arg, bool dontStopOnLoad = false)
    {
        return Instance.StartCoroutine(routine(arg), routine.Target, routine.Method, dontStopOnLoad);
    }

    /// <summary>
    /// Starts coroutine by using lambda expression
    /// e.g. Coroutines.Start((x, string) => TestCoroutine(x, string), 5, "TEST");
    /// </summary>
    /// <param name="routine">Method to call</param>
    /// <param name="arg1">First argument of method</param>
    /// <param name="arg2">Second argument of method</param>
    public static Coroutine Start<T1, T2>(Func<T1, T2, IEnumerator> routine, T1 arg1, T2 arg2, bool dontStopOnLoad = false)
    {
        return Instance.StartCoroutine(routine(arg1, arg2), routine.Target, routine.Method, dontStopOnLoad);
    }

    /// <summary>
    /// Starts coroutine by using lambda expression
    /// e.g. Coroutines.Start((x, string, derp) => TestCoroutine(x, string, derp), 5, "TEST", Vector3.zero);
    /// </summary>
    /// <param name="routine">Method to call</param>
    /// <param name="arg1">First argument of method</param>
    /// <param name="arg2">Second argument of method</param>
    /// <param name="arg3">Third argument of method</param>
    public static Coroutine Start<T1, T2, T3>(Func<T1, T2, T3, IEnumerator> routine, T1 arg1, T2 arg2, T3 arg3, bool dontStopOnLoad = false)
    {
        return Instance.StartCoroutine(routine(arg1, arg2, arg3), routine.Target, routine.Method, dontStopOnLoad);
    }

    /// <summary>
    /// Starts coroutine by name
    /// </summary>
    /// <param name="owner">Class that will own coroutine</param>
    /// <param name="method">Name of method e.g. "TestCoroutine"</param>
    public static Coroutine Start(object owner, string method, bool dontStopOnLoad)
    {
        // With an explicit bool this overload wins, and a null args array is passed to Invoke,
        // which suits a parameterless method only.
        return Instance.StartCoroutineByName(owner, method, null, dontStopOnLoad);
    }

    /// <summary>
    /// Starts coroutine by name with arguments if needed
    /// </summary>
    /// <param name="owner">Class that will own coroutine</param>
    /// <param name="method">Name of method e.g. "TestCoroutine"</param>
    /// <param name="args">Arguments that will be passed in coroutine</param>
    public static Coroutine Start(object owner, string method, params object[] args)
    {
        return Instance.StartCoroutineByName(owner, method, args, false);
    }

    /// <summary>
    /// Starts coroutine by name with arguments if needed
    /// </summary>
    /// <param name="owner">Class that will own coroutine</param>
    /// <param name="method">Name of method e.g. "TestCoroutine"</param>
    /// <param name="args">Arguments that will be passed in coroutine</param>
    public static Coroutine Start(object owner, string method, bool dontStopOnLoad, params object[] args)
    {
        return Instance.StartCoroutineByName(owner, method, args, dontStopOnLoad);
    }

    /// <summary>
    /// Stops active coroutine
    /// </summary>
    /// <param name="coroutine">Active coroutine to stop</param>
    public static void Stop(Coroutine coroutine)
    {
        if (m_Instance == null) return;
        if (coroutine == null) return;
        // Resolves to the private StopCoroutine(Coroutine) below, which only marks the holder; the
        // routine ends at its next resume and no code after its current yield runs.
        m_Instance.StopCoroutine(coroutine);
    }

    /// <summary>
    /// Stops all coroutines on certain method
    /// e.g. Coroutines.Stop(() => Test());
    /// </summary>
    /// <param name="routine">Method to stop</param>
    public static void Stop(Func<IEnumerator> routine)
    {
        if (routine == null) return;
        Stop(routine.Target, routine.Method.Name);
        if (m_Instance == null) return;
        // A lambda compiles to its own hidden method, so running coroutines are also matched by
        // the iterator type that the call creates.
        m_Instance.StopCoroutineOfType(routine.Target, routine());
    }

    /// <summary>
    /// Stops all coroutines on certain method
    /// e.g. Coroutines.Stop(x => Test(x));
    /// </summary>
    /// <param name="routine">Method to stop</param>
    public static void Stop<T>(Func<T, IEnumerator> routine)
    {
        if (routine == null) return;

        Stop(routine.Target, routine.Method.Name);
        if (m_Instance == null) return;
        m_Instance.StopCoroutineOfType(routine.Target, routine(default(T)));
    }

    /// <summary>
    /// Stops all coroutines on certain method
    /// e.g. Coroutines.Stop((x, string) => Test(x, string));
    /// </summary>
    /// <param name="routine">Method to stop</param>
    public static void Stop<T1, T2>(Func<T1, T2, IEnumerator> routine)
    {
        if (routine == null) return;

        Stop(routine.Target, routine.Method.Name);
        if (m_Instance == null) return;
        m_Instance.StopCoroutineOfType(routine.Target, routine(default(T1), default(T2)));
    }

    /// <summary>
    /// Stops all coroutines on certain method
    /// e.g. Coroutines.Stop((x, string, derp) => Test(x, string, derp));
    /// </summary>
    /// <param name="routine">Method to stop</param>
    public static void Stop<T1, T2, T3>(Func<T1, T2, T3, IEnumerator> routine)
    {
        if (routine == null) return;

        Stop(routine.Target, routine.Method.Name);
        if (m_Instance == null) return;
        m_Instance.StopCoroutineOfType(routine.Target, routine(default(T1), default(T2), default(T3)));
    }

    /// <summary>
    /// Stops all coroutines on certain object
    /// </summary>
    /// <param name="owner">Owner of coroutines</param>
    public static void Stop(object owner)
    {
        if (m_Instance == null) return;
        if (owner == null) return;
        // A null method name means every coroutine of this owner is stopped.
        m_Instance.StopCoroutine(owner, null);
    }

    /// <summary>
    /// Stops all coroutines on certain object and certain method
    /// </summary>
    /// <param name="owner">Owner of coroutines</param>
    /// <param name="method">Name of method e.g. "TestCoroutine"</param>
    public static void Stop(object owner, string method)
    {
        if (m_Instance == null) return;
        if (owner == null) return;
        if (String.IsNullOrEmpty(method)) return;
        m_Instance.StopCoroutine(owner, method);
    }

    /// <summary>
    /// Stops all coroutines
    /// </summary>
    public static void StopAll()
    {
        if (m_Instance == null) return;
        // Calls the hiding StopAllCoroutines below, which also empties the holder list.
        m_Instance.StopAllCoroutines();
    }

    public static void DontStopOnLoad(Coroutine coroutine)
    {
        if (m_Instance == null) return;
        if (coroutine == null) return;

        // Only the first holder with this coroutine is flagged, after which it survives scene
        // loads.
        for (int i = 0, imax = m_Instance.m_Holders.Count; i < imax; i++)
        {
            Holder holder = m_Instance.m_Holders[i];
            if (holder.Coroutine != coroutine) continue;
            holder.DontStopOnLoad = true;
            break;
        }
    }

    /// <summary>
    /// Unity runs an IEnumerator Start as a coroutine; once a second it prunes holders that were
    /// stopped or have finished.
    /// </summary>
    private IEnumerator Start()
    {
        while (m_Instance != null)
        {
            yield return new WaitForSeconds(1f);
            Cleanup();
        }
    }

    private void OnLevelWasLoaded(int level)
    {
        // Copied into an array first because Stop and Cleanup change the list; null entries are
        // skipped, and holders flagged DontStopOnLoad keep running.
        Holder[] holders = Instance.m_Holders.RawArray().Where(obj => obj != null && !obj.DontStopOnLoad).ToArray();
        foreach (Holder holder in holders) holder.Stop();
        Cleanup();
    }

    private void OnApplicationQuit()
    {
        // object should be destroyed in normal Unity3d way
        gameObject.hideFlags = 0;
        // Triggers OnDestroy, which stops everything and clears the singleton.
        Destroy(gameObject);
    }

    private void OnDestroy()
    {
        StopAllCoroutines();
        // Cleared so a later Instance access builds a fresh host.
        m_Instance = null;
    }

    private Coroutine StartCoroutine(IEnumerator routine, object owner, MethodInfo method, bool dontStopOnLoad)
    {
        Holder holder = new Holder { Routine = routine, Owner = owner, Method = method, DontStopOnLoad = dontStopOnLoad };
        // Each routine runs inside Holder.Run so that clearing Holder.Routine is enough to end it.
        holder.Coroutine = StartCoroutine(holder.Run());
        m_Holders.Add(holder);
        return holder.Coroutine;
    }

    private Coroutine StartCoroutineByName(object owner, string method, Object[] args, bool dontStopOnLoad)
    {
        if (owner == null) throw new MethodAccessException("Owner can't be null");
        // Looks up instance methods, public or not; by .NET rules an overloaded name makes
        // GetMethod throw AmbiguousMatchException.
        MethodInfo info = owner.GetType().GetMethod(method, BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
        if (info == null) throw new MethodAccessException("Object " + owner + " doesn't contain method of name '" + method + "'");
        // The return type must be exactly IEnumerator; an IEnumerator<T> method is rejected here.
        if (info.ReturnType != typeof(IEnumerator)) throw new MethodAccessException("Return value of method " + owner.GetType().Name + "." + method + "() should be of type IEnumerator");
        // Invoke only creates the iterator; the body runs inside the coroutine, and args must
        // match the method's parameters.
        return StartCoroutine((IEnumerator)info.Invoke(owner, args), owner, info, dontStopOnLoad);
    }

    private void StopCoroutine(Coroutine coroutine)
    {
        for (int i = 0, imax = m_Holders.Count; i < imax; i++)
        {
            Holder holder = m_Holders[i];
            if (holder.Coroutine != coroutine) continue;
            holder.Stop();
            break;
        }
    }

    private void StopCoroutine(object owner, string method)
    {
        // No break: every holder with this owner and method is stopped.
        for (int i = 0, imax = m_Holders.Count; i < imax; i++)
        {
            Holder holder = m_Holders[i];
            if (holder.Owner != owner) continue;
            // Holders started without a method, such as Start(owner, routine), never match a named
            // stop.
            if (method != null && holder.Method == null) continue;
            if (method != null && holder.Method.Name != method) continue;
            holder.Stop();
        }
    }

    private void StopCoroutineOfType(object owner, IEnumerator created)
    {
        if (created == null) return;
        Type routineType = created.GetType();
        for (int i = 0, imax = m_Holders.Count; i < imax; i++)
        {
            Holder holder = m_Holders[i];
            if (holder.Owner != owner || holder.Routine == null) continue;
            if (holder.Routine.GetType() != routineType) continue;
            holder.Stop();
        }
    }

    /// <summary>
    /// Hides the base method so the holder list is emptied along with the Unity coroutines.
    /// </summary>
    private new void StopAllCoroutines()
    {
        base.StopAllCoroutines();
        m_Holders.Clear();
    }

    /// <summary>
    /// Removes all stopped coroutines
    /// </summary>
    private void Cleanup()
    {
        // Walks backwards so RemoveAt does not shift entries that are still to be visited.
        for (int i = m_Holders.Count - 1; i >= 0; i--)
        {
            Holder holder = m_Holders[i];
            // A null Routine marks a holder as stopped or finished.
            if (holder.Routine != null) continue;
            m_Holders.RemoveAt(i);
        }
    }

    private sealed class Holder
    {
        public IEnumerator Routine;
        public Object Owner;
        public MethodInfo Method;
        public Coroutine Coroutine;
        public bool DontStopOnLoad;

        /// <summary>
        /// Clearing every field ends Run at its next step and stops the holder from matching by
        /// owner, method or coroutine.
        /// </summary>
        public void Stop()
        {
            Routine = null;
            Owner = null;
            Method = null;
            Coroutine = null;
        }

        /// <summary>
        /// Passes each yielded value up to Unity, so nested yields such as WaitForSeconds still
        /// work; Stop at the end marks the holder for Cleanup.
        /// </summary>
        public IEnumerator Run()
        {
            while (Routine != null && Routine.MoveNext()) yield return Routine.Current;
            Stop();
        }
    }
}
