using System.Collections.Generic;
using System.Linq;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Estate;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Rooms;
using GalraLio.MyGym.Presentation.Facades;
using GalraLio.MyGym.View.Actions;
using GalraLio.MyGym.View.Actors;
using GalraLio.MyGym.View.Juice;
using GalraLio.MyGym.View.PrefabResources;
using GalraLio.MyGym.View.Rooms;
using GalraLio.MyGym.View.Rooms.BlockGridRoom;
using GalraLio.MyGym.View.Rooms.BlockGridRoom.Walls;
using GalraLio.MyGym.View.Rooms.FixedSizeRoom;
using GalraLio.MyGym.View.Rooms.LinearExpandRoom;
using GalraLio.MyGym.View.UI;
using GalraLio.Shared.Utils;
using UnityEngine;
using UnityEngine.EventSystems;
using static MyGym.Host.Scenes.SceneKit;

namespace MyGym.Host.Scenes
{
    /// <summary>
    /// "_Rooms": the room views RoomsPresenterBase finds through the root's GameObjectsArray, each
    /// with its RoomConductor set up as the editor sets it. The club grows block by block (a 3 x 3
    /// grid of 6 x 6 cells, three floor tiles a side per block, as the expand table's club levels
    /// need: level L has L - 1 blocks, up to 10); the juice bar and the sport club unlock and grow
    /// by levels of the expand table; the city is a fixed room where passers-by walk.
    /// </summary>
    public static class Rooms
    {
        public static void Build(GameObject parent)
        {
            var root = Child(parent, RoomsPresenterBase.roomsRootObjectName);
            var array = root.AddComponent<GameObjectsArray>();
            array.array = new[]
            {
                Room<BlockGridRoomView>(root, new RoomSetupData
                {
                    roomType = RoomType.Club,
                    roomExpandMode = RoomExpandMode.BlockGrid,
                    blockSize = 6,
                    maxSizeInBlocks = new RoomCoordinates(3, 3),
                    initialSizeInCells = new RoomCoordinates(18, 18),
                    maxSizeInCells = new RoomCoordinates(18, 18),
                    floorTilesCount = 3,
                    autoFillUpRoomLimit = 3,
                    autoFillUpQueueLimit = 2,
                    queueRunThreshold = 2,
                    delayQueueStart = 1f,
                    queueSpawnChancePerFreeSlotPerMinute = 1f
                }),
                Room<LinearExpandRoomView>(root, new RoomSetupData
                {
                    roomType = RoomType.JuiceBar,
                    roomExpandMode = RoomExpandMode.Linear,
                    initialSizeInCells = new RoomCoordinates(10, 8),
                    maxSizeInCells = new RoomCoordinates(10, 8),
                    autoFillUpRoomLimit = 2,
                    autoFillUpQueueLimit = 2,
                    queueRunThreshold = 1,
                    delayQueueStart = 1f,
                    queueSpawnChancePerFreeSlotPerMinute = 1f
                }),
                Room<LinearExpandRoomView>(root, new RoomSetupData
                {
                    roomType = RoomType.SportClub,
                    roomExpandMode = RoomExpandMode.Linear,
                    initialSizeInCells = new RoomCoordinates(12, 10),
                    maxSizeInCells = new RoomCoordinates(12, 10)
                }),
                Room<FixedSizeRoomView>(root, new RoomSetupData
                {
                    roomType = RoomType.City,
                    roomExpandMode = RoomExpandMode.None,
                    initialSizeInCells = new RoomCoordinates(20, 20),
                    maxSizeInCells = new RoomCoordinates(20, 20),
                    autoFillUpRoomLimit = 2,
                    autoFillUpQueueLimit = 1,
                    queueSpawnChancePerFreeSlotPerMinute = 1f
                })
            };
        }

