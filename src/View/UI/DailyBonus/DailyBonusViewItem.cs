/*
 * One daily bonus cell with write-only properties, each turning a named child on or off or setting
 * its text or sprite; nothing is stored on the item itself.
 */
using GalraLio.MyGym.Data;
using GalraLio.MyGym.View.UI.Base;
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI.DailyBonus
{
    public class DailyBonusViewItem : UIBaseViewListItem 
    {
        public bool claimed
        {
            // True shows the "collected" and "ok" markers and hides the bonus icon; false does the
            // reverse.
            set
            {
                genericView.SetActive("collected", value);
                genericView.SetActive("ok",        value);
                genericView.SetActive("bonusIcon", !value);
            }
        }

        public Sprite sprite
        {
            set { genericView.GetComponent<Image>("bonusIcon").sprite = value; }
        }

        public int count
        {
            // Only the number is written, with no prefix or formatting.
            set { genericView.SetText("bonusCount", $"{value}"); }
        }

        public bool superBonus
        {
            set { genericView.SetActive("superBonus", value); }
        }

        public bool current
        {
            set { genericView.SetActive("current", value); }
        }

        public bool gray
        {
            set { genericView.SetActive("gray", value); }
        }

        public int dayNumber
        {
            set { SetDayNumber(value); }
        }

        private void Awake()
        {
            base.Awake();
        }

        /// <summary>
        /// The same localized "dailyBonusDay" line, a space and the number go to all three day
        /// labels, so whichever state's label is visible shows the same text, such as that line
        /// followed by " 3" for day 3.
        /// </summary>
        private void SetDayNumber(int day)
        {
            string line = Loc.Get("dailyBonusDay");
            genericView.SetText("grayDayCount", line + " " + day);
            genericView.SetText("superDayCount", line + " " + day);
            genericView.SetText("collectedDay", line + " " + day);
        }
    }
}
