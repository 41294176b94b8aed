using System;
using Game.DataBase;
using GALMEZA.Patterns;
using UnityEngine;

/// <summary>
/// Places building pieces. The active piece follows the player's aim (the screen centre); over a placed
/// root piece it snaps to the nearest dot of the root's carcass that takes its type. Accepting hands the
/// piece to its grid and places it.
/// </summary>
public class BuildController : Singleton<BuildController>
{
    public static event Action<BuildObject> OnPlacingObjectChange;

    /// <summary>
    /// The neighbour offsets every piece checks when the grid changes.
    /// </summary>
    public CarcassAsset CarcassData;

    [SerializeField] private float _distance = 8f;

    private BuildObject _activeBuildObject;
    private BuildData _root;
    private CarcassDot _dot;
    private float _angle;

    /// <summary>
    /// The piece being placed; setting it (null ends placing) tells the listeners.
    /// </summary>
    public BuildObject ActiveBuildObject
    {
        get => _activeBuildObject;
        set
        {
            _activeBuildObject = value;
            _root = null;
            _dot = null;
            _angle = 0;
            OnPlacingObjectChange?.Invoke(value);
        }
    }

    private void Update()
    {
        if (_activeBuildObject == null || Camera.main == null)
            return;
        Snap(Camera.main.ScreenPointToRay(new Vector3(Screen.width / 2f, Screen.height / 2f, 0)));
    }

    private void Snap(Ray ray)
    {
        _root = null;
        _dot = null;
        Vector3 point = ray.origin + ray.direction * _distance;
        Vector3 dotPoint = point;
        RaycastHit[] hits = Physics.SphereCastAll(ray, 0.05f, _distance, ~0, QueryTriggerInteraction.Ignore);
        Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));
        // The active piece itself and the player whose camera aims are looked through.
        Transform player = Camera.main.transform.root;
        int index = Array.FindIndex(hits, h => h.transform.root != player && h.collider.GetComponentInParent<BuildObject>() != _activeBuildObject);
        if (index >= 0)
        {
            RaycastHit hit = hits[index];
            point = hit.point;
            BuildData root = hit.collider.GetComponentInParent<BuildData>();
            if (root != null && root.IsPlaced && root.CarcassAsset != null)
            {
                foreach (CarcassDot dot in root.CarcassAsset.Dots)
                {
                    if (dot.BuildType != _activeBuildObject.BuildType)
                        continue;
                    Vector3 position = root.transform.TransformPoint(dot.LocalPosition);
                    if (_dot == null || (position - point).sqrMagnitude < (dotPoint - point).sqrMagnitude)
                    {
                        _root = root;
                        _dot = dot;
                        dotPoint = position;
                    }
                }
            }
        }

        Transform piece = _activeBuildObject.transform;
        piece.position = _dot != null ? dotPoint : point;
        piece.rotation = (_root != null ? _root.transform.rotation : Quaternion.identity) * Quaternion.Euler(0, _angle, 0);
    }

    /// <summary>
    /// Turns the active piece a quarter round.
    /// </summary>
    public void Rotate()
    {
        if (_activeBuildObject == null)
            return;
        _angle = (_angle + 90f) % 360f;
        _activeBuildObject.transform.rotation *= Quaternion.Euler(0, 90f, 0);
    }

    /// <summary>
    /// The piece joins the grid of the root at the snapped dot (a root piece off any dot starts its own
    /// grid) and is placed, using up an item of its name. A piece that joins no grid stays active.
    /// </summary>
    public void AcceptPlaceItem()
    {
        BuildObject piece = _activeBuildObject;
        if (piece == null)
            return;
        MatrixManager.Instance.NewElement(_root, piece, _dot);
        if (piece.MatrixId == 0)
            return;
        piece.Place(null);
        int id = DataBaseManager.NameToId(piece.name);
        var item = DataBaseManager.GameDataBase.GetRecord<InventoryRecord>(x => x.Id == id);
        if (item != null) item.Count--;
        ActiveBuildObject = null;
    }

    /// <summary>
    /// Cancels placing: the active piece is removed.
    /// </summary>
    public void TurnOff()
    {
        if (_activeBuildObject != null)
            Destroy(_activeBuildObject.gameObject);
        ActiveBuildObject = null;
    }
}
