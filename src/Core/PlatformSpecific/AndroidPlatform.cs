/*
 * Supplies the Android values for the Platform base: a new AndroidInAppStore, fixed service key
 * strings, a Play Store details link for the running application and the social networks offered.
 */
using System.Collections.Generic;
using GalraLio.MyGym.Core.IAP;
using GalraLio.MyGym.Core.Social.Networks;
using UnityEngine;

namespace GalraLio.MyGym.Core.PlatformSpecific
{
    public class AndroidPlatform : Platform
    {
        public override IAPManager CreateInAppManager()
        {
            return new AndroidInAppStore();
        }

        public override string GameAnalyticsGameKey
        {
            get
            {
                return "YOUR_GAMEANALYTICS_GAME_KEY";
            }
        }

        public override string GameAnalyticsGameSecret
        {
            get
            {
                return "YOUR_GAMEANALYTICS_GAME_SECRET";
            }
        }

        public override string UnityAdsId
        {
            get
            {
                return "YOUR_UNITY_ADS_GAME_ID";
            }
        }

        protected override string StoreUrl
        {
            get
            {
                // The application identifier is URL-escaped before it is inserted as the id query
                // parameter.
                return $@"http://play.google.com/store/apps/details?id={WWW.EscapeURL(Application.identifier)}";
            }
        }

        public override string AppodealKey
        {
            get
            {
                return "YOUR_APPODEAL_APP_KEY";
            }
        }
        public override List<SocialNetwork> Networks
        {
            get
            {
                // A new list is built on every read, so a caller can change it without affecting
                // later reads; it holds Facebook and then Google Play.
                var list = new List<SocialNetwork>();
                list.Add(new FacebookNetwork());
                list.Add(new GooglePlayNetwork());
                return list;
            }
        }
    }
}
