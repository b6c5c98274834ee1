using System;
using UnityEngine;

namespace GalraLio.InspectorHelpers
{
    /// <summary>
    /// The labels type is null by default.
    /// </summary>
    public sealed class ReorderableListAttribute : ReorderableArraysAttributeBase
    {
        private Type labelsEnumType;

        /// <summary>
        /// Constructor
        /// </summary>
        public ReorderableListAttribute()
        {
            this.labelsEnumType = null;
        }

        /// <summary>
        /// Allows dislay a custom label for each element of the list/array.
        /// </summary>
        public Type LabelsEnumType
        {
            get
            {
                return this.labelsEnumType;
            }

            set
            {
                this.labelsEnumType = value;
            }
        }
    }
}
