using System;

namespace GalraLio.InspectorHelpers
{
    public sealed class ReorderableArraysAttribute : ReorderableArraysAttributeBase
    {
        private string[] fieldNames;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="fieldNames">String array containing the names of the arrays affected by this attribute.</param>
        public ReorderableArraysAttribute(params string[] fieldNames)
        {
            // With no arguments, params gives an empty array, not null.
            this.fieldNames = fieldNames;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ReorderableArraysAttribute()
        {
            // Only reachable by explicit selection; a call with no arguments may bind to the
            // params overload instead.
            this.fieldNames = null;
        }
        
        /// <summary>
        /// Can be null if no field names specified.
        /// </summary>
        public string[] FieldNames
        {
            get
            {
                return this.fieldNames;
            }
        }
    }
}
