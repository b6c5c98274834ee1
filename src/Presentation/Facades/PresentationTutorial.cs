/*
 * Serves tutorial logic by driving the GUI, the camera and the club's rooms, equipment and
 * characters. It suspends or restores HUD buttons, shows text hints and highlight rects, and
 * places pointing arrows that are keyed by an arbitrary owner object. There are two kinds of
 * arrow. An overhead icon follows a world position provider and is hidden and kept for reuse. A UI
 * arrow is parented to a transform and is destroyed when hidden. Each ShowArrow call first hides
 * both kinds for that owner, so after it returns the owner has at most the arrow just shown.
 */
using HutongGames.PlayMaker;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Estate;
using GalraLio.MyGym.Data.Estate.Info;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Data.Person.Info;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Presentation.Base;
using GalraLio.MyGym.View.Actors;
using GalraLio.MyGym.View.CameraHelpers;
using GalraLio.MyGym.View.Rooms;
using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.View.UI.HUD.Elements.Buttons;
using GalraLio.MyGym.View.UI.OverheadUI;
using GalraLio.MyGym.View.UI.WindowTypes;
using UnityEngine;


namespace GalraLio.MyGym.Presentation.Facades {
  public class PresentationTutorial : BasePresenter<PresentationTutorial, Logic.Tutorial.LogicTutorial> {
    [SerializeField] protected GameObject tutorialArrowPrefab;
    [SerializeField] protected GameObject overheadIconArrowPrefab;

    public GUIRoot gui {
      get { return base.gui; }
    }


    #region Registries
    /// <summary>
    /// Overhead arrow holders per owner. Entries are never removed: HideArrow only deactivates the
    /// icon, and ShowArrow reuses the holder.
    /// </summary>
    Dictionary<object, OverheadIconInstanceHolderTransform> overheadArrowUi = new Dictionary<object, OverheadIconInstanceHolderTransform>();
    /// <summary>
    /// UI arrow instances per owner. HideArrow destroys the instance and removes its entry, so a
    /// new one is instantiated on the next show.
    /// </summary>
    Dictionary<object, GameObject> uiArrow = new Dictionary<object, GameObject>();
    #endregion

    /// <summary>
    /// SetHudState(false) assigns this as the HUD's CustomDefaultView. It suspends the HUD buttons
    /// and window openers, including the cheats and back buttons.
    /// </summary>
    public void CustomDefaultHud() {
      gui.hud.Get<DailyQuestsHudButton>().IsSuspended = true;
      gui.hud.Get<DailyBonusHudButton>().IsSuspended = true;
      gui.hud.GetWindowOpener(new SportLaneQuest()).IsSuspended = true;

      gui.hud.GetAll<SpecialOfferHudButton>().ForEach((button) => {
        button.IsSuspended = true;
      });
      gui.hud.Get<AchievementsHudButton>().IsSuspended = true;
      gui.hud.Get<JuiceBarHudButton>().IsSuspended = true;
      gui.hud.Get<CheatsHudButton>().IsSuspended = true;
      gui.hud.Get<SportClubHudButton>().IsSuspended = true;
      gui.hud.GetWindowOpener(new Storage()).IsSuspended = true;
      gui.hud.Get<FriendsHudButton>().IsSuspended = true;
      gui.hud.Get<TrainersHudButton>().IsSuspended = true;
      gui.hud.Get<SkipAllHudButton>().IsSuspended = true;

      gui.hud.GetWindowOpener(new VisitorQuests()).IsSuspended = true;
      gui.hud.GetWindowOpener(new XShop()).IsSuspended = true;
      gui.hud.GetWindowOpener(new Settings()).IsSuspended = true;
      gui.hud.Get<BackHudButton>().IsSuspended = true;
      gui.hud.GetWindowOpener(new Style()).IsSuspended = true;
      gui.hud.GetWindowOpener(new SportsmansList()).IsSuspended = true;
    }

