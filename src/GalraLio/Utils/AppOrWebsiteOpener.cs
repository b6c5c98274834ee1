/*
 * Opens a profile either in a native app through its URL scheme or on a website, each URL built as
 * a prefix plus IdToOpen. The factories set both prefixes but leave TryToOpenApp false, so callers
 * set it themselves to try the app first.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace GalraLio.Utils
{
    public class AppOrWebsiteOpener
    {
        public string AppPrefix { get; set; }
        public string WebSitePrefix { get; set; }
        public string IdToOpen { get; set; }
        public bool TryToOpenApp { get; set; }

        public static AppOrWebsiteOpener Facebook(string id)
        {
            AppOrWebsiteOpener opener = new AppOrWebsiteOpener();
            opener.IdToOpen = id;
            opener.AppPrefix = "fb://page/?id=";
            opener.WebSitePrefix = "https://www.facebook.com/";
            return opener;
        }
        
        public static AppOrWebsiteOpener Instagram(string id)
        {
            AppOrWebsiteOpener opener = new AppOrWebsiteOpener();
            opener.IdToOpen = id;
            opener.AppPrefix = "instagram://user?username=";
            opener.WebSitePrefix = "https://www.instagram.com/";
            return opener;
        }
        
        /// <summary>
        /// Tries the app URL, waits one second, and takes lost focus as a sign the app opened,
        /// returning true. If focus remains, or TryToOpenApp is false, it opens the website and
        /// returns false. For example, Instagram with id abc and TryToOpenApp set first opens the
        /// app prefix plus abc.
        /// </summary>
        public async Task<bool> OpenAsync()
        {
            if (TryToOpenApp)
            {
                OpenApp();
                await Task.Delay(TimeSpan.FromSeconds(1));
                if (Application.isFocused == false)
                {
                    return true;
                }
            }
            
            OpenWebsite();

            return false;
        }

        private void OpenWebsite()
        {
            Application.OpenURL(String.Format("{0}{1}",WebSitePrefix, IdToOpen));
        }
        
        private void OpenApp()
        {
            Application.OpenURL(String.Format("{0}{1}",AppPrefix, IdToOpen));
        }
    }
}
