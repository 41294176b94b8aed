/*
 * Marks an island on the world map. It holds the island's danger level, its footprint size and the
 * balance records that describe it, and places a coloured pointer at its centre. Start fetches the
 * records whose Name matches the GameObject's name and passes them to Initialize.
 * InfoPanelUIController reads IslandDatas, PathManager uses size to aim trips, and SetActive and
 * SetTimer drive the pointer and collider from outside.
 */
using UnityEngine;

namespace GALMEZA.Game.GlobalMap
{

    public class IslandInfo : MonoBehaviour
    {
        public PointerUIController pointer;
        /// <summary>
        /// Indexed by (int)danger, so it needs one entry per Danger value: four, in the order Safe,
        /// Low, Medium, Hard.
        /// </summary>
        public UnityEngine.Color[] colors = new Color[] { Color.white, Color.green + Color.gray, Color.yellow + Color.gray, Color.red + Color.gray };
        [Header("Danger")]
        public Danger danger;
        [System.Serializable]
        public struct IslandData
        {
            public string Name { get; set; }


            /// <summary>
            /// Only this backing field is stored by Unity's serializer; the struct's
            /// auto-properties are not.
            /// </summary>
            [SerializeField]
            private string _displayName;

            public string DisplayName
            {
                get
                {
                    return _displayName;
                }
                set
                {
                    _displayName = value;
                }
            }





            public Danger Danger { get; set; }

            public bool PvpEnabled { get; set; }

            public int Resources { get; set; }
        }



        public enum Danger
        {
            Safe,
            Low,
            Medium,
            Hard
        }
        public IslandData[] IslandDatas;


        public Vector3 size = new Vector3(200, 0, 200);
        public GameObject collider;
        /// <summary>
        /// The context menu entry lets Start be run from the editor.
        /// </summary>
        [ContextMenu("Init")]
        void Start()
        {
            Initialize(DataBaseManager.BalanceDataBase.GetRecords<IslandData, IslandData>(x => x.Name == name));
        }

        public void Initialize(IslandData[] datas)
        {
            pointer.transform.position = transform.position + size / 2;
            pointer.Init();
            // The colour comes from the serialized danger field, not from the records' Danger.
            pointer.pointerImage.color = colors[(int)danger];
            // Null or empty records leave any existing IslandDatas untouched; the pointer is
            // already set up by this point.
            if (datas == null || datas.Length == 0)
            {
                return;
            }
            IslandDatas = datas;
        }

        public void SetActive(bool state)
        {
            pointer.gameObject.SetActive(state);
            collider.SetActive(state);
        }

        public void SetTimer(System.TimeSpan span)
        {
            // Shows the TimeSpan text up to its first '.', so 01:05:30.2500000 appears as
            // 01:05:30.
            pointer.SetTitle(span.ToString().Split('.')[0]);
        }

    }
}
