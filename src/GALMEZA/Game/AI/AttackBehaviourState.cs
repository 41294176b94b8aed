/*
 * An AI state that is active while a fighter's target is within AttackDistance plus the entity's
 * bonus. It stops the entity on entry. Each Execute turns the entity toward the target and deals
 * damage at most once per AttackRate seconds.
 */
using System;
using UnityEngine;

namespace GALMEZA.Game.AI
{
    /// <summary>
    /// A fighter with its target within AttackDistance (plus both bodies' radii) stands, turns to it and deals
    /// DamageScores to it every AttackRate seconds.
    /// </summary>
    [Serializable]
    public class AttackBehaviourState : SmartAIBehaviourState
    {
        /// <summary>
        /// Enter does not reset this, so if the state is re-entered soon after a hit, it still
        /// waits out the rest of the rate.
        /// </summary>
        private float _nextAttackTime;

        public override States StateID => States.Attack;

        public override bool IsActive() =>
            IsFighter && Target != null && TargetDistance <= Data.AttackDistance + Entity.AttackDistanceBonus;

        public override void Enter()
        {
            Stop();
        }

        public override void Execute()
        {
            var target = Entity.TargetObject;
            var look = target.transform.position - Position;
            // The direction is flattened so the entity turns only about the vertical axis. The
            // length check skips LookRotation when the target stands on the entity's position.
            look.y = 0;
            if (look.sqrMagnitude > 0.0001f)
                Entity.SelfTransform.rotation = Quaternion.Slerp(Entity.SelfTransform.rotation,
                    Quaternion.LookRotation(look), Time.deltaTime * 10);

            if (Time.time < _nextAttackTime)
                return;
            // For example, AttackRate 1.5 at time 10 allows the next hit at 11.5.
            _nextAttackTime = Time.time + Data.AttackRate;
            target.GetDamage(Data.DamageScores, 0, Entity.SelfTransform, target.transform.position);
            var source = Entity.GetComponentInChildren<AudioSource>();
            if (Entity.AttackSounds && source)
                Entity.AttackSounds.Play(source);
        }
    }
}
