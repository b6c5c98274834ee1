using System;
using System.Collections.Generic;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Presentation.Facades;
using GalraLio.MyGym.View.Rooms;
using GalraLio.MyGym.View.UI.OverheadUI;
using UnityEngine;
using UnityEngine.EventSystems;

namespace GalraLio.MyGym.View.Actors
{
    /// <summary>
    /// A fruit tree of the juice bar, placed in the room and named after the tree (its id). It
    /// keeps the state its presenter gives it (unlocked, fruits, next fruit), shows its fruits as
    /// child objects (fruit 1 to maxFruits, the first numFruits shown) when unlocked, shows the
    /// presenter's cursor while selected, carries the tree's overhead icons and passes taps on.
    /// </summary>
    public class FruitTreeActor : MonoBehaviour, IFruitTreeActor, IPointerClickHandler
    {
        [SerializeField] protected Sprite fruitSprite;

        /// <summary>The fruits hanging on the tree, shown up to the number it bears.</summary>
        [SerializeField] protected GameObject[] fruits = new GameObject[0];

        /// <summary>The point the overhead icons follow (the tree itself when not set).</summary>
        [SerializeField] protected Transform overheadAnchor;

        private readonly List<OverheadIconInstanceHolder> overheadIcons = new List<OverheadIconInstanceHolder>();
        private IFruitTreeActorSharedDataProvider sharedDataProvider;
        private IWorldPositionProvider worldPositionProvider;
        private GameObject cursor;

        public string id => gameObject.name;

        public RoomConductor roomConductor { get; private set; }

        public DisplayMode displayMode { get; private set; }

        public bool unlocked { get; private set; }

        public bool canUnlock { get; private set; }

        public int unlockLevel { get; private set; }

        public Cost unlockCost { get; private set; }

        public int numFruits { get; private set; }

        public int maxFruits { get; private set; }

        public DateTime regenEndNextTime { get; private set; }

        public Sprite fruitTypeSprite => fruitSprite;

        public IWorldPositionProvider defaultWorldPositionProvider =>
            worldPositionProvider ?? (worldPositionProvider = new DynamicWorldPositionProvider(overheadAnchor != null ? overheadAnchor : transform));

        public ActorPointerEvent<string> pointerClickEvent { get; } = new ActorPointerEvent<string>();

        public void Init(IFruitTreeActorSharedDataProvider sharedDataProvider, RoomConductor roomConductor, DisplayMode displayMode,
            bool unlocked, bool canUnlock, int unlockLevel, Cost unlockCost, int numFruits, int maxFruits,
            TimeSpan regenTotalTime, TimeSpan regenNextTimeLeft)
        {
            this.sharedDataProvider = sharedDataProvider;
            this.roomConductor = roomConductor;
            this.unlockLevel = unlockLevel;
            this.unlockCost = unlockCost;
            this.maxFruits = maxFruits;
            SetDisplayMode(displayMode);
            UpdateState(unlocked, canUnlock, numFruits, regenTotalTime, regenNextTimeLeft);
        }

        public void UpdateState(bool unlocked, bool canUnlock, int numFruits, TimeSpan regenTotalTime, TimeSpan regenNextTimeLeft)
        {
            this.unlocked = unlocked;
            this.canUnlock = canUnlock;
            this.numFruits = numFruits;
            regenEndNextTime = DateTime.UtcNow + regenNextTimeLeft;

            for (int i = 0; i < fruits.Length; i++)
            {
                if (fruits[i] != null)
                    fruits[i].SetActive(unlocked && i < numFruits);
            }

            // The cursor of a locked tree differs from an unlocked one's.
            if (cursor != null)
                SetSelection(true);
        }

        public void SetDisplayMode(DisplayMode displayMode)
        {
            this.displayMode = displayMode;
            foreach (Renderer renderer in GetComponentsInChildren<Renderer>(true))
                renderer.enabled = displayMode != DisplayMode.Hidden;
        }

        public void SetSelection(bool selected)
        {
            if (cursor != null)
                cursor.SetActive(false);

            cursor = selected ? sharedDataProvider?.GetCursorObject(this) : null;
            if (cursor != null)
            {
                cursor.transform.SetParent(transform, false);
                cursor.SetActive(true);
            }
        }

        public void SetOverheadUIIcon(OverheadIconInstanceHolder iconHolder, bool removeExisting)
        {
            if (removeExisting)
                RemoveOverheadUIIcon();

            if (iconHolder.icon != null && iconHolder.icon.worldPositionProvider == null)
                iconHolder.icon.worldPositionProvider = defaultWorldPositionProvider;

            overheadIcons.Add(iconHolder);
        }

        public void RemoveOverheadUIIcon()
        {
            foreach (OverheadIconInstanceHolder icon in overheadIcons)
                icon.Cleanup();

            overheadIcons.Clear();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            pointerClickEvent.Invoke(id, eventData);
        }

        private void OnDestroy()
        {
            RemoveOverheadUIIcon();
        }
    }
}
