/*
 * Picks the icon for a cost: the resource's icon for resource-only costs, and the bucks or coins
 * sprite from the GUICollections singleton resource for those currencies. Other cost types log an
 * error and return null, and any exception during the lookup is logged and also yields null.
 */
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Logic.Storables;
using GalraLio.MyGym.View.UI;
using UnityEngine;

namespace GalraLio.MyGym.View.Data
{
    public static class CostExtension
    {
        public static Sprite GetSprite(this Cost cost)
        {
            try
            {
                if (cost.type == Cost.CostType.ResourcesOnly)
                {
                    return Storable.GetIcon(cost.resourceType);
                }

                if (cost.type == Cost.CostType.BucksOnly)
                {
                    return Core.Assets.SingletonResource<GUICollections>.instance.GetSpriteBucks();
                }

                if (cost.type == Cost.CostType.CoinsOnly)
                {
                    return Core.Assets.SingletonResource<GUICollections>.instance.GetSpriteCoins();
                }

                Debug.LogError("Cost : no sprite for this type");
            }
            catch
            {
                Debug.LogError("Cost : can't retrieve sprite");
            }

            return null;
        }
    }
}
