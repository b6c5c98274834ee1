/*
 * One row of a promo purchase table read from CSV, each field bound by CSVName to the named
 * column: the offer's start level, texts, discount, duration and the old and new price ids.
 */
using System;
using GalraLio.MyGym.DataProcessing.CSV;
namespace GalraLio.MyGym.Data
{
    public class PromoPurchases
    {
        [CSVName("id")]
        public int id;

        [CSVName("StartLvl")]
        public int startLevel;

        [CSVName("Header")]
        public string header;

        [CSVName("Description")]
        public string description;

        [CSVName("Discount")]
        public int discount;

        [CSVName("Duration")]
        public TimeSpan duration;

        [CSVName("OldPriceId")]
        public string oldPriceId;

        [CSVName("NewPriceID")]
        public string newPriceId;

    }
}
