/*
 * Carries an instance's handler id and scene as a row keyed by HandlerId: the constructor copies
 * them out of an InstanceSave, and SetSnapshot writes them back into one.
 */
using GALMEZA.Game.SaveLoadModule;
using SQLite4Unity3d;

namespace GALMEZA.Game.AI
{
    public class InstanceSaveData
    {
        public InstanceSaveData() { }

        public InstanceSaveData(InstanceSave InstanceSave)
        {
            HandlerId = InstanceSave.HandlerId;
            Scene = InstanceSave.Scene;
        }

        public void SetSnapshot(InstanceSave InstanceSave)
        {
            InstanceSave.HandlerId = HandlerId;
            InstanceSave.Scene = Scene;
        }

        [PrimaryKey]
        public int HandlerId { get; set; }

        public string Scene { get; set; }
    }
}
