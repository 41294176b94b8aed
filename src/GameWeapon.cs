using UnityEngine;

/// <summary>
/// Empty component with no behaviour, kept as a scene placeholder.
/// </summary>
public class GameWeapon : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
