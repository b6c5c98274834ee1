using GalraLio.MyGym.Core.Network.Friends;

namespace GalraLio.MyGym.View.UI.HUD.Elements
{
	// ReSharper disable once ClassNeverInstantiated.Global (ViewModel heir classes instantiated in Inspector)
    public abstract class HudPanel : strange.extensions.mediation.impl.View
	{
		protected HudPanel() { }

		/// <summary>
		/// Every panel starts hidden and is opened through Show.
		/// </summary>
		protected override void Start()
		{
			base.Start();
            Hide();
        }

		public void Hide()
		{
			gameObject.SetActive(false);
        }

	    public void Show()
	    {
            gameObject.SetActive(true);
	    }
	}

	/// <summary>
	/// Panel paired with a non-generic view model on the same object, so the view model can reach
	/// its panel.
	/// </summary>
	public abstract class HudPanel<T> : HudPanel
		where T : HudPanelViewModel
	{
		protected T ViewModel;

		protected HudPanel() { }

		protected override void Start()
		{
			base.Start();

            // Needs a T component on the same GameObject; otherwise ViewModel is null and the next
            // line throws.
            ViewModel = GetComponent<T>();
			ViewModel.Panel = this;
        }
    }

	//I have to use two generic classes because ViewModel class cannot be generic in current implementation
	public abstract class HudPanelViewModel : strange.extensions.mediation.impl.View
	{
		protected HudPanelViewModel() { }

		public HudPanel Panel { get; set; }
    }
}
