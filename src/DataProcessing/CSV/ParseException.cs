/*
 * An exception that carries only a message and no inner exception.
 */
using System;

namespace GalraLio.MyGym.DataProcessing.CSV {
    public class ParseException : Exception {
        public ParseException(string message) : base(message) {
        }

    }
}
