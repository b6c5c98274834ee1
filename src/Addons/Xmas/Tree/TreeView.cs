  /*
   * Drives the Christmas tree in the scene. Once a second, and before each tap, it asks the
   * injected provider for a handler; when the handler type changes, it wires the handler up, sets
   * the jump animation and rebuilds the overhead icon. After game start it restores collected
   * gifts through one PlayMaker FSM. Collecting gifts fills a queue that FallingGift objects drain
   * through FetchGift.
   */
  using System.Collections;
  using System.Collections.Generic;
  using System.Linq;
  using GalraLio.MyGym.Core.Analytics;
  using JetBrains.Annotations;
  using GalraLio.MyGym.Logic.PlayerProfile;
  using GalraLio.MyGym.Core.Strange.Signals;
  using GalraLio.InspectorHelpers;
  using GalraLio.MyGym.Addons.Xmas.Logic;
  using GalraLio.MyGym.View.UI.OverheadUI;
  using UnityEngine;
 
  namespace GalraLio.MyGym.Addons.Xmas.Tree
  {
     public class TreeView : strange.extensions.mediation.impl.View
		{
			[SerializeField, EditorAssigned]
			public Transform iconAnchor;
			[SerializeField, EditorAssigned]
			protected PlayMakerFSM giftSpawner;
			[SerializeField, EditorAssigned]
			protected PlayMakerFSM giftRestorer;
			[SerializeField, EditorAssigned]
			protected Animator treeAnimator;
			[SerializeField, EditorAssigned, ReorderableList]
			protected List<TreeStateOverheadIcon> overheadIcons;

			[Inject]
			public GameStarted GameStarted { get; set; }

			[Inject]
			public WindowWithOptionsRequest WindowRequestSignal { get; set; }

			[Inject]
			public TreeHandlerProvider TreeHandlerProvider { get; set; }
			[Inject]
			public IXmasLogic XmasLogic { get; set; }
			[Inject]
			public XmasConfig XmasConfig { get; set; }
			[Inject]
			public XmasTimeline XmasTimeline { get; set; }
			[Inject]
			public IAnalytics Analytics { get; set; }
			[Inject]
			public IPlayerProfileManager PlayerProfile { get; set; }

			public OverheadIconInstanceHolder iconHolder { get; private set; }

			/// <summary>
			/// Null until the first UpdateState. That first call always adopts the handler, because
			/// Equals returns false for null.
			/// </summary>
			private TreeHandler currentHandler;
			/// <summary>
			/// Gifts from the last collection; FetchGift takes them from the front.
			/// </summary>
			private List<Gift> availableGifts = new List<Gift>();

			protected override void Start()
			{
				base.Start();
				GameStarted.AddOnce(OnGameStarted);
				StartCoroutine(StateCheck());
			}

			private void OnGameStarted(bool isInitialSave)
			{
				var allGifts = XmasLogic.GetAllCollectedGifts();
				// There is nothing to restore without collected gifts, or outside the period when
				// the tree is shown.
				if (!allGifts.Any())
					return;

				if (!XmasTimeline.ItsTimeToShowXmasTreeAndSanta)
					return;

				var fsmVars = giftRestorer.FsmVariables;
				// The FSM is told the gift count capped at GiftsLimit, matching how far the arrays
				// below are filled.
				fsmVars.GetFsmInt("GiftToRestore").Value = Mathf.Min(allGifts.Count, XmasConfig.GiftsLimit);

				// Example: 12 collected gifts with a GiftsLimit of 10 set GiftToRestore to 10 and
				// fill indexes 0 to 9. The FSM arrays must already have at least that many slots,
				// since values are written by index.
				for (int i = 0; i < Mathf.Min(allGifts.Count, XmasConfig.GiftsLimit); i++)
				{
					var gift = allGifts[i];
					((object[])fsmVars.GetFsmArray("GiftPosV3Array").Values)[i] = gift.Position;
					((object[])fsmVars.GetFsmArray("GiftRotV3Array").Values)[i] = gift.Rotation;
					((object[])fsmVars.GetFsmArray("GiftType").Values)[i] = gift.ViewId;
				}

				// Sent only after all three arrays are filled, so the FSM reads complete data.
				giftRestorer.SendEvent("RESTORE");
			}

			private IEnumerator StateCheck()
			{
				// Polls once a second for as long as the object lives.
				while (gameObject != null)
				{
					UpdateState();

					yield return new WaitForSeconds(1);
				}
			}

			private void UpdateState()
			{
				var handler = TreeHandlerProvider.GetHandler();

				// Same handler type: keep the existing handler, icon and animation state.
				if (handler.Equals(currentHandler))
					return;

				currentHandler = handler;
				currentHandler.TreeView = this;
				currentHandler.XmasLogic = XmasLogic;
				currentHandler.WindowRequestSignal = WindowRequestSignal;

				// Set on every handler change, so a handler that does not jump stops the jump.
				treeAnimator.SetBool("PineTreeJump", currentHandler.TreeShouldJump);

				var iconType = currentHandler.OverheadIconType;
				// The old icon is removed before deciding on a new one, so a NoIcon handler leaves
				// the tree bare.
				iconHolder?.Cleanup();

				if (iconType == XmasTreeIcon.NoIcon)
					return;

				var prefab = overheadIcons.First(icon => icon.State == iconType).Prefab;
				var instanceHolder = new OverheadIconInstanceHolder<OverheadUIIcon>(prefab);
				instanceHolder.icon.worldPositionProvider = new FixedWorldPositionProvider(iconAnchor.position);

				instanceHolder.instance.gameObject.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(TapOnTree);
				instanceHolder.instance.gameObject.SetActive(true);
				// The icon pops in from zero scale over half a second.
				LeanTween.scale(instanceHolder.instance.gameObject, Vector3.one, 0.5f)
					.setFrom(Vector3.zero)
					.setEase(LeanTweenType.easeOutBack);

				iconHolder = instanceHolder;
				// Set only when an icon exists, so handlers with NoIcon keep a null Icon.
				currentHandler.Icon = instanceHolder.icon;
			}

			public void TapOnTree()
			{
				// Refreshing first makes the tap act on the current state, even if the poll has
				// not run since the state changed.
				UpdateState();
				currentHandler.TapOnTree();
			}

			public void GiveAvailableGifts()
			{
				// Replaces any gifts left over from an earlier collection, and tells the FSM how
				// many to spawn.
				availableGifts = XmasLogic.GetAvailableGifts();
				giftSpawner.FsmVariables.GetFsmInt("AddGift").Value = availableGifts.Count;
				giftSpawner.SendEvent("ADD N GIFTS");

				Analytics.GameEvent("ChristmasCollectGift", new GameEventParam("Level", PlayerProfile.level),
					new GameEventParam("GiftsAmount", availableGifts.Count));
			}

			[CanBeNull]
			public Gift FetchGift()
			{
				// Returns null when the queue is empty, which FallingGift treats as nothing to
				// show.
				if (!availableGifts.Any())
					return null;

				var gift = availableGifts[0];
				availableGifts.RemoveAt(0);

				return gift;
			}

			public void GiveFriendGift()
			{
				// Spawns one gift without adding anything to availableGifts.
				giftSpawner.SendEvent("ADD GIFT");

				Analytics.GameEvent("ChristmasSendGift");
			}

			protected override void OnDestroy()
			{
				base.OnDestroy();

				// Removes the listener in case the tree is destroyed before GameStarted fired. The
				// null check covers a view that was never injected.
				GameStarted?.RemoveListener(OnGameStarted);
			}
		}
  }
