  /*
   * Shop facade registered under the id "Xmas". It adds no items itself and sells at a tenth of
   * the equipment sell multiplier.
   */
  using GalraLio.MyGym.Logic.Shop.Facade;
 
  namespace GalraLio.MyGym.Addons.Xmas.Shop
  {
		public class XmasShop : GalraLio.MyGym.Logic.Shop.Facade.Shop
		{
			[Inject]
			public XmasConfig Config { get; set; }
			[Inject]
			public Data.DataTables DataTables { get; set; }

			public override string Id => "Xmas";

			/// <summary>
			/// Example: a sellMultiplier of 0.5 gives a coefficient of 0.05.
			/// </summary>
			public override float SellCoefficient => DataTables.balanceData.Equipment.sellMultiplier / 10f;

			protected override void FillItems(ShopSaveModel saveModel)
			{
			}
		}
  }
