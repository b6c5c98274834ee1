/*
 * Shows a trainer's client slot in one of four states by switching on only the matching part, plus
 * a progress label of done over goal. The two counts are kept in fields because each arrives
 * through its own setter, and either setter rewrites the whole label from both.
 */
using GalraLio.MyGym.Data;
using GalraLio.MyGym.View.UI.Base;
using UnityEngine;
using UnityEngine.UI;
using TrainerClientType = GalraLio.MyGym.Presentation.Trainer.StateChooseWindow.QuestState.TrainerClientType;

namespace GalraLio.MyGym.View.UI.Trainers
{
    /// <summary>
    /// One client slot of a trainer: locked until a trainer level, empty, training with its
    /// progress, or done.
    /// </summary>
    public class TrainerClientInfoView : UIGenericMonoBehaviour
    {
        [SerializeField] protected GameObject lockedPart;
        [SerializeField] protected GameObject emptyPart;
        [SerializeField] protected GameObject inProgressPart;
        [SerializeField] protected GameObject donePart;
        [SerializeField] protected Text unlockLevelText;
        [SerializeField] protected Text progressText;

        private int done;
        private int goal;

        public TrainerClientType state
        {
            set
            {
                // A value outside the four listed states hides every part.
                lockedPart.SetActive(value == TrainerClientType.Locked);
                emptyPart.SetActive(value == TrainerClientType.Empty);
                inProgressPart.SetActive(value == TrainerClientType.InProgress);
                donePart.SetActive(value == TrainerClientType.Done);
            }
        }

        public int lvlUnlock
        {
            set { unlockLevelText.text = Loc.Get("trainerClientSlotUnlockLevel", value); }
        }

        public int iterationsDone
        {
            set
            {
                done = value;
                // Until the goal is set, it reads 0. For example, setting done to 3 first shows
                // 3/0, and then setting the goal to 10 gives 3/10.
                progressText.text = $"{done}/{goal}";
            }
        }

        public int iterationsGoal
        {
            set
            {
                goal = value;
                progressText.text = $"{done}/{goal}";
            }
        }
    }
}
