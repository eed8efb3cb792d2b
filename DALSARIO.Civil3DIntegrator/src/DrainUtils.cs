/*
 * Keeps drain dimension catalogues and Civil 3D part sizes in step. SyncPartInformation uses the
 * mapping's drain shape to pick a factory that turns a PartSize into the matching dimensions
 * object. GenerateDimensionList then adds one entry for each part size that Contains, through the
 * IsTheSame overloads, cannot find among the existing dimensions. CreatePartSizeFromDALSARIO works
 * the other way, filling a new SizeFilterRecord for a part family from a drain's dimensions. Every
 * comparison rounds both sides to limits.NSignificantDigit decimal places, so one setting governs
 * both catalogue growth and drain matching.
 */
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using DALSARIO.Civil3DIntegrator.Extensions;
using System;
using System.Collections.Generic;
using DALSARIO.DraNet.Data.DrainTypes;
using DALSARIO.DraNet.Data.DrainDimensions;
using DALSARIO.Civil3DIntegrator.Data.Parameters;
using DALSARIO.DraNet.Data;

namespace DALSARIO.Civil3DIntegrator
{
    public static partial class DrainUtils
    {
        /// <summary>
        /// Mutates drainType.Dimensions in place and never removes entries. drainTypesTemplate is
        /// read only for the W1Ratio of half-round and block shapes. An unhandled shape throws
        /// before anything is added.
        /// </summary>
        public static void SyncPartInformation(DrainPipeMapping info, DrainTypes drainTypesTemplate, DrainType drainType, List<PartSize> c3DPartList, Limits limits)
        {
            //Diameter Bases
            if (info.DrainShape == DrainTypes.ID.PipeCulvert)
            {
                // Only the inner diameter is taken from the part; every other PipeCulvert value
                // comes from its constructor.
                GenerateDimensionList(c3DPartList, drainType, (pS) => new PipeCulvert(drainType) { InnerDiameter = pS.GetDiameterMM() }, limits);
            }
            else if (info.DrainShape == DrainTypes.ID.BoxCulvert)
            {
                GenerateDimensionList(c3DPartList, drainType, (ps) => { var (w, h) = ps.GetBoxDimensionMM(); return new BoxCulvert(drainType) { InnerWidth = w, Height = h }; }, limits);
            }

            //InnerWidth, Height bases
            else if (info.DrainShape == DrainTypes.ID.Box)
            {
                GenerateDimensionList(c3DPartList, drainType, (ps) => { var (w, h) = ps.GetBoxDimensionMM(); return new Box(drainType) { Width = w, Height = h }; }, limits);
            }
            else if (info.DrainShape == DrainTypes.ID.UDrainStandard)
            {
                // The 70 values are fixed and are not read from the part.
                GenerateDimensionList(c3DPartList, drainType, (ps) => { var (w, h) = ps.GetBoxDimensionMM(); return new UDrainStandard(drainType) { Width = w, Height = h, td = 70, MaterialThickness = 70 }; }, limits);
            }
            else if (info.DrainShape == DrainTypes.ID.UDrainDWF)
            {
                // c is half the width, so a part 600 wide gives c = 300.
                GenerateDimensionList(c3DPartList, drainType, (ps) => { var (w, h) = ps.GetBoxDimensionMM(); return new UDrainDWF(drainType) { Width = w, Height = h, c = w / 2, e = 70, td = 70, MaterialThickness = 70 }; }, limits);
            }
            else if (info.DrainShape == DrainTypes.ID.HalfRound)
            {
                // W2 comes from the template ratio; for example, width 600 with W1Ratio 1.5 gives
                // W2 = 400. The part's height is ignored.
                GenerateDimensionList(c3DPartList, drainType, (ps) => { var (w, h) = ps.GetBoxDimensionMM(); return new HalfRound(drainType) { W1 = w, W2 = w / drainTypesTemplate.HalfRoundIteration.W1Ratio, MaterialThickness = 70 }; }, limits);
            }
            else if (info.DrainShape == DrainTypes.ID.VShape)
            {
                // The width is split evenly, so 600 gives W1 = W2 = 300.
                GenerateDimensionList(c3DPartList, drainType, (ps) => { var (w, h) = ps.GetBoxDimensionMM(); return new VShape(drainType) { W1 = w / 2, W2 = w / 2, Height = h, MaterialThickness = 70 }; }, limits);
            }
            else if (info.DrainShape == DrainTypes.ID.Block)
            {
                // W1 and H2 are set from width and height, which are exactly the two fields the
                // Block case of IsTheSame compares.
                GenerateDimensionList(c3DPartList, drainType, (ps) => { var (w, h) = ps.GetBoxDimensionMM(); return new Block(drainType) { W1 = w, W2 = w / drainTypesTemplate.BlockIteration.W1Ratio, H2 = h, MaterialThickness = 70 }; }, limits);
            }
            else if (info.DrainShape == DrainTypes.ID.Trapezoid)
            {
                // W2 follows from the height, not the width, so height 400 gives W2 = 200.
                GenerateDimensionList(c3DPartList, drainType, (ps) => { var (w, h) = ps.GetBoxDimensionMM(); return new Trapezoid(drainType) { Height = h, W1 = w, W2 = h / 2, MaterialThickness = 70 }; }, limits);
            }
            else
                throw new NotImplementedException($"{info.DrainShape} not yet implemented for synchronization");
        }

