/*
 * Concrete juice bar presenter that forwards fruit tree state from the logic side to the tree
 * actors the base class collects in Awake, keyed by GameObject name. InitTree hands each actor
 * this presenter as its shared data provider, plus the room's conductor and current display mode;
 * UpdateFruitTree pushes later state changes. Names with no matching actor only log a warning.
 * Room activation and deactivation events are subscribed in Start and removed in OnDestroy, and
 * each one for the juice bar room reapplies its display mode to every actor.
 */
using System;
using BridgeBinder;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Presentation.Base;
using GalraLio.MyGym.Presentation.Providers;
using GalraLio.MyGym.View.Actors;
using UnityEngine;

namespace GalraLio.MyGym.Presentation.Facades
{
    [AddComponentMenu("Kingdom/Presentation/Facades/Presentation Juice Bar Demo")]
    [DisallowMultipleComponent]
    public class PresentationJuiceBarDemo: PresentationJuiceBarBase
    {
        public PresentationJuiceBarDemo()
        {
        }

        #region Dependency Injection / Inversion

        #region Decorations

        protected override void Start()
        {
            base.Start();
            
            // The handlers read juiceBarRoomView, which base Awake assigns before Start runs.
            clubInteractionProvider.onRoomActivatedEvent += OnRoomActivatedEvent;
            clubInteractionProvider.onRoomDeactivatedEvent += OnRoomDeactivatedEvent;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            
            // Removing the handlers stops the provider from calling back into a destroyed
            // component.
            clubInteractionProvider.onRoomActivatedEvent -= OnRoomActivatedEvent;
            clubInteractionProvider.onRoomDeactivatedEvent -= OnRoomDeactivatedEvent;
        }

        #endregion

        #endregion

        #region View Control (IJuiceBarActorProvider)

        public override void InitTree(string name, bool unlocked, bool canUnlock, int unlockLevel, Cost unlockCost,
            int numFruits, int maxFruits, TimeSpan regenTotalTime, TimeSpan regenNextTimeLeft)
        {
            // actors stays null when the room had no tree actors or no RoomObject, so this check
            // prevents a null lookup; an unknown name falls through to the warning.
            if (actors != null && actors.TryGetValue(name, out var actor))
            {
                // The display mode is passed only at init; later changes arrive through
                // UpdateActorsDisplayMode from the room events.
                actor.Init(this, juiceBarRoomView.RoomConductor, juiceBarRoomView.ActorsDisplayMode ,unlocked, canUnlock,
                    unlockLevel, unlockCost, numFruits, maxFruits, regenTotalTime, regenNextTimeLeft);
            }
            else
                Debug.LogWarningFormat(
                    "There's no Juice Bar tree actor with a name '{0}' in a RoomObject of JuiceBar.", name);
        }

        public override void UpdateFruitTree(string name, bool unlocked, bool canUnlock,
            int numFruits, TimeSpan regenTotalTime, TimeSpan regenNextTimeLeft)
        {
            if (actors != null && actors.TryGetValue(name, out var actor))
            {
                // Unlock level, cost and max fruits are not passed again here, so they are
                // supplied only through InitTree.
                actor.UpdateState(unlocked, canUnlock, numFruits, regenTotalTime, regenNextTimeLeft);
            }
            else
                Debug.LogWarningFormat(
                    "There's no Juice Bar tree actor with a name '{0}' in a RoomObject of JuiceBar.", name);
        }

        public override GameObject GetCursorObject(IFruitTreeActor actor)
        {
            // The demo supplies no cursor object for any actor.
            return null;
        }

        #endregion

        /// <param name="roomName">
        ///     A name of the room which has been activated.
        /// </param>
        private void OnRoomActivatedEvent(string roomName)
        {
            // The provider raises this for every room, so only the juice bar's own name triggers a
            // refresh.
            if (roomName == juiceBarRoomView.RoomName)
            {
                UpdateActorsDisplayMode(roomName);

            }
        }

        private void OnRoomDeactivatedEvent(string roomName)
        {
            // Deactivation also reapplies the mode, because ActorsDisplayMode is read fresh from
            // the room view each time.
            if (roomName == juiceBarRoomView.RoomName)
            {
                UpdateActorsDisplayMode(roomName);
            }
        }
    }
}
