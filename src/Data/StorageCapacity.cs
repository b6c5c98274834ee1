namespace GalraLio.MyGym.Data
{
	/// <summary>
	/// One row of the "storageCapacity" table, a storage tier: its capacity and the resources that
	/// upgrade the storage to it (Storage_01 to Storage_04, in column order).
	/// </summary>
	public class StorageCapacity
	{
		public int capacity;

		public int resource_1;

		public int resource_2;

		public int resource_3;

		public int resource_4;
	}
}