        /// <summary>
        /// The constructor delegate is called only for part sizes that have no matching entry, and
        /// each object it returns is appended to drainType.Dimensions.
        /// </summary>
        private static void GenerateDimensionList(List<PartSize> c3DPartList, DrainType drainType, Func<PartSize, DimensionsBase> constructor, Limits limits)
        {
            foreach (PartSize partSize in c3DPartList)
            {
                // Contains scans the live collection, so entries added earlier in this loop also
                // count. A repeated part size is skipped whenever IsTheSame matches it to that new
                // entry.
                if (!Contains(drainType.ID, drainType.Dimensions, partSize, limits))
                {
                    var p = constructor(partSize);
                    drainType.Dimensions.Add(p);
                }
            }
        }

        /// <summary>
        /// Performs a linear scan that stops at the first match. An empty collection returns false,
        /// so every part size is added.
        /// </summary>
        private static bool Contains(DrainTypes.ID id, System.Collections.ObjectModel.ObservableCollection<DimensionsBase> dimensions, PartSize partSize, Limits limits)
        {
            foreach (var dimensionBase in dimensions)
            {
                if (IsTheSame(partSize, dimensionBase, id, limits))
                    return true;
            }
            return false;
        }

        public static bool IsTheSame(Pipe pipe, Drain newDALSARIOPipe, Limits limits)
        {
            // Delegates using the drain's own dimension and type ID, so the drain's type decides
            // how the comparison is made.
            return IsTheSame(pipe, newDALSARIOPipe.Dimension, newDALSARIOPipe.DrainType.ID, limits);
        }

        public static bool IsTheSame(PartSize partSize, Drain newDALSARIOPipe, Limits limits)
        {
            return IsTheSame(partSize, newDALSARIOPipe.Dimension, newDALSARIOPipe.DrainType.ID, limits);
        }

