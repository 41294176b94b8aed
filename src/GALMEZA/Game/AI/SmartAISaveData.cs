/*
 * Extends the instance row with a creature's health, position, rotation and uniform scale. The
 * constructor copies them out of a SmartAI and SetSnapshot puts them back. Position and rotation
 * are kept as text formatted to three decimals and parsed back into vectors when first read.
 */
using GALMEZA.Patterns;
using UnityEngine;

namespace GALMEZA.Game.AI
{
    public class SmartAISaveData : InstanceSaveData
    {
        public SmartAISaveData() { }

        public SmartAISaveData(SmartAI ai) : base(ai.InstanceSave)
        {
            CurrentHealth = ai.Health.CurrentValue;
            Position = ai.transform.position.ToString("F3");
            Rotation = ai.transform.rotation.eulerAngles.ToString("F3");
            Scale = ai.transform.localScale.x;
            HandlerId = ai.InstanceSave.HandlerId;
        }

        /// <summary>
        /// Restores the instance fields first, then health and transform; a Scale of zero or less
        /// leaves the current scale as it is.
        /// </summary>
        public void SetSnapshot(SmartAI ai)
        {
            SetSnapshot(ai.InstanceSave);
            ai.Health.CurrentValue = CurrentHealth;

            ai.transform.position = globalPosition;
            ai.transform.rotation = Quaternion.Euler(eulerRotation);
            if (Scale > 0) { ai.transform.localScale = Vector3.one * Scale; }
        }

        public float CurrentHealth { get; set; }

        public string Position { get; set; }
        public Vector3 _positionCached;
        public Vector3 globalPosition
        {
            get
            {
                // A zero vector counts as not yet parsed, so a position exactly at the origin is
                // parsed again on every read.
                if(_positionCached == Vector3.zero) { _positionCached = Position.ToVector(); }
                return _positionCached;
            }
        }

        public string Rotation { get; set; }
        public Vector3 _rotationCached;
        public Vector3 eulerRotation
        {
            get
            {
                if(_rotationCached == Vector3.zero) { _rotationCached = Rotation.ToVector(); }
                return _rotationCached;
            }
        }

        public float Scale { get; set; }
    }
}
