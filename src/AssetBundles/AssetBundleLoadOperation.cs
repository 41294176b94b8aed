using System.Collections;

namespace AssetBundles
{
    /// <summary>
    /// A request of the AssetBundleManager that a coroutine can yield on until it is done.
    /// </summary>
    public abstract class AssetBundleLoadOperation : IEnumerator
    {
        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return !IsDone();
        }

        public void Reset()
        {
        }

        /// <summary>Called each frame by the manager; false once the operation needs no more updates.</summary>
        public abstract bool Update();

        public abstract bool IsDone();
    }
}
