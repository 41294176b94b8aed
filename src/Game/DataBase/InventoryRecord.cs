namespace Game.DataBase
{
    /// <summary>
    /// One inventory slot of the game database: Count of item Id, of which EquipedCount is
    /// equipped. Records are changed in place; the game database writes them on save.
    /// </summary>
    public class InventoryRecord
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int Count { get; set; }
        public int Durability { get; set; }

        public int _equipedCount;
        public int EquipedCount { get => _equipedCount; set => _equipedCount = value; }

        /// <summary>
        /// Stacks b onto a: the counts add up, the rest is a's.
        /// </summary>
        public static InventoryRecord operator +(InventoryRecord a, InventoryRecord b) =>
            new InventoryRecord { Id = a.Id, Name = a.Name, Count = a.Count + b.Count, Durability = a.Durability, EquipedCount = a.EquipedCount };

        public override string ToString() => string.Format("{0} ({1}) x{2}", Name, Id, Count);
    }

    /// <summary>
    /// Items kept in the chest whose InstanceSave has HandlerId.
    /// </summary>
    public class ChestRecord
    {
        public int HandlerId { get; set; }
        public int Id { get; set; }
        public string Name { get; set; }
        public int Count { get; set; }
        public int Durability { get; set; }

        public static ChestRecord FromInventoryRecord(InventoryRecord record, int handlerId) =>
            new ChestRecord { HandlerId = handlerId, Id = record.Id, Name = record.Name, Count = record.Count, Durability = record.Durability };

        public InventoryRecord Copy() => new InventoryRecord { Id = Id, Name = Name, Count = Count, Durability = Durability };

        public static ChestRecord operator +(ChestRecord a, ChestRecord b) =>
            new ChestRecord { HandlerId = a.HandlerId, Id = a.Id, Name = a.Name, Count = a.Count + b.Count, Durability = a.Durability };

        public override string ToString() => string.Format("{0} ({1}) x{2} in {3}", Name, Id, Count, HandlerId);
    }
}
