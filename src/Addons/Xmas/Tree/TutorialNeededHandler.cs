  /*
   * Tree state with no icon; a tap only logs a warning that the tutorial must be finished first.
   */
  using UnityEngine;
 
  namespace GalraLio.MyGym.Addons.Xmas.Tree
  {
     public class TutorialNeededHandler : TreeHandler
	{
		public override void TapOnTree()
		{
			Debug.LogWarning("You need to complete tutorial first, go try this!");
		}

		public override XmasTreeIcon OverheadIconType => XmasTreeIcon.NoIcon;
	}
  }
