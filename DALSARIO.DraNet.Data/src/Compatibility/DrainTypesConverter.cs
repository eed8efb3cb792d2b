/*
 * Translates drain-type definitions in both directions between two models. On one side, each
 * DrainType holds an ObservableCollection of DimensionsBase rows that are linked back to it. On
 * the other, each parameter Drain<T> holds a typed List of dimension records. The public per-kind
 * Convert overloads go from parameter drains to a DrainType, while Convert<T> and the whole-set
 * Convert go the other way by routing each drain ID to a private overload. Every overload first
 * copies the shared colour, freeboard and gradient fields through the matching ConvertBase, then
 * builds a new dimension list, so the target's earlier rows are discarded.
 */
using DALSARIO.DraNet.Data.DrainDimensions;
using DALSARIO.DraNet.Data.DrainTypes;
using DALSARIO.DraNet.Data.Parameters;
using DALSARIO.Parameters.DraNet.Drain;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SUDrain = DALSARIO.Parameters.DraNet.Drain.SUDrain;
using UDrainStandard = DALSARIO.Parameters.DraNet.Drain.UDrainStandard;
using UDrainDWF = DALSARIO.Parameters.DraNet.Drain.UDrainDWF;
using DrainType = DALSARIO.DraNet.Data.DrainTypes.DrainType;

namespace DALSARIO.DraNet.Data.Compatibility
{
    /// <summary>
    /// Holds no state, so one instance can serve any number of conversions in any order.
    /// </summary>
    public class DrainTypesConverter
    {
        /// <summary>
        /// Copies the fields common to every drain kind onto a DrainType. Colour is rebuilt from
        /// its A, R, G and B bytes because the two sides use System.Drawing and
        /// System.Windows.Media colour types, so only the ARGB value carries over.
        /// </summary>
        private void ConvertBase<T>(Drain<T> drain, DrainType res) where T : DrainDimension<T>
        {
            res.ColorByLayer = drain.ColourByLayer;
            res.CustomColor = System.Windows.Media.Color.FromArgb(drain.Colour.A, drain.Colour.R, drain.Colour.G, drain.Colour.B);
            res.Freeboard = drain.FB;
            res.MaxGradient = drain.MaxGradient;
            res.MinGradient = drain.MinGradient;
        }

        /// <summary>
        /// Finds the DrainType under the given ID whose PartFamilyName equals partFamilyName, then
        /// fills a new parameter drain of the matching kind. If several entries share the name,
        /// only the first is used. ChangeType returns an object that lacks IConvertible only when
        /// its runtime type is exactly T; any other T, even a base class, raises
        /// InvalidCastException. T should therefore be the concrete drain class for the ID.
        /// </summary>
        public T Convert<T>(DrainTypes.DrainTypes.ID draintypeID, string partFamilyName, DrainTypes.DrainTypes drainTypesNew) where T : DrainConfigBase
        {
            // This lookup runs before the switch, so an unknown family name throws
            // InvalidOperationException from First even for an ID that has no case below.
            DrainType drain_save = drainTypesNew[draintypeID].First(dtt => dtt.PartFamilyName == partFamilyName);
            switch (draintypeID)
            {
                case DrainTypes.DrainTypes.ID.Block:
                    {
                        BlockDrain d = new BlockDrain();

                        // Block and half-round drains also take the set-wide iteration values from
                        // drainTypesNew; the other kinds have no counterpart.
                        this.Convert(drain_save, drainTypesNew.BlockIteration, d);

                        return (T)System.Convert.ChangeType(d, typeof(T));
                    }
                case DrainTypes.DrainTypes.ID.UDrainDWF:
                    {
                        UDrainDWF d = new UDrainDWF();

                        this.Convert(drain_save, d);

                        return (T)System.Convert.ChangeType(d, typeof(T));
                    }
                case DrainTypes.DrainTypes.ID.UDrainStandard:
                    {
                        UDrainStandard d = new UDrainStandard();

                        this.Convert(drain_save, d);

                        return (T)System.Convert.ChangeType(d, typeof(T));
                    }
                case DrainTypes.DrainTypes.ID.Box:
                    {
                        BoxDrain d = new BoxDrain();

                        this.Convert(drain_save, d);

                        return (T)System.Convert.ChangeType(d, typeof(T));
                    }
                case DrainTypes.DrainTypes.ID.BoxCulvert:
                    {
                        BoxCulvertDrain d = new BoxCulvertDrain();

                        this.Convert(drain_save, d);

                        return (T)System.Convert.ChangeType(d, typeof(T));
                    }
                case DrainTypes.DrainTypes.ID.HalfRound:
                    {
                        HalfRoundDrain d = new HalfRoundDrain();

                        this.Convert(drain_save, drainTypesNew.HalfRoundIteration, d);

                        return (T)System.Convert.ChangeType(d, typeof(T));
                    }
                case DrainTypes.DrainTypes.ID.PipeCulvert:
                    {
                        PipeCulvertDrain d = new PipeCulvertDrain();

                        this.Convert(drain_save, d);

                        return (T)System.Convert.ChangeType(d, typeof(T));
                    }
                case DrainTypes.DrainTypes.ID.Trapezoid:
                    {
                        TrapezoidDrain d = new TrapezoidDrain();

                        this.Convert(drain_save, d);

                        return (T)System.Convert.ChangeType(d, typeof(T));
                    }
                case DrainTypes.DrainTypes.ID.VShape:
                    {
                        VShapeDrain d = new VShapeDrain();

                        this.Convert(drain_save, d);

                        return (T)System.Convert.ChangeType(d, typeof(T));
                    }
                case DrainTypes.DrainTypes.ID.SUDrain:
                    {
                        SUDrain d = new SUDrain();

                        this.Convert(drain_save, d);

                        return (T)System.Convert.ChangeType(d, typeof(T));
                    }
                default:
                    // Reached only for an ID that has no case above; the message names that ID.
                    throw new NotImplementedException($"{draintypeID} not yet implemented");
            }
        }

