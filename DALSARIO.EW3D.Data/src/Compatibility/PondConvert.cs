/*
 * Converts an older pond into a platform of Pond type. The public Convert copies the pond's
 * general settings, then walks the pond's boundaries and hands each boundary's slope to the
 * private Convert overload. That overload builds a SlopeEdge and, when a drain is present, picks
 * the drain class from the drain's declared type. The two overloads share a name and differ only
 * by parameter type, so the SlopeProperty argument decides which one runs.
 */
using System;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.EW3D.EWData.MidPoints;
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data.Entities;

namespace DALSARIO.EW3D.Data.Compatibility
{
    using Platform = DALSARIO.EW3D.Data.Entities.Platform;
    /// <summary>
    /// Turns an older-format pond into a Pond-type platform, carrying over its general settings and
    /// edge slopes.
    /// </summary>
    public class PondConvert
    {
        /// <summary>
        /// Returns a new Platform on each call. A null pond, or a null Boundaries collection,
        /// throws when it is read.
        /// </summary>
        public DALSARIO.EW3D.Data.Entities.Platform Convert(EW3D.EWData.MidPoints.Pond pond, double dMaxSlope = 0.0)
        {
            Platform platform = new Platform();
            platform.PavementThickness = pond.PavementThickness;
            // The type is set to Pond whatever the source holds, since every pond becomes this
            // kind of platform.
            platform.Type = DALSARIO.EW3D.Data.Entities.PlatformType.Pond;
            platform.Mark = pond.Mark;
            platform.GenerateExtras = pond.GenerateExtras;
            platform.XProperties = pond.XProperties;
            platform.FixHeight = pond.FixHeight;
            platform.PondPrjName = pond.PondPrjName;
            foreach (var boundary in pond.Boundaries)
            {
                // Edges[EdgeCount] indexes one past the last edge, and a new platform has no
                // edges.
                DALSARIO.EW3D.Data.Entities.PlatformEdge pe = platform.Edges[platform.EdgeCount];
                // This single-argument call resolves to the private SlopeProperty overload. A
                // boundary with a null slope still yields a SlopeEdge, filled with the fixed
                // defaults.
                SlopeEdge slopeEdge = Convert( boundary.Slope);
                pe.Slope = slopeEdge;
            }
            return platform;
        }

