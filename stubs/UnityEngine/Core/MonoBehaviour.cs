// Stand-in for the Unity engine: UnityEngine.MonoBehaviour, the base of the game's scripts.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => CoroutineRunner.Start(this, routine, null);

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            IEnumerator routine = Messages.Call(this, methodName, value, true) as IEnumerator;
            if (routine == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return CoroutineRunner.Start(this, routine, methodName);
        }

        public void StopCoroutine(IEnumerator routine) => CoroutineRunner.Stop(this, routine);

        public void StopCoroutine(Coroutine routine) => CoroutineRunner.Stop(this, routine);

        public void StopCoroutine(string methodName) => CoroutineRunner.Stop(this, methodName);

        public void StopAllCoroutines() => CoroutineRunner.StopAll(this);

        public void Invoke(string methodName, float time) => Invoker.Add(this, methodName, time, -1f);

        public void InvokeRepeating(string methodName, float time, float repeatRate) => Invoker.Add(this, methodName, time, repeatRate);

        public void CancelInvoke() => Invoker.Cancel(this, null);

        public void CancelInvoke(string methodName) => Invoker.Cancel(this, methodName);

        public bool IsInvoking() => Invoker.IsInvoking(this, null);

        public bool IsInvoking(string methodName) => Invoker.IsInvoking(this, methodName);
    }
}
