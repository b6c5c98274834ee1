/*
 * Concrete profile using all base-class behaviour unchanged, adding no members.
 */
namespace GalraLio.MyGym.Logic.PlayerProfile.Facade
{
    public class LogicPlayerProfileDemo : LogicPlayerProfileBase
    {
    }
}