    /// <summary>
    /// With enable true, this un-suspends the same buttons CustomDefaultHud suspends and clears the
    /// custom view. With enable false, it only installs CustomDefaultHud as the custom view and
    /// suspends nothing directly. Either way, windows and the skip panel ignore button handling
    /// exactly while the HUD is disabled, and a HUD update is requested so the change is applied.
    /// </summary>
    public void SetHudState(bool enable) {
      if (enable) {
        gui.hud.Get<DailyQuestsHudButton>().IsSuspended = false;
        gui.hud.Get<DailyBonusHudButton>().IsSuspended = false;
        gui.hud.GetWindowOpener(new SportLaneQuest()).IsSuspended = false;
        gui.hud.GetAll<SpecialOfferHudButton>().ForEach((button) => {
          button.IsSuspended = false;
        });
        gui.hud.Get<AchievementsHudButton>().IsSuspended = false;
        gui.hud.Get<JuiceBarHudButton>().IsSuspended = false;
        gui.hud.Get<SportClubHudButton>().IsSuspended = false;
        gui.hud.GetWindowOpener(new Storage()).IsSuspended = false;
        gui.hud.Get<FriendsHudButton>().IsSuspended = false;
        gui.hud.Get<TrainersHudButton>().IsSuspended = false;
        gui.hud.Get<SkipAllHudButton>().IsSuspended = false;

        gui.hud.Get<BackHudButton>().IsSuspended = false;
        gui.hud.GetWindowOpener(new Style()).IsSuspended = false;
        gui.hud.Get<CheatsHudButton>().IsSuspended = false;
        gui.hud.GetWindowOpener(new VisitorQuests()).IsSuspended = false;
        gui.hud.GetWindowOpener(new SportsmansList()).IsSuspended = false;
        gui.hud.GetWindowOpener(new XShop()).IsSuspended = false;
        gui.hud.GetWindowOpener(new Settings()).IsSuspended = false;
        gui.hud.CustomDefaultView = null;
      } else {
        gui.hud.CustomDefaultView = CustomDefaultHud;
      }

      gui.windows.SetIgnoreButtonHandlingMode(!enable);
      gui.hud.skipPanel.SetIgnoreButtonHandlingMode(!enable);
      gui.hud.RequestUpdateHUD();
    }


    #region ShowArrow

    public void ShowTextHintMessage(string contentLocId, bool anchoredAtLeftSide, Sprite customAvatar = null) {
      gui.tutorialMsg.ShowTextHint(contentLocId, anchoredAtLeftSide, customAvatar);
    }

    /// <summary>
    /// Lazily instantiates one tutorialArrowPrefab per step and caches it. Since HideArrow runs
    /// first in ShowArrow, a fresh instance is created there each time.
    /// </summary>
    private GameObject GetUiArrow(object forStep) {
      if (uiArrow.ContainsKey(forStep)) {
        return uiArrow[forStep];
      }
      var newArrow = Instantiate(tutorialArrowPrefab);
      uiArrow[forStep] = newArrow;
      return newArrow;
    }

    public IWorldPositionProvider GetWorldPositionProvider(IPersonInfo personInfo) {
      return characterInteractionProvider.GetCharacterActor(personInfo.id).defaultWorldPositionProvider;
    }

    public IWorldPositionProvider GetWorldPositionProvider(IEquipmentInfo equipmentInfo) {
      // The equipment actor is cast to IActor<int> to reach its defaultWorldPositionProvider.
      return ((IActor<int>)equipmentInteractionProvider.GetEquipmentActor(equipmentInfo.id)).defaultWorldPositionProvider;
    }

    /// <summary>
    /// Hides any previous arrow for this owner before its checks. On a missing prefab or getter it
    /// returns null with the old arrow already hidden. Otherwise it reuses or creates the owner's
    /// holder, applies the rotation and screen shift, and reactivates the icon.
    /// </summary>
    public OverheadIconInstanceHolderTransform ShowArrow(
        object arrowOwner,
        Func<IWorldPositionProvider> worldPositionProviderGetter,
        Vector3 screenPositionShift,
        Vector3 rotationEuler
    ) {
      HideArrow(arrowOwner);
      if (overheadIconArrowPrefab == null) {
        Debug.LogErrorFormat("{0}: Missing tutorial arrow Overhead UI prefab.", GetType().Name);
        return null;
      }
      if (worldPositionProviderGetter == null) {
        Debug.LogErrorFormat("{0}: Missing world position provider getter function.", GetType().Name);
        return null;
      }


      OverheadIconInstanceHolderTransform arrowData;
      // A missing key leaves arrowData null, and a stored null is treated the same way, so the
      // holder is created in both cases.
      overheadArrowUi.TryGetValue(arrowOwner, out arrowData);
      if (arrowData == null) {
        arrowData = new OverheadIconInstanceHolderTransform(overheadIconArrowPrefab.transform);
        overheadArrowUi.Add(arrowOwner, arrowData);
      }
      arrowData.icon.transform.eulerAngles = rotationEuler;
      arrowData.icon.screenPositionShift = screenPositionShift;
      // The getter is invoked once, here. The icon then tracks whatever provider it returned at
      // this moment.
      arrowData.icon.worldPositionProvider = worldPositionProviderGetter();
      arrowData.icon.gameObject.SetActive(true);
      return arrowData;
    }

