/*
 * Tracks one active boat and points the follow pointer at it. Boats report activation changes
 * through OnSetActive, which is subscribed only while this component is enabled. The first boat to
 * activate is kept until it reports deactivation.
 */
using UnityEngine;

public class BoatManager : SingletonMonoBehaviour<BoatManager>
{
    public BoatController BoatController;
    public FollowTarget _PointerRoot;

    private void Awake()
    {
        if (_PointerRoot)
            _PointerRoot.gameObject.SetActive(true);
        this.SetActive(null, false);
    }

    void OnEnable()
    {
        BoatController.OnSetActive += SetActive;
    }

    void OnDisable()
    {
        BoatController.OnSetActive -= SetActive;
    }

    public void SetActive(BoatController bc, bool state)
    {
        if (bc == BoatController && !state)
        {
            this.BoatController = null;
        }

        // A second boat that activates while one is already tracked is ignored.
        if (this.BoatController == null && state)
        {
            this.BoatController = bc;
            if (_PointerRoot)
            {
                _PointerRoot.gameObject.SetActive(true);
                _PointerRoot.TargetTransform = bc.transform;
            }
        }
    }
}
