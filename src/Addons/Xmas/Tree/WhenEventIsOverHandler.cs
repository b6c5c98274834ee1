  /*
   * State after the event, with no icon; a tap only logs a warning.
   */
  using UnityEngine;
 
  namespace GalraLio.MyGym.Addons.Xmas.Tree
  {
     public class WhenEventIsOverHandler : TreeHandler
	{
		public override void TapOnTree()
		{
			Debug.LogWarning("Xmas event is over. You shouldn't see the tree at all!");
		}

		public override XmasTreeIcon OverheadIconType => XmasTreeIcon.NoIcon;
	}
  }
