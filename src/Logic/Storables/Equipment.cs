/*
 * Defines tool and building-material kinds as StorableType subclasses, each with one fixed Id and
 * no other state. StorablesFactory registers every class here in its constructor and resolves ids
 * to these shared instances. Changing an Id therefore changes which saved or configured string
 * maps to the kind. An Id must not collide with any other registered kind, or the duplicate is
 * dropped with an error log.
 */
using UnityEngine;
using System;
using Newtonsoft.Json;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Core.Content;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.BalanceData;
using GalraLio.MyGym.Data.Localization;
using GalraLio.MyGym.Data.PlayerProfile;
using GalraLio.MyGym.Logic.Core.Saves;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Facades;
using GalraLio.MyGym.Logic.JuiceBar;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Serialization.Converters;
using GalraLio.MyGym.Logic.Shop;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.Logic.Tutorial;
using Random = UnityEngine.Random;
using GalraLio.MyGym.Core.Strange.Signals;

namespace GalraLio.MyGym.Logic.Storables
{
    public class Wrench : StorableType
    {
        public override string Id { get { return "Equip_01"; } }
    }

    public class Brick : StorableType
    {
        public override string Id { get { return "Expand_01"; } }
    }

    public class Cement : StorableType
    {
        public override string Id { get { return "Expand_02"; } }
    }

    public class Ruler : StorableType
    {   
        public override string Id { get { return "Expand_03"; } }
    }

    public class Drill : StorableType
    {
        public override string Id { get { return "Expand_04";  } }
    }

    public class Saw : StorableType
    {
        /// <summary>
        /// Several Id prefixes appear in this one file, so the class grouping does not follow the
        /// prefix; lookups match the exact Id string only.
        /// </summary>
        public override string Id { get { return "Storage_01"; } }
    }

    public class ProductionHelmet : StorableType
    {
        public override string Id { get { return "Storage_02"; } }
    }

    public class Ink : StorableType
    {
        public override string Id { get { return "Storage_03"; } }
    }

    public class Hammer : StorableType
    {
        public override string Id { get { return "Storage_04"; } }
    }
}