        /// <summary>
        /// Each row takes H2 and W2 from its parameter dimension but R and H1 from the drain
        /// itself, so every row shares them. W1 is derived per row as Iteration.W1Ratio times W2;
        /// for example, a ratio of 0.5 and W2 of 400 give W1 of 200. The drain-level W1 is not read
        /// here.
        /// </summary>
        public void Convert(BlockDrain drain, DrainType res)
        {
            ConvertBase(drain, res);

            // A fresh collection drops whatever rows res held before; each new row receives res as
            // its owner through its constructor.
            res.Dimensions = new System.Collections.ObjectModel.ObservableCollection<DimensionsBase>();

            foreach (BlockDrainDimension item in drain.Dimensions)
            {
                res.Dimensions.Add(new Block(res) { H2 = item.H2, W2 = item.W2, R = drain.R, H1 = drain.H1, W1 = drain.Iteration.W1Ratio * item.W2 });
            }
        }

        /// <summary>
        /// Parameter H and W become Height and Width, one row per parameter dimension, in the same
        /// order.
        /// </summary>
        public void Convert(BoxDrain drain, DrainType res)
        {
            ConvertBase(drain, res);

            res.Dimensions = new System.Collections.ObjectModel.ObservableCollection<DimensionsBase>();

            foreach (BoxDrainDimension item in drain.Dimensions)
            {
                res.Dimensions.Add(new Box(res) { Height  = item.H, Width = item.W });
            }
        }

        /// <summary>
        /// SU rows carry Cantilever alongside height and width.
        /// </summary>
        public void Convert(SUDrain drain, DrainType res)
        {
            ConvertBase(drain, res);

            res.Dimensions = new System.Collections.ObjectModel.ObservableCollection<DimensionsBase>();

            foreach (SUDrainDimension item in drain.Dimensions)
            {
                res.Dimensions.Add(new DrainDimensions.SUDrain(res) { Height = item.H, Width = item.W, Cantilever = item.Cantilever });
            }
        }

        /// <summary>
        /// Td feeds the row's td; apart from that, the mapping is the same as for box drains.
        /// </summary>
        public void Convert(UDrainStandard drain, DrainType res)
        {
            ConvertBase(drain, res);

            res.Dimensions = new System.Collections.ObjectModel.ObservableCollection<DimensionsBase>();

            foreach (UDrainStandardDimension item in drain.Dimensions)
            {
                res.Dimensions.Add(new DrainDimensions.UDrainStandard(res) { Height = item.H, Width = item.W, td = item.Td });
            }
        }

