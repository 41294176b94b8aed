using UnityEngine;

namespace Cutscenes
{
    /// <summary>
    /// A scripted sequence in its own scene: Run starts it, Complete is called by the subclass when its steps end.
    /// </summary>
    public abstract class AbstractCutscene : MonoBehaviour
    {
        public abstract void Run();

        public abstract void Run(object data);

        public abstract void Pause();

        public abstract void Resume();

        public abstract void Stop(bool callComplete);

        protected virtual void Complete()
        {
        }
    }
}
