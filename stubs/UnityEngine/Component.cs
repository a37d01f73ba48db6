// Stand-in for UnityEngine.Component, Behaviour, MonoBehaviour, coroutines and yield instructions (Unity is not here).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Offers only the lookup members the scripts use; Unity's Component also has SendMessage,
    /// CompareTag and tag, which are absent here.
    /// </summary>
    public class Component : Object
    {
        internal GameObject m_go;

        public Transform transform => m_go?.transform;

        public GameObject gameObject => m_go;

        public Component GetComponent(Type type) => m_go.GetComponent(type);

        public Component GetComponent(string type) => m_go.GetComponent(type);

        public T GetComponent<T>() where T : Component => m_go.GetComponent<T>();

        public Component GetComponentInChildren(Type t)
        {
            var list = new List<Component>();
            GameObject.Collect(m_go.transform, t, list, true);
            return list.Count > 0 ? list[0] : null;
        }

        public Component[] GetComponentsInChildren(Type t) => m_go.GetComponentsInChildren(t);

        public AudioSource audio => GetComponent(typeof(AudioSource)) as AudioSource;

        public Camera camera => GetComponent(typeof(Camera)) as Camera;

        public Renderer renderer => GetComponent(typeof(Renderer)) as Renderer;

        public Rigidbody rigidbody => GetComponent(typeof(Rigidbody)) as Rigidbody;
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal int m_awake;    // when Awake ran (1, 2, ...; 0: not yet): Start runs in this order
        internal bool m_started; // Start ran
        internal int m_born;     // frame in which it was made: Start waits for a later frame

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        /// <summary>
        /// Unity's print logs through Debug.Log; here it writes to the console.
        /// </summary>
        public static void print(object message) => Console.WriteLine(Show(message));
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;

        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal bool m_done;

        internal Coroutine() { }
    }
}
