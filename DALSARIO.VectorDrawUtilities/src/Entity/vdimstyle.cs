/*
 * Exposes a VectorDraw dimension style, and a document's collection of them, through thin
 * wrappers. VDimStyle forwards each property to the vdDimstyle in Me, turns two enum settings into
 * booleans, and looks up text styles and arrow blocks by name in the owning document. VDimStyles
 * holds the library collection, replaces spaces with underscores in names before adding or
 * finding, and wraps each style it returns in a new VDimStyle. Its Dispose drops the collection
 * reference, after which members that reach the collection throw NullReferenceException.
 */
using System;
using System.Runtime.InteropServices;
using VectorDraw.Professional.Constants;
using VectorDraw.Geometry;
using vdraw = VectorDraw.Professional.vdPrimaries;
using Dbg = System.Diagnostics.Debug;

namespace DALSARIO.VectorDrawUtilities.Entity
{
    public class VDimStyle : VPrimary
    {
        /// <summary>
        /// Uses as, so Me is null when the wrapped object is not a vdDimstyle, and members reading
        /// through it then throw.
        /// </summary>
        public vdraw.vdDimstyle Me => primary as vdraw.vdDimstyle;

        public VDimStyle(vdraw.vdDimstyle obj) : base(obj)
        {
        }

        public bool TextIsHorizontal
        {
            get
            {
                // Only tHRotation_aboveDimlineCenter reads as false, and every other rotation mode
                // reads as true. The setter writes aboveDimlineHorizontal for true, so reading
                // true and writing it back can change a different mode into that one.
                if (this.Me.TextHorRotation == VdConstDimTextHorRot.tHRotation_aboveDimlineCenter)
                {
                    return false;
                }
                return true;
            }
            set
            {
                if (value)
                {
                    this.Me.TextHorRotation = VdConstDimTextHorRot.tHRotation_aboveDimlineHorizontal;
                    return;
                }
                this.Me.TextHorRotation = VdConstDimTextHorRot.tHRotation_aboveDimlineCenter;
            }
        }
        public vdraw.vdBlock ArrowBlock
        {
            get
            {
                return this.Me.ArrowBlock;
            }
            set
            {
                this.Me.ArrowBlock = value;
            }
        }
        public string ArrowName
        {
            get
            {
                // Reads the name through ArrowBlock, so a style whose arrow block is null throws
                // NullReferenceException here.
                return this.Me.ArrowBlock.Name;
            }
            set
            {
                // Finds the block by the exact name given. Unlike TextStyle, no spaces are
                // replaced.
                this.Me.ArrowBlock = this.Me.Document.Blocks.FindName(value);
            }
        }
        public double ArrowSize
        {
            get
            {
                return this.Me.ArrowSize;
            }
            set
            {
                this.Me.ArrowSize = value;
            }
        }
        public short DecimalPrecision
        {
            get
            {
                return this.Me.DecimalPrecision;
            }
            set
            {
                this.Me.DecimalPrecision = value;
            }
        }
        public string DiameterSymbol
        {
            get
            {
                return this.Me.DiameterSymbol;
            }
            set
            {
                this.Me.DiameterSymbol = value;
            }
        }
        public short AngularDecimalPrecision
        {
            get
            {
                return this.Me.DimAdec;
            }
            set
            {
                this.Me.DimAdec = value;
            }
        }
        public VectorDraw.Geometry.AUnits.AUnitType AngularUnit
        {
            get
            {
                return this.Me.DimAunit;
            }
            set
            {
                this.Me.DimAunit = value;
            }
        }
        public VectorDraw.Geometry.AUnits.AZeroSuppression AngularZeroSuppression
        {
            get
            {
                return this.Me.DimaZin;
            }
            set
            {
                this.Me.DimaZin = value;
            }
        }
        public VectorDraw.Geometry.LUnits.LZeroSuppression ZeroSuppresion
        {
            get
            {
                return this.Me.DimZin;
            }
            set
            {
                this.Me.DimZin = value;
            }
        }
        public VectorDraw.Professional.vdObjects.vdColor LineColor
        {
            get
            {
                return this.Me.DimLineColor;
            }
        }
        public int LineColorIndex
        {
            get
            {
                return this.Me.DimLineColor.OldColorIndex;
            }
            set
            {
                // Writes into the style's existing line color, narrowing the int to short, so in
                // an unchecked context out-of-range values wrap: 70000 becomes 4464.
                this.Me.DimLineColor.OldColorIndex = (short)value;
            }
        }
        public VectorDraw.Geometry.LUnits.LUnitType LinearUnit
        {
            get
            {
                return this.Me.DimLunit;
            }
            set
            {
                this.Me.DimLunit = value;
            }
        }
        public double ToleranceLowerLimit
        {
            get
            {
                return this.Me.DimTm;
            }
            set
            {
                this.Me.DimTm = value;
            }
        }
        public bool Tolerance
        {
            get
            {
                return this.Me.DimTol;
            }
            set
            {
                this.Me.DimTol = value;
            }
        }
        public double ToleranceValue
        {
            get
            {
                return this.Me.DimTp;
            }
            set
            {
                this.Me.DimTp = value;
            }
        }
        public VectorDraw.Professional.vdObjects.vdColor ExtLineColor
        {
            get
            {
                return this.Me.ExtLineColor;
            }
        }
        public int ExtLineColorIndex
        {
            get
            {
                return this.Me.ExtLineColor.OldColorIndex;
            }
            set
            {
                // Same narrowing as LineColorIndex, applied to the extension-line color.
                this.Me.ExtLineColor.OldColorIndex = (short)value;
            }
        }
        public double ExtLineDist1
        {
            get
            {
                return this.Me.ExtLineDist1;
            }
            set
            {
                this.Me.ExtLineDist1 = value;
            }
        }
        public double ExtLineDist2
        {
            get
            {
                return this.Me.ExtLineDist2;
            }
            set
            {
                this.Me.ExtLineDist2 = value;
            }
        }
        public bool ExtLineVisible
        {
            get
            {
                return this.Me.ExtLineVisible;
            }
            set
            {
                this.Me.ExtLineVisible = value;
            }
        }
        public double LinearScaleFactor
        {
            get
            {
                return this.Me.LinearScaleFactor;
            }
            set
            {
                this.Me.LinearScaleFactor = value;
            }
        }
        public bool LineIsInvisible
        {
            get
            {
                return this.Me.LineIsInvisible;

            }
            set
            {
                this.Me.LineIsInvisible = value;
            }
        }
        public string PostString
        {
            get
            {
                return this.Me.PostString;
            }
            set
            {
                this.Me.PostString = value;
            }
        }
        public double ScaleFactor
        {
            get
            {
                return this.Me.ScaleFactor;
            }
            set
            {
                this.Me.ScaleFactor = value;
            }
        }
        public string Name
        {
            get
            {
                return this.Me.Name;
            }
            set
            {
                this.Me.Name = value;
            }
        }
        public VectorDraw.Professional.vdObjects.vdColor TextColor
        {
            get
            {
                return this.Me.TextColor;
            }
        }
        public int TextColorIndex
        {
            get
            {
                return this.Me.TextColor.OldColorIndex;
            }
            set
            {
                // Same narrowing as LineColorIndex, applied to the text color.
                this.Me.TextColor.OldColorIndex = (short)value;
            }
        }
        public double TextDist
        {
            get
            {
                return this.Me.TextDist;
            }
            set
            {
                this.Me.TextDist = value;
            }
        }
        public double TextHeight
        {
            get
            {
                return this.Me.TextHeight;
            }
            set
            {
                this.Me.TextHeight = value;
            }
        }
        public VectorDraw.Professional.Constants.VdConstDimTextHorRot TextHorJust
        {
            get
            {
                return this.Me.TextHorRotation;
            }
            set
            {
                this.Me.TextHorRotation = value;
            }
        }
        public VectorDraw.Professional.Constants.VdConstDimTextMovement TextMovement
        {
            get
            {
                return this.Me.TextMovement;
            }
            set
            {
                this.Me.TextMovement = value;
            }
        }
        public string TextStyle
        {
            get
            {
                return this.Me.TextStyle.Name;
            }
            set
            {
                // Spaces become underscores before the lookup, the same rule VDimStyles applies to
                // style names.
                this.Me.TextStyle = this.Me.Document.TextStyles.FindName(value.Replace(" ", "_"));
            }
        }
        public override VPrimary Copy()
        {
            // Clones into the style's own document. The result is cast with as, so a clone of
            // another type would give a wrapper around null.
            return new VDimStyle(this.Me.Clone(this.Me.Document) as vdraw.vdDimstyle);
        }
        public bool TextVerJust
        {
            get
            {
                // Only tVJust_Byline reads as false, and any other justification reads as true.
                // Setting true writes tVJust_Above, so a style with another non-Byline
                // justification changes when its value is read and written back.
                if (this.Me.TextVerJust == VdConstDimTextVerJust.tVJust_Byline)
                {
                    return false;
                }
                return true;
            }
            set
            {
                if (value)
                {
                    this.Me.TextVerJust = VdConstDimTextVerJust.tVJust_Above;
                    return;
                }
                this.Me.TextVerJust = VdConstDimTextVerJust.tVJust_Byline;
            }
        }
        public bool TextAboveLine
        {
            get
            {
                // Another name for TextVerJust: both the read and the write pass straight through
                // it.
                return TextVerJust;
            }
            set
            {
                TextVerJust = value;
            }
        }
    }
    /// <summary>
    /// Holds the library's dimension style collection. The constructor is internal, so outside code
    /// gets instances through Create.
    /// </summary>
    public sealed class VDimStyles : System.Collections.IEnumerable, IDisposable
    {
        VectorDraw.Professional.vdCollections.vdDimstyles _ts;
        internal VDimStyles(VectorDraw.Professional.vdCollections.vdDimstyles textstyles)
        {
            // Rejects null up front, so the other members can use _ts without checks until Dispose
            // clears it.
            if (textstyles == null)
            {
                throw new ArgumentNullException();
            }
            this._ts = textstyles;
        }
        public static VDimStyles Create(VectorDraw.Professional.vdCollections.vdDimstyles textstyles)
        {
            return new VDimStyles(textstyles);
        }
        public VDimStyle Add(String name)
        {
            // "Dim Main" is stored as "Dim_Main". A null result from the collection's Add is
            // returned as null rather than wrapped.
            vdraw.vdDimstyle newts = this._ts.Add(name.Replace(" ", "_"));
            if (newts == null)
            {
                return null;
            }
            return new VDimStyle(newts);
        }
        public void AddItem(VDimStyle ts)
        {
            this._ts.AddItem(ts.Me);
        }
        public void ChangeOrder(VDimStyle ts, Boolean toBack)
        {
            this._ts.ChangeOrder(ts.Me, toBack);
        }
        public VDimStyle FindName(String name)
        {
            // Applies the same space-to-underscore rule as Add, so a name passed to both finds the
            // style just added. Returns null when nothing matches.
            vdraw.vdDimstyle findstyle = this._ts.FindName(name.Replace(" ", "_"));
            if (findstyle == null)
            {
                return null;
            }
            return new VDimStyle(findstyle);
        }
        public void EnsureDefaults()
        {
            this._ts.EnsureDefaults();
        }
        public System.Array GetNotDeletedItems()
        {
            return this._ts.GetNotDeletedItems();
        }
        public String GetUniqueTableName(String prefix)
        {
            return this._ts.getUniqueTableName(prefix);
        }
        public void InitDefaults(VectorDraw.Professional.vdObjects.vdDocument doc)
        {
            this._ts.InitDefaults(doc);
        }
        public void InsertAt(int index, VDimStyle item)
        {
            this._ts.InsertAt(index, item.Me);
        }
        public bool IsDefault(VDimStyle item)
        {
            return this._ts.IsDefault(item.Me);
        }
        public int Purge()
        {
            return this._ts.Purge();
        }
        public bool Swap(VDimStyle src, VDimStyle dest)
        {
            return this._ts.swap(src.Me, dest.Me);
        }
        public void RemoveAll()
        {
            this._ts.RemoveAll();
        }
        public void RemoveAt(int index)
        {
            this._ts.RemoveAt(index);
        }
        public bool RemoveItem(VDimStyle ts)
        {
            return this._ts.RemoveItem(ts.Me);
        }
        public int Count
        {
            get { return this._ts.Count; }
        }
        public VDimStyle STANDARD
        {
            get
            {
                // Wraps Standard without the null check the indexers make.
                return new VDimStyle(this._ts.Standard);
            }
        }
        public VDimStyle this[int index]
        {
            get
            {
                // A null entry at index comes back as null instead of as a wrapper around null.
                vdraw.vdDimstyle findstyle = this._ts[index];
                if (findstyle == null)
                {
                    return null;
                }
                return new VDimStyle(findstyle);
            }
        }
        public VDimStyle this[String name]
        {
            get
            {
                // Goes through FindName, so the name gets the same underscore substitution.
                return this.FindName(name);
            }
        }
        public System.Collections.IEnumerator GetEnumerator()
        {
            // As an iterator, this reads nothing until enumeration starts. Each pass wraps every
            // style afresh, so two passes yield different wrapper objects for the same styles.
            foreach (VectorDraw.Professional.vdPrimaries.vdDimstyle item in this._ts)
            {
                yield return new VDimStyle(item);
            }
        }
        /// <summary>
        /// Set by the first Dispose, so a second call does nothing.
        /// </summary>
        private bool disposed = false;
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Only drops the reference to the collection and leaves the collection itself as it is.
        /// Any later call through _ts throws NullReferenceException.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing && _ts != null)
                {
                    _ts = null;
                }
                disposed = true;
            }
        }
    }
}
