using GALMEZA.Reusable;

namespace PG.Interfaces.Survival
{
    /// <summary>
    /// Something that eats: it has a hunger value.
    /// </summary>
    public interface IEat
    {
        RangedFloatValue Hunger { get; }
    }
}
