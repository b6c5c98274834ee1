using GalraLio.MyGym.View.UI.Base;
using GalraLio.MyGym.View.UI.WindowTypes;
using UnityEngine;

namespace GalraLio.MyGym.View.UI.Trainers
{
    /// <summary>
    /// The trainers list: one card per trainer slot, hired or to hire.
    /// </summary>
    public class TrainersView : UIBaseView
    {
        [SerializeField] protected TrainersViewList trainersList;

        public override WindowType Type => new WindowTypes.Trainers();

        public TrainersViewList list => trainersList;
    }
}
