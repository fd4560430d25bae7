// Stand-in for the Unity engine's MonoBehaviour: coroutines and Invoke run on EngineLoop.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public bool useGUILayout { get; set; }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // A null routine returns null here, while Unity throws a NullReferenceException.
            if (routine == null)
                return null;
            if (go == null || !go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return EngineLoop.Start(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            foreach (var m in Methods(GetType(), methodName))
                if (typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
                {
                    var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
                    var co = StartCoroutine(routine);
                    if (co != null)
                        co.methodName = methodName;
                    return co;
                }
            // A name with no matching coroutine method returns null quietly, while Unity logs an
            // error.
            return null;
        }

        public Coroutine StartCoroutine_Auto(IEnumerator routine) => StartCoroutine(routine);

        public void StopCoroutine(Coroutine routine) => EngineLoop.Stop(this, routine, null, null);
        public void StopCoroutine(IEnumerator routine) => EngineLoop.Stop(this, null, routine, null);
        public void StopCoroutine(string methodName) => EngineLoop.Stop(this, null, null, methodName);
        public void StopAllCoroutines() => EngineLoop.StopAll(this);

        public void Invoke(string methodName, float time) => EngineLoop.Invoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => EngineLoop.Invoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => EngineLoop.CancelInvoke(this, null);
        public void CancelInvoke(string methodName) => EngineLoop.CancelInvoke(this, methodName);
        public bool IsInvoking() => EngineLoop.IsInvoking(this, null);
        public bool IsInvoking(string methodName) => EngineLoop.IsInvoking(this, methodName);

        public static void print(object message) => Debug.Log(message);
    }
}
