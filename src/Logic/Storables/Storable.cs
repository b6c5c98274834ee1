/*
 * Maps string ids to shared StorableType instances and back. The static Storable class holds a
 * StorablesFactory that must be assigned before the lookup and icon extensions run; Name and
 * Description build localization keys from the Id. The factory registers each known kind once in
 * its constructor. A null or unmapped id resolves to a single UnknownStorable sentinel rather than
 * null. StorableTypeConverter turns strings into StorableType values through the same lookup.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GalraLio.MyGym.Core.Content;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Localization;
using GalraLio.MyGym.Logic.Facades;
using GalraLio.MyGym.Logic.Serialization.Converters;
using Newtonsoft.Json;
using GalraLio.MyGym.Logic.JuiceBar;
using GalraLio.MyGym.Logic.Shop.Items;
using UnityEngine;
using Random = System.Random;

namespace GalraLio.MyGym.Logic.Storables
{
    public static class Storable
    {
        /// <summary>
        /// Static and unset at start; AsStorableType, OfType and GetIcon dereference it, so calling
        /// them while it is null throws NullReferenceException.
        /// </summary>
        public static StorablesFactory StorablesFactory { get; set; }
        
        /// <summary>
        /// One shared sentinel with Id "None", returned for every failed lookup so callers can test
        /// IsUnknown instead of checking for null.
        /// </summary>
        private static StorableType unknown = new UnknownStorable("None");
        public static StorableType Unknown { get { return unknown; } }

        public static StorableType AsStorableType(this string id)
        {
            return StorablesFactory.Get(id);
        }

        public static StorableType OfType<T>() where T : StorableType, new()
        {
            return StorablesFactory.Get<T>();
        }

        public static Sprite GetIcon(this StorableType storableType)
        {
            return StorablesFactory.GetIcon(storableType.Id);
        }

        /// <summary>
        /// For a kind with Id Equip_01 this asks Loc for resource_Equip_01_name; the sentinel asks
        /// for resource_None_name.
        /// </summary>
        public static string Name(this StorableType storableType)
        {
            return Loc.Get($"resource_{storableType.Id}_name");
        }

        public static string Description(this StorableType storableType)
        {
            return Loc.Get($"resource_{storableType.Id}_description");
        }
    }

    public class StorablesFactory
    {
        [Inject]
        public IResourcesProvider ResourcesProvider { get; set; }
        
        /// <summary>
        /// Each value is the one instance Register created, and StorableType has no equality
        /// override here, so two references to a kind are equal only when both came from this map.
        /// </summary>
        private IDictionary<string, StorableType> map = new Dictionary<string, StorableType>();

        public StorablesFactory()
        {
            Register<Wrench>();
            Register<Brick>();
            Register<Cement>();
            Register<Ruler>();
            Register<Drill>();
            Register<Saw>();
            Register<ProductionHelmet>();
            Register<Ink>();
            Register<Hammer>();
            Register<BottleOfWater>();
            Register<CyclingHelmet>();
            Register<ProtectiveJacket>();
            Register<BoxingGloves>();
            Register<Kimono>();
            Register<FightingHelmet>();
            Register<PingPongRocket>();
            Register<TennisRocket>();
            Register<Pelota>();
            Register<GymnasticsBall>();
            Register<Hulahoop>();
            Register<JugglingClub>();
            Register<Apple>();
            Register<Banana>();
            Register<Orange>();
            Register<Coconut>();
            Register<Grapefruit>();
            Register<Pineapple>();
            Register<AppleJuice>();
            Register<BananaJuice>();
            Register<OrangeJuice>();
            Register<SkinnyBlast>();
            Register<BeautyBlast>();
            Register<SleepySeeds>();
            Register<FoundationOfYouth>();
            Register<HormoneHelper>();
        }

        public void Register<T>() where T : StorableType, new()
        {
            T storable = new T();
            string id = storable.Id;
            // The first registration of an Id wins; a later class with the same Id is logged and
            // skipped, not substituted.
            if (map.ContainsKey(id))
            {
                Debug.LogError($"Storabel with id {id} already registered");
                return;
            }
         
            map[id] = storable;
        }

        public StorableType Get(string id)
        {
            // A null key would make TryGetValue throw ArgumentNullException, so null is turned
            // into the sentinel first.
            if (id == null)
            {
                return Storable.Unknown;
            }

            StorableType storable;
            map.TryGetValue(id, out storable);
            return storable ?? Storable.Unknown;
        }

        public StorableType Get<T>() where T : StorableType
        {
            // Linear scan comparing exact runtime types, so a subclass of T does not match and an
            // unregistered T yields Unknown.
            return map.Values.FirstOrDefault(type => type.GetType() == typeof(T)) ?? Storable.Unknown;
        }

        public Sprite GetIcon(string id)
        {
            return ResourcesProvider.GetStorableIcon(id);
        }

    }

    [JsonConverter(typeof(StorableJsonConverter))]
    [TypeConverter(typeof(StorableTypeConverter))]
    public abstract class StorableType
    {
        public abstract string Id { get; }

        protected StorableType()
        {
            
        }

        /// <summary>
        /// UnknownStorable overrides this to true; IsActive below is simply its negation.
        /// </summary>
        public virtual bool IsUnknown { get { return false; } }
        public bool IsActive { get { return !IsUnknown; } }
    }

    public class UnknownStorable : StorableType
    {
        public UnknownStorable(string id)
        {
            // The id is stored as given and is never registered in the factory map, so looking
            // that id up later returns the shared Unknown, not this instance.
            Id = id;
        }

        public override string Id { get; }
        public override bool IsUnknown { get { return true; } }
    }
    
    public class StorableTypeConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            // The cast assumes a string source, matching CanConvertFrom; failed lookups come back
            // as Unknown rather than null.
            return ((string) value).AsStorableType();
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // Writes only the Id, so converting back yields the registered instance for that Id,
            // or Unknown for a sentinel id such as None.
            return ((StorableType) value).Id;
        }
    }
}
