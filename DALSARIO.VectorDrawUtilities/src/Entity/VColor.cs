/*
 * Wraps a VectorDraw color object and passes every property and conversion straight through to it,
 * so reading or setting a member here reads or changes the wrapped color itself. A color can be
 * wrapped from an existing vdColor, which is then shared with its owner, or created fresh by the
 * parameterless constructor. Conversion methods load the color from an int, RGB bytes, a string or
 * a system color, and export it back as an int, a string or a system color. Dispose only drops the
 * reference to the wrapped color; after it, every member that uses Me throws a
 * NullReferenceException.
 */
using System;
using System.Drawing;

using VectorDraw.Geometry;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;

namespace DALSARIO.VectorDrawUtilities.Entity
{
   
    public sealed class VColor : IDisposable
    {
        /// <summary>
        /// Guards Dispose so that repeated calls do nothing after the first.
        /// </summary>
        private bool disposed = false;
        public VColor(vdColor color)
        {
            // Keeps the given object rather than a copy, so later changes through this wrapper
            // change the caller's color.
            Me = color;
        }
        public VColor()
        {
            Me = new vdColor();
        }
        /// <summary>
        /// Overwrites the wrapped color's values from the other color; the wrapped object itself
        /// stays the same.
        /// </summary>
        public void CopyFrom(vdColor other)
        {
            Me.CopyFrom(other);
        }
        public void CopyFrom(VColor other)
        {
            // Reads the other wrapper's inner color, so that wrapper must not have been disposed.
            Me.CopyFrom(other.Me); 
        }
        public override string ToString()
        {
            return Me.ToString();
        }
        public int ToInt()
        {
            return Me.ToInt32();
        }
        public Color ToSystemColor()
        {
            return Me.AsSystemColor();
        }
        public void ConvertFrom(int rgbm)
        {
            Me.FromInt32(rgbm);
        }
        public void ConvertFrom(byte r, byte g, byte b)
        {
            Me.FromRGB(r, g, b);
        }
        public void ConvertFrom(string color)
        {
            Me.FromString(color);
        }
        public void ConvertFrom(Color syscol)
        {
            Me.FromSystemColor(syscol);
        }
        public double GetMaterialScale()
        {
            return Me.GetMaterialScale();
        }
        /// <summary>
        /// Set only inside the class: the constructors assign it and Dispose clears it to null.
        /// </summary>
        public vdColor Me { get; private set; }
        public byte AlphaBlending
        {
            get
            {
                return Me.AlphaBlending;
            }
            set
            {
                Me.AlphaBlending = value;
            }
        }
        public byte Blue
        {
            get
            {
                return Me.Blue;
            }
            set
            {
                Me.Blue = value;
            }
        }
        public bool ByBlock
        {
            get
            {
                return Me.ByBlock;
            }
            set
            {
                Me.ByBlock = value;
            }
        }
        public bool ByLayer
        {
            get
            {
                return Me.ByLayer;
            }
            set
            {
                Me.ByLayer = value;
            }
        }
        public vdColor.ColorType ColorFlag
        {
            get
            {
                return Me.ColorFlag;
            }
            set
            {
                Me.ColorFlag = value;
            }
        }
        public short ColorIndex
        {
            get
            {
                return Me.ColorIndex;
            }
            set
            {
                Me.ColorIndex = value;
            }
        }
        public byte Green
        {
            get
            {
                return Me.Green;
            }
            set
            {
                Me.Green = value;
            }
        }
        public bool IsBackGround
        {
            get
            {
                return Me.IsBackGround;
            }
            set
            {
                Me.IsBackGround = value;
            }
        }
        public bool IsColorIndexOrTrueColor
        {
            get
            {
                return Me.IsColorIndexOrTrueColor;
            }
        }
        public bool IsForGround
        {
            get
            {
                return Me.IsForGround;
            }
            set
            {
                Me.IsForGround = value;
            }
        }
        public vdImageDef MaterialImage
        {
            get
            {
                return Me.MaterialImage;
            }
            set
            {
                Me.MaterialImage = value;
            }
        }
        public Matrix MaterialMatrix
        {
            get
            {
                return Me.MaterialMatrix;
            }
        }
        public VPalette Palette
        {
            get
            {
                // Wraps the current palette in a new VPalette on every read.
                return new VPalette(Me.Palette);
            }
        }
        public byte Red
        {
            get
            {
                return Me.Red;
            }
            set
            {
                Me.Red = value;
            }
        }
        public short OldColorIndex
        {
            get
            {
                return Me.OldColorIndex;
            }
            set
            {
                Me.OldColorIndex = value;
            }
        }
        public Color SystemColor
        {
            get
            {
                return Me.SystemColor;
            }
            set
            {
                Me.SystemColor = value;
            }
        }
        public uint TrueColor
        {
            get
            {
                return Me.TrueColor;
            }
            set
            {
                Me.TrueColor = value;
            }
        }
        /// <summary>
        /// Gives the same text as ToString, offered as a read-only property.
        /// </summary>
        public string StringValue
        {
            get
            {
                return Me.ToString();
            }
        }

        /// <summary>
        /// Runs the shared cleanup and tells the runtime not to finalize this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// With disposing false nothing is released, but the disposed flag is still set.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    if (Me!=null)
                    {
                        Me = null;
                    }
                }
                disposed = true;
            }
        }
    }
   
}
