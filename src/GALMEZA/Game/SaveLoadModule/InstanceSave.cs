using System.Collections.Generic;
using UnityEngine;

namespace GALMEZA.Game.SaveLoadModule
{
    /// <summary>
    /// Gives its object a save id (HandlerId) for the keys and records of that object. The id is the one set on
    /// the component (as a scene stores it); when there is none it is made from the scene and the object's place
    /// in the hierarchy, so the same object gets the same id in every run. Setting HandlerId hands the new id to
    /// the object's OnSetHandler.
    /// </summary>
    public class InstanceSave : MonoBehaviour, IInstanceSave
    {
        private static readonly Dictionary<int, InstanceSave> Used = new Dictionary<int, InstanceSave>();

        public int _handlerId;
        [SerializeField] private string _scene;

        public int HandlerId
        {
            get
            {
                if (_handlerId == 0) InitializeEditor();
                return _handlerId;
            }
            set
            {
                _handlerId = value;
                Used[value] = this;
                SendMessage("OnSetHandler", SendMessageOptions.DontRequireReceiver);
            }
        }

        public string Scene
        {
            get { return string.IsNullOrEmpty(_scene) ? _scene = gameObject.scene.name : _scene; }
            set { _scene = value; }
        }

        /// <summary>
        /// Makes the id from the scene name and the hierarchy path; an id another live object holds is stepped
        /// past, so copies of one prefab in one place get ids in the order they ask.
        /// </summary>
        public void InitializeEditor()
        {
            var path = Scene + "/" + HierarchyPath(transform);
            uint hash = 2166136261;
            foreach (var c in path) hash = (hash ^ c) * 16777619;
            var id = (int)(hash & 0x7fffffff);
            InstanceSave holder;
            while (id == 0 || (Used.TryGetValue(id, out holder) && holder != null && holder != this)) id = id == int.MaxValue ? 1 : id + 1;
            _handlerId = id;
            Used[id] = this;
        }

        private static string HierarchyPath(Transform t) =>
            t.parent == null ? t.name : HierarchyPath(t.parent) + "/" + t.name;
    }
}
