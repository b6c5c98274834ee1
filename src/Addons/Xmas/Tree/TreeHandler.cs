  /*
   * Base for the tree's state objects. Each subclass decides the overhead icon, whether the tree
   * jumps and what a tap does. TreeView fills TreeView, XmasLogic and WindowRequestSignal when it
   * adopts a handler, and fills Icon only when an icon was built.
   */
  using System;
  using GalraLio.MyGym.Addons.Xmas.Logic;
  using GalraLio.MyGym.View.UI.OverheadUI;
 
  namespace GalraLio.MyGym.Addons.Xmas.Tree
  {
     public abstract class TreeHandler : IEquatable<TreeHandler>
	{
		public TreeView TreeView { get; set; }
		public abstract void TapOnTree();

		public OverheadUIIcon Icon { get; set; }
		public Core.Strange.Signals.WindowWithOptionsRequest WindowRequestSignal { get; set; }
		public virtual bool TreeShouldJump => false;
		public abstract XmasTreeIcon OverheadIconType { get; }
		public IXmasLogic XmasLogic { get; set; }

		public bool Equals(TreeHandler other)
		{
			// Handlers are equal when their runtime types match, whatever data they carry, so
			// TreeView rebuilds only when the kind of state changes.
			return other != null && other.GetType() == GetType();
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			if (obj.GetType() != GetType()) return false;
			return Equals((TreeHandler) obj);
		}

		public override int GetHashCode()
		{
			// The hash follows the type, which keeps it consistent with Equals.
			return GetType().GetHashCode();
		}
	}
  }
