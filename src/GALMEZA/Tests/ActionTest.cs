/*
 * Logs from static Action events to show how assigning and combining delegates behaves. On the
 * first Call, _act1 keeps _act2's list from before act3 is added, so it logs act2, then _act2 logs
 * act2 and act3.
 */
using UnityEngine;
using GALMEZA.Patterns;
using System;

namespace GALMEZA.Tests
{
    public class ActionTest : MonoBehaviour
    {
        public static event Action _act1 = () => {Debug.Log("act1");};
        public static event Action _act2 = () => {Debug.Log("act2");};
        public static event Action _act3 = () => {Debug.Log("act3");};

        public void OnEnable()
        {
            _act1 = _act2;
        }

        [ContextMenu("Call")]
        public void Call()
        {
            _act1 = _act2;
            _act2 += _act3;

            Debug.Log("|ACT 1|");
            _act1.Invoke(); 
            
            Debug.Log("|ACT 2|");
            _act2.Invoke(); 
        }
    }
}
