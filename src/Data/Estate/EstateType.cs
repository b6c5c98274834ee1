using System;
using GalraLio.MyGym.Logic.Shop.Items;
using Newtonsoft.Json;

namespace GalraLio.MyGym.Data.Estate
{
    /// <summary>
    /// One row of the "Equipment" table: a kind of equipment or decor that can stand in a room.
    /// The tables link its exercises, its stats (those of its top tier exercise) and its shop
    /// price after loading. Saves keep only its id (EstateTypeJsonConverter).
    /// </summary>
    [JsonConverter(typeof(EstateTypeJsonConverter))]
    public class EstateType
    {
        public enum Subtype
        {
            /// <summary>Training equipment with exercises.</summary>
            Equipment = 0,
            Exercise = Equipment,
            Equip = Equipment,
            Training = Equipment,
            /// <summary>Decor that adds style.</summary>
            Decor = 1,
            /// <summary>Equipment of the sport club.</summary>
            Sport = 2,
            /// <summary>Decor persons can use, with exercises.</summary>
            ActiveDecor = 3,
            /// <summary>The TV that offers a rewarded video.</summary>
            AdvertisingTV = 4,
            Door = 5,
            /// <summary>Unlocked by levelling up instead of bought.</summary>
            Special = 6
        }

        public int id;

        public Subtype itemType;

        public string locNameId;

        /// <summary>
        /// Player level needed to buy it.
        /// </summary>
        public int levelRequirement;

        /// <summary>
        /// Trainer level needed to train on it.
        /// </summary>
        public int trainerLevelRequirement;

        /// <summary>
        /// Ids of its exercises by tier; -1 marks none (decor).
        /// </summary>
        public int[] exercisesIds = new int[0];

        /// <summary>
        /// Style points it adds to its room.
        /// </summary>
        public int style;

        /// <summary>
        /// Cells around it where persons gather to use it.
        /// </summary>
        public int radius;

        public bool isUsable;

        [JsonIgnore]
        public Stats stats { get; set; } = new Stats();

        /// <summary>
        /// Same length and order as exercisesIds; null where there is no exercise.
        /// </summary>
        [JsonIgnore]
        public Exercise[] exercises { get; set; } = new Exercise[0];

        /// <summary>
        /// The shop price, null for an estate no shop sells.
        /// </summary>
        [JsonIgnore]
        public ItemPrice price { get; set; }
    }

    /// <summary>
    /// Writes an estate type as its id and reads it back as the row of DataTables.estateTypes with
    /// that id (null when the table has none).
    /// </summary>
    public class EstateTypeJsonConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(EstateType);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(((EstateType) value).id);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;

            int id = Convert.ToInt32(reader.Value);
            return DataTables.instance.estateTypes != null && DataTables.instance.estateTypes.TryGetValue(id, out EstateType estateType)
                ? estateType
                : null;
        }
    }
}
