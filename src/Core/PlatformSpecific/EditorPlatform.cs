/*
 * Supplies the editor's values for the Platform base: an EditorInAppStore, fixed service key
 * strings, a text message in place of a store link and a single social network.
 */
using System.Collections.Generic;
using GalraLio.MyGym.Core.IAP;
using GalraLio.MyGym.Core.Social.Networks;

namespace GalraLio.MyGym.Core.PlatformSpecific
{
    public class EditorPlatform : Platform
    {
        public override IAPManager CreateInAppManager()
        {
            return new EditorInAppStore();
        }

        public override string GameAnalyticsGameKey
        {
            get
            {
                return "";
            }
        }

        public override string GameAnalyticsGameSecret
        {
            get
            {
                return "";
            }
        }

        public override string UnityAdsId
        {
            get
            {
                return "YOUR_UNITY_ADS_GAME_ID";
            }
        }

        public override string AppodealKey
        {
            get
            {
                return "";
            }
        }

        protected override string StoreUrl
        {
            get
            {
                // Returns plain text rather than a URL.
                return "Not available in editor";
            }
        }
        public override List<SocialNetwork> Networks
        {
            get
            {
                // A new list is built on each read and, unlike AndroidPlatform, it holds only
                // Facebook.
                var list = new List<SocialNetwork>();
                list.Add(new FacebookNetwork());
                return list;
            }
        }
    }
}