        /// <summary>
        /// The bar, whose tap opens the juice window (or, while the bar is locked, its locked
        /// window), the juice cloud over it, where made juices show, a fruit tree per tree of the table,
        /// and the seats with their trays.
        /// </summary>
        private static void BuildJuiceBar(GameObject room)
        {
            var tap = new EventTrigger.TriggerEvent();
            tap.AddListener(_ => GUIRoot.instance.makeJuice.ShowByCityClick());
            tap.AddListener(_ => GUIRoot.instance.JuiceBarLockedWindow.ShowByCityClick());
            Child(room, "Bar", typeof(BoxCollider)).AddComponent<EventTrigger>().triggers.Add(new EventTrigger.Entry { callback = tap });
            Child(room, "JuiceCloud").AddComponent<JuiceCloud>();
            var trees = Child(room, "FruitTrees");
            int place = 0;
            foreach (var definition in DataTables.instance.fruitTrees)
            {
                var tree = Child(trees, definition.name, typeof(BoxCollider));
                tree.transform.localPosition = new Vector3(0.2f + 0.2f * place++, 0f, 0.7f);
                var fruits = new GameObject[definition.maxFruits];
                for (int i = 0; i < fruits.Length; i++) fruits[i] = Child(tree, "Fruit" + (i + 1), typeof(MeshRenderer));
                Set(tree.AddComponent<FruitTreeActor>(), "fruits", fruits);
            }

            // The seats (static equipment, named after their estate type) and the tray of each, where the drink stands.
            var trays = Child(room, "_JuiceTrays");
            foreach (var estateType in DataTables.instance.estateTypes.Values.Where(t => t.itemType == EstateType.Subtype.Special))
            {
                var seat = Child(room, estateType.locNameId);
                seat.transform.localPosition = new Vector3(0.3f + 0.2f * place++, 0f, 0.3f);
                Prefabs.EquipmentModel(seat, 1);
                Child(trays, estateType.locNameId);
            }
        }

        /// <summary>The sport club's machines, placed in the room (static equipment, named after their estate type).</summary>
        private static void BuildSportClub(GameObject room)
        {
            int place = 0;
            foreach (var estateType in DataTables.instance.estateTypes.Values.Where(t => t.itemType == EstateType.Subtype.Sport))
            {
                var machine = Child(room, estateType.locNameId);
                machine.transform.localPosition = new Vector3(0.3f + 0.3f * place++, 0f, 0.3f);
                Prefabs.EquipmentModel(machine, 2);
            }
        }

        /// <summary>
        /// The club's walls: a full wall is one paintable sector (its sprite's renderer and a box
        /// the finger's ray hits) standing on a block's edge, hidden while the camera is outside it
        /// (its auto hider), and the frame around the sector being painted lies on the floor's canvas.
        /// </summary>
        private static void BuildWalls(RoomView club)
        {
            var wall = Engine.CreatePrefab("WallFull", root =>
            {
                var sector = Child(root, "Sector", typeof(SpriteRenderer), typeof(TiledSpriteRenderer), typeof(BoxCollider));
                sector.transform.localPosition = new Vector3(-0.3f, 0.15f, 0f);
                sector.transform.localRotation = Quaternion.AngleAxis(180f, Vector3.up);
                sector.GetComponent<BoxCollider>().size = new Vector3(0.6f, 0.3f, 0.02f);
                sector.AddComponent<WallSector>();
                sector.AddComponent<AutoHider>().directions = new[] { 0f };
                root.AddComponent<WallPart>();
            });
            Set(club, "wallParts", new[] { new WallPrefab { border = BorderType.Full, prefab = wall.GetComponent<WallPart>() } });
            var canvas = Ui(club.gameObject, "floorCanvas", typeof(Canvas));
            Set(club, "floorCanvas", canvas.GetComponent<Canvas>());
            Ui(canvas, "WallSelection").AddComponent<WallSelectionBorder>();
        }