        /// <summary>
        /// Adds the c and e values of each dimension to the height, width and td mapping.
        /// </summary>
        public void Convert(UDrainDWF drain, DrainType res)
        {
            ConvertBase(drain, res);

            res.Dimensions = new System.Collections.ObjectModel.ObservableCollection<DimensionsBase>();

            foreach (UDrainDWFDimension item in drain.Dimensions)
            {
                res.Dimensions.Add(new DrainDimensions.UDrainDWF(res) { Height = item.H, Width = item.W, td = item.td, c = item.c, e = item.e });
            }
        }

        /// <summary>
        /// D becomes Height and W becomes InnerWidth; the reverse overload maps them back the same
        /// way.
        /// </summary>
        public void Convert(BoxCulvertDrain drain, DrainType res)
        {
            ConvertBase(drain, res);

            res.Dimensions = new System.Collections.ObjectModel.ObservableCollection<DimensionsBase>();

            foreach (BoxCulvertDrainDimension item in drain.Dimensions)
            {
                res.Dimensions.Add(new DrainDimensions.BoxCulvert(res) { Height = item.D, InnerWidth = item.W });
            }
        }

        /// <summary>
        /// Half-round rows keep only W2 per dimension. H1 comes from the drain, and W1 is W1Ratio
        /// times W2 as for block drains; for example, a ratio of 1.25 and W2 of 300 give W1 of 375.
        /// </summary>
        public void Convert(HalfRoundDrain drain, DrainType res)
        {
            ConvertBase(drain, res);

            res.Dimensions = new System.Collections.ObjectModel.ObservableCollection<DimensionsBase>();

            foreach (HalfRoundDrainDimension item in drain.Dimensions)
            {
                res.Dimensions.Add(new DrainDimensions.HalfRound(res) { W2 = item.W2, H1 = drain.H1, W1 = drain.Iteration.W1Ratio * item.W2 });
            }
        }

        /// <summary>
        /// Each row holds a single inner diameter.
        /// </summary>
        public void Convert(PipeCulvertDrain drain, DrainType res)
        {
            ConvertBase(drain, res);

            res.Dimensions = new System.Collections.ObjectModel.ObservableCollection<DimensionsBase>();

            foreach (PipeCulvertDrainDimension item in drain.Dimensions)
            {
                res.Dimensions.Add(new DrainDimensions.PipeCulvert(res) { InnerDiameter = item.Dia });
            }
        }

        /// <summary>
        /// Height comes from H; W1 and W2 are copied under the same names.
        /// </summary>
        public void Convert(TrapezoidDrain drain, DrainType res)
        {
            ConvertBase(drain, res);

            res.Dimensions = new System.Collections.ObjectModel.ObservableCollection<DimensionsBase>();

            foreach (TrapezoidDrainDimension item in drain.Dimensions)
            {
                res.Dimensions.Add(new DrainDimensions.Trapezoid(res) { W2 = item.W2, Height = item.H, W1 = item.W1 });
            }
        }

        public void Convert(VShapeDrain drain, DrainType res)
        {
            ConvertBase(drain, res);

            res.Dimensions = new System.Collections.ObjectModel.ObservableCollection<DimensionsBase>();

            foreach (VShapeDrainDimension item in drain.Dimensions)
            {
                res.Dimensions.Add(new DrainDimensions.VShape(res) { W2 = item.W2, Height = item.H, W1 = item.W1 });
            }
        }

        /// <summary>
        /// Mirror of the first ConvertBase: the Windows colour's bytes are rebuilt as a
        /// System.Drawing colour, and Freeboard goes back to FB.
        /// </summary>
        private void ConvertBase<T>(DrainType drain, Drain<T> res) where T : DrainDimension<T>
        {
            res.ColourByLayer = drain.ColorByLayer;
            res.Colour = System.Drawing.Color.FromArgb(drain.CustomColor.A, drain.CustomColor.R, drain.CustomColor.G, drain.CustomColor.B);
            res.FB = drain.Freeboard;
            res.MaxGradient = drain.MaxGradient;
            res.MinGradient = drain.MinGradient;
        }

