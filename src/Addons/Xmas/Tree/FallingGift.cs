  /*
   * On Start, takes the next pending gift from the scene's TreeView and shows a message bubble for
   * it that follows this object. It picks the daily or friend prefab by the gift's kind, and shows
   * nothing when no gift is left.
   */
  using JetBrains.Annotations;
  using GalraLio.MyGym.Addons.Xmas.UI.PopUps;
  using GalraLio.MyGym.View.UI.OverheadUI;
  using UnityEngine;
 
  namespace GalraLio.MyGym.Addons.Xmas.Tree
  {
     public class FallingGift : MonoBehaviour
		{
			[EditorAssigned, SerializeField]
			protected GiftMessageView dailyGiftPrefab;

			[EditorAssigned, SerializeField]
			protected GiftMessageView friendGiftPrefab;

			[UsedImplicitly]
			public void Start()
			{
				// Assumes a TreeView exists in the scene. Each falling gift consumes one entry
				// from that view's queue through FetchGift.
				var tree = FindObjectOfType<TreeView>();
				var gift = tree.FetchGift();

				if (gift == null)
					return;

				var prefab = gift.IsDailyGift ? dailyGiftPrefab : friendGiftPrefab;
				var instanceHolder = new OverheadIconInstanceHolder<GiftMessageView>(prefab);
				// The dynamic provider tracks this transform, so the bubble moves with the falling
				// object.
				instanceHolder.icon.worldPositionProvider = new DynamicWorldPositionProvider(transform);

				instanceHolder.instance.Init(gift);
				instanceHolder.instance.gameObject.SetActive(true);

				// Hide is requested right after showing, so the bubble does not stay.
				instanceHolder.instance.Hide(4);
			}
		}
  }