        /// <summary>
        /// The places persons go to, by the names the persons' code gives them: where each kind of
        /// person comes in, waits (lobby) and leaves, the queue places, in the room's local x/z (its
        /// cells are 0.1 wide; a flipped room lies on the negative side).
        /// </summary>
        private static RoomZone[] Zones(RoomCoordinates size, bool flipped)
        {
            float width = size.x * CoordsMapper.defaultCellSize, depth = size.y * CoordsMapper.defaultCellSize;
            var zones = new List<RoomZone>();
            foreach (var person in new[] { "visitor", "trainer", "sportsman", "juicer", "passerby" })
            {
                zones.Add(new RoomZone { name = person + "_spawn", position = new Vector2(0.1f, depth * 0.5f), size = new Vector2(0.2f, 0.2f) });
                zones.Add(new RoomZone { name = person + "_lobby", position = new Vector2(width * 0.5f, depth * 0.5f), size = new Vector2(width * 0.5f, depth * 0.5f) });
                zones.Add(new RoomZone { name = person + "_despawn", position = new Vector2(width - 0.1f, depth * 0.5f), size = new Vector2(0.2f, 0.2f) });
            }

            for (int i = 0; i < 3; i++)
            {
                zones.Add(new RoomZone { name = "queue_" + i, position = new Vector2(0.3f + 0.2f * i, 0.1f), size = new Vector2(0.2f, 0.2f), heading = 0f });
            }

            if (flipped) zones.ForEach(zone => zone.position = -zone.position);
            return zones.ToArray();
        }

        /// <summary>
        /// Where the room stands: the club's corner at the origin (its floor on the negative side:
        /// BlockGridRoomView reads floor tiles along negative x and z), the juice bar and the sport
        /// club beside it, the city's square beyond.
        /// </summary>
        private static Vector3 Position(RoomType type)
        {
            switch (type)
            {
                case RoomType.JuiceBar: return new Vector3(0.4f, 0f, -1.8f);
                case RoomType.SportClub: return new Vector3(-1.8f, 0f, 0.4f);
                case RoomType.City: return new Vector3(0.4f, 0f, 0.4f);
                default: return Vector3.zero;
            }
        }

        private static GameObject Room<TView>(GameObject root, RoomSetupData setup) where TView : RoomView
        {
            setup.name = setup.roomType.ToString();
            var room = Child(root, setup.name);
            room.transform.localPosition = Position(setup.roomType);
            var conductor = room.AddComponent<RoomConductor>();
            conductor.roomObject = room;
            Set(conductor, "roomSetupData", setup);
            bool flipped = typeof(TView) == typeof(BlockGridRoomView);
            conductor.coordsMapper = new CoordsMapper { cellSize = CoordsMapper.defaultCellSize, flipX = flipped, flipY = flipped };
            conductor.zones = Zones(setup.maxSizeInCells, flipped);

            var floor = Child(room, "floor", typeof(BoxCollider));
            floor.tag = RoomView.roomFloorTag;
            // Its collider: a thin slab under the floor (on the negative side in a flipped room).
            var extent = new Vector3(setup.maxSizeInCells.x, 0f, setup.maxSizeInCells.y) * (CoordsMapper.defaultCellSize * (flipped ? -1f : 1f));
            floor.GetComponent<BoxCollider>().center = extent * 0.5f - new Vector3(0f, 0.005f, 0f);
            floor.GetComponent<BoxCollider>().size = new Vector3(Mathf.Abs(extent.x), 0.01f, Mathf.Abs(extent.z));
            if (typeof(TView) == typeof(BlockGridRoomView)) Child(room, "_Blocks");
            // Where the camera looks at the room (RoomView.HomeFocusPosition) and at it once unlocked: the floor's middle.
            var middle = new Vector3(setup.maxSizeInCells.x, 0f, setup.maxSizeInCells.y) * (CoordsMapper.defaultCellSize * 0.5f);
            Child(room, "home_look").transform.localPosition = middle;
            Child(room, "unlock_look").transform.localPosition = middle;
            if (setup.roomType == RoomType.JuiceBar) BuildJuiceBar(room);
            if (setup.roomType == RoomType.SportClub) BuildSportClub(room);
            var view = room.AddComponent<TView>();
            if (view is BlockGridRoomView) BuildWalls(view);
            // The window its tap shows while it is locked, under the GUI root (built before the rooms).
            var locked = setup.roomType == RoomType.SportClub ? typeof(SportClubLockedWindow) : setup.roomType == RoomType.JuiceBar ? typeof(JuiceBarLockedWindow) : null;
            if (locked != null) Set(view, "LockedWindow", root.transform.parent.GetComponentInChildren(locked, true));
            room.AddComponent<RoomZoneTrigger>();
            return room;
        }
    }
}
