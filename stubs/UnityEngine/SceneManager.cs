// A plain stand-in for the Unity engine: the running scene, scene loads and the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Set by the host: builds the scene of that name in code.
        /// </summary>
        public static Action<string> build;
        public static string sceneName;
        public static string pending;
        public static List<GameObject> roots = new List<GameObject>();
        static Dictionary<IEnumerator, float> routines = new Dictionary<IEnumerator, float>();

        /// <summary>
        /// Takes effect before the next frame.
        /// </summary>
        public static void LoadScene(string name) {
            pending = name;
        }

        /// <summary>
        /// The active objects of the running scene, each before its children.
        /// </summary>
        public static List<GameObject> Active() {
            var found = new List<GameObject>();
            foreach (GameObject g in roots.ToList()) {
                AddActive(g, found);
            }
            return found;
        }

        static void AddActive(GameObject g, List<GameObject> found) {
            if (g.activeSelf) {
                found.Add(g);
                foreach (Transform child in g.transform) {
                    AddActive(child.gameObject, found);
                }
            }
        }

        static List<MonoBehaviour> Behaviours() {
            return Active().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
        }

        static void Call(MonoBehaviour b, string method) {
            b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, null);
        }

        internal static void Resume(IEnumerator routine) {
            if (routine.MoveNext()) {
                routines[routine] = (routine.Current as WaitForSeconds)?.seconds ?? 0;
            }
            else {
                routines.Remove(routine);
            }
        }

        /// <summary>
        /// One frame of the given length: a pending load, Start on each behaviour not yet started
        /// (also those created meanwhile), Update on each, then the coroutines whose wait is over.
        /// </summary>
        public static void Step(float seconds) {
            if (pending != null) {
                sceneName = pending;
                pending = null;
                roots.Clear();
                routines.Clear();
                build(sceneName);
            }
            Time.step = seconds;
            List<MonoBehaviour> fresh;
            while ((fresh = Behaviours().Where(b => !b.started).ToList()).Count > 0) {
                foreach (MonoBehaviour b in fresh) {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            foreach (MonoBehaviour b in Behaviours()) {
                Call(b, "Update");
            }
            foreach (IEnumerator routine in routines.Keys.ToList()) {
                routines[routine] -= Time.deltaTime;
                if (routines[routine] <= 0) {
                    Resume(routine);
                }
            }
            Input.pressed = null;
        }
    }
}
