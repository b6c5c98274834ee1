/*
 * Displays a promotional offer in three stages. Awake looks up the text fields, reward panels and
 * buy button by name in the generic view. Setup fills them from a PromoPurchases entry, the
 * prices, the coin and bucks amounts and a countdown delegate. Update then rewrites the remaining
 * time each frame from that delegate. Setup must run after Awake, since it writes into the fields
 * Awake resolves.
 */
using System;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.View.UI.Base;
using GalraLio.MyGym.View.UI.WindowTypes;
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI
{
    public class PromoView : UIBaseView
    {
        private Text header, description, discount, txtBucks, txtCoins, comboFitBucks, comboCoins, timeLeft,
            oldPrice, newPrice;

        private GameObject bucksObj, coinsObj, coinsAndBucksObj;

        private TimerUpdate_delegate timeUpdateFunc;

        /// <summary>
        /// Returns a new Promo instance on each access.
        /// </summary>
        public override WindowType Type => new Promo();

        public Button buyBtn { get; private set;}
        
        protected  void Awake()
        {
            base.Awake();

            var genView = this.genericView;

            header = genView.GetComponent<Text>("header");
            description = genView.GetComponent<Text>("description");
            discount = genView.GetComponent<Text>("discount");

            txtBucks = genView.GetComponent<Text>("fitbucks");
            txtCoins = genView.GetComponent<Text>("coins");

            comboFitBucks = genView.GetComponent<Text>("comboBucksCount");
            comboCoins = genView.GetComponent<Text>("comboCoins");

            bucksObj = genView.GetTransform("bucksobj").gameObject;
            coinsObj = genView.GetTransform("coinsobj").gameObject;
            coinsAndBucksObj = genView.GetTransform("coinsAndBucks").gameObject;

            timeLeft = genView.GetComponent<Text>("timeleft");

            oldPrice = genView.GetComponent<Text>("oldprice");
            newPrice = genView.GetComponent<Text>("newprice");

            buyBtn = genView.GetComponent<Button>("purchaseButton");
        }
        
        public void Setup(PromoPurchases setupInfo, decimal oldPrice_, decimal newPrice_, int coins, int bucks, TimerUpdate_delegate timeUpdate_)
        {
            header.text = Loc.Get(setupInfo.header);
            description.text = Loc.Get(setupInfo.description);

            // A discount of 30 becomes -30%.
            discount.text = "-" + setupInfo.discount.ToString() + "%";

            // Only the combined panel is shown when both amounts are positive; otherwise each
            // single panel shows when its own amount is positive, so coins 100 and bucks 0 shows
            // just the coins panel.
            if (bucks > 0 && coins > 0)
            {
                bucksObj.SetActive(false);
                coinsObj.SetActive(false);

                coinsAndBucksObj.SetActive(true);
                comboFitBucks.text = bucks.ToString();
                comboCoins.text = coins.ToString();
            }
            else
            {
                coinsAndBucksObj.SetActive(false);

                bucksObj.SetActive(bucks > 0);
                coinsObj.SetActive(coins > 0);

                txtBucks.text = bucks.ToString();
                txtCoins.text = coins.ToString();
            }

            // Sets the initial text from the entry's duration; Update overwrites it every frame
            // once a delegate is set.
            timeLeft.text = setupInfo.duration.ToString();

            // Prices are printed after a dollar sign using decimal's default formatting, so 4.99
            // shows as $4.99.
            oldPrice.text = "$" + oldPrice_.ToString();
            newPrice.text = "$" + newPrice_.ToString();

            timeUpdateFunc = timeUpdate_;
        }

        private void Update()
        {
            if (timeUpdateFunc != null)
            {
                var timeleft = timeUpdateFunc();

                // A zero or negative remaining time clears the text instead of showing a
                // countdown.
                if (timeleft > TimeSpan.Zero)
                {
                    timeLeft.text = string.Format(PrintHelper.GetTimeString(timeleft));
                }
                else
                {
                    timeLeft.text = string.Empty;
                }
            }
        }
    }
}
