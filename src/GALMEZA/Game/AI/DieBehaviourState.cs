using System;
using UnityEngine;

namespace GALMEZA.Game.AI
{
    /// <summary>
    /// At zero health the animal stops, drops its target and body collider, asks its group for a member back
    /// after SpawnTime, and after CORPSE_TIME is switched off (a group member goes back to the pool). Never ends.
    /// </summary>
    [Serializable]
    public class DieBehaviourState : SmartAIBehaviourState
    {
        public const float CORPSE_TIME = 10f;

        private float _deathTime;

        public override States StateID => States.Die;

        public override bool IsActive() => Entity.Health.CurrentValue <= 0;

        public override bool IsEnded() => false;

        public override void Enter()
        {
            _deathTime = Time.time;
            Entity.TargetObject = null;
            Stop();
            if (Entity.CapsuleCollider)
                Entity.CapsuleCollider.enabled = false;
            if (Entity.Group)
                Entity.Group.UpdateDelayRespawn(1, Data != null ? Data.SpawnTime : Entity.Group.SpawnTime);
        }

        public override void Execute()
        {
            if (Time.time - _deathTime < CORPSE_TIME)
            {
                // Keeps easing to zero, so no speed lerp is left running when the object is switched off.
                Stop();
                return;
            }

            Entity.SetActive(false);
            if (Entity.Group)
                AutoSingletonMonoBehaviour<SmartPool>.Instance.Despawn(Entity.gameObject);
        }
    }
}
