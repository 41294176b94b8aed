// Stand-in for the Unity engine API (UnityEngine): MonoBehaviour (coroutines, Invoke).
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine);
        public void StopCoroutine(IEnumerator routine) => Coroutines.Stop(this, routine);

        public void Invoke(string methodName, float time) => Invokes.Add(this, methodName, time);
    }
}
