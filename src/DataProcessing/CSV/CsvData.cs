/*
 * Holds one CSV row as parallel key and value arrays, readable by column name or by position.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace GalraLio.MyGym.DataProcessing.CSV {
    public class CsvData {
        private readonly string[] keys;
        private readonly string[] values;

        /// <summary>
        /// keys[i] names values[i]. The arrays are kept by reference, not copied.
        /// </summary>
        public CsvData(string[] keys, string[] values) {
            this.keys = keys;
            this.values = values;
        }
		
        public string this[string key] {
            get {
                if (key == null) {
                    throw new ArgumentNullException("key");
                }
				
                // Linear search; with duplicate keys the first match wins.
                int index = Array.IndexOf(keys, key);
                if (index >= 0) {
                    return values[index];
                }
				
                throw new KeyNotFoundException(string.Format("The given key ({0}) was not present in the dictionary.", key));
            }
        }

        public string this[int idx] {
            get {
                if ((idx >= 0) && (idx < values.Length)) {
                    return values[idx];
                }

                throw new ArgumentOutOfRangeException("idx");
            }
        }
		
        /// <summary>
        /// Exposes the keys array itself. As an ICollection&lt;string&gt; the array is fixed-size,
        /// so Add or Remove throw NotSupportedException.
        /// </summary>
        public ICollection<string> Keys {
            get { return keys; }
        }

    }
}
