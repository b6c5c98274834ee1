/*
 * Shows the cloud and device save states side by side and lets the user pick one. Show fills in
 * the level, experience, save time and progress bar for both sides, and it marks the higher level
 * in newerColor. It also stores the two callbacks and keeps both buttons disabled until a
 * coroutine enables them after a short wait. A click hides the view and runs only the chosen
 * callback. ShowSocialConflict sets the header and description text first and then follows the
 * same path.
 */
using System;
using System.Collections;
using GalraLio.MyGym.Core.Network;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.View.UI.Base;
using GalraLio.MyGym.View.UI.WindowTypes;
using UnityEngine;
using UnityEngine.UI;
using Loc = GalraLio.MyGym.Data.Loc;
using Slider = UnityEngine.UI.Slider;

namespace GalraLio.MyGym.View.UI
{
    public class SaveConflictView : UIGenericMonoBehaviour
    {
        /// <summary>
        /// Seconds to wait, after one frame, before the choice buttons become clickable; zero or
        /// less skips the wait.
        /// </summary>
        public float waitUntilButtonsEnabledTime = 1f;
        /// <summary>
        /// Marks the side with the higher level.
        /// </summary>
        public Color newerColor;
        
        private Action onUseCloud;
        private Action onUseDevice;
        
        private bool btnUseCloud { set { genericView.GetComponent<Selectable>("btnUseCloud").interactable = value; } }
        private bool btnUseDevice { set { genericView.GetComponent<Selectable>("btnUseDevice").interactable = value; } }

        private string txtCloudLevel { set { genericView.SetText("txtCloudLevel", value); } }
        private string txtHeader { set { genericView.SetText("txtHeader", value); } }
        private string txtDescription { set { genericView.SetText("txtDescription", value); } }
        private string txtCloudExperience { set { genericView.SetText("txtCloudExperience", value); } }
        private string txtCloudSaveTime { set { genericView.SetText("txtCloudSaveTime", value); } }
        private string txtDeviceLevel { set { genericView.SetText("txtDeviceLevel", value); } }
        private string txtDeviceExperience { set { genericView.SetText("txtDeviceExperience", value); } }
        private string txtDeviceSaveTime { set { genericView.SetText("txtDeviceSaveTime", value); } }

        private void Awake()
        {
            genericView.SetButtonCallback("btnUseCloud", OnUseCloudClick);
            genericView.SetButtonCallback("btnUseDevice", OnUseDeviceClick);
        }
        
        public void ShowSocialConflict(ConflictViewData data, Action onUseCloud, Action onUseDevice)
        {
            txtHeader = "Wow! Another progress found";
            txtDescription = "It looks like you've already have account associated with social network. Which one should we use?";
            Show(data, onUseCloud, onUseDevice);
        }
        
        public void Show(ConflictViewData data, Action onUseCloud, Action onUseDevice)
        {
            // The cloud level is colored only when it is strictly greater. With cloud 12 and
            // device 10 the cloud figure is wrapped in a color tag and the device figure stays
            // plain; equal levels leave both plain.
            txtCloudLevel =
                data.CloudLevel <= data.DeviceLevel
                    ? Loc.Get("SaveConflictViewPanelLevel", data.CloudLevel.ToString())
                    : Loc.Get("SaveConflictViewPanelLevel", $"<color=#{ColorUtility.ToHtmlStringRGBA(newerColor)}>{data.CloudLevel}</color>");

            txtCloudExperience = data.CloudExp;
            // CloudDateAgo is itself looked up through Loc.Get before it is inserted into the
            // panel phrase.
            txtCloudSaveTime = Loc.Get("SaveConflictViewPanelSaved", Loc.Get(data.CloudDateAgo));

            txtDeviceLevel = 
                data.DeviceLevel <= data.CloudLevel
                    ? Loc.Get("SaveConflictViewPanelLevel", data.DeviceLevel.ToString())
                    : Loc.Get("SaveConflictViewPanelLevel", $"<color=#{ColorUtility.ToHtmlStringRGBA(newerColor)}>{data.DeviceLevel}</color>");
            
            txtDeviceExperience = data.DeviceExp;
            txtDeviceSaveTime = Loc.Get("SaveConflictViewPanelSaved", Loc.Get(data.DeviceDateAgo));

            this.onUseCloud = onUseCloud;
            this.onUseDevice = onUseDevice;

            // The buttons start disabled, so no choice can be made until DelayedButtonsEnableJob
            // turns them back on.
            btnUseCloud = false;
            btnUseDevice = false;

            genericView.GetComponent<Slider>("progressCloud").value = data.CloudExpRatio;
            genericView.GetComponent<Slider>("progressDevice").value = data.DeviceExpRatio;
            
            // The object must be active before StartCoroutine, since Unity does not run coroutines
            // on inactive objects.
            Show();

            StartCoroutine(DelayedButtonsEnableJob());
        }
        
        public void Hide()
        {
            gameObject.SetActive(false);

            onUseCloud = null;
            onUseDevice = null;
        }

        private IEnumerator DelayedButtonsEnableJob()
        {
            // Waits one frame first, so the buttons stay disabled for at least a frame even when
            // the wait time is zero.
            yield return null;

            if (waitUntilButtonsEnabledTime > 0)
            {
                yield return new WaitForSeconds(waitUntilButtonsEnabledTime);
            }

            btnUseCloud = true;
            btnUseDevice = true;
        }

        private void OnUseCloudClick()
        {
            // The chosen callback is copied before both fields are cleared and the view hidden, so
            // it runs once and can reopen the view without its new callbacks being cleared
            // afterwards.
            Action tempOnUseCloud = onUseCloud;

            this.onUseCloud = null;
            this.onUseDevice = null;

            Hide();

            tempOnUseCloud?.Invoke();
        }

        private void OnUseDeviceClick()
        {
            // Same sequence as OnUseCloudClick, applied to the device choice.
            Action tempOnUseDevice = onUseDevice;

            this.onUseCloud = null;
            this.onUseDevice = null;

            Hide();

            tempOnUseDevice?.Invoke();
        }

        private void Show()
        {
            this.gameObject.SetActive(true);
            // The parent is activated as well, so the view needs a parent transform.
            this.gameObject.transform.parent.gameObject.SetActive(true);
        }
    }
}
