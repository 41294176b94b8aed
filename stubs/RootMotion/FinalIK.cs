// Stand-in for RootMotion Final IK (RootMotion.FinalIK): the IK components and solvers hold the weights,
// bones and targets that the game sets; no solving is done.
using UnityEngine;

namespace RootMotion.FinalIK
{
    /// <summary>Base of the IK components; UpdateSolverExternal runs the solver from outside.</summary>
    public abstract class SolverManager : MonoBehaviour
    {
        public void UpdateSolverExternal() { GetSolver().Update(); }
        protected abstract IKSolver GetSolver();
    }

    public abstract class IK : SolverManager
    {
        public abstract IKSolver GetIKSolver();
        protected override IKSolver GetSolver() { return GetIKSolver(); }
    }

    public class LookAtIK : IK { readonly IKSolver solver = new IKSolver(); public override IKSolver GetIKSolver() { return solver; } }
    public class AimIK : IK { public IKSolverAim solver = new IKSolverAim(); public override IKSolver GetIKSolver() { return solver; } }
    public class LimbIK : IK { public IKSolverLimb solver = new IKSolverLimb(); public override IKSolver GetIKSolver() { return solver; } }

    [System.Serializable]
    public class IKSolver
    {
        [Range(0f, 1f)] public float IKPositionWeight = 1f;
        /// <summary>The stand-in does not move bones.</summary>
        public void Update() { }

        [System.Serializable]
        public class Point { public Transform transform; }

        [System.Serializable]
        public class Bone : Point
        {
            public Bone(Transform transform) { this.transform = transform; }
        }
    }

    [System.Serializable]
    public class IKSolverHeuristic : IKSolver
    {
        public Transform target;
        public Bone[] bones = new Bone[0];
    }

    [System.Serializable]
    public class IKSolverAim : IKSolverHeuristic
    {
        public Transform transform;
    }

    [System.Serializable]
    public class IKSolverTrigonometric : IKSolver
    {
        [Range(0f, 1f)] public float IKRotationWeight = 1f;
    }

    [System.Serializable]
    public class IKSolverLimb : IKSolverTrigonometric
    {
    }
}