    /// <summary>
    /// target is evaluated twice. If it yields null, the method returns before hiding, so any
    /// existing arrow for the owner stays visible. SetParent with worldPositionStays false makes
    /// positionOffset and rotationEuler local to the target.
    /// </summary>
    public void ShowArrow(object arrowOwner, Func<Transform> target, Vector3 positionOffset, Vector3 rotationEuler) {
      if (target() == null) {
        return;
      }

      HideArrow(arrowOwner);
      GameObject go = GetUiArrow(arrowOwner);
      go.SetActive(true);
      go.transform.SetParent(target(), false);
      go.transform.localPosition = positionOffset;
      go.transform.localEulerAngles = rotationEuler;
    }

    /// <summary>
    /// Unknown owners are a no-op. The overhead icon is only deactivated so it can be reused, while
    /// the UI arrow is destroyed.
    /// </summary>
    public void HideArrow(object arrowOwner) {
      OverheadIconInstanceHolderTransform overheadArrow;
      if (overheadArrowUi.TryGetValue(arrowOwner, out overheadArrow) && overheadArrow != null) {
        overheadArrow.icon.gameObject.SetActive(false);
      }
      if (uiArrow.ContainsKey(arrowOwner)) {
        Destroy(uiArrow[arrowOwner]);
        uiArrow.Remove(arrowOwner);
      }
    }
    #endregion

    #region Rect

    public void ShowRectAt(IWorldPositionProvider provider, Vector2 rectSize, Vector2 rectOffset, bool isShadowVisible = true) {
      gui.tutorialMsg.ShowRectAt(provider, rectSize, rectOffset, isShadowVisible);
    }
    public void ShowRectAt(RectTransform rectTransform, Vector2 rectOffset, bool isShadowVisible = true) {
      gui.tutorialMsg.ShowRectAt(rectTransform, rectOffset, isShadowVisible);
    }

    public void ShowBlockRect(bool isShadowVisible = true) {
      gui.tutorialMsg.ShowBlockRect(isShadowVisible);
    }

    public void HideRect() {
      gui.tutorialMsg.HideRect();
    }

    #endregion Rect


    public bool IsClubInEditingMode() {
      return equipmentInteractionProvider.isInEditMode;
    }

    /// <summary>
    /// Clears the suspension first so that ForceShow decides visibility on its own.
    /// </summary>
    public void SetFriendsButtonActive(bool active) {
      gui.hud.Get<FriendsHudButton>().IsSuspended = false;
      gui.hud.Get<FriendsHudButton>().ForceShow(active);
    }

    /// <summary>
    /// Takes the CameraController from Camera.main's GameObject and toggles ManualInputForbidden;
    /// true blocks manual camera input.
    /// </summary>
    public void LockCamera(bool lockValue) {
      Debug.Log(string.Format("Locking camera to {0}", lockValue));
      CameraController camController = Camera.main.gameObject.GetComponent<CameraController>();
      camController.states.ManualInputForbidden = lockValue;
    }

    public IRoomView GetRoomView(RoomType type_) {
      return clubInteractionProvider.GetRoomOfType(type_);
    }

    /// <summary>
    /// Searches the juice bar room object's children, including inactive ones, in
    /// GetComponentsInChildren order. It returns null when there is no room, no room object, or too
    /// few trees. For example, with 3 trees index 2 returns the third and index 3 returns null.
    /// </summary>
    public IFruitTreeActor GetFruitTreeActor(int index) {
      IRoomView juiceBarRoom = clubInteractionProvider.GetRoomOfType(RoomType.JuiceBar);
      if (juiceBarRoom != null && juiceBarRoom.RoomObject) {
        IFruitTreeActor[] trees = juiceBarRoom.RoomObject.GetComponentsInChildren<IFruitTreeActor>(true);
        if (trees.Length > index) return trees[index];
      }
      return null;
    }
  }
}
