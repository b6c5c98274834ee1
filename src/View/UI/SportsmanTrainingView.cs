/*
 * Fills the training window from one SportTrainingViewData: the header, the agency hint, then one
 * list row per exercise. Each row gets its position as idx and a click callback that raises
 * onExerciseSelected with that idx, so subscribers receive an index into data.exercises.
 * SportExerciseViewItem only copies one exercise's icons and counts into its widgets.
 */
using System;
using GalraLio.MyGym.Core.Assets;
using GalraLio.MyGym.Logic.Storables;
using GalraLio.MyGym.View.UI.Base;
using GalraLio.MyGym.View.UI.SportTable;
using GalraLio.MyGym.View.UI.WindowTypes;
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI
{
    /// <summary>
    /// The exercises of a sport machine; tapping one raises onExerciseSelected with its index.
    /// </summary>
    public class SportsmanTrainingView : UIBaseView
    {
        [SerializeField] protected Text headerText;
        [SerializeField] protected SportExercisesList exercisesList;
        [SerializeField] protected GameObject agencyHint;

        public event Action<int> onExerciseSelected;

        /// <summary>
        /// A new window-type object is made on each read.
        /// </summary>
        public override WindowType Type => new SportsmanTraining();

        public void FillExercisesFields(SportTrainingViewData data)
        {
            headerText.text = data.headerText;
            agencyHint.SetActive(data.agencyOpen);

            // Called before the loop, which then reads items[0] up to items[Count-1].
            exercisesList.UpdateItemsCount(data.exercises.Count);
            for (int i = 0; i < data.exercises.Count; i++)
            {
                var item = exercisesList.items[i];
                item.idx = i;
                item.Fill(data.exercises[i]);
                // This is assigned, not added, on every fill, so filling again replaces the
                // callback and a click never raises the event twice. It reports selected.idx, the
                // clicked row's own index.
                item.OnClickCallback = selected => onExerciseSelected?.Invoke(selected.idx);
            }
        }
    }

    public class SportExercisesList : UIViewSubList<SportExerciseViewItem>
    {
    }

    /// <summary>One exercise: from and to sportsman icons, free sportsmen, the resource and its stock.</summary>
    public class SportExerciseViewItem : UIBaseViewListItem
    {
        [SerializeField] protected Image fromIcon;
        [SerializeField] protected Image toIcon;
        [SerializeField] protected Text freeSportsmenText;
        [SerializeField] protected Image resourceIcon;
        [SerializeField] protected Text resourceText;

        public void Fill(SportTrainingViewData.Exercise exercise)
        {
            var icons = SingletonResource<GUICollections>.instance.sportsmenIcons;
            fromIcon.sprite = icons.GetSportsmanIcon(exercise.from);
            toIcon.sprite = icons.GetSportsmanIcon(exercise.to);
            freeSportsmenText.text = exercise.freeSportsmen.ToString();
            resourceIcon.sprite = exercise.resource.GetIcon();
            resourceText.text = exercise.resourceInStorage.ToString();
        }
    }
}
