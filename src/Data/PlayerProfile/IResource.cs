using GalraLio.MyGym.Logic.Storables;

namespace GalraLio.MyGym.Data.PlayerProfile
{
    /// <summary>
    /// An amount of one storable resource.
    /// </summary>
    public interface IResource : IHasAmount
    {
        StorableType Type { get; }
    }
}
