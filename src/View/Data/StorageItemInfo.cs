/*
 * Display data for a storable type and its count, where name, icon and hint text are looked up
 * again on every read. GetItems lazily keeps only the resources that have an entry in the storage
 * balance table.
 */
using System;
using System.Collections.Generic;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Logic.Storables;
using UnityEngine;

namespace GalraLio.MyGym.View.Data
{
    public class StorageItemInfo : IComparable<StorageItemInfo>
    {
        public StorageItemInfo(StorableType id, int count)
        {
            this.id = id;
            this.count = count;
        }

        public StorableType id { get; private set; }

        public int count { get; set; }

        public string name
        {
            get { return id.Id; }
        }

        public Sprite sprite
        {
            get { return Storable.GetIcon(id); }
        }

        public string hintTitle
        {
            get { return Storable.Name(id); }
        }

        public string hintDesc
        {
            get { return Storable.Description(id); }
        }

        int IComparable<StorageItemInfo>.CompareTo(StorageItemInfo other)
        {
            // Sorts by count, largest first: with other at 3 and this at 5 the result is -2, so
            // this comes before other. It is reachable only through IComparable, for example
            // List.Sort's default comparer.
            return other.count - count;
        }

        public static IEnumerable<StorageItemInfo> GetItems(IEnumerable<KeyValuePair<StorableType, int>> resources)
        {
            foreach (var resource in resources)
            {
                MyGym.Data.BalanceData.StorageBalance.ResourceBalance resBalanceMeta;
                if (DataTables.instance.balanceData.Storage.Resources.TryGetValue(resource.Key, out resBalanceMeta))
                {
                    yield return new StorageItemInfo(resource.Key, resource.Value);
                }
            }
        }
    }
}
