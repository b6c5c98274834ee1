/*
 * Declares eight juice storable types, each told apart only by the Id string it overrides. The ids
 * use the same numbered pattern as the fruit types but a Juice prefix, so the two sets do not
 * share an id.
 */
using GalraLio.MyGym.Logic.Storables;

namespace GalraLio.MyGym.Logic.JuiceBar
{
	public class AppleJuice : StorableType
	{
		public override string Id => "Juice_01";
	}

	public class BananaJuice : StorableType
	{
		public override string Id => "Juice_02";
	}

	public class OrangeJuice : StorableType
	{
		public override string Id => "Juice_03";
	}

	public class SkinnyBlast : StorableType
	{
		public override string Id => "Juice_04";
	}

	public class BeautyBlast : StorableType
	{
		public override string Id => "Juice_05";
	}

	public class SleepySeeds : StorableType
	{
		public override string Id => "Juice_06";
	}

	public class FoundationOfYouth : StorableType
	{
		public override string Id => "Juice_07";
	}

	public class HormoneHelper : StorableType
	{
		public override string Id => "Juice_08";
	}
}
