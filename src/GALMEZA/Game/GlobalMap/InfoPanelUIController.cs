/*
 * Shows the selected island's details on the map and starts a boat trip to it. SetInfo stores the
 * island, shows or hides the panel, and refills the name, the PvP text and one pooled resource
 * slot per data entry. SwimButton uses that stored island, so SetInfo must first have been called
 * with a non-null island.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GALMEZA.Game.GlobalMap
{

    public class InfoPanelUIController : MonoBehaviour
    {
        public Text NameText;
        public Text PvpText;

        public Transform resourcesRoot;
        public GameObject prefab;

        private IslandInfo _info;

        public GameObject DriftButton;

        public GameObject _swimButton;
        public GameObject _swimPanel;
        public GameObject _tipPanel;


        public void SetInfo(IslandInfo info)
        {
            _info = info;
            // Unity's object-to-bool conversion hides the panel for null. An island with no data
            // keeps the panel shown but returns before filling it.
            gameObject.SetActive(info);
            if (info == null || info.IslandDatas.Length == 0)
                return;
            NameText.text = info.IslandDatas[0].DisplayName;
            PvpText.text = info.IslandDatas[0].PvpEnabled ? "Enabled" : "Disabled";
            // Old slots go back to the pool before new ones are spawned, so slots do not pile up
            // across selections.
            SmartPool.Instance.DespawnAll(resourcesRoot);
            foreach (var island in info.IslandDatas)
            {

                var slot = SmartPool.Instance.Spawn(prefab, resourcesRoot, Vector3.one).GetComponent<SimpleUISlot>();
                slot.Clear();
                slot.Init(string.Empty, DataBaseManager.ToSprite(island.Resources), Color.white, 0f);
            }
            bool hasBoat = BoatManager.Instance.BoatController != null;
            // The swim controls appear only when a boat exists; otherwise the tip panel is shown
            // instead.
            SetSwimButtons(hasBoat);

            Debug.Log("InfoPanelUIController-> SetInfo");
        }

        public void SwimButton(bool passive)
        {
            Debug.Log("InfoPanelUIController-> SwimButton");
            // The trip runs from the map pointer to the island's centre (position + size / 2), and
            // the panel closes right after.
            PathManager.Instance.Initialize(GlobalMapController.Instance.PointerTransform.position, _info.gameObject.transform.position + _info.size / 2, passive, _info);
            SetInfo(null);
        }

        public void SetSwimButtons(bool state)
        {
            _swimPanel.SetActive(state);
            _tipPanel.SetActive(!state);
        }
    }
}
