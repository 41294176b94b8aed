using UnityEngine;
using UnityEngine.AI;

namespace GALMEZA.Game.AI
{
    /// <summary>
    /// What the animal states share: the balance row, the target checks and moving through the agent.
    /// </summary>
    public abstract class SmartAIBehaviourState : FSMState<SmartAI, States>
    {
        protected SmartAIData Data => Entity.Data;
        protected Vector3 Position => Entity.SelfTransform.position;
        protected bool IsLeader => Entity.Leader == Entity.SelfTransform;
        protected bool IsFighter => Data != null && Data.DamageScores > 0;

        /// <summary>
        /// The target while it can still be hit, otherwise null.
        /// </summary>
        protected EnvironmentObject Target =>
            Entity.TargetObject != null && Entity.TargetObject.IsHitable ? Entity.TargetObject : null;

        protected float TargetDistance => Vector3.Distance(Position, Entity.TargetObject.transform.position);

        protected bool TargetInReaction => Target != null && TargetDistance < Data.ReactionRadius;

        protected void MoveTo(Vector3 point, float speed)
        {
            Entity.NavAgent.SetDestination(point);
            Entity.LerpSpeed(speed);
        }

        /// <summary>
        /// Drops the path and eases the speed to zero; the easing reads the balance row, so without one (before
        /// SetAnimalConfig) only the path is dropped.
        /// </summary>
        protected void Stop()
        {
            Entity.NavAgent.ResetPath();
            if (Data != null)
                Entity.LerpSpeed(0);
        }

        /// <summary>
        /// True once the animal stands (on the ground plane) within the agent's stopping distance of the point.
        /// </summary>
        protected bool Reached(Vector3 point)
        {
            var d = point - Position;
            d.y = 0;
            return d.magnitude <= Entity.NavAgent.stoppingDistance + 0.1f;
        }

        /// <summary>
        /// A random navmesh point around origin that lies above the water; origin when none is found.
        /// </summary>
        protected static Vector3 DryPoint(Vector3 origin, float distance)
        {
            for (var i = 0; i < 10; i++)
            {
                var p = SmartAI.RandomNavMeshPoint(origin, distance);
                if (p.y > SmartAI.waterLevel)
                    return p;
            }

            return origin;
        }

        /// <summary>
        /// A dry point about distance away from the threat, on the animal's far side.
        /// </summary>
        protected Vector3 AwayFrom(Vector3 threat, float distance)
        {
            var dir = Position - threat;
            dir.y = 0;
            if (dir.sqrMagnitude < 0.0001f)
                dir = Entity.SelfTransform.forward;
            return DryPoint(Position + dir.normalized * distance, distance / 4);
        }

        /// <summary>
        /// Calm states win back HealthRegeneration points a second.
        /// </summary>
        protected void Regenerate()
        {
            if (Data != null)
                Entity.Health.CurrentValue += Data.HealthRegeneration * Time.deltaTime;
        }
    }
}
