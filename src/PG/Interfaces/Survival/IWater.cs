using GALMEZA.Reusable;

namespace PG.Interfaces.Survival
{
    /// <summary>
    /// Something that drinks: it has a thirst value.
    /// </summary>
    public interface IWater
    {
        RangedFloatValue Thirst { get; }
    }
}
