using SQLite4Unity3d;

namespace Game.DataBase
{
    /// <summary>
    /// Balance row of every item: the Id carries the item type and tier (see UltimateDataService).
    /// Typed tables (Food, Weapon, Armour, Supply, Chest) repeat Id and Name with their own columns.
    /// </summary>
    public class UltimateData
    {
        [PrimaryKey]
        public int Id { get; set; }
        public string Name { get; set; }

        public override string ToString() => Name + " (" + Id + ")";
    }

    /// <summary>
    /// Item ids read as TTNNNNN: millions = 10 + type, hundred thousands = tier, e.g. 12100001 is a
    /// tier 1 weapon.
    /// </summary>
    public static class UltimateDataService
    {
        public static int ToItemType(int id) => id / 1000000 - 10;

        public static int ToItemTir(int id) => id % 1000000 / 100000;
    }

    /// <summary>
    /// Item type as the id carries it; Food is 4, Weapon 2 and Armour 3 are what can be equipped.
    /// </summary>
    public enum ItemTypes
    {
        None = 0,
        Resource = 1,
        Weapon = 2,
        Armour = 3,
        Food = 4,
        Supply = 5,
        Feed = 6,
        Seed = 7,
        Building = 8
    }

    public interface IEquipable
    {
        GameItems.EquipReference EquipReference { get; }
        int Durability { get; }
    }

    public class Food : UltimateData
    {
        public float FoodRegen { get; set; }
        public float WaterRegen { get; set; }
        public float HealthRegen { get; set; }
        public float EnergyRegen { get; set; }
    }

    public class Weapon : UltimateData, IEquipable
    {
        public GameItems.EquipReference EquipReference { get; set; }
        public int Durability { get; set; }
        public GameItems.AttackType AttackType { get; set; }
        public float Damage { get; set; }
        public float DefensePenetration { get; set; }
        public float AttackRange { get; set; }
    }

    public class Armour : UltimateData, IEquipable
    {
        public GameItems.EquipReference EquipReference { get; set; }
        public int Durability { get; set; }
    }

    /// <summary>
    /// Ammunition: used by a weapon of the same AttackType, its damage adds to the weapon's.
    /// </summary>
    public class Supply : UltimateData, IEquipable
    {
        public GameItems.EquipReference EquipReference { get; set; }
        public int Durability { get; set; }
        public GameItems.AttackType AttackType { get; set; }
        public float Damage { get; set; }
        public float DefensePenetration { get; set; }
    }

    public class Chest : UltimateData
    {
        public int Capasity { get; set; }
    }

    /// <summary>
    /// What a source (tree, rock, animal, farm bed...) drops: Count of ItemId with Chance 0..1.
    /// </summary>
    public class SourceDrop
    {
        public string SourceName { get; set; }
        public int ItemId { get; set; }
        public int Count { get; set; }
        public float Chance { get; set; }
    }

    /// <summary>
    /// Workbench kinds; a recipe's WorkbenchType 0 needs none.
    /// </summary>
    public enum Workbench
    {
        None = 0,
        Wood = 1,
        Smithy = 2,
        Eat = 3
    }
}
