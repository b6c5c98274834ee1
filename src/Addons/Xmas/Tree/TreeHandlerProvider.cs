  /*
   * Base for the sources TreeView polls for its handler. It gives every subclass the event
   * timeline, config and Xmas logic by injection.
   */
  using GalraLio.MyGym.Addons.Xmas.Logic;
 
  namespace GalraLio.MyGym.Addons.Xmas.Tree
  {
     public abstract class TreeHandlerProvider
	{
		[Inject]
		public XmasTimeline Timeline { get; set; }
		[Inject]
		public XmasConfig XmasConfig { get; set; }
		[Inject]
		public Logic.IXmasLogic XmasLogic { get; set; }

		public abstract TreeHandler GetHandler();
	}
  }
