/*
 * Turns a set of toggles, named by tabsGenericAliases, into tabs. Turning a toggle on stores its
 * index in activeTab and then reports it through onTabSwitchedCallback.
 */
namespace GalraLio.MyGym.View.UI.Base
{
	public abstract class UITabControlledList<T> : UIBaseViewList<T> where T : UIBaseViewListItem
	{
		public delegate void OnTabSwitchAction( int tabIndex );
		public string[] tabsGenericAliases;

		public OnTabSwitchAction onTabSwitchedCallback;
		public int activeTab { get; private set; }

		/// <summary>
		/// Relies on genericView being usable once base.Awake returns.
		/// </summary>
		protected void Awake()
		{
			base.Awake ();
			foreach (string aliase in this.tabsGenericAliases) 
			{
				// Only a switch to on is reported. Each lambda captures its own alias.
				this.genericView.SetToggleCallback (aliase, a => { if (a) this.OnTabSwitched (aliase);});
			}
		}

		void OnTabSwitched(string tabAliase)
		{
			// Stays -1 if the alias is not in the array. With repeated aliases, the last matching
			// index wins.
			int tabIndex = -1;
			for (int i = 0; i < tabsGenericAliases.Length; i++) 
			{
				if (tabsGenericAliases [i] == tabAliase) 
				{
					tabIndex = i;
				}
			}

			this.activeTab = tabIndex;

			if (this.onTabSwitchedCallback == null) 
			{
				return;
			}

			this.onTabSwitchedCallback (tabIndex);
		}

		public void SwitchTab(int tabIndex)
		{
			// Goes through the toggle, so the callback fires only if that tab was not already on.
			this.genericView.SetToggelOn (this.tabsGenericAliases [tabIndex], true);
		}
	}
}
