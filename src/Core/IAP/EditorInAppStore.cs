namespace GalraLio.MyGym.Core.IAP
{
	/// <summary>
	/// The store in the editor (Unity IAP's fake store); receipts go through the debug validator.
	/// </summary>
	internal class EditorInAppStore : MobileInAppStore
	{
		protected override string StoreName
		{
			get { return "Editor"; }
		}

		protected override IValidator CreateLocalValidator()
		{
			return new TrueValidator();
		}
	}
}
