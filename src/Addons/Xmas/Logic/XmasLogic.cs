using System;
using System.Collections.Generic;
using System.Linq;
using GalraLio.MyGym.Addons.Xmas.Shop;
using GalraLio.MyGym.Core;
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Logic.Core;
using GalraLio.MyGym.Logic.Core.Saves.Data.Components;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.FacadesBase;
using GalraLio.MyGym.Logic.Rewards;
using GalraLio.MyGym.Logic.Rewards.Types;
using GalraLio.MyGym.Logic.Serialization;
using GalraLio.MyGym.Logic.Shop.Facade;
using GalraLio.Utils;
using Newtonsoft.Json;
using UnityEngine;

namespace GalraLio.MyGym.Addons.Xmas.Logic
{
    /// <summary>
    /// The Christmas add-on's logic, prepared with the standalone logic of each game context.
    /// While gifts are received the tree has one gift a day plus every gift friends sent; a
    /// collected gift lands under the tree; once gifts are unpacked each one gives its reward. In
    /// the player's own gym during the event the Christmas shop opens.
    /// </summary>
    public class XmasLogic : LogicComponent, IXmasLogic, IPersistent<XmasSaveModel>
    {
        /// <summary>Coins an unpacked gift gives.</summary>
        public const int GiftRewardCoins = 100;

        [Inject]
        public XmasTimeline Timeline { get; set; }

        [Inject]
        public IDateTime DateTime { get; set; }

        [Inject]
        public IRewarder Rewarder { get; set; }

        [Inject]
        public Game Game { get; set; }

        [Inject]
        public ShoppingProvider ShoppingProvider { get; set; }

        private XmasSaveModel data = new XmasSaveModel();

        public Priority LoadPriority => Priority.Simple;

        public bool PlayerHasSomeGiftsToUnpack => GiftsToUnpackRemaining > 0;

        public int GiftsToUnpackRemaining => data.CollectedGifts.Count - data.UnpackedGifts;

        private bool DailyGiftAvailable =>
            Timeline.ItsTimeToReceiveGifts && data.LastDailyGiftDate.Date < DateTime.Now.Date;

        protected override void Start()
        {
            if (Game.IsInMainMode && Timeline.IsEventStarted && !Timeline.IsEventEnded)
                ShoppingProvider.RegisterShop(new XmasShop());
        }

        public List<Gift> GetAvailableGifts()
        {
            var gifts = new List<Gift>();
            if (DailyGiftAvailable)
                gifts.Add(new Gift {IsDailyGift = true});

            if (Timeline.ItsTimeToReceiveGifts)
                gifts.AddRange(data.FriendGifts);

            return gifts;
        }

        public List<Gift> GetAllCollectedGifts()
        {
            return data.CollectedGifts.ToList();
        }

        /// <summary>
        /// The tree drops the available gifts in the order GetAvailableGifts gave them, so the
        /// gift that landed is the first one still available.
        /// </summary>
        public void OnGiftPlaced(GiftPlacingOptions options)
        {
            var gift = GetAvailableGifts().FirstOrDefault();
            if (gift == null)
            {
                Debug.LogWarning("Xmas: a gift landed under the tree, but none was available");
                return;
            }

            if (gift.IsDailyGift)
                data.LastDailyGiftDate = DateTime.Now;
            else
                data.FriendGifts.Remove(gift);

            gift.ViewId = options.ViewId;
            gift.Position = options.Position;
            gift.Rotation = options.Rotation;
            data.CollectedGifts.Add(gift);
            ScheduleSave();
        }

        public void OnFriendGiftReceived(Gift gift)
        {
            data.FriendGifts.Add(gift);
            ScheduleSave();
        }

        /// <summary>Unpacks the next collected gift, if any is left, and gives its coins.</summary>
        public void GiveGiftReward()
        {
            if (GiftsToUnpackRemaining <= 0)
                return;

            data.UnpackedGifts++;
            Rewarder.GiveReward(new CurrencyReward(GiftRewardCoins.Of<Coins>(), new MoneyInfo(XmasConfig.Xmas, "Gift")));
            ScheduleSave();
        }

        public void OnPreLoad()
        {
        }

        public void InitDefaultData()
        {
            data = new XmasSaveModel();
        }

        public void OnLoaded(bool success)
        {
        }

        public void OnPostLoad(TimeSpan timePassedSinceSave, System.DateTime loadTimeUTC)
        {
        }

        public void OnLoadSkipped()
        {
        }

        public XmasSaveModel Serialize()
        {
            return data;
        }

        public bool Deserialize(XmasSaveModel obj)
        {
            data = obj;
            return true;
        }
    }

    [SaveComponent("Xmas")]
    public class XmasSaveModel : IComponentSave
    {
        [JsonProperty("lastDailyGift")]
        public System.DateTime LastDailyGiftDate { get; set; }

        [JsonProperty("friendGifts")]
        public List<Gift> FriendGifts { get; set; } = new List<Gift>();

        [JsonProperty("collected")]
        public List<Gift> CollectedGifts { get; set; } = new List<Gift>();

        [JsonProperty("unpacked")]
        public int UnpackedGifts { get; set; }
    }
}
