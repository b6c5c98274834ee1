using System;
using System.Linq;
using GalraLio.MyGym.Addons.Xmas;
using GalraLio.MyGym.Addons.Xmas.Tree;
using GalraLio.MyGym.Addons.Xmas.UI.PopUps;
using GalraLio.MyGym.View.UI.OverheadUI;
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static MyGym.Host.Scenes.SceneKit;

namespace MyGym.Host.Scenes
{
    /// <summary>
    /// The Christmas tree of the city: its collider, whose tap (a pointer click) is the tree's
    /// TapOnTree, its icon for each state of the tree (a tappable overhead icon), the gift spawner
    /// with its graph and the gift restorer with its graph, which declares the arrays TreeView fills
    /// (one slot per gift the tree holds, XmasConfig.GiftsLimit).
    /// </summary>
    public static class XmasTree
    {
        public static void Build(GameObject city)
        {
            // In the city's square (Rooms: 0.4 to 2.4 on x and z), where a finger finds its collider.
            var tree = Child(city, "XmasTree", typeof(BoxCollider)).AddComponent<TreeView>();
            tree.transform.position = new Vector3(1.4f, 0f, 1.4f);
            tree.GetComponent<BoxCollider>().center = new Vector3(0f, 0.3f, 0f);
            tree.GetComponent<BoxCollider>().size = new Vector3(0.3f, 0.6f, 0.3f);
            var tap = new EventTrigger.TriggerEvent();
            tap.AddListener(_ => tree.TapOnTree());
            tree.gameObject.AddComponent<EventTrigger>().triggers.Add(new EventTrigger.Entry { callback = tap });
            Set(tree, "overheadIcons", Array.ConvertAll((XmasTreeIcon[])Enum.GetValues(typeof(XmasTreeIcon)), state => new TreeStateOverheadIcon
            {
                State = state,
                Prefab = Engine.CreatePrefab("TreeIcon" + state, root =>
                {
                    root.AddComponent<RectTransform>();
                    root.AddComponent<OverheadUIIcon>();
                    root.AddComponent<Image>();
                    root.AddComponent<Button>();
                }).GetComponent<OverheadUIIcon>()
            }).ToList());

            var spawner = Child(tree.gameObject, "GiftSpawner");
            spawner.AddComponent<PlayMakerFSM>();
            // A gift that is not saved as collected: one restored, or one given at a friend's tree.
            var unsavedGift = Engine.CreatePrefab("UnsavedGift", null);
            var spawnerGraph = spawner.AddComponent<GiftSpawnerGraph>();
            spawnerGraph.giftPrefab = Gift();
            spawnerGraph.friendGiftPrefab = unsavedGift;
            Set(tree, "giftSpawner", spawner.GetComponent<PlayMakerFSM>());

            var restorer = Child(tree.gameObject, "GiftRestorer").AddComponent<PlayMakerFSM>();
            restorer.gameObject.AddComponent<GiftRestorerGraph>().giftPrefab = unsavedGift;
            foreach (var array in new[] { "GiftPosV3Array", "GiftRotV3Array", "GiftType" })
            {
                restorer.FsmVariables.GetFsmArray(array).Values = new object[new XmasConfig().GiftsLimit];
            }

            Set(tree, "giftRestorer", restorer);
        }

        /// <summary>
        /// A falling gift: FallingGift shows the message of the gift it takes from the tree, and its
        /// graph, once the gift lies under the tree, runs the game's SaveCollectedGift.
        /// </summary>
        private static GameObject Gift()
        {
            return Engine.CreatePrefab("Gift", root =>
            {
                var falling = root.AddComponent<FallingGift>();
                Set(falling, "dailyGiftPrefab", GiftMessage("DailyGiftMessage"));
                Set(falling, "friendGiftPrefab", GiftMessage("FriendGiftMessage"));
                root.AddComponent<PlayMakerFSM>().Fsm.Actions = new FsmStateAction[] { new SaveCollectedGift { viewId = new FsmInt() } };
            });
        }

        private static GiftMessageView GiftMessage(string name)
        {
            return Engine.CreatePrefab(name, root =>
            {
                root.AddComponent<RectTransform>();
                root.AddComponent<CanvasGroup>();
                root.AddComponent<OverheadUIIcon>();
                root.AddComponent<GiftMessageView>();
            }).GetComponent<GiftMessageView>();
        }
    }

    /// <summary>
    /// The gift spawner's graph (an asset of the game, not in the source): on "ADD N GIFTS" it drops
    /// the FSM variable AddGift's count of gifts under the tree, side by side; on "ADD GIFT" (the
    /// player's gift at a friend's tree) one gift that is not saved as the player's.
    /// </summary>
    public class GiftSpawnerGraph : MonoBehaviour
    {
        public GameObject giftPrefab;
        public GameObject friendGiftPrefab;

        private int eventsHandled;

        private void Update()
        {
            var fsm = GetComponent<PlayMakerFSM>();
            for (; eventsHandled < fsm.Fsm.SentEvents.Count; eventsHandled++)
            {
                if (fsm.Fsm.SentEvents[eventsHandled] == "ADD GIFT") Instantiate(friendGiftPrefab, transform.position, Quaternion.identity, transform);
                if (fsm.Fsm.SentEvents[eventsHandled] != "ADD N GIFTS") continue;
                for (int i = 0; i < fsm.FsmVariables.GetFsmInt("AddGift").Value; i++)
                {
                    Instantiate(giftPrefab, transform.position + new Vector3(0.5f * i, 0f, 0f), Quaternion.identity, transform);
                }
            }
        }
    }

    /// <summary>
    /// The gift restorer's graph (an asset of the game, not in the source): on "RESTORE" it lays
    /// the FSM variable GiftToRestore's count of gifts (no more than its arrays hold) under the tree
    /// again, each at the position and rotation of GiftPosV3Array and GiftRotV3Array, as gifts that
    /// are not saved again.
    /// </summary>
    public class GiftRestorerGraph : MonoBehaviour
    {
        public GameObject giftPrefab;

        private int eventsHandled;

        private void Update()
        {
            var fsm = GetComponent<PlayMakerFSM>();
            for (; eventsHandled < fsm.Fsm.SentEvents.Count; eventsHandled++)
            {
                if (fsm.Fsm.SentEvents[eventsHandled] != "RESTORE") continue;
                var positions = fsm.FsmVariables.GetFsmArray("GiftPosV3Array").Values;
                var rotations = fsm.FsmVariables.GetFsmArray("GiftRotV3Array").Values;
                for (int i = 0; i < Mathf.Min(fsm.FsmVariables.GetFsmInt("GiftToRestore").Value, positions.Length); i++)
                {
                    Instantiate(giftPrefab, (Vector3) positions[i], Quaternion.Euler((Vector3) rotations[i]), transform);
                }
            }
        }
    }
}
