using System;

namespace GalraLio.MyGym.Data
{
	/// <summary>
	/// One row of the "expand" table: leaving expand level expandLevel of a room (level 0 is the
	/// locked room, so its row is the unlock). A row with a cost of 0 is a level the room starts
	/// beyond.
	/// </summary>
	public class RoomExpandInfo
	{
		/// <summary>
		/// Player level that allows this expansion.
		/// </summary>
		public int unlockLevel;

		/// <summary>
		/// Cells added across and along; 0 when the expansion does not grow that way.
		/// </summary>
		public int expandWidth;

		public int expandHeight;

		/// <summary>
		/// Coins.
		/// </summary>
		public int cost;

		/// <summary>
		/// Building time; zero completes at once.
		/// </summary>
		public TimeSpan duration;

		/// <summary>
		/// Style points the expanded room gains.
		/// </summary>
		public int addStyle;

		public static Key CreateKey(int expandLevel, string roomName)
		{
			return new Key {expandLevel = expandLevel, roomName = roomName};
		}

		/// <summary>
		/// The coins with no resources, as a resources-and-coins cost: the expand confirm buys it
		/// through the buy-with-resources window, which takes no other kind.
		/// </summary>
		public Cost CreateCost()
		{
			return new Cost(Cost.CostType.ResourcesAndCoins, cost);
		}

		/// <summary>
		/// Read from the roomName and expandLevel columns of the same row.
		/// </summary>
		public class Key : IEquatable<Key>
		{
			public string roomName;

			public int expandLevel;

			public bool Equals(Key other)
			{
				return other != null && roomName == other.roomName && expandLevel == other.expandLevel;
			}

			public override bool Equals(object obj)
			{
				return Equals(obj as Key);
			}

			public override int GetHashCode()
			{
				return ((roomName != null ? roomName.GetHashCode() : 0) * 397) ^ expandLevel;
			}
		}
	}
}
