using System.Threading.Tasks;
using GalraLio.MyGym.Core.Social;

namespace GalraLio.MyGym.Logic.Core.Saves.Conflicts
{
    /// <summary>
    /// Settles a social-network account that is already linked to another profile: conflictedSave
    /// is that profile's save (Base64 of its packed bytes), idInNetwork the player's id there.
    /// </summary>
    public interface ISocialConflictSolver
    {
        Task<bool> SolveSocialConflict(SocialNetworkType conflictedSocialNetwork, string conflictedSave, string idInNetwork);
    }
}
