/*
 * Holds the typical slope parameters shown in a property grid: berm width, cut, fill and slope-in
 * ratios and maximum heights, drain type, and projection line limits, with lengths in millimetres.
 * Most setters drop out-of-range input rather than throwing, so the previous value stays.
 * Serialize always writes version 7. Deserialize reads the version and runs a chain of
 * DeserializeVerN methods, each reading the previous version's fields first and then its own, so
 * fields absent from older data keep their current values.
 */
using System;
using System.ComponentModel;
using System.IO;
using DALSARIO.Utilities.Interface;
using DALSARIO.Utilities;

namespace DALSARIO.Parameters.EW3D
{
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public class TypicalSlope : IMESSerialize, IMESCopy<TypicalSlope>
    {
        /// <summary>
        /// Defaults for the projection line and slope limits, applied in LoadDefaults; the setters
        /// do not cap values at these numbers.
        /// </summary>
        private const int MAX_PROJECTION_LINE_INETERVAL = 10;
        private const int MAX_SLOPE_LENGTH = 100;
        private const int MAX_SLOPE_SNAP_ANGLE = 45;

        public TypicalSlope()
        {
            LoadDefaults();
        }

        /// <summary>
        /// Writes the backing fields directly, bypassing the setter checks. SlopeInRatio and
        /// SlopeInMaximumHeight have no backing field and are set through their auto-properties.
        /// </summary>
        public void LoadDefaults()
        {
            m_CutOrFillDepthExceed = 2000; //mm
            m_BermLength = 1500; //mm
            m_CutSlopeRatio = 1.5;// 1 : CutSlopeRatio
            m_CutSlopeMaximumHeight = 4570; //mm
            m_FillSlopeRatio = 2;// 1 : FillSlopeRatio
            m_FillSlopeMaximumHeight = 4570; //mm
            SlopeInRatio = 2;// 1 : SlopeInRatio
            SlopeInMaximumHeight = 4570; //mm
            DrainType = DrainType.VShape;
            m_ChainageInterval = 5;
            m_ProjectionLineInterval = 5000; //mm
            m_ProjectionLineMaxIntervalPerEdge = MAX_PROJECTION_LINE_INETERVAL;
            DrainType = DrainType.VShape;
            m_MaxSlopeLength = MAX_SLOPE_LENGTH;
            m_SlopeSnapAngle = MAX_SLOPE_SNAP_ANGLE;
        }

        #region Properties

        /// <summary>
        /// Leading tab characters order the categories in the property grid. The grid sorts
        /// category names as text and a tab sorts before letters, so three tabs come first, then
        /// two, one and none.
        /// </summary>
        [Category("\t\t\tAuto-Plot Typical Slope")]
        [DisplayName("Cut Or Fill Depth Exceed (mm)")]
        [PropertyOrder(1)]
        [Description("")]
        [Browsable(false)]
        public double CutOrFillDepthExceed
        {
            get { return m_CutOrFillDepthExceed; }
            // Zero or negative input is ignored and the old value kept. Every setter here that has
            // a backing field uses this rule except SlopeSnapAngle, which has its own range.
            set { if (value > 0) m_CutOrFillDepthExceed = value; }
        }

        [Category("\t\t\tAuto-Plot Typical Slope")]
        [DisplayName("Berm Width (mm)")]
        [PropertyOrder(2)]
        [Description("")]
        public double BermLength
        {
            get { return m_BermLength; }
            set { if (value > 0) m_BermLength = value; }
        }

        [Category("\t\tCut Slope")]
        [DisplayName("Ratio 1:x")]
        [PropertyOrder(3)]
        [Description("Ratio 1:x in parameter only serves as the default value for Cut Ratio and Fill Ratio which are located at: Goto input screen, select platform, at property grid, click on a button beside 'Height'.")]
        public double CutSlopeRatio
        {
            get { return m_CutSlopeRatio; }
            set { if (value > 0) m_CutSlopeRatio = value; }
        }

        [Category("\t\tCut Slope")]
        [DisplayName("Maximum Height (mm)")]
        [PropertyOrder(4)]
        [Description("")]
        public double CutSlopeMaximumHeight
        {
            get { return m_CutSlopeMaximumHeight; }
            set { if (value > 0) m_CutSlopeMaximumHeight = value; }
        }

        [Category("\tFill Slope")]
        [DisplayName("Ratio 1:x")]
        [PropertyOrder(5)]
        [Description("Ratio 1:x in parameter only serves as the default value for Cut Ratio and Fill Ratio which are located at: Goto input screen, select platform, at property grid, click on a button beside 'Height'.")]
        public double FillSlopeRatio
        {
            get { return m_FillSlopeRatio; }
            set { if (value > 0) m_FillSlopeRatio = value; }
        }

        [Category("\tFill Slope")]
        [DisplayName("Maximum Height (mm)")]
        [PropertyOrder(6)]
        [Description("")]
        public double FillSlopeMaximumHeight
        {
            get { return m_FillSlopeMaximumHeight; }
            set { if (value > 0) m_FillSlopeMaximumHeight = value; }
        }

        /// <summary>
        /// This is an auto-property with no guard, so unlike the cut and fill ratios it stores any
        /// value, zero or negative included.
        /// </summary>
        [Category("\tSlope In Slope")]
        [DisplayName("Ratio 1:x")]
        [PropertyOrder(7)]
        [Description("Ratio 1:x in parameter only serves as the default value for Slope In ratio which are located at: Goto input screen, select platform, at property grid, click on a button beside 'Height'.")]
        public double SlopeInRatio { get; set; }

        [Category("\tSlope In Slope")]
        [DisplayName("Maximum Height (mm)")]
        [PropertyOrder(8)]
        [Description("")]
        public double SlopeInMaximumHeight { get; set; }

        /// <summary>
        /// DrainTypeConverter turns the grid text back into the enum, so any text other than its
        /// Flat label becomes VShape.
        /// </summary>
        [Category("Earth Drain Type")]
        [DisplayName("Drain Type")]
        [PropertyOrder(1)]
        [Description("")]
        [TypeConverter(typeof(DrainTypeConverter))]
        public DrainType DrainType { get; set; }

        /// <summary>
        /// Hidden from the grid and read-only; its value follows DrainType alone.
        /// </summary>
        [Browsable(false)]
        public double SmallSlope
        {
            // Gives 0 for a Flat drain and 300 mm for any other drain type.
            get { return DrainType == DrainType.Flat ? 0 : 300 /*mm*/; }
        }

        /// <summary>
        /// Hidden from the grid but still saved, from version 3 on.
        /// </summary>
        [Browsable(false)]
        public double ChainageInterval
        {
            get { return m_ChainageInterval; }
            set { if (value > 0) m_ChainageInterval = value; }
        }

        [Category("Projection Line")]
        [DisplayName("Interval (mm)")]
        [Description("Approximate distance between projection lines")]
        public double ProjectionLineInterval
        {
            get { return m_ProjectionLineInterval; }
            set { if (value > 0) m_ProjectionLineInterval = value; }
        }

        [Category("Projection Line")]
        [DisplayName("Maximum interval per edge")]
        [Description("Maximum number of interval per platform edge formed by projection lines")]
        public int ProjectionLineMaxIntervalPerEdge
        {
            get { return m_ProjectionLineMaxIntervalPerEdge; }
            set { if (value > 0) m_ProjectionLineMaxIntervalPerEdge = value; }
        }

        [Category("Projection Line")]
        [DisplayName("Maximum slope segments")]
        [Description("Maximum number of slope platforms created per platform edge for slope in and slope out")]
        public int MaxSlopeLength
        {
            get { return m_MaxSlopeLength; }
            set { if (value > 0) m_MaxSlopeLength = value; }
        }

        [Category("Projection Line")]
        [DisplayName("Slope Snap Angle")]
        [Description("Slope in slopes are extended to the neighbouring, slopeless edge if the angle between the slope direction and the neighbouring edge direction is less than or equal to set value (min. 0, max. 90 degrees).")]
        public int SlopeSnapAngle
        {
            get { return m_SlopeSnapAngle; }
            // Accepts 0 to 90 inclusive: for example, 90 is stored but 91 or -1 is ignored.
            set { if (value >= 0 && value <= 90) m_SlopeSnapAngle = value; }
        }

        #endregion

        #region Member for properties

        private double m_CutOrFillDepthExceed;
        private double m_BermLength;
        private double m_CutSlopeRatio;
        private double m_CutSlopeMaximumHeight;
        private double m_FillSlopeRatio;
        private double m_FillSlopeMaximumHeight;
        private double m_ChainageInterval;
        private double m_ProjectionLineInterval;
        private int m_ProjectionLineMaxIntervalPerEdge;
        private int m_MaxSlopeLength;
        private int m_SlopeSnapAngle;
        #endregion

        #region Serialize

        /// <summary>
        /// Raise this only with a new DeserializeVerN, a new case in Deserialize, and the new
        /// fields appended at the end of Serialize.
        /// </summary>
        private const int SERIALIZE_VERSION = 7;

        /// <summary>
        /// Each field comment marks the version that added it. The order must match the
        /// DeserializeVerN chain exactly, since the record carries no field tags.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            int version = SERIALIZE_VERSION;
            writer.Write(version);              //V1
            writer.Write(m_CutOrFillDepthExceed);
            writer.Write(m_BermLength);
            writer.Write(m_CutSlopeRatio);
            writer.Write(m_CutSlopeMaximumHeight);
            writer.Write(m_FillSlopeRatio);
            writer.Write(m_FillSlopeMaximumHeight);

            writer.Write((int)DrainType);       //V2

            writer.Write(m_ChainageInterval);  //V3

            writer.Write(m_ProjectionLineInterval); //V 4
            writer.Write(m_ProjectionLineMaxIntervalPerEdge);

            writer.Write(m_MaxSlopeLength); // V5

            writer.Write(m_SlopeSnapAngle); // V6

            writer.Write(SlopeInRatio); // V7
            writer.Write(SlopeInMaximumHeight);
        }

