using System;
using System.Linq;
using GalraLio.MyGym.Addons.Xmas;
using GalraLio.MyGym.Addons.Xmas.Tree;
using GalraLio.MyGym.Addons.Xmas.UI.PopUps;
using GalraLio.MyGym.View.UI.OverheadUI;
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.UI;
using static MyGym.Host.Scenes.SceneKit;

namespace MyGym.Host.Scenes
{
    /// <summary>
    /// The Christmas tree of the city: its icon for each state of the tree (a tappable overhead
    /// icon), the gift spawner with its graph and the gift restorer, whose graph declares the arrays
    /// TreeView fills (one slot per gift the tree holds, XmasConfig.GiftsLimit).
    /// </summary>
    public static class XmasTree
    {
        public static void Build(GameObject city)
        {
            var tree = Child(city, "XmasTree").AddComponent<TreeView>();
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
            spawner.AddComponent<GiftSpawnerGraph>().giftPrefab = Gift();
            Set(tree, "giftSpawner", spawner.GetComponent<PlayMakerFSM>());

            var restorer = Child(tree.gameObject, "GiftRestorer").AddComponent<PlayMakerFSM>();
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
    /// the FSM variable AddGift's count of gifts under the tree, side by side.
    /// </summary>
    public class GiftSpawnerGraph : MonoBehaviour
    {
        public GameObject giftPrefab;

        private int eventsHandled;

        private void Update()
        {
            var fsm = GetComponent<PlayMakerFSM>();
            for (; eventsHandled < fsm.Fsm.SentEvents.Count; eventsHandled++)
            {
                if (fsm.Fsm.SentEvents[eventsHandled] != "ADD N GIFTS") continue;
                for (int i = 0; i < fsm.FsmVariables.GetFsmInt("AddGift").Value; i++)
                {
                    Instantiate(giftPrefab, transform.position + new Vector3(0.5f * i, 0f, 0f), Quaternion.identity, transform);
                }
            }
        }
    }
}
