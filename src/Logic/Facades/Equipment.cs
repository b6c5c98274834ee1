/*
 * Defines sport equipment kinds as StorableType subclasses whose only member is a constant Id.
 * StorablesFactory creates one instance of each in its constructor and files it under that Id.
 * These strings must stay distinct from every other registered kind, because a repeated Id is
 * logged as an error and the later class is left out.
 */
using UnityEngine;
using GalraLio.MyGym.Core.Content;
using GalraLio.MyGym.Data.PlayerProfile;
using GalraLio.MyGym.Logic.Estate;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Logic.Shop;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.Logic.Storables;

namespace GalraLio.MyGym.Logic.Facades
{
    public class ProtectiveJacket : StorableType
    {
        /// <summary>
        /// The Id also forms the localization keys resource_Sport_03_name and
        /// resource_Sport_03_description, and it is the string StorableTypeConverter converts to
        /// and from.
        /// </summary>
        public override string Id { get { return "Sport_03"; } }
    }

    public class BoxingGloves : StorableType
    {
        public override string Id { get { return "Sport_04"; } }
    }

    public class Kimono : StorableType
    {
        public override string Id { get { return "Sport_05"; } }
    }

    public class FightingHelmet : StorableType
    {
        public override string Id { get { return "Sport_06"; } }
    }

    public class PingPongRocket : StorableType
    {
        public override string Id { get { return "Sport_07"; } }
    }

    public class TennisRocket : StorableType
    {
        public override string Id { get { return "Sport_08"; } }
    }

    public class Pelota : StorableType
    {
        public override string Id { get { return "Sport_09"; } }
    }

    public class GymnasticsBall : StorableType
    {
        public override string Id { get { return "Sport_10"; } }
    }

    public class Hulahoop : StorableType
    {
        public override string Id { get { return "Sport_11"; } }
    }

    public class JugglingClub : StorableType
    {
        public override string Id { get { return "Sport_12"; } }
    }
}
