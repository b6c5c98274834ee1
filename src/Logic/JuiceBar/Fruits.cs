/*
 * Declares six fruit storable types, each told apart only by the Id string it overrides.
 */
using GalraLio.MyGym.Logic.Storables;

namespace GalraLio.MyGym.Logic.JuiceBar
{
	public class Apple : StorableType
	{
		public override string Id => "Fruit_01";
	}

	public class Banana : StorableType
	{
		public override string Id => "Fruit_02";
	}

	public class Orange : StorableType
	{
		public override string Id => "Fruit_03";
	}

	public class Coconut : StorableType
	{
		public override string Id => "Fruit_04";
	}

	public class Grapefruit : StorableType
	{
		public override string Id => "Fruit_05";
	}

	public class Pineapple : StorableType
	{
		public override string Id => "Fruit_06";
	}
}
