/*
 * Derives a room's style points from the data tables and turns them into a visitor capacity. Style
 * points are the style of Decor and Door equipment flagged affectsStyle, plus the style that each
 * reached expand level adds. The threshold methods walk the style capacity table in table order
 * and place a total within it. The resulting style level maps to a capacity through the capacity
 * levels table, and player levels 1 and 2 override that result.
 */
using System.Linq;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Estate;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Estate;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Rooms.Facade;

namespace GalraLio.MyGym.Logic.Rooms
{
    public class RoomCapacity
    {
        private IRoomManager roomManager;

        /// <summary>
        /// Filled by property injection after the constructor has run, so neither property can be
        /// used inside the constructor.
        /// </summary>
        [Inject] public IEquipmentManager EquipmentManager { get; set; }
        [Inject] public IPlayerProfileManager PlayerProfile { get; set; }

        public RoomCapacity(IRoomManager roomManager)
        {
            this.roomManager = roomManager;
        }

        /// <summary>
        /// An expandLevel above zero replaces room.ExpandLevel in the loop, which previews another
        /// level; 0 and the default -1 both use the current level. Example: with ExpandLevel 3 the
        /// loop adds the expand rows for levels 0, 1 and 2.
        /// </summary>
        public int GetTotalStylePoints(RoomType roomType, int expandLevel = -1)
        {
            var points = 0;

            foreach (var keyValue in EquipmentManager.equipment)
            {
                var eq = keyValue.Value;

                if (eq.roomName != roomType)
                    continue;

                if(eq.estateType.itemType == EstateType.Subtype.Decor ||
                   eq.estateType.itemType == EstateType.Subtype.Door) {
                    if (eq.affectsStyle) {
                        points += eq.estateType.style;
                    }
                }
            }

            var room = roomManager.Get(roomType);
            if (room.Exists)
            {
                var level = expandLevel > 0 ? expandLevel : room.ExpandLevel;

                for (var i = 0; i < level; i++)
                    points += GetStyleAtExpandLevel(roomType, i);
            }

            return points;
        }

        /// <summary>
        /// A level that has no row in the expand table adds 0.
        /// </summary>
        private int GetStyleAtExpandLevel(RoomType roomName, int expandLevel)
        {
            var expandsInfo = DataTables.instance.expand;
            RoomExpandInfo info;

            var key = RoomExpandInfo.CreateKey(expandLevel, roomName.ToString());

            if (expandsInfo.TryGetValue(key, out info))
            {
                return info.addStyle;
            }

            return 0;
        }

        /// <summary>
        /// Returns the row at the current ExpandLevel, which is the first row the totals have not
        /// counted. At ExpandLevel 2 the totals include levels 0 and 1, and this returns level 2.
        /// </summary>
        public int GetStylePointsNextExpandLevel(RoomType roomName)
        {
            var room = roomManager.Get(roomName);

            if (room.Exists)
                return GetStyleAtExpandLevel(roomName, room.ExpandLevel);

            return 0;
        }

        public int GetTotalExpandStylePoints(RoomType roomName)
        {
            int points;

            var room = roomManager.Get(roomName);

            if (room.Exists)
            {
                points = 0;

                for (int i = 0; i < room.ExpandLevel; i++)
                    points += GetStyleAtExpandLevel(roomName, i);

                return points;
            }

            return 0;
        }

        /// <summary>
        /// Returns how far the total is past the highest threshold it has reached. With thresholds
        /// 0, 10 and 25, a total of 17 keeps 10 and returns 7. A non-negative overloadStylePoints
        /// replaces the room's total.
        /// </summary>
        public int GetNormalStylePoints(RoomType roomName, int overloadStylePoints = -1)
        {
            var totalPoints = overloadStylePoints >= 0
                ? overloadStylePoints
                : GetTotalStylePoints(roomName);

            var styleCaps = DataTables.instance.styleCapacity;

            var prevVal = 0;

            foreach (var capacity in styleCaps)
            {
                if (totalPoints < capacity.stylePoints) 
                    break;

                prevVal = capacity.stylePoints;
            }

            return totalPoints - prevVal;
        }

