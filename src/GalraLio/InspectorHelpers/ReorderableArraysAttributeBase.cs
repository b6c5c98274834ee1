/*
 * Shared option set for reorderable list attributes, built on PropertyAttribute so derived
 * attributes inherit four settings. Multi-editing, index display and header drawing all default to
 * on, and the header height defaults to 20 pixels. An attribute usage changes them through the
 * named property arguments.
 */
using UnityEngine;

namespace GalraLio.InspectorHelpers
{
    public abstract class ReorderableArraysAttributeBase : PropertyAttribute
    {
        protected bool allowMultiEditing;
        protected bool showIndices;
        protected bool drawHeader;
        protected float headerHeight;

        /// <summary>
        /// Protected, so only derived attributes create instances; these defaults hold unless a
        /// usage sets the matching named property.
        /// </summary>
        protected ReorderableArraysAttributeBase()
        {
            this.allowMultiEditing = true;
            this.showIndices = true;
            this.drawHeader = true;
            this.headerHeight = 20.0f;
        }

        public bool AllowMultiEditing
        {
            get
            {
                return this.allowMultiEditing;
            }

            set
            {
                this.allowMultiEditing = value;
            }
        }


        public bool ShowIndices
        {
            get
            {
                return this.showIndices;
            }

            set
            {
                this.showIndices = value;
            }
        }

        /// <summary>
        /// Enables header for each list/array. True by default.
        /// </summary>
        public bool DrawHeader
        {
            get
            {
                return this.drawHeader;
            }

            set
            {
                this.drawHeader = value;
            }
        }

        /// <summary>
        /// Height of header in pixels. Used only if header enabled.
        /// Standart value is 20.0f;
        /// </summary>
        public float HeaderHeight
        {
            get
            {
                return this.headerHeight;
            }

            set
            {
                this.headerHeight = value;
            }
        }
    }
}
