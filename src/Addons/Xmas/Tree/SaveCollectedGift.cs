  /*
   * PlayMaker action that, on entering its state, reports a placed gift to the Xmas logic. It
   * passes the FSM's view id and the owner's world position and Euler rotation.
   */
  using JetBrains.Annotations;
  using GalraLio.MyGym.Addons.Xmas.Logic;
  using GalraLio.MyGym.Core.Strange.PlayMaker;
 
  namespace GalraLio.MyGym.Addons.Xmas.Tree
  {
     public class SaveCollectedGift : InjectableFsmStateAction
		{
			public HutongGames.PlayMaker.FsmInt viewId;

			[Inject]
			public IXmasLogic XmasLogic { get; set; }

			public override void OnEnter()
			{
				base.OnEnter();

				// These are the same fields that TreeView.OnGameStarted reads from collected gifts
				// to restore them.
				XmasLogic.OnGiftPlaced(new GiftPlacingOptions
				{
					ViewId = viewId.Value,
					Position = Owner.transform.position,
					Rotation = Owner.transform.rotation.eulerAngles,

				});
			}
		}
  }
