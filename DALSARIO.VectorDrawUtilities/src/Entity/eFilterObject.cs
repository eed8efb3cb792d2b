/*
 * Wraps a VectorDraw filter object and passes each of its criteria straight through. Every string
 * list property returns the matching collection of the wrapped filter on each read. NestedObjects
 * and Visible read and write the filter's own values, so this class stores nothing except the
 * filter set in its constructor.
 */
using System;

namespace DALSARIO.VectorDrawUtilities.Entity
{
    public sealed class eFilterObject
    {
        public eFilterObject(VectorDraw.Professional.vdObjects.vdFilterObject vfo)
        {
            this.Me = vfo;
        }

        public VectorDraw.Professional.vdObjects.vdFilterObject Me { get; }

        public VectorDraw.Professional.vdCollections.StringArray Blocks => this.Me.Blocks;

        public VectorDraw.Professional.vdCollections.StringArray DimStyles => this.Me.DimStyles;

        public VectorDraw.Professional.vdCollections.StringArray Labels => this.Me.Labels;

        public VectorDraw.Professional.vdCollections.StringArray Layers => this.Me.Layers;

        /// <summary>
        /// Maps to the filter's LayOuts collection.
        /// </summary>
        public VectorDraw.Professional.vdCollections.StringArray Layouts => this.Me.LayOuts;

        public Boolean NestedObjects
        {
            get
            {
                return this.Me.NestedObjects;
            }
            set
            {
                this.Me.NestedObjects = value;
            }
        }

        public VectorDraw.Professional.vdCollections.StringArray PenColors => this.Me.PenColors;

        public VectorDraw.Professional.vdCollections.StringArray PenStyles => this.Me.PenStyles;

        public VectorDraw.Professional.vdCollections.StringArray TextStyles => this.Me.TextStyles;

        public VectorDraw.Professional.vdCollections.StringArray Types => this.Me.Types;

        /// <summary>
        /// Passes the Int16 value through without conversion.
        /// </summary>
        public Int16 Visible
        {
            get
            {
                return this.Me.Visible;
            }
            set
            {
                this.Me.Visible = value;
            }
        }
        public VectorDraw.Professional.vdCollections.StringArray XProperties => this.Me.XProperties;
    }
}