        public void Deserialize(BinaryReader reader)
        {
            var version = reader.ReadInt32();
            // Example: a version 4 record runs DeserializeVer4, which reads the version 1 to 3
            // fields through the chain and then the projection line interval and count.
            // MaxSlopeLength, SlopeSnapAngle and the slope-in values keep their current values.
            switch (version)
            {
                case 1:
                    DeserializeVer1(reader);
                    break;
                case 2:
                    DeserializeVer2(reader);
                    break;
                case 3:
                    DeserializeVer3(reader);
                    break;
                case 4:
                    DeserializeVer4(reader);
                    break;
                case 5:
                    DeserializeVer5(reader);
                    break;
                case 6:
                    DeserializeVer6(reader);
                    break;
                case 7:
                    DeserializeVer7(reader);
                    break;
                default:
                    // Unknown versions throw a plain Exception here, not SerializeVersionNotFound.
                    throw new Exception("Invalid Version : DALSARIO.Parameters.EW3D.ParaTypicalSlope.Deserialize");
            }
        }

        /// <summary>
        /// Reads into the backing fields, so loaded values skip the setter checks and zero or
        /// negative numbers are kept as they are.
        /// </summary>
        private void DeserializeVer1(BinaryReader reader)
        {
            m_CutOrFillDepthExceed = reader.ReadDouble();
            m_BermLength = reader.ReadDouble();
            m_CutSlopeRatio = reader.ReadDouble();
            m_CutSlopeMaximumHeight = reader.ReadDouble();
            m_FillSlopeRatio = reader.ReadDouble();
            m_FillSlopeMaximumHeight = reader.ReadDouble();
        }

