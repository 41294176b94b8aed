/*
 * Fills the shop tab with one pooled slot per product ID and shows the "SOFT" wallet balance. A
 * slot click passes its ID to Buy. Buy opens a ShopSure confirmation, and only the confirm action
 * hides the dialog and calls ShopManager.CallConnect.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameUI.Shop
{
    /// <summary>
    /// The store tab: the "SOFT" balance and a slot per product. Buying asks for confirmation,
    /// then goes to the platform store through ShopManager.
    /// </summary>
    public class GameShopUIController : UIController
    {
        /// <summary>
        /// Each ID is the localization key under "Shop.", the sprite ID and the value a slot hands
        /// to Buy.
        /// </summary>
        [SerializeField] private string[] _products = { "SOFT_100", "SOFT_500" };
        [SerializeField] private GameObject _slotPrefab;
        [SerializeField] private Transform _rootTransform;
        [SerializeField] private Text _softText;

        public void CreateShopSlots()
        {
            if (_softText) _softText.text = Wallet.GetCurrency("SOFT").ToString();
            var pool = AutoSingletonMonoBehaviour<SmartPool>.Instance;
            // Old slots are returned first, so calling this again does not add duplicate slots.
            pool.DespawnAll(_rootTransform);
            foreach (var product in _products)
            {
                var slot = pool.Spawn(_slotPrefab, _rootTransform, Vector3.one).GetComponent<SimpleUISlot>();
                slot.Clear();
                slot.Init(Localization.GetValueWithinCategory("Shop.", product), DataBaseManager.ToSprite(product), Color.white, 0);
                slot.SetCallback(product, (obj) => Buy((string)obj));
            }
        }

        public void Buy(string product)
        {
            Debug.Log("[GameShopUIController] -> Buy " + product);
            // Nothing happens until the confirm action runs, and that action closes the dialog
            // itself before connecting.
            ErrorDialog.Instance.SetError(ErrorDialog.ErrorType.ShopSure, () =>
            {
                ErrorDialog.Instance.SetActive(false);
                AutoSingletonMonoBehaviour<ShopManager>.Instance.CallConnect();
            });
        }
    }
}
