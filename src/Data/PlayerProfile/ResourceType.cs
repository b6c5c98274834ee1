/*
 * Identifies each kind of player resource by a fixed integer code, grouped as equipment,
 * expansions, storage, sport, the Platinum currency, fruit and juice, and carries TSerializable
 * for the serialization utilities.
 */
using GalraLio.Utils.Serialization;

namespace GalraLio.MyGym.Data.PlayerProfile
{
    [TSerializable]
    public enum ResourceType {
		/// <summary>
		/// None is the value any unset ResourceType field or variable holds by default.
		/// </summary>
		None = 0,

		// Equip
		Equip_01 = 1,

		// Expand
		Expand_01 = 2,
		Expand_02 = 3,
		Expand_03 = 4,
		Expand_04 = 5,

		// Storage
		Storage_01 = 6,
		Storage_02 = 7,
		Storage_03 = 8,
		Storage_04 = 9,

		// Sport
		Sport_01 = 10,
		Sport_02 = 11,
		Sport_03 = 12,
		Sport_04 = 13,
		Sport_05 = 14,
        Sport_06 = 15,
        Sport_07 = 16,
        Sport_08 = 17,
        Sport_09 = 18,

        // Currency
        Platinum = 19,

        // Fruit
        Fruit_01 = 20,
        Fruit_02 = 21,
        Fruit_03 = 22,
        Fruit_04 = 23,
        Fruit_05 = 24,
        Fruit_06 = 25,

        // Juice
        Juice_01 = 26,
        Juice_02 = 27,
        Juice_03 = 28,
        Juice_04 = 29,
        Juice_05 = 30,
        Juice_06 = 31,
        Juice_07 = 32,
        Juice_08 = 33,
	}
}
