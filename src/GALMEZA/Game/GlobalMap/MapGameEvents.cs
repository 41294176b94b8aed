/*
 * Declares an empty singleton component with no members.
 */
namespace GALMEZA.Game.GlobalMap
{
    public class MapGameEvents : SingletonMonoBehaviour<MapGameEvents>
    {
    }
}
