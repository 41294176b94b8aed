using UnityEngine;

/// <summary>
/// The attribute alone makes Unity run this component in edit mode; it has no behaviour of its own.
/// </summary>
[ExecuteInEditMode]
public class EditorCamera : MonoBehaviour
{
    // Sets this script to be executed even in edit mode
}
