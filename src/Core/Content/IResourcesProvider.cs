using System.Threading.Tasks;
using UnityEngine;

namespace GalraLio.MyGym.Core.Content
{
    /// <summary>
    /// Gives the game's icons and the floor and wall sprites of the gym.
    /// </summary>
    public interface IResourcesProvider
    {
        Sprite GetEquipmentIcon(string locNameId);

        Sprite GetStorableIcon(string id);

        bool FloorExists(int id);

        bool WallExists(int id);

        Task<Sprite> GetFloorSpriteAsync(int id);

        Task<Sprite> GetWallSpriteAsync(int id);

        /// <summary>
        /// Forgets every sprite handed out so far, e.g. when the main scene is unloaded.
        /// </summary>
        void DropCache();
    }
}
