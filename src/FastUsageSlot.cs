/*
 * A slot whose initialization and activation overrides both do nothing.
 */
using UnityEngine;
using GameItems;
using UnityEngine.UI;

public class FastUsageSlot : BaseSlot
{
    public override void InitializeSlot( int id, int count)
    {
        
    }

    public override void SetActive()
    {

    }
}
