/*
 * Holds the sprite and icon lists the UI draws from, as a ScriptableObject asset reached through
 * the static instance of its SingletonResource base. Exercise icons come from stateSpritesList at
 * a slot chosen per exercise type. Currency and experience sprites come from fixed slots of
 * commonIcons.
 */
using GalraLio.MyGym.Core.Assets;
using GalraLio.MyGym.CustomAssets.Lists;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Logic.Core;
using UnityEngine;

namespace GalraLio.MyGym.View.UI
{
    [CreateAssetMenu(
         menuName = "Kingdom/View/UI/GUI Collections",
         fileName = "GUICollections")]
    [SingletonResource("UI/GUICollections")]
    public class GUICollections : SingletonResource<GUICollections>
    {
        public TextIconsLibrary textIconsLibrary;

        public TextIconsLibrary textIconsSmallLibrary;

        public SpritesList shopBankTextures;

        public SpritesList exerciseSpritesList;

        public SpritesList exerciseLevelSpritesList;

        public SpritesList stateSpritesList;

        public SpritesList commonIcons;

        public SportsmenIconsList sportsmenIcons;

        public RankAchievementIconList rankAchievementIconList;

        /// <summary>
        /// There is no guard here, so an index past the end of stateSpritesList.array throws
        /// instead of returning null.
        /// </summary>
        public static Sprite GetExerciseIcon(ExerciseType type)
        {
            return instance.stateSpritesList.array[GetIconIdxForExerciseType(type)];
        }

        /// <summary>
        /// Maps each of the four listed exercise types to a fixed slot; any other value falls
        /// through to slot 0.
        /// </summary>
        public static int GetIconIdxForExerciseType(ExerciseType type)
        {
            switch (type)
            {
                case ExerciseType.Arms:
                    return 13;
                case ExerciseType.Cardio:
                    return 12;
                case ExerciseType.Legs:
                    return 14;
                case ExerciseType.Torso:
                    return 11;
            }
            return 0;
        }

        /// <summary>
        /// Reads slot 0 of commonIcons. If the list or array is unset or too short, the thrown
        /// exception is caught, an error is logged and null is returned.
        /// </summary>
        public Sprite GetSpriteCoins()
        {
            try
            {
                return commonIcons.array[0];
            }
            catch
            {
                Debug.LogError("Cost : no sprite for resource");
            }
            return null;
        }

        /// <summary>
        /// Same pattern as GetSpriteCoins, using slot 4.
        /// </summary>
        public Sprite GetSpriteBucks()
        {
            try
            {
                return commonIcons.array[4];
            }
            catch
            {
                Debug.LogError("Cost : no sprite for resource");
            }
            return null;
        }

        /// <summary>
        /// Same pattern as GetSpriteCoins, using slot 1.
        /// </summary>
        public Sprite GetSpriteExp()
        {
            try
            {
                return commonIcons.array[1];
            }
            catch
            {
                Debug.LogError("Cost : no sprite for resource");
            }
            return null;
        }
    }
}
