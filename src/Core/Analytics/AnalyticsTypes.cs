/*
 * Value types shared by analytics handlers: GameEventParam pairs a name with a boxed value for
 * multi-parameter events, and MoneyInfo carries the item type and id that go with purchases and
 * currency flows.
 */
namespace GalraLio.MyGym.Core.Analytics
{
	public struct GameEventParam
	{
		public string paramName;
		public object value;

		public GameEventParam(string paramName, object value)
		{
			this.paramName = paramName;
			this.value = value;
		}

		public override string ToString()
		{
			return $"{paramName} = {value}";
		}
	}

	public class MoneyInfo
	{
		public string itemType { get; private set; }
		public string itemId { get; private set; }

		public static MoneyInfo Empty
		{
			// Creates a new instance on each read with both fields null, so its IsValid is false.
			get { return new MoneyInfo(null, null); }
		}

		public bool IsValid
		{
			get { return !string.IsNullOrEmpty(itemType) && !string.IsNullOrEmpty(itemId); }
		}

		public MoneyInfo(string itemType, string itemId)
		{
			this.itemType = itemType;
			this.itemId = itemId;
		}

		public override string ToString()
		{
			return $"{itemType} : {itemId}";
		}
	}
}
