/*
 * Attaches a CSV column name to a field, property or method. It is not inherited by derived or
 * overriding members.
 */
using System;

namespace GalraLio.MyGym.DataProcessing.CSV {
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method, Inherited = false)]
    public class CSVNameAttribute : Attribute {
        
        private string csvName;

        public CSVNameAttribute(string csvName) {
            this.csvName = csvName;
        }

        public string CSVName {
            get { return csvName; }
        }
    }
}
