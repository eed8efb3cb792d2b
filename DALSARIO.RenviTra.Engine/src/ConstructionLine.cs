/*
 * Models a straight plan segment between two IPPoint points that also carries road design
 * attributes: location, design standard ID, category, terrain, a design speed capped by the
 * standards lookup, and left and right crossfall rates. The points and crossfall rates live in the
 * ObservableObject property store through Get and Set. Length and bearing are recomputed from the
 * points on every read. Serialize and Deserialize must keep the same field order.
 */
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.RenviTra.Engine.Standards;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.RenviTra.Engine
{
    public class ConstructionLine : ObservableObject, IRoadSpec, IStraightLineSegment, IMESCopy<ConstructionLine>, IMESSerialize, ICrossFallRateSpec
    {
        public const string CrossfallRateLeftProperty = "CrossfallRateLeft";
        public const string CrossfallRateRightProperty = "CrossfallRateRight";

        public ConstructionLine(IRoadStandards stds)
            : this(new IPPoint(), new IPPoint(), stds)
        { }



        public ConstructionLine(IPPoint firstPoint, IPPoint secondPoint, IRoadStandards stds)
        {
            this.FirstPoint = firstPoint;
            this.SecondPoint = secondPoint;
            this.StandardsProvider = stds;
        }

        public IPPoint FirstPoint
        {
            get { return Get<IPPoint>("FirstPoint"); }
            set { Set<IPPoint>(value, "FirstPoint"); }
        }

        public IPPoint SecondPoint
        {
            get { return Get<IPPoint>("SecondPoint"); }
            set { Set<IPPoint>(value, "SecondPoint"); }
        }

        /// <summary>
        /// Recomputed from both points on every read; the Delegator attributes list the coordinates
        /// it depends on, and the setter discards the assigned value.
        /// </summary>
        [Delegator("FirstPoint", "E")]
        [Delegator("FirstPoint", "N")]
        [Delegator("SecondPoint", "E")]
        [Delegator("SecondPoint", "N")]
        public double Length
        {
            get 
            {
                return Geometry.XMath.Distance2D(FirstPoint.ToPointD(), SecondPoint.ToPointD());
            }
            set { }
        }

        /// <summary>
        /// Whole-circle bearing in radians, measured from north towards east, in [0, 2π):
        /// atan(dE/dN) is shifted by π or 2π by quadrant. For example, dE = 1, dN = -1 gives -π/4 +
        /// π = 3π/4, and dE = -1, dN = 1 gives -π/4 + 2π = 7π/4. With dN = 0 the division gives
        /// ±infinity, so due west comes out as 3π/2. Coincident points give NaN.
        /// </summary>
        public double Bearing
        {
            get
            {
                double dE = SecondPoint.E - FirstPoint.E;
                double dN = SecondPoint.N - FirstPoint.N;
                double tanN = System.Math.Atan(dE / dN);
                if (dE >= 0 && dN < 0)
                    tanN = tanN + System.Math.PI;
                if (dE < 0 && dN >= 0)
                    tanN = tanN + 2 * System.Math.PI;
                if (dE < 0 && dN < 0)
                    tanN = tanN + System.Math.PI;
                return tanN;
            }
        }

        public IRoadStandards StandardsProvider { get; private set; }

        #region IRoadSpec
        public bool IsCurve
        {
            get { return false; }
        }

        public TypeOfLocation LocationType { get; set; }
        public string DesignStandardID { get; set; }
        public RoadCategory Category { get; set; }
        public AreaTerrainType TerrainType { get; set; }


        public DALSARIO.RenviTra.Engine.Standards.DesignType Design
        {
            get
            {
                return new DALSARIO.RenviTra.Engine.Standards.DesignType()
                {
                    Category = this.Category,
                    DesignStandardID = this.DesignStandardID,
                    LocationType = this.LocationType,
                    TerrainType = TerrainType
                };
            }
        }
        /// <summary>
        /// Looks up the maximum speed for this standard ID and category, indexed by the terrain
        /// type's ID. Any exception, such as from a null TerrainType or a missing speed entry,
        /// yields 0.
        /// </summary>
        public int MaxDesignSpeed
        {
            get
            {
                try
                {
                    return this.StandardsProvider.StandardsProvider.GetItem(this.DesignStandardID, this.Category).AllSpeeds[this.TerrainType.ID];
                }
                catch (Exception saa)
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Raw requested speed, serialized as stored. UserDesignSpeed caps it again on read because
        /// the maximum follows category, standard and terrain.
        /// </summary>
        private int _designSpeed = 0; 
        public int UserDesignSpeed
        {
            get 
            {
                int mds = MaxDesignSpeed;
                if (_designSpeed > mds)
                    return mds;
                return _designSpeed;

            }
            // Caps at MaxDesignSpeed, then rounds to the nearest 10 with Math.Round's
            // round-half-to-even rule: 67 becomes 70, 65 becomes 60 and 75 becomes 80. Capping
            // comes first, so a maximum of 67 with an input of 100 stores 70, which the getter
            // then returns as 67.
            set 
            {
                int mds = MaxDesignSpeed;
                if (value > mds)
                    value = mds;
                value = (int)Math.Round(value * 0.1, 0) * 10;
                _designSpeed = value;
            }
        }
        public double CrossfallRateLeft
        {
            get { return Get<double>("CrossfallRateLeft"); }
            set { Set<double>(value, "CrossfallRateLeft"); }
        }

        public double CrossfallRateRight
        {
            get { return Get<double>("CrossfallRateRight"); }
            set { Set<double>(value, "CrossfallRateRight"); }
        }

        public string Mark
        {
            get { return ToString(); }
            set { }
        }
        #endregion




        #region ToString(), ToLine(), ToPointList()

        public override string ToString()
        {
            return FirstPoint.Mark + " - " + SecondPoint.Mark;
        }

        public LineD ToLineD()
        {
            return new LineD(FirstPoint.ToPointD(), SecondPoint.ToPointD());
        }
        #endregion

        public PointD[] GetGeometry()
        {
            return new PointD[] { FirstPoint.ToPointD(), SecondPoint.ToPointD() };
        }

        /// <summary>
        /// Returns segment + 1 evenly spaced points; segment = 4 interpolates at 0, 0.25, 0.5, 0.75
        /// and 1.
        /// </summary>
        public PointD[] GetGeometry(int segment)
        {
            LineD line = ToLineD();
            PointD[] ret = new PointD[segment + 1];
            for (int i = 0; i <= segment; i++)
                ret[i] = line.Interpolate((double)i / segment);
            return ret;
        }

        public PointD GetPoint(double distance, double offset)
        {
            var ln = new LineD(FirstPoint.ToPointD(), SecondPoint.ToPointD());
            return ln.PerpendicularPoint_Abs(offset, distance);
        }

        public bool IsPointOnSegment(PointD pt, out double len)
        {
            return IsPointOnSegment(pt, 0.0001, out len);
        }

        /// <summary>
        /// On success the value from IsPointOnLine is multiplied by the line length, so 0.5 on a
        /// 200-unit segment returns 100. On failure len stays unscaled.
        /// </summary>
        public bool IsPointOnSegment(PointD pt, double tol, out double len)
        {
            LineD ln = new LineD(FirstPoint.ToPointD(), SecondPoint.ToPointD());
            if (ln.IsPointOnLine(pt, tol, out len))
            {
                len *= ln.Length;
                return true;
            }
            return false;
        }


        #region Serializable
        /// <summary>
        /// The field order is the stream format, and Deserialize mirrors it.
        /// BinaryWriter.Write(string) throws on a null DesignStandardID, and a null TerrainType
        /// fails at its Serialize call.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            FirstPoint.Serialize(writer);
            SecondPoint.Serialize(writer);

            writer.Write((int)this.LocationType);
            writer.Write(this.DesignStandardID);
            writer.Write((int)this.Category);
            this.TerrainType.Serialize(writer);
            writer.Write(_designSpeed);
            writer.Write(CrossfallRateLeft);
            writer.Write(CrossfallRateRight);
        }
        /// <summary>
        /// Fills the existing point instances and builds a new AreaTerrainType from the stream. It
        /// assigns _designSpeed directly, so the capping and rounding in UserDesignSpeed are not
        /// reapplied.
        /// </summary>
        public void Deserialize(BinaryReader reader)
        {

            FirstPoint.Deserialize(reader);
            SecondPoint.Deserialize(reader);

            this.LocationType = (TypeOfLocation)reader.ReadInt32();
            this.DesignStandardID = reader.ReadString();
            this.Category = (RoadCategory)reader.ReadInt32();
            this.TerrainType = new AreaTerrainType(reader);
            this._designSpeed = reader.ReadInt32();
            this.CrossfallRateLeft = reader.ReadDouble();
            this.CrossfallRateRight = reader.ReadDouble();
        }

        #endregion

        #region IMESCopy
        public void CopyTo(ConstructionLine target)
        {
            Utilities.Interface.Copy.CopyObject<ConstructionLine>(this, target);
        }

        public void CopyFrom(ConstructionLine source)
        {
            Utilities.Interface.Copy.CopyObject<ConstructionLine>(source, this);
        }
        #endregion
    }
}
