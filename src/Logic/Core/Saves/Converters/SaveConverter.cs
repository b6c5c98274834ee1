/*
 * Brings a parsed save up to date by passing it once through a fixed list of incremental
 * converters, and each converter edits the same JObject in place. The handler for saves newer than
 * Serialization.CurrentVersion comes first. After it, the steps are listed so that each goal
 * version is the next step's source, from 17 or below through to 24. A save can only climb several
 * steps in one call if the next converter's CanConvert accepts each step's result.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace GalraLio.MyGym.Logic.Core.Saves.Converters
{
    public class SaveConverter : ISaveConverter
    {
        private readonly List<IncrementalSaveConverter> converters = new List<IncrementalSaveConverter>
        {
            new SaveFromNewVersionConverter(),
            new WalletExtractor(),
            new ShopSaveDivider(),
            new NewContentSaveConverter(19, 20),
            new RoomBlocksConverter(),
            new DefaultWallProcessor(),
            new PlatinumCurrencyExtractor(),
            new StorageExtractor()
        };

        public JObject ConvertToLatest(JObject json)
        {
            // Null input gives null. Otherwise the same instance is returned after its edits.
            if (json == null) return null;

            foreach (IncrementalSaveConverter converter in converters)
            {
                if (converter.CanConvert(json))
                    converter.Convert(json);
            }

            return json;
        }
    }
}
