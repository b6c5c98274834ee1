using System;
using System.Collections;
using GalraLio.MyGym.Core.EventSystem;
using GalraLio.MyGym.Logic.PlayerProfile.Events;
using GalraLio.MyGym.Logic.Quests.DailyQuest;
using UnityEngine;

namespace GalraLio.MyGym.View.UI.Windows.Quests
{
    /// <summary>
    /// The backpack of the daily quests window. When the window's view model opens it, the
    /// backpack quest is claimed (its reward given) if the storage has room for it, and the opening
    /// animation plays; AnimationOver is raised when it has played.
    /// </summary>
    public class BackPackView : MonoBehaviour
    {
        [SerializeField] protected Animator animator;
        [SerializeField] protected float animationLength = 2f;

        private DailyQuestsWindowViewModel viewModel;

        public event Action AnimationOver;

        protected void Start()
        {
            viewModel = GetComponentInParent<DailyQuestsWindowViewModel>();
            viewModel.OpenBackpack += Open;
        }

        protected void OnDestroy()
        {
            if (viewModel != null)
                viewModel.OpenBackpack -= Open;
        }

        private void Open(DailyQuest quest)
        {
            // Its resources need room in the storage; without it the player is sent to upgrade it.
            if (!viewModel.LogicQuests.DailyQuests.CanClaimQuest(quest))
            {
                StaticEvent<StorageIsFull.Delegate, bool>.Send(true);
                return;
            }

            quest.Claim();
            animator.SetTrigger("Open");
            StartCoroutine(WaitForAnimation());
        }

        private IEnumerator WaitForAnimation()
        {
            yield return new WaitForSeconds(animationLength);
            AnimationOver?.Invoke();
        }
    }
}
