using UnityEngine;

/// <summary>
/// Component with empty Start and Update; it has no behaviour yet.
/// </summary>
public class DoorInteractable : MonoBehaviour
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
