/*
 * Keeps editor-run world-map settings: two serialized scene toggles, fixed paths for the scene
 * folder and the XML map config, a segment scale, a ground height and two lists. There is no
 * logic.
 */
using System.Collections.Generic;
using MapMagic;
using UnityEngine;

namespace BaseEditor
{
    [ExecuteInEditMode]
    public class WorldMapGenerator : MonoBehaviour
    {
        [Tooltip("ISLAND PARTS TO SCENE")] 
        [SerializeField] 
        bool generateScenes;
        [Tooltip("FULL ISLAND TO SCENE")] 
        [SerializeField] 
        bool CreateScenes;
    
        public const string path = "Assets/_Scenes/WorldMap/";
        public const string CONFIG_SAVE_PATH = "Assets/StreamingAssets/globalMap.xml";
    
        [Header("Not Works")]
        public int segmentScale = 100;

        public float groundZero = -9.99f;

        /// <summary>
        /// Private and without SerializeField, so Unity does not save this list, unlike
        /// woldGameObjects below.
        /// </summary>
        private List<SeamlessWorld> worldSegments = new List<SeamlessWorld>();

        [SerializeField]
        private List<GameObject> woldGameObjects = new List<GameObject>();
    }
}