        /// <summary>
        /// curVal stops on the first threshold above the total, or on the last threshold if none is
        /// above it. With thresholds 0, 10 and 25, a total of 17 gives 25 - 10 = 15, and a total of
        /// 30 gives 25 - 25 = 0.
        /// </summary>
        public int GetNormalStylePointsMax(RoomType roomName, int overloadStylePoints = -1)
        {
            var totalPoints = overloadStylePoints >= 0
                ? overloadStylePoints
                : GetTotalStylePoints(roomName);

            var prevVal = 0;

            var curVal = 0;
            
            var styleCaps = DataTables.instance.styleCapacity;

            foreach (var capacity in styleCaps)
            {
                curVal = capacity.stylePoints;

                if (totalPoints < capacity.stylePoints) 
                    break;

                prevVal = capacity.stylePoints;
            }

            return curVal - prevVal;
        }

        public bool IsMaxStyleLevel(RoomType roomName, int overloadStylePoints = -1)
        {
            var totalPoints = overloadStylePoints >= 0
                ? overloadStylePoints
                : GetTotalStylePoints(roomName);

            var styleCaps = DataTables.instance.styleCapacity;

            // Last throws on an empty table. The comparison is strict, so a total equal to the
            // last threshold is not max.
            var max = styleCaps.Last();

            return max.stylePoints < totalPoints;
        }

        public int GetStyleCapacity(RoomType roomName)
        {
            var room = roomManager.Get(roomName);

            if (!room.Exists)
                return 0;

            if (this.PlayerProfile.level == 1)
                return 1;
                
            if (this.PlayerProfile.level == 2)
                return 2;

            var totalPoints = GetTotalStylePoints(roomName);
            var curLevel = GetStyleLevel(totalPoints);
            return GetCapacityByStyleLevel(curLevel);
        }

        /// <summary>
        /// Returns the level of the first row that has both a higher level and a larger capacity,
        /// or 0 if there is none; rows with equal capacity are skipped.
        /// </summary>
        public int GetStyleLevelForNextVisitor(int curStylePoints)
        {
            var curLevel = GetStyleLevel(curStylePoints);

            var curCapacity = GetCapacityByStyleLevel(curLevel);

            var capacities = DataTables.instance.capacityLevels;

            foreach (var capacity in capacities)
            {
                if (capacity.level > curLevel && capacity.capacity > curCapacity)
                {
                    return capacity.level;
                }
            }

            return 0;
        }

        /// <summary>
        /// level is taken from each row before the test, so the result is the level of the first
        /// row whose threshold exceeds stylePoints, or else the last row's level. Rows (1, 0), (2,
        /// 10), (3, 25) with 17 points give 3; an empty table gives 0.
        /// </summary>
        public int GetStyleLevel(int stylePoints)
        {
            var level = 0;

            var styleCaps = DataTables.instance.styleCapacity;

            foreach (var capacity in styleCaps)
            {
                level = capacity.level;

                if (capacity.stylePoints > stylePoints)
                    break;
            }

            return level;
        }

        /// <summary>
        /// Keeps the capacity of the last row whose level is at most the given level; a level below
        /// the first row gives 0.
        /// </summary>
        public int GetCapacityByStyleLevel(int level)
        {
            var cap = 0;

            var capacities = DataTables.instance.capacityLevels;

            foreach (var capacity in capacities)
            {
                if (level < capacity.level)
                    break;

                cap = capacity.capacity;
            }

            return cap;
        }

        /// <summary>
        /// Reads the unlockLevel of expand row 1 for this room; a missing table or a missing row
        /// gives 0.
        /// </summary>
        public int GetFirstExpandLevel(RoomType roomName)
        {
            var expandsInfo = DataTables.instance.expand;
            
            if (expandsInfo == null)
                return 0;
            
            RoomExpandInfo info;

            var key = RoomExpandInfo.CreateKey(1, roomName.ToString());

            if (expandsInfo.TryGetValue(key, out info)) {
                return info.unlockLevel;
            }

            return 0;
        }
    }
}
