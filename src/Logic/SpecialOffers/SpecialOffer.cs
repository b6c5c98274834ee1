/*
 * Live special offer built from its info and saved state, with most members forwarding to the
 * info. ShopItems turns each in-app id into an OfferShopItem paired with the content at the same
 * index, skipping ids the store has no product for. UpdateInfo swaps in new info while carrying
 * trigger progress over, and Save packs the current info and state for storage.
 */
using System.Collections.Generic;
using System.Linq;
using GalraLio.MyGym.Core.IAP;
using GalraLio.MyGym.Logic.Common.Triggers;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.View.UI.Windows.Offers;
using UnityEngine;

namespace GalraLio.MyGym.Logic.SpecialOffers
{
    public class SpecialOffer : SpecialOfferBase, IOffer
    {
        private SpecialOfferInfo info;

        public SpecialOffer(SpecialOfferInfo info, SpecialOfferState state) : base(state)
        {
            this.info = info;
        }

        public SpecialOfferInfo Info => info;

        public override string Id
        {
            get { return info.Id; }
        }

        public override OfferType Type
        {
            get { return info.Type; }
        }

        public override string MaxVersion
        {
            get { return info.MaxVersion; }
        }

        public override string MinVersion
        {
            get { return info.MinVersion; }
        }

        public override Trigger Limit
        {
            get { return info.Limit; }
        }

        public override List<Trigger> Conditions => info.Conditions;

        public string ViewId => info.ViewId;

        public SpecialOfferContent[] Contents
        {
            get
            {
                // The log fires only when the id is blank or whitespace; the contents are returned
                // either way.
                if (string.IsNullOrWhiteSpace(Id))
                {
                    Debug.Log($"Contents before accessing (id = {Id}): {info.Contents}");
                }
                return info.Contents;
            }
        }

        public SpecialOfferContent Content
        {
            // The first content, or null when the array is empty.
            get { return Contents.FirstOrDefault(); }
        }

        public string[] InAppIds
        {
            get { return info.InAppIds; }
        }

        public IEnumerable<OfferShopItem> ShopItems
        {
            get
            {
                int i = 0;
                foreach (string id in info.InAppIds)
                {
                    // The index advances before the store check, so a skipped id leaves later ids
                    // paired with their own content; Contents must be at least as long as
                    // InAppIds.
                    int index = i++;
                    if (!IapStore.GetProductInfo(id, out ProductInfo productInfo))
                    {
                        continue;
                    }
                    yield return new OfferShopItem(this, productInfo, id, info.Contents[index]);
                }
            }
        }

        /// <summary>
        /// The first item with a store product, or null if there is none; each read iterates
        /// ShopItems again and creates a new item.
        /// </summary>
        public OfferShopItem ShopItem => ShopItems.FirstOrDefault();


        public void UpdateInfo(SpecialOfferInfo updatedInfo)
        {
            foreach (var trigger in updatedInfo.Conditions)
            {
                // Each new condition pulls progress from the old list, so this must run before
                // info is replaced.
                trigger.ImportProgressFrom(info.Conditions);
            }
            updatedInfo.Limit.ImportProgressFrom(new List<Trigger>() { info.Limit });
            info = updatedInfo;
        }

        public SpecialOfferSaveData Save()
        {
            var s = new SpecialOfferSaveData();
            s.OfferInfo = info;
            s.State = State;
            return s;
        }
    }
}