        /// <summary>
        /// Builds a full parameter drain set from the first DrainType of every ID, so other part
        /// families under the same ID are not carried over. An ID whose list is empty makes First
        /// throw InvalidOperationException. The sub-drains of the new set are written in place, not
        /// replaced.
        /// </summary>
        public DALSARIO.Parameters.DraNet.Drain.DrainTypes Convert(DrainTypes.DrainTypes types)
        {
            DALSARIO.Parameters.DraNet.Drain.DrainTypes res = new DALSARIO.Parameters.DraNet.Drain.DrainTypes();

            // Only block and half-round receive the set-wide iteration values alongside their
            // DrainType.
            Convert(types[DrainTypes.DrainTypes.ID.Block].First(), types.BlockIteration, res.Block);
            Convert(types[DrainTypes.DrainTypes.ID.Box].First(), res.Box);
            Convert(types[DrainTypes.DrainTypes.ID.UDrainStandard].First(), res.UDrainStandard);
            Convert(types[DrainTypes.DrainTypes.ID.UDrainDWF].First(), res.UDrainDWF);
            Convert(types[DrainTypes.DrainTypes.ID.BoxCulvert].First(), res.BoxCulvert);
            Convert(types[DrainTypes.DrainTypes.ID.HalfRound].First(), types.HalfRoundIteration, res.HalfRound);

            Convert(types[DrainTypes.DrainTypes.ID.PipeCulvert].First(), res.PipeCulvert);

            Convert(types[DrainTypes.DrainTypes.ID.Trapezoid].First(), res.Trapezoid);
            Convert(types[DrainTypes.DrainTypes.ID.VShape].First(), res.VShape);
            Convert(types[DrainTypes.DrainTypes.ID.SUDrain].First(), res.SuDrain);

            return res;
        }

        /// <summary>
        /// The parameter side stores R, H1 and W1 once per drain, so they are read from the first
        /// row only. With no rows, they keep the values BlockDrain already had. Cast throws
        /// InvalidCastException if any row is not a Block, and by then the fields above have
        /// already been written.
        /// </summary>
        private void Convert(DrainType drain, BlockIteration iteration, BlockDrain res)
        {
            ConvertBase(drain, res);
            res.Dimensions = new List<BlockDrainDimension>();

            if (drain.Dimensions.FirstOrDefault() is DrainDimensions.Block baseDim)
            {
                res.R = baseDim.R;
                res.H1 = baseDim.H1;
                res.W1 = baseDim.W1;
            }

            // The iteration ratios and R come from the set-wide BlockIteration, not from the
            // DrainType, and are copied field by field into the existing Iteration object.
            res.Iteration.H1Ratio = iteration.H1Ratio;
            res.Iteration.W1Ratio = iteration.W1Ratio;
            res.Iteration.R = iteration.R;

            foreach (DrainDimensions.Block item in drain.Dimensions.Cast<DrainDimensions.Block>())
            {
                // Only H2 and W2 are stored per row; the forward overload recomputes each row's W1
                // from W1Ratio and takes R and H1 from the drain.
                res.Dimensions.Add(new BlockDrainDimension(item.H2, item.W2));
            }
        }

        /// <summary>
        /// Rows are passed as width, height and then cantilever.
        /// </summary>
        private void Convert(DrainType drain, SUDrain res)
        {
            ConvertBase(drain, res);
            res.Dimensions = new List<SUDrainDimension>();

            foreach (DrainDimensions.SUDrain item in drain.Dimensions.Cast<DrainDimensions.SUDrain>())
            {
                res.Dimensions.Add(new SUDrainDimension(item.Width,  item.Height,  item.Cantilever));
            }
        }

        /// <summary>
        /// BoxDrainDimension takes width before height.
        /// </summary>
        private void Convert(DrainType drain, BoxDrain res)
        {
            ConvertBase(drain, res);
            res.Dimensions = new List<BoxDrainDimension>();

            foreach (DrainDimensions.Box item in drain.Dimensions.Cast<DrainDimensions.Box>())
            {
                res.Dimensions.Add(new BoxDrainDimension(item.Width, item.Height));
            }
        }

