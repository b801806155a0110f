// Stand-in for Unity's UnityEngine.MonoBehaviour: script base; coroutines and Invoke run on the stand-in's frame loop.
using System.Collections;

namespace UnityEngine
{
	/// <summary>
	/// Coroutine and Invoke calls go to the shared Coroutines and Invokes schedulers with this
	/// behaviour as owner; string overloads find the method through Lifecycle.CallByName.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			object r = Lifecycle.CallByName(this, methodName, value, true);
			if (r is IEnumerator e) return Coroutines.Start(this, e, methodName);
			return null;
		}
		public void StopCoroutine(Coroutine routine) { Coroutines.Stop(this, routine); }
		public void StopCoroutine(IEnumerator routine) { Coroutines.Stop(this, routine); }
		public void StopCoroutine(string methodName) { Coroutines.Stop(this, methodName); }
		public void StopAllCoroutines() { Coroutines.StopAll(this); }

		public void Invoke(string methodName, float time) { Invokes.Add(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Invokes.Add(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Invokes.Cancel(this, null); }
		public void CancelInvoke(string methodName) { Invokes.Cancel(this, methodName); }
		public bool IsInvoking() { return Invokes.Has(this, null); }
		public bool IsInvoking(string methodName) { return Invokes.Has(this, methodName); }

		public static void print(object message) { Debug.Log(message); }
	}
}