        /// <summary>
        /// A missing slope becomes a no-direction slope with fixed values; otherwise the direction
        /// is cast across enums, so their numbers must match.
        /// </summary>
        private SlopeEdge Convert(SlopeProperty slopeProperty)
        {
            if (slopeProperty == null)
            {
                SlopeEdge none = new SlopeEdge(SlopeDirection.None);
                none.MaxSlopeHeight = 2000.0;
                none.SlopeRatio = 2.0;
                none.BermLength = 300.0;
                return none;
            }
            SlopeEdge slopeEdge = new SlopeEdge((SlopeDirection)slopeProperty.Direction);
            slopeEdge.MaxSlopeHeight = slopeProperty.MaxSlopeHeight;
            slopeEdge.SlopeRatio = slopeProperty.SlopeRatio;
            slopeEdge.BermLength = slopeProperty.BermLength;
            // With no drain object, SlopeDrain is not assigned and keeps whatever the SlopeEdge
            // constructor gave it.
            if (slopeProperty.SlopeDrain != null)
            {
                // The declared DrainType chooses which source class the drain is cast to. If the
                // drain's runtime class does not match that type, the cast throws
                // InvalidCastException.
                switch (slopeProperty.SlopeDrain.DrainType)
                {
                    case EW3D.EWData.SlopeDrain.EndDrainType.None:
                        slopeEdge.SlopeDrain = new NoneDrain();
                        break;
                    case EW3D.EWData.SlopeDrain.EndDrainType.Inlet:
                        {
                            EW3D.EWData.MidPoints.EndDrainInlet midPrjDrainInlet = (EW3D.EWData.MidPoints.EndDrainInlet)slopeProperty.SlopeDrain;

                            // Two properties are renamed on the way: Elevation takes
                            // DrainElevation, and InletLength takes ToBeDisplayedInletLength. The
                            // rest map by matching names.
                            slopeEdge.SlopeDrain = new InletDrain(){ 
                                Direction = midPrjDrainInlet.Direction, 
                                Elevation = midPrjDrainInlet.DrainElevation,
                                InletMark = midPrjDrainInlet.InletMark,
                                InletLength = midPrjDrainInlet.ToBeDisplayedInletLength,
                                IsCreated = midPrjDrainInlet.IsCreated,
                                IsUserDefineElevation = midPrjDrainInlet.IsUserDefineElevation,
                                MaxCutDepth = midPrjDrainInlet.MaxCutDepth,
                                MaxFillHeight = midPrjDrainInlet.MaxFillHeight,
                                SlopeInMaxHeight = midPrjDrainInlet.SlopeInMaxHeight,
                                SlopeInRatio = midPrjDrainInlet.SlopeInRatio,
                                SlopeOutRatio = midPrjDrainInlet.SlopeOutRatio,
                                SlopeOutMaxHeight = midPrjDrainInlet.SlopeOutMaxHeight};
                            break;
                        }
                    // Ditch and Trench drains both come in as EndDrainTrench and become the same
                    // TrenchDrain.
                    case EW3D.EWData.SlopeDrain.EndDrainType.Ditch:
                        {
                            // This case builds the same TrenchDrain as the Trench case below. A
                            // converted ditch therefore cannot be told apart from a trench by its
                            // drain class.
                            EW3D.EWData.MidPoints.EndDrainTrench trench = (EW3D.EWData.MidPoints.EndDrainTrench)slopeProperty.SlopeDrain;
                            slopeEdge.SlopeDrain = new TrenchDrain() { 
                                Direction = trench.Direction, 
                                StartElevation = trench.StartElevation,
                                EndElevation = trench.EndElevation,
                                Slope = trench.Slope,
                                IsCreated = trench.IsCreated,
                                IsFinished = trench.IsFinished,
                                StartMark = trench.StartMark,
                                EndMark = trench.EndMark,
                                SlopeInMaxHeight = trench.SlopeInMaxHeight,
                                SlopeInRatio = trench.SlopeInRatio,
                                SlopeOutRatio = trench.SlopeOutRatio,
                                SlopeOutMaxHeight = trench.SlopeOutMaxHeight };
                            break;
                        }
                    case EW3D.EWData.SlopeDrain.EndDrainType.Trench:
                        {
                            EW3D.EWData.MidPoints.EndDrainTrench trench = (EW3D.EWData.MidPoints.EndDrainTrench)slopeProperty.SlopeDrain;
                            // The same property mapping as the Ditch case; a change to one case
                            // must be repeated in the other to keep the two consistent.
                            slopeEdge.SlopeDrain = new TrenchDrain()
                            {
                                Direction = trench.Direction,
                                StartElevation = trench.StartElevation,
                                EndElevation = trench.EndElevation,
                                Slope = trench.Slope,
                                IsCreated = trench.IsCreated,
                                IsFinished = trench.IsFinished,
                                StartMark = trench.StartMark,
                                EndMark = trench.EndMark,
                                SlopeInMaxHeight = trench.SlopeInMaxHeight,
                                SlopeInRatio = trench.SlopeInRatio,
                                SlopeOutRatio = trench.SlopeOutRatio,
                                SlopeOutMaxHeight = trench.SlopeOutMaxHeight 
                            };
                            break;
                        }
                    // Any other drain type leaves SlopeDrain unset.
                    default: break;
                }
            }
            // Every path through this method reaches this return with a newly built SlopeEdge,
            // including the case where no drain branch matched.
            return slopeEdge;
        }
    }
}