        private void DeserializeVer2(BinaryReader reader)
        {
            DeserializeVer1(reader);
            DrainType = (DrainType)reader.ReadInt32();
        }

        /// <summary>
        /// Version 3 adds ChainageInterval after the drain type.
        /// </summary>
        private void DeserializeVer3(BinaryReader reader)
        {
            DeserializeVer2(reader);
            m_ChainageInterval = reader.ReadDouble();
        }

        private void DeserializeVer4(BinaryReader reader)
        {
            DeserializeVer3(reader);
            m_ProjectionLineInterval = reader.ReadDouble();
            m_ProjectionLineMaxIntervalPerEdge = reader.ReadInt32();
        }

        private void DeserializeVer5(BinaryReader reader)
        {
            DeserializeVer4(reader);
            m_MaxSlopeLength = reader.ReadInt32();
        }

        private void DeserializeVer6(BinaryReader reader)
        {
            DeserializeVer5(reader);
            m_SlopeSnapAngle = reader.ReadInt32();
        }

        /// <summary>
        /// Version 7 adds the slope-in ratio and maximum height, set through their unguarded
        /// auto-properties.
        /// </summary>
        private void DeserializeVer7(BinaryReader reader)
        {
            DeserializeVer6(reader);
            SlopeInRatio= reader.ReadDouble();
            SlopeInMaximumHeight = reader.ReadDouble();
        }

        #endregion

        #region IMESCopy Members

        /// <summary>
        /// Both copy directions go through Copy.CopyObject: this instance is the source here and
        /// the target in CopyFrom.
        /// </summary>
        public void CopyTo(TypicalSlope target)
        {
            DALSARIO.Utilities.Interface.Copy.CopyObject(this, target);
        }

        public void CopyFrom(TypicalSlope source)
        {
            DALSARIO.Utilities.Interface.Copy.CopyObject(source, this);
        }
        #endregion
    }
}
