/*
 * Turns named notification presets, edited in the Inspector, into scheduled or cancelled local
 * notifications through UnifiedNotificationsService. Both public methods that take a name look up
 * its preset by that name. SetNotification then drops requests that fire inside the dead zone and
 * builds the title and message from localization keys derived from the preset name. It copies the
 * sound, vibration, lights and icon settings onto a new notification and its Android extension,
 * and schedules it under the preset id. ClearLocalNotifications is passed straight to the service.
 */
using UnifiedNotifications;
using System;
using UnityEngine;
using System.Linq;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Logic.Notifications.Facade;
using GalraLio.MyGym.Presentation.Base;
using UnifiedNotifications.Extensions.Android;

namespace GalraLio.MyGym.Presentation.Facades
{
    [AddComponentMenu("Kingdom/Presentation/PresentationNotifications")]
    public class PresentationNotifications : BasePresenter<PresentationNotifications, LogicNotifications>
    {
        /// <summary>
        /// One notification preset. name is the lookup key and the stem of the localization keys;
        /// id is what the service schedules and cancels under.
        /// </summary>
        [Serializable]
        public class NotificationDescription
        {
            public string name;
            public string id;

            [Header("Icons")]
            public string smallIcon;
            public string largeIcon;

            [Header("Sound")]
            public bool useSound;
            public string customSoundName;

            [Header("Vibration")]
            public bool useVibration;
            /// <summary>
            /// Applied only when useVibration is set and the array is non-null; otherwise the
            /// extension keeps its own pattern.
            /// </summary>
            public int[] vibrationPattern;
            
            [Header("Lights")]
            public bool useLights;
            public Color lightsColor;
            /// <summary>
            /// lightsOnMs and lightsOffMs reach the Android extension only when useLights is set.
            /// </summary>
            public int lightsOnMs;
            public int lightsOffMs;
        }
        
        [SerializeField]
        protected NotificationDescription[] notifications;

        /// <summary>
        /// A value of zero or less turns the dead-zone check in SetNotification off.
        /// </summary>
        [SerializeField, Tooltip("Time duration (in seconds from now) in which requests are ignored.")]
        protected float deadZoneTime;

        public void ClearLocalNotifications()
        {
            UnifiedNotificationsService.ClearLocalNotifications();
        }
        
        public void CancelLocalNotification(string name, bool cancelPending, bool cancelShown)
        {
            // Takes the first preset with a matching name, so a later duplicate name is never
            // reached; an unknown name only logs an error.
            var description = notifications.Where(x => x.name == name).FirstOrDefault();
            if (description == null)
            {
                Debug.LogErrorFormat("Unknown notification description '{0}'.", name);
                return;
            }
            UnifiedNotificationsService.CancelLocalNotification(description.id, cancelPending, cancelShown);
        }

        public void SetNotification(string name, DateTime when, bool cancelPrevious, params string[] messageParameters)
        {
            var description = notifications.Where(x => x.name == name).FirstOrDefault();
            if (description == null)
            {
                Debug.LogErrorFormat("Unknown notification description '{0}'.", name);
                return;
            }
            
            // The threshold is DateTime.UtcNow plus deadZoneTime, so when is compared as UTC. With
            // deadZoneTime 60, a when 30 seconds ahead is logged and skipped.
            if (deadZoneTime > 0)
            {
                if (when < (DateTime.UtcNow + TimeSpan.FromSeconds(deadZoneTime)))
                {
                    Debug.LogFormat("Fire date of notification '{0}' is too soon ({1}), ignoring it.",
                        name, when);
                    return;
                }
            }
            
            // For a preset named Daily the keys are NotificationDailyTitle and
            // NotificationDailyMessage.
            var title = Loc.Get(string.Format("Notification{0}Title", description.name));
            // Parameters are passed to Loc.Get only when at least one is given; a null or empty
            // array uses the plain message.
            var message = messageParameters != null && messageParameters.Length > 0
                ? Loc.Get(string.Format("Notification{0}Message", description.name), messageParameters)
                : Loc.Get(string.Format("Notification{0}Message", description.name));

            var notification = UnifiedNotificationsService.CreateLocalNotification();
            notification.title = title;
            notification.message = message;

            notification.useSound = description.useSound;
            // The custom sound is set only when sound is on and a name is filled in; otherwise the
            // notification's default sound field stays.
            if (description.useSound && description.customSoundName != string.Empty)
            {
                notification.customSoundName = description.customSoundName;
            }
            
            // Vibration, lights and icons exist only on the Android extension, so they are all set
            // through it.
            var ext = notification.GetExtension<INotificationExtensionAndroid>();
            
            ext.useVibration = description.useVibration;
            if (description.useVibration && description.vibrationPattern != null)
            {
                ext.vibrationPattern = description.vibrationPattern;
            }

            ext.useLights = description.useLights;
            if (description.useLights)
            {
                ext.lightsColor = description.lightsColor;
                ext.lightsOn = description.lightsOnMs;
                ext.lightsOff = description.lightsOffMs;
            }
            
            // An empty icon field leaves the extension's default icon resource in place.
            if (description.smallIcon != string.Empty)
            {
                ext.smallIconResource = description.smallIcon;
            }
            if (description.largeIcon != string.Empty)
            {
                ext.largeIconResource = description.largeIcon;
            }
            
            // cancelPrevious is passed to the service together with the preset id, so repeated
            // scheduling of one preset goes under the same id.
            UnifiedNotificationsService.ScheduleLocalNotification(
                description.id, when, notification, cancelPrevious
            );
        }
    }
}
