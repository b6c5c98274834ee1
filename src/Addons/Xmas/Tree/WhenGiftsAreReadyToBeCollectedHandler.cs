  /*
   * State with gifts to collect: the tree jumps and shows the collect icon.
   */
  using System;
  using UnityEngine;
 
  namespace GalraLio.MyGym.Addons.Xmas.Tree
  {
     public class WhenGiftsAreReadyToBeCollectedHandler : TreeHandler
	{
		public override bool TreeShouldJump => true;

		public override void TapOnTree()
		{
			// Shrinks the icon over 0.2 seconds, then destroys it, checking again on completion
			// because the icon may already be gone. Gifts are handed out at once, without waiting
			// for the tween.
			if (Icon.gameObject)
			{
				LeanTween.scale(Icon.gameObject, Vector3.zero, 0.2f)
					.setEase(LeanTweenType.easeInBack)
					.setOnComplete(() =>
					{
						if (Icon.gameObject)
							UnityEngine.Object.Destroy(Icon.gameObject);
					});
			}

			TreeView.GiveAvailableGifts();
		}

		public override XmasTreeIcon OverheadIconType => XmasTreeIcon.GiftsReadyToBeCollected;
	}
  }