        /// <summary>
        /// Arguments go width, height, td.
        /// </summary>
        private void Convert(DrainType drain, UDrainStandard res)
        {
            ConvertBase(drain, res);
            res.Dimensions = new List<UDrainStandardDimension>();

            foreach (DrainDimensions.UDrainStandard item in drain.Dimensions.Cast<DrainDimensions.UDrainStandard>())
            {
                res.Dimensions.Add(new UDrainStandardDimension(item.Width, item.Height, item.td));
            }
        }

        /// <summary>
        /// Arguments go width, height, td, c, e, matching the fields the forward overload reads.
        /// </summary>
        private void Convert(DrainType drain, UDrainDWF res)
        {
            ConvertBase(drain, res);
            res.Dimensions = new List<UDrainDWFDimension>();

            foreach (DrainDimensions.UDrainDWF item in drain.Dimensions.Cast<DrainDimensions.UDrainDWF>())
            {
                res.Dimensions.Add(new UDrainDWFDimension(item.Width, item.Height, item.td, item.c, item.e));
            }
        }

        /// <summary>
        /// InnerWidth is passed before Height; the forward overload maps W and D back to them.
        /// </summary>
        private void Convert(DrainType drain, BoxCulvertDrain res)
        {
            ConvertBase(drain, res);
            res.Dimensions = new List<BoxCulvertDrainDimension>();

            foreach (DrainDimensions.BoxCulvert item in drain.Dimensions.Cast<DrainDimensions.BoxCulvert>())
            {
                res.Dimensions.Add(new BoxCulvertDrainDimension(item.InnerWidth, item.Height));
            }
        }

        /// <summary>
        /// Works like the block overload but without R. H1 and W1 come from the first row, and only
        /// H1Ratio and W1Ratio are copied from the iteration.
        /// </summary>
        private void Convert(DrainType drain, HalfRoundIteration iteration, HalfRoundDrain res)
        {
            ConvertBase(drain, res);
            res.Dimensions = new List<HalfRoundDrainDimension>();

            if (drain.Dimensions.FirstOrDefault() is DrainDimensions.HalfRound baseDim)
            {
                res.H1 = baseDim.H1;
                res.W1 = baseDim.W1;
            }

            res.Iteration.H1Ratio = iteration.H1Ratio;
            res.Iteration.W1Ratio = iteration.W1Ratio;

            // Only W2 survives per row; H1 and W1 live on the drain.
            foreach (DrainDimensions.HalfRound item in drain.Dimensions.Cast<DrainDimensions.HalfRound>())
            {
                res.Dimensions.Add(new HalfRoundDrainDimension(item.W2));
            }
        }

        /// <summary>
        /// Each parameter dimension holds only the inner diameter.
        /// </summary>
        private void Convert(DrainType drain, PipeCulvertDrain res)
        {
            ConvertBase(drain, res);
            res.Dimensions = new List<PipeCulvertDrainDimension>();

            foreach (DrainDimensions.PipeCulvert item in drain.Dimensions.Cast<DrainDimensions.PipeCulvert>())
            {
                res.Dimensions.Add(new PipeCulvertDrainDimension(item.InnerDiameter));
            }
        }

        /// <summary>
        /// Trapezoid arguments go Height, W2, W1, while the V-shape overload below passes Height,
        /// W1, W2; keep each order matched to its constructor when editing.
        /// </summary>
        private void Convert(DrainType drain, TrapezoidDrain res)
        {
            ConvertBase(drain, res);
            res.Dimensions = new List<TrapezoidDrainDimension>();

            foreach (DrainDimensions.Trapezoid item in drain.Dimensions.Cast<DrainDimensions.Trapezoid>())
            {
                res.Dimensions.Add(new TrapezoidDrainDimension(item.Height, item.W2, item.W1));
            }
        }

        /// <summary>
        /// Cast throws InvalidCastException on the first row that is not a VShape.
        /// </summary>
        private void Convert(DrainType drain, VShapeDrain res)
        {
            ConvertBase(drain, res);
            res.Dimensions = new List<VShapeDrainDimension>();

            foreach (DrainDimensions.VShape item in drain.Dimensions.Cast<DrainDimensions.VShape>())
            {
                res.Dimensions.Add(new VShapeDrainDimension(item.Height, item.W1, item.W2));
            }
        }
    }
}
