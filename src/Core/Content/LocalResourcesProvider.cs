/*
 * Looks up sprites in Resources by joining a folder prefix to a name or number. Every result is
 * cached by that full path, and a missing asset is cached as null, so each path is loaded at most
 * once until DropCache. The synchronous and asynchronous lookups share one cache.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace GalraLio.MyGym.Core.Content
{
    /// <summary>
    /// Loads the sprites from the game's Resources folder and keeps them until DropCache:
    /// equipment icons under UI/EquipmentIcons by name id, storable icons under UI/StorableIcons
    /// by id, floors and walls under Interior/Floors and Interior/Walls by number.
    /// </summary>
    public class LocalResourcesProvider : IResourcesProvider
    {
        private const string EquipmentIconsPath = "UI/EquipmentIcons/";
        private const string StorableIconsPath = "UI/StorableIcons/";
        private const string FloorsPath = "Interior/Floors/";
        private const string WallsPath = "Interior/Walls/";

        /// <summary>
        /// Keys are full resource paths such as "Interior/Floors/3"; a null value records that no
        /// sprite is there.
        /// </summary>
        private readonly Dictionary<string, Sprite> cache = new Dictionary<string, Sprite>();

        public Sprite GetEquipmentIcon(string locNameId)
        {
            return Get(EquipmentIconsPath + locNameId);
        }

        public Sprite GetStorableIcon(string id)
        {
            return Get(StorableIconsPath + id);
        }

        public bool FloorExists(int id)
        {
            // FloorExists(3) loads "Interior/Floors/3" and is false only when that load found
            // nothing.
            return Get(FloorsPath + id) != null;
        }

        public bool WallExists(int id)
        {
            return Get(WallsPath + id) != null;
        }

        public Task<Sprite> GetFloorSpriteAsync(int id)
        {
            return GetAsync(FloorsPath + id);
        }

        public Task<Sprite> GetWallSpriteAsync(int id)
        {
            return GetAsync(WallsPath + id);
        }

        public void DropCache()
        {
            cache.Clear();
        }

        private Sprite Get(string path)
        {
            // TryGetValue also succeeds for a cached null, so a missing sprite is not loaded
            // again.
            if (!cache.TryGetValue(path, out var sprite))
            {
                sprite = Resources.Load<Sprite>(path);
                cache[path] = sprite;
            }

            return sprite;
        }

        private async Task<Sprite> GetAsync(string path)
        {
            if (cache.TryGetValue(path, out var cached))
            {
                return cached;
            }

            var request = Resources.LoadAsync<Sprite>(path);
            await request;
            // The as-cast gives null when nothing was found or the asset is not a Sprite, and that
            // null is cached as well.
            var sprite = request.asset as Sprite;
            cache[path] = sprite;
            return sprite;
        }
    }
}
