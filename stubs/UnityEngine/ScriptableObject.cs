// Stand-in for the Unity engine API (UnityEngine): ScriptableObject.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Creates, registers and wakes scriptable objects, sending Awake then OnEnable.
    /// </summary>
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            Register(so);
            return so;
        }
        internal static void Register(ScriptableObject so)
        {
            Engine._scriptables.Add(so);
            Messages.Call(so, "Awake");
            Messages.Call(so, "OnEnable");
        }
    }
}
