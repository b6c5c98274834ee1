using System;
using System.Collections.Generic;
using System.Linq;
using BridgeBinder;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.JuiceBar;
using GalraLio.MyGym.Logic.JuiceBar.Facade;
using GalraLio.MyGym.Logic.Storables;
using GalraLio.MyGym.Presentation.Base;
using GalraLio.MyGym.View.Actors;
using GalraLio.MyGym.View.Rooms;
using GalraLio.Utils;
using UnityEngine;

namespace GalraLio.MyGym.Presentation.Facades
{
    /// <seealso cref="LogicJuiceBar"/>
    public abstract class PresentationJuiceBarBase
        : BasePresenter<PresentationJuiceBarBase, LogicJuiceBar>, IFruitTreeActorSharedDataProvider
    {
        /// <summary>
        ///     A name of an object holding the juice trays.
        /// </summary>
        /// <remarks>
        ///     An indirect child of an object returned by <see cref="IRoomView.ViewObject"/>.
        /// </remarks>
        private static readonly string juiceTraysRootObjectName = "_JuiceTrays";

        [Header("Juice drinks")] [SerializeField]
        protected JuiceBarDrinkPrefabs juiceDrinks;

        #region Model

        /// <summary>
        ///     A reference to a <see cref="IRoomView"/> representing the Juice Bar's view.
        /// </summary>
        /// <seealso cref="IRoomView.RoomObject"/>
        /// <seealso cref="IRoomView.ViewObject"/>
        protected IRoomView juiceBarRoomView;

        /// <summary>
        ///     A collection of references to the view actors representing the Juice Bar's fruit trees.
        /// </summary>
        /// <seealso cref="IRoomView.RoomObject"/>
        protected Dictionary<string, IFruitTreeActor> actors;

        protected Transform juiceTraysRoot;

        public abstract void InitTree(string name, bool unlocked, bool canUnlock, int unlockLevel, Cost unlockCost,
            int numFruits, int maxFruits, TimeSpan regenTotalTime, TimeSpan regenNextTimeLeft);

        public abstract void UpdateFruitTree(string name, bool unlocked, bool canUnlock,
            int numFruits, TimeSpan regenTotalTime, TimeSpan regenNextTimeLeft);

        public abstract GameObject GetCursorObject(IFruitTreeActor actor);

        #endregion

        protected PresentationJuiceBarBase()
        {
        }

        protected override void Awake()
        {
            base.Awake();

            // Awake runs before any Start, so the room view and actor map are ready before
            // subclasses subscribe to room events in Start.
            juiceBarRoomView = clubInteractionProvider.GetRoomOfType(Data.Room.RoomType.JuiceBar);

            // Unity's overloaded bool test on RoomObject treats a destroyed object as missing, not
            // only a null reference.
            if (juiceBarRoomView != null && juiceBarRoomView.RoomObject)
            {
                // Passing true also collects trees on inactive objects, so trees hidden at startup
                // still get an entry.
                var fruitTreeActors = juiceBarRoomView.RoomObject.GetComponentsInChildren<IFruitTreeActor>(true);

                // With no trees found, actors stays null, and every method that reads it checks
                // for null first.
                if (null != fruitTreeActors && fruitTreeActors.Length > 0)
                {
                    // Trees are keyed by their GameObject name; when several trees share a name,
                    // only the first found is kept, so duplicates never make ToDictionary throw
                    // and the rest are never reachable through InitTree or UpdateFruitTree.
                    actors = fruitTreeActors.GroupBy(x => x.gameObject.name,
                        (key, group) => group.FirstOrDefault()).ToDictionary(k => k.gameObject.name, v => v);
                }

                // juiceTraysRoot is only assigned when the room exists, and the consume handlers
                // below dereference it without a check.
                juiceTraysRoot = juiceBarRoomView.ViewObject.transform.FindDeepChild(juiceTraysRootObjectName);
            }
        }

        #region Operations

        /// <param name="recipe">
        ///     A recipe for which a player wishes to buy the missing fruits.
        /// </param>
        public virtual void BuyShortageOfFruits(JuiceRecipesTableData recipe)
        {
        }

        /// <summary>
        ///     Upon a user's request, makes a juice using the fruits they currently have at their disposal.
        /// </summary>
        public virtual void UpdateMakeJuice()
        {
        }

        public virtual void SelectFruitTreeByIndex(int index)
        {
        }

        /// <summary>
        /// Shows the UI for requesting juice to be manufactured.
        /// </summary>
        public virtual void ShowMakeJuiceUI()
        {
        }

        #endregion

        #region Event Handlers

        [BindBridgeEvent("OnJuiceConsumeStarted")]
        private void OnJuiceConsumeStarted(int personId, int equipmentId, StorableType juiceType)
        {
            var characterActor = characterInteractionProvider.GetCharacterActor(personId);

            if (characterActor != null)
            {
                var equipmentActor = equipmentInteractionProvider.GetEquipmentActor(equipmentId);

                if (equipmentActor != null)
                {
                    var equipmentName = equipmentActor.equipmentInfo.staticEquipmentName;

                    // Each tray is a descendant of the trays root named after the equipment's
                    // static name, so equipment and tray must be named alike in the scene.
                    var trayObject = juiceTraysRoot.FindDeepChild(equipmentName);

                    if (trayObject != null)
                    {
                    // Only the first entry whose storable_id matches the juice type is used, so
                    // later duplicates in the list are ignored.
                    var prefab = juiceDrinks.array.Where(x => x.storable_id == juiceType.Id)
                        .Select(x => x.prefab).FirstOrDefault();

                    if (prefab != null)
                        Instantiate(prefab, trayObject, false);
                    else
                        Debug.LogWarningFormat(
                            "No prefab set for Juice Type '{0}' in the 'Juice Drinks' list.", juiceType);
                    }
                    else
                        Debug.LogWarningFormat(
                            "Cannot find placement point named {0} within object '{1}/{2}",
                            equipmentName, juiceBarRoomView.ViewObject.name, juiceTraysRootObjectName);
                }
            }
        }

        [BindBridgeEvent("OnJuiceConsumeEnded")]
        private void OnJuiceConsumeEnded(int personId, int equipmentId)
        {
            // The character lookup only gates the cleanup. Its result is not used otherwise, so an
            // unknown person leaves the drink on the tray.
            var characterActor = characterInteractionProvider.GetCharacterActor(personId);

            if (characterActor != null)
            {
                var equipmentActor = equipmentInteractionProvider.GetEquipmentActor(equipmentId);

                if (equipmentActor != null)
                {
                    var equipmentName = equipmentActor.equipmentInfo.staticEquipmentName;
                    var trayObject = juiceTraysRoot.FindDeepChild(equipmentName);

                    if (trayObject != null)
                    {
                        // Every child of the tray is destroyed, not just the drink placed when
                        // consumption started. Destroy is deferred to the end of the frame, so
                        // enumerating the children while destroying them is fine.
                        foreach (Transform child in trayObject)
                            Destroy(child.gameObject);
                    }
                    else
                        Debug.LogWarningFormat(
                            "Cannot find placement point named {0} within object '{1}/{2}",
                            equipmentName, juiceBarRoomView.ViewObject.name, juiceTraysRootObjectName);
                }
            }
        }

        #endregion

        /// <summary>
        ///     Applies the Juice Bar room's actors display mode to all actors targeted by this Juice Bar instance.
        /// </summary>
        /// <param name="roomName">
        ///     A name of the room for which its activation state has been altered.
        /// </param>
        /// <seealso cref="DisplayMode"/>
        /// <seealso cref="IActor{T}.SetDisplayMode"/>
        /// <seealso cref="InitTree"/>
        /// <seealso cref="UpdateFruitTree"/>
        protected void UpdateActorsDisplayMode(string roomName)
        {
            // Called before any trees are found, this does nothing.
            if (null != actors)
            {
                // All trees take the room's current display mode, so the same call serves both
                // when the room is shown and when it is hidden.
                var displayMode = juiceBarRoomView.ActorsDisplayMode;

                foreach (var actor in actors.Values)
                    actor.SetDisplayMode(displayMode);
            }
        }
    }
}
