/*
 * Handles the 20-to-21 step by reshaping the Club room and the shop purchases. Unlocked Club
 * blocks gain a full tile grid of the room's floorId and their position, and locked blocks are
 * deleted. The single purchasedPaints list under Shopping is split into walls and floors lists,
 * and that Shopping object comes from ShopSaveDivider. The two parts read different top-level
 * keys.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using GalraLio.MyGym.Data.Room;

namespace GalraLio.MyGym.Logic.Core.Saves.Converters
{
    public class RoomBlocksConverter : IncrementalSaveConverter
    {
        public RoomBlocksConverter() { }

        protected override bool CanConvertFromVersion(int version)
        {
            return version == 20;
        }

        protected override int GoalVersion => 21;

        protected override void ConvertInternal(JObject jObject)
        {
            ProcessRooms(jObject);
            DivideShop(jObject);
        }

        /// <summary>
        /// Walls are cloned before the VIP check, so only paints and floors gain Block_VIP, and
        /// paints is the live array that gets changed. For example, paints [VarnishToilet] gives
        /// walls [VarnishToilet], and both paints and floors become [VarnishToilet, Block_VIP].
        /// </summary>
        private void DivideShop(JObject jObject)
        {
            JToken jShop = jObject["Shopping"];
            if (jShop == null) return;
            
            JToken jPaints = jShop["purchasedPaints"];
            JArray jArray = (JArray) jPaints;
            jShop["purchasedWalls"] = jArray.DeepClone();
            if (jArray.Any(token => token.Value<int>() == (int) DecorElementType.VarnishToilet))
                jArray.Add((int) DecorElementType.Block_VIP);
            
            jShop["purchasedFloors"] = jArray.DeepClone();
        }

        private void ProcessRooms(JObject jObject)
        {
            JToken clubTransition = jObject["Rooms"]?["roomsData"]?["Club"];
            if (clubTransition == null)
                return;
            
            var blocks = clubTransition["blocks"]?.AsJEnumerable();
            if (blocks == null)
                return;

            var floorId = clubTransition["floorId"].Value<int>();
            // index counts every block, locked ones included, so kept blocks keep their original
            // positions. For example, [unlocked, locked, unlocked] leaves two blocks with index 0
            // and 2.
            int index = 0;
            List<JToken> listBlocks = new List<JToken>();
            foreach (JToken token in blocks)
            {
                if (token["unlocked"].Value<bool>())
                {
                    // Every unlocked block gets 25 tiles equal to the room's floorId, so floorId 3
                    // gives an array of twenty-five 3s.
                    int[] floorTiles = Enumerable.Repeat(floorId, 25).ToArray();
                    token["floorTiles"] = new JArray(floorTiles);
                    token["index"] = index;
                }
                else
                {
                    listBlocks.Add(token);
                }
                index++;
            }
            // Locked blocks are removed after the loop, because removing them during enumeration
            // would change the collection being looped over.
            listBlocks.ForEach(token => token.Remove());
        }
    }
}
