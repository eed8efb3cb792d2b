/*
 * Holds the pre-development catchment inputs of a detention pond project and turns them into a
 * rounded time of concentration (Tc). ComputeTc takes the parent's catchment area, the flow path
 * length and the flow path slope and runs a natural-catchment Tc calculation on them. It rounds
 * the result with InflowHydrograph.ApproxDuration, updates the sub-area provider and marks the
 * parent incomplete. The minor and major hydrograph and effective-rainfall results are then looked
 * up by that rounded Tc.
 */
using DALSARIO.Parameters;
using DALSARIO.PondCAD.Engine.DetPond;
using DALSARIO.PondCAD.Engine.IDF;
using System.Collections.Generic;
using System.IO;

namespace DALSARIO.PondCAD.Project
{
    public sealed class DetPondPreDevelopment : BaseDetPondDevelopment, Utilities.Interface.IMESSerialize, Utilities.Interface.IMESCopy<DetPondPreDevelopment>
    {
        public void ResetSubCatchmentAreas()
        {
            SubAreaProvider.Reset();
        }

        public double FlowPathLength { set; get; } = 400;//[units in meter]

        double S = 2;
        /// <summary>
        /// A slope of zero or below is stored as 0.01, so setting -3 or 0 yields 0.01, while 2.5
        /// stays 2.5.
        /// </summary>
        public double FlowPathSlope { set => S = (S = value) <= 0 ? 0.01 : S; get => S; }//[unit in %]

        public bool InHectare => true;

        /// <summary>
        /// Tc is computed right away, so the parent's CatchmentArea must already hold a value when
        /// this constructor runs.
        /// </summary>
        public DetPondPreDevelopment(IDetPondProject parent) : base(parent, false)
        {
            ComputeTc();
        }

        #region Graph

        /// <summary>
        /// The null-conditional returns null until the minor graph exists, and results are looked
        /// up at the rounded Tc, not the raw one.
        /// </summary>
        public IList<InflowResult> GetInflowResultsMinor(bool pervious)
            => _graphMinor?[RoundedTc, pervious];
        public InflowHydrograph.TcInflowsMap? GetInflowResultsMinor()
            => _graphMinor?[RoundedTc];
        public IList<InflowResult> GetInflowResultsMajor(bool pervious)
            => _graphMajor?[RoundedTc, pervious];
        public InflowHydrograph.TcInflowsMap? GetInflowResultsMajor()
            => _graphMajor?[RoundedTc];

        public IList<EffectiveRainfallResult> GetERResultMinor(bool pervious)
        {
            if (_graphMinor == null) return null;
            return pervious ? _graphMinor.GetERPervious(RoundedTc) : _graphMinor.GetERImpervious(RoundedTc);
        }
        public IList<EffectiveRainfallResult> GetERResultMajor(bool pervious)
        {
            if (_graphMajor == null) return null;
            return pervious ? _graphMajor.GetERPervious(RoundedTc) : _graphMajor.GetERImpervious(RoundedTc);
        }
        #endregion

        public override double TcComputed
        {
            get
            {
                // The area is passed in hectares and the length converted from metres to
                // kilometres, so the default 400 m becomes 0.4 km.
                ITimeFlowCalc timeFlowCalc = new NaturalCatchmentFTC
                {
                    AreaInKM2 = !InHectare,
                    Area = _parent.CatchmentArea,
                    L = Engine.Converter.UnitConverter.FromMToKm(FlowPathLength),
                    S = FlowPathSlope
                };
                timeFlowCalc.Calculate();
                return timeFlowCalc.Value;
            }
        }
        public override void ComputeTc()
        {
            double tcReal = TcComputed;
            // The rounded duration, not the raw Tc, keys the graph lookups and the sub-area
            // update.
            _roundedTc = InflowHydrograph.ApproxDuration(tcReal);
            SubAreaProvider.Update(_roundedTc);
            _parent.ProjectProgress = ProjectStateEnum.Incomplete;
        }
        #region Serialize
        public override void Serialize(BinaryWriter writer)
        {
            int ver = 100;
            writer.Write(ver);
            base.Serialize(writer);
            writer.Write(FlowPathLength);
            writer.Write(FlowPathSlope);
        }
        private void DesrializeVer100(BinaryReader reader)
        {
            base.Deserialize(reader);
            FlowPathLength = reader.ReadDouble();
            FlowPathSlope = reader.ReadDouble();
        }
        public override void Deserialize(BinaryReader reader)
        {
            // Only version 100 is read, and any other tag leads to ResetOutput instead of reading
            // the fields. The slope read back still passes through the clamping setter.
            if (reader.ReadInt32() == 100)
            {
                DesrializeVer100(reader);
            }
            else
            {
                ResetOutput();
            }
        }
        #endregion

        #region Copy predev
        public void CopyTo(DetPondPreDevelopment target) => Utilities.Interface.Copy.CopyObject(this, target);
        public void CopyFrom(DetPondPreDevelopment source) => Utilities.Interface.Copy.CopyObject(source, this);
        #endregion
    }
}
