/*
 * Holds one catchment's name, its land uses, its areas and four runoff coefficients. The
 * coefficients cover impervious and pervious ground, each for ARI below 10 years and for ARI of 10
 * years or more. Each coefficient pairs a base value in a public field with an override field that
 * holds NaN when unused. Each getter returns the override when it is a number and the base
 * otherwise. Each setter clears the override when the written value equals the base rounded to
 * three places. Serialize writes format 2 with bases and overrides stored separately, Deserialize
 * reads formats 1 and 2, and copying in either direction goes through Copy.CopyObject.
 */
using DALSARIO.Utilities.Interface;

using System;
using System.IO;

namespace DALSARIO.PondCAD.Engine.DetPond_MSMA2
{
    /// <summary>
    /// Catchment Runoff Coefficient(C) Table entity
    /// </summary>
    public class CatchmentRunoffCoefficient : IMESSerialize,IMESCopy<CatchmentRunoffCoefficient>
    {
        #region Properties


        /// <summary>
        /// catchment description name
        /// </summary>
        public string Name
        {
            get;
            set;
        }

    
        #region 1. Impervious Area

        /// <summary>
        /// impervious land use, for example, hard surface, etc.
        /// </summary>
        public string ImperviousLandUse
        {
            get;
            set;
        }

        /// <summary>
        /// catchment area(A) ,unit: ha  1 ha=10000 m^2
        /// </summary>
        public double ImperviousArea
        {
            get;
            set;
        }
        
        /// <summary>
        /// Base value for impervious C2 below 10 years. Assigning this field directly changes the
        /// base and leaves any override in place, while assigning the property goes through the
        /// override logic below.
        /// </summary>
        public double _ImperviousRunoffLess10years;
        /// <summary>
        /// NaN means no override, so a new object starts with every coefficient unedited and
        /// reading the property returns the base.
        /// </summary>
        public double _customImperviousRunoffLess10years = Double.NaN;
        public bool isImperviousRunoffLess10yearsEdited
        {
            get
            {
                // NaN never equals itself, so IsNaN is the only reliable test for the unused
                // sentinel.
                return !Double.IsNaN(_customImperviousRunoffLess10years);
            }
        }
        /// <summary>
        /// C2 for ARI  &lt; 10 years, the table will lookup 
        /// </summary>
        public double ImperviousRunoffLess10years
        {
            get
            {
                // A user override always wins over the base, even if the base is later changed
                // through the public field.
                if (isImperviousRunoffLess10yearsEdited)
                {
                    return _customImperviousRunoffLess10years;
                }
                else
                {
                    return _ImperviousRunoffLess10years;
                }
            }
            set
            {
                // Writing a value equal to the base rounded to three places counts as undoing an
                // edit. For example, with base 0.8954, writing 0.895 clears the override and the
                // getter returns 0.8954 again, while writing 0.9 stores 0.9. The comparison is
                // exact, so 0.8951 is kept as an override. Writing NaN also ends up clearing the
                // override.
                if (value != Math.Round(_ImperviousRunoffLess10years, 3))
                {
                    _customImperviousRunoffLess10years = value;
                }
                else
                {
                    _customImperviousRunoffLess10years = Double.NaN;
                }
            }
        }

        
        /// <summary>
        /// Base and override for impervious C2 at ARI of 10 years or more, following the same
        /// NaN-sentinel pattern as the below-10-year pair.
        /// </summary>
        public double _ImperviousRunoffMore10years;
        public double _customImperviousRunoffMore10years = Double.NaN;
        
        public bool isImperviousRunoffMore10yearsEdited
        {
            get
            {
                return !Double.IsNaN(_customImperviousRunoffMore10years);
            }
        }
        /// <summary>
        /// C2 for ARI &gt;= 10 years, the table will lookup 
        /// </summary>
        public double ImperviousRunoffMore10years
        {
            get
            {
                if (isImperviousRunoffMore10yearsEdited)
                {
                    return _customImperviousRunoffMore10years;
                }
                else
                {
                    return _ImperviousRunoffMore10years;
                }
            }
            set
            {
                // Same rule as the other setters: a value equal to the base rounded to three
                // places clears the override instead of storing it.
                if (value != Math.Round(_ImperviousRunoffMore10years, 3))
                {
                    _customImperviousRunoffMore10years = value;
                }
                else
                {
                    _customImperviousRunoffMore10years = Double.NaN;
                }
            }
        }

        #endregion




        #region 2. Pervious Area


        /// <summary>
        /// catchment land pervious surface condition, for example turfing, bushing. 
        /// </summary>
        public string PerviousLandUse
        {
            get;
            set;
        }
        /// <summary>
        /// catchment area(A) ,unit: ha  1 ha=10000 m^2 
        /// </summary>
        public double PerviousArea
        {
            get;
            set;
        }

        /// <summary>
        /// Base and override for pervious C1 below 10 years, following the same NaN-sentinel
        /// pattern.
        /// </summary>
        public double _PerviousRunoffLess10years;
        public double _customPerviousRunoffLess10years = Double.NaN;
        public bool isPerviousRunoffLess10yearsEdited
        {
            get
            {
                return !Double.IsNaN(_customPerviousRunoffLess10years);
            }
        }

