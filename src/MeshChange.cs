/*
 * Enables one renderer of a set and disables the rest, and can be driven in edit mode through
 * inspector toggles. Each toggle acts once in Update and then resets itself: next steps to the
 * following renderer, empty jumps to the first, and cut stores cut_obj's offset from this object.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MeshChange : MonoBehaviour
{
    [SerializeField] Renderer[] renderers;
    [SerializeField] bool next;
    [SerializeField] bool cut;
    [SerializeField] bool empty;
    [SerializeField] GameObject cut_obj;
    int current;
    [SerializeField] Vector3 deltaCut = Vector3.zero;

    void Update()
    {
        if (next)
        {
            next = !next;
            Next();
        }

        if (empty)
        {
            empty = !empty;
            // Setting current to -1 makes the next call step to index 0.
            current = -1;
            Next();
        }

        if (cut)
        {
            cut = !cut;
            SetDeltaCut();
        }
    }

    public void UpdateMesh(float percents)
    {
        // Higher percents pick earlier renderers: with 4 renderers, 0.5 gives (int)(2 - 1) = 1,
        // and 1 gives -1, which is clamped to 0.
        var mesh = (int)((1 - percents) * renderers.Length - 1);
        Debug.Log(percents + "renderers.Length " + renderers.Length + "    cureent Mesh " + mesh);
        mesh = Mathf.Clamp(mesh, 0, renderers.Length - 1);
        foreach (var item in renderers)
        {
            if (item == null)
                continue;
            item.enabled = renderers[mesh] == item;
        }
    }

    public void Next()
    {
        current++;
        // Clamping stops at the last renderer instead of wrapping around.
        current = Mathf.Clamp(current, 0, renderers.Length - 1);
        foreach (var item in renderers)
        {
            if (item == null)
                continue;
            item.enabled = renderers[current] == item;
        }
    }

    public int GetRenderersLength()
    {
        return renderers.Length;
    }

    public int GetCurrentCut()
    {
        return current;
    }

    public Vector3 GetCutPosition()
    {
        return deltaCut + transform.position;
    }

    public void SetDeltaCut()
    {
        deltaCut = cut_obj.transform.position - transform.position;
    }
}