        /// <summary>
        /// Takes the part's measurements as delegates so only the one the type needs is evaluated:
        /// PipeCulvert calls only diameterFunc, and each other handled type calls only boxDimFunc.
        /// dimensionBase must be of the class its case casts to, or an InvalidCastException is
        /// thrown. Unknown ids return false, so Contains treats the size as missing.
        /// </summary>
        private static bool IsTheSame(Func<double> diameterFunc, Func<Tuple<double, double>> boxDimFunc, DimensionsBase dimensionBase, DrainTypes.ID id, Limits limits)
        {
            switch (id)
            {
                case DrainTypes.ID.PipeCulvert:
                    // With NSignificantDigit 1, 600.04 and 599.96 both become 600.0 and match,
                    // while 600.06 becomes 600.1 and does not. Math.Round throws for digit counts
                    // outside 0 to 15 and rounds midpoints to even.
                    return Math.Round(((PipeCulvert)dimensionBase).InnerDiameter, (int)limits.NSignificantDigit) == Math.Round(diameterFunc(), (int)limits.NSignificantDigit);
                case DrainTypes.ID.Box:
                case DrainTypes.ID.UDrainStandard:
                case DrainTypes.ID.UDrainDWF:
                    // Both U-drain types are compared as a Box, by total width and height through
                    // IsDimensionSame.
                    return IsDimensionSame(((Box)dimensionBase), boxDimFunc(), limits);
                case DrainTypes.ID.BoxCulvert:
                    return IsDimensionSame((BoxCulvert)dimensionBase, boxDimFunc(), limits);
                case DrainTypes.ID.VShape:
                    return IsDimensionSame((VShape)dimensionBase, boxDimFunc(), limits);
                case DrainTypes.ID.HalfRound:
                    // Only the width: SyncPartInformation builds a half-round from the part's
                    // width alone.
                    return Math.Round(((HalfRound)dimensionBase).W1, (int)limits.NSignificantDigit) == Math.Round(boxDimFunc().Item1, (int)limits.NSignificantDigit);
                case DrainTypes.ID.Block:
                    var (blockWidth, blockHeight) = boxDimFunc();
                    // Block compares W1 and H2 directly instead of using IsDimensionSame, which
                    // would compare TotalWidth.
                    return Math.Round(((Block)dimensionBase).W1, (int)limits.NSignificantDigit) == Math.Round(blockWidth, (int)limits.NSignificantDigit) && Math.Round(((Block)dimensionBase).H2, (int)limits.NSignificantDigit) == Math.Round(blockHeight, (int)limits.NSignificantDigit);
                case DrainTypes.ID.Trapezoid:
                    return IsDimensionSame((Trapezoid)dimensionBase, boxDimFunc(), limits);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Item1 of the tuple is the width and Item2 is the height. The width is compared against
        /// TotalWidth, and both rounded values must match.
        /// </summary>
        private static bool IsDimensionSame(IPrefabBoxyDrain trapezoid, Tuple<double, double> partInfoBox, Limits limits)
        {
            var (w, h) = partInfoBox;
            return Math.Round(trapezoid.TotalWidth, (int)limits.NSignificantDigit) == Math.Round(w, (int)limits.NSignificantDigit) && Math.Round(trapezoid.Height, (int)limits.NSignificantDigit) == Math.Round(h, (int)limits.NSignificantDigit);
        }

        /// <summary>
        /// Which parameters are written depends on the family's shape, not on the drain: a box
        /// family receives width and height, and any other family receives only a diameter.
        /// </summary>
        public static SizeFilterRecord CreatePartSizeFromDALSARIO(PartFamily partFamily, Drain pipeDALSARIO)
        {
            var sizeRecord = new SizeFilterRecord(partFamily);

            if (partFamily.GetPartShape() == PartsShape.Box)
            {
                // Writes the first parameter, at index 0, of each inner-size context.
                var parWidth = sizeRecord.GetParamByContextAndIndex(PartContextType.PipeInnerWidth, 0);
                var parHeight = sizeRecord.GetParamByContextAndIndex(PartContextType.PipeInnerHeight, 0);

                switch (pipeDALSARIO.DrainType.ID)
                {
                    case DrainTypes.ID.Block:
                        parWidth.Value = ((Block)pipeDALSARIO.Dimension).W1;
                        parHeight.Value = ((Block)pipeDALSARIO.Dimension).H2;
                        break;
                    case DrainTypes.ID.Box:
                    case DrainTypes.ID.UDrainStandard:
                    case DrainTypes.ID.UDrainDWF:
                        parWidth.Value = ((Box)pipeDALSARIO.Dimension).Width;
                        parHeight.Value = ((Box)pipeDALSARIO.Dimension).Height;
                        break;
                    case DrainTypes.ID.BoxCulvert:
                        parWidth.Value = ((BoxCulvert)pipeDALSARIO.Dimension).InnerWidth;
                        parHeight.Value = ((BoxCulvert)pipeDALSARIO.Dimension).Height;
                        break;
                    case DrainTypes.ID.HalfRound:
                        parWidth.Value = ((HalfRound)pipeDALSARIO.Dimension).W1;
                        parHeight.Value = ((HalfRound)pipeDALSARIO.Dimension).H2;
                        break;
                    case DrainTypes.ID.Trapezoid:
                        // Trapezoid and VShape write TotalWidth, which is the same value
                        // IsDimensionSame compares against.
                        parWidth.Value = ((Trapezoid)pipeDALSARIO.Dimension).TotalWidth;
                        parHeight.Value = ((Trapezoid)pipeDALSARIO.Dimension).Height;
                        break;
                    case DrainTypes.ID.VShape:
                        parWidth.Value = ((VShape)pipeDALSARIO.Dimension).TotalWidth;
                        parHeight.Value = ((VShape)pipeDALSARIO.Dimension).Height;
                        break;
                    default:
                        parWidth.Value = ((VShape)pipeDALSARIO.Dimension).TotalWidth;
                        parHeight.Value = ((VShape)pipeDALSARIO.Dimension).Height;
                        break;
                }
            }
            else
            {
                // this is diameter or size1
                var pDia = sizeRecord.GetParamByContextAndIndex(PartContextType.PipeInnerDiameter, 0);

                switch (pipeDALSARIO.DrainType.ID)
                {
                    case DrainTypes.ID.PipeCulvert:
                        pDia.Value = ((PipeCulvert)pipeDALSARIO.Dimension).InnerDiameter;
                        break;
                    // these do not have diameter anywhere
                    case DrainTypes.ID.HalfRound:
                    case DrainTypes.ID.VShape:
                    case DrainTypes.ID.Block:
                    case DrainTypes.ID.BoxCulvert:
                    case DrainTypes.ID.Box:
                    case DrainTypes.ID.UDrainStandard:
                    case DrainTypes.ID.UDrainDWF:
                    default:
                        // Every drain that is not a PipeCulvert gets a zero diameter when placed
                        // in a non-box family.
                        pDia.Value = 0;
                        break;
                }
            }

            // The record is returned without being stored anywhere; what happens to it is left to
            // the caller.
            return sizeRecord;
        }
    }
}