        /// <summary>
        /// C1 for ARI &lt; 10 years, the table will lookup
        /// </summary>
        public double PerviousRunoffLess10years
        {
            get
            {
                if (isPerviousRunoffLess10yearsEdited)
                {
                    return _customPerviousRunoffLess10years;
                }
                else
                {
                    return _PerviousRunoffLess10years;
                }
            }
            set
            {
                // A value equal to the rounded base clears the override; any other value, compared
                // exactly, becomes the override.
                if (value != Math.Round(_PerviousRunoffLess10years, 3))
                {
                    _customPerviousRunoffLess10years = value;
                }
                else
                {
                    _customPerviousRunoffLess10years = Double.NaN;
                }
            }
        }

        /// <summary>
        /// Base and override for pervious C1 at ARI of 10 years or more.
        /// </summary>
        public double _PerviousRunoffMore10years;
        public double _customPerviousRunoffMore10years = Double.NaN;
        public bool isPerviousRunoffMore10yearsEdited
        {
            get
            {
                return !Double.IsNaN(_customPerviousRunoffMore10years);
            }
        }
        /// <summary>
        /// C1 for ARI &gt;= 10 years, the table will lookup
        /// </summary>
        public double PerviousRunoffMore10years
        {
            get
            {
                if (isPerviousRunoffMore10yearsEdited)
                {
                    return _customPerviousRunoffMore10years;
                }
                else
                {
                    return _PerviousRunoffMore10years;
                }
            }
            set
            {
                // A value equal to the rounded base clears the override; any other value becomes
                // the override.
                if (value != Math.Round(_PerviousRunoffMore10years, 3))
                {
                    _customPerviousRunoffMore10years = value;
                }
                else
                {
                    _customPerviousRunoffMore10years = Double.NaN;
                }
            }
        }
        #endregion


        #endregion


        /// <summary>
        /// Writes format tag 2, then fields in the exact order that case 2 of Deserialize reads
        /// them. Base and override are written separately, NaN included, so the edited state
        /// survives a round trip. BinaryWriter.Write(string) rejects null, so Name and both
        /// land-use strings must be set before calling.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            Int32 serializeType = 2;
            writer.Write(serializeType);
            writer.Write(this.Name);
            writer.Write(this.ImperviousLandUse);
            writer.Write(this.ImperviousArea);
            writer.Write(_ImperviousRunoffLess10years);
            writer.Write(_customImperviousRunoffLess10years);
            writer.Write(_ImperviousRunoffMore10years);
            writer.Write(_customImperviousRunoffMore10years);
            writer.Write(this.PerviousLandUse);
            writer.Write(this.PerviousArea);
            writer.Write(_PerviousRunoffLess10years);
            writer.Write(_customPerviousRunoffLess10years);
            writer.Write(_PerviousRunoffMore10years);
            writer.Write(_customPerviousRunoffMore10years);
        }

        public void Deserialize(BinaryReader reader)
        {
            Int32 serializeType = reader.ReadInt32();
            // Format 0 reads nothing and leaves the object as it was. Any unlisted tag also reads
            // nothing.
            switch (serializeType)
            {
                case 0:
                    break;
                // Format 1 has no override fields, so the overrides keep their current values,
                // which are NaN on a fresh object, and every coefficient reads as its base.
                case 1:
                    {
                        this.Name = reader.ReadString();
                        this.ImperviousLandUse = reader.ReadString();
                        this.ImperviousArea = reader.ReadDouble();
                        this._ImperviousRunoffLess10years = reader.ReadDouble();
                        this._ImperviousRunoffMore10years = reader.ReadDouble();
                        this.PerviousLandUse = reader.ReadString();
                        this.PerviousArea = reader.ReadDouble();
                        this._PerviousRunoffLess10years = reader.ReadDouble();
                        this._PerviousRunoffMore10years = reader.ReadDouble();
                        break;
                    }
                // Must mirror the write order in Serialize field for field, or every later value
                // is read from the wrong offset.
                case 2:
                    {
                        this.Name = reader.ReadString();
                        this.ImperviousLandUse = reader.ReadString();
                        this.ImperviousArea = reader.ReadDouble();
                        this._ImperviousRunoffLess10years = reader.ReadDouble();
                        this._customImperviousRunoffLess10years = reader.ReadDouble();
                        this._ImperviousRunoffMore10years = reader.ReadDouble();
                        this._customImperviousRunoffMore10years = reader.ReadDouble();
                        this.PerviousLandUse = reader.ReadString();
                        this.PerviousArea = reader.ReadDouble();
                        this._PerviousRunoffLess10years = reader.ReadDouble();
                        this._customPerviousRunoffLess10years = reader.ReadDouble();
                        this._PerviousRunoffMore10years = reader.ReadDouble();
                        this._customPerviousRunoffMore10years = reader.ReadDouble();
                        break;
                    }
            }
        }



        /// <summary>
        /// Delegates to the shared Copy.CopyObject helper with this object as the source.
        /// </summary>
        public void CopyTo(CatchmentRunoffCoefficient target)
        {
            Copy.CopyObject(this, target);
        }

        /// <summary>
        /// The same helper with the arguments reversed, so this object is the target.
        /// </summary>
        public void CopyFrom(CatchmentRunoffCoefficient source)
        {
            Copy.CopyObject(source, this);
        }
    }
}
