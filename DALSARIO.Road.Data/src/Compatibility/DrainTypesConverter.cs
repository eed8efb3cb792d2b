/*
 * Copies drain settings from an old Parameter into the new Drains entity, and turns a drain entity
 * back into the matching parameter-library dimension object. ConvertDrains first chooses the
 * selected drain from the old cross-section drain type. It then copies the fields of all five
 * drain shapes, so the shapes that are not selected keep their old values too. Convert works the
 * other way: it checks the runtime type of the entity and passes that shape's fields to the
 * constructor of the matching dimension class.
 */
using System;
using DALSARIO.Parameters;
using DALSARIO.Parameters.Road.Drain;
using RoadExt = DALSARIO.Road.Data.Entities.RoadWidth.Parameters;

namespace DALSARIO.Road.Data.Compatibility
{
    using Parameter = DALSARIO.Parameters.Parameter;
    public class DrainTypesConverter
    {
        public void ConvertDrains( RoadExt.Drains target,  Parameter old) 
        {
            // Chooses which of target's five drain members becomes SelectedDrain; the field copies
            // below fill those same members.
            target.SelectedDrain = ConvertSelectedDrain(target, old.RoadCrossSectDetailLayers.DrainType);

            // The old drain settings name the freeboard FB while the new ones call it FreeBoard;
            // every other field copies across under the same name.
            target.Block.FreeBoard = old.RoadDrainTypes.Block.FB;
            target.Block.H1 = old.RoadDrainTypes.Block.H1;
            target.Block.H2 = old.RoadDrainTypes.Block.H2;
            target.Block.W1 = old.RoadDrainTypes.Block.W1;
            target.Block.W2 = old.RoadDrainTypes.Block.W2;
            target.Block.R = old.RoadDrainTypes.Block.R;

            target.Box.FreeBoard = old.RoadDrainTypes.Box.FB;
            target.Box.H = old.RoadDrainTypes.Box.H;
            target.Box.W = old.RoadDrainTypes.Box.W;

            target.HalfRound.FreeBoard = old.RoadDrainTypes.HalfRound.FB;
            target.HalfRound.H1 = old.RoadDrainTypes.HalfRound.H1;
            target.HalfRound.W1 = old.RoadDrainTypes.HalfRound.W1;
            target.HalfRound.W2 = old.RoadDrainTypes.HalfRound.W2;

            target.Trapezoid.FreeBoard = old.RoadDrainTypes.Trapezoid.FB;
            target.Trapezoid.H = old.RoadDrainTypes.Trapezoid.H;
            target.Trapezoid.W1 = old.RoadDrainTypes.Trapezoid.W1;
            target.Trapezoid.W2 = old.RoadDrainTypes.Trapezoid.W2;

            target.VShape.FreeBoard = old.RoadDrainTypes.VShape.FB;
            target.VShape.H = old.RoadDrainTypes.VShape.H;
            target.VShape.W1 = old.RoadDrainTypes.VShape.W1;
            target.VShape.W2 = old.RoadDrainTypes.VShape.W2;
        }

        /// <summary>
        /// Maps the old DrainType value to the Drains member of the same shape.
        /// </summary>
        private RoadExt.IDrainDimension ConvertSelectedDrain(RoadExt.Drains drains, DrainType type)
        {
            switch(type)
            {
                case DrainType.Block: return drains.Block;
                case DrainType.Box: return drains.Box;
                case DrainType.HalfRound: return drains.HalfRound;
                case DrainType.Trapezoid: return drains.Trapezoid;
                case DrainType.VShape: return drains.VShape;

                // Any DrainType value outside the five listed cases selects HalfRound rather than
                // throwing.
                default: return drains.HalfRound;
            }
        }

        /// <summary>
        /// Tests the type in the order Block, Box, HalfRound, Trapezoid; anything else goes to the
        /// final VShapeDrain cast, so a null or another implementation throws there instead of
        /// returning null.
        /// </summary>
        public IDrainDimension Convert(
            DALSARIO.Road.Data.Entities.RoadWidth.Parameters.IDrainDimension dim)
        {
            if (dim is RoadExt.BlockDrain)
            {
                var block = (RoadExt.BlockDrain) dim;

                return new BlockDrainDimension(
                    block.FreeBoard,
                    block.H1, block.H2,
                    block.W1, block.W2,
                    block.R);
            }
            else if(dim is RoadExt.BoxDrain)
            {
                var box = (RoadExt.BoxDrain)dim;

                // BoxDrainDimension takes width before height, the reverse of the H then W order
                // used in ConvertDrains.
                return new BoxDrainDimension(
                    box.FreeBoard,
                    box.W, box.H);

            }
            else if(dim is RoadExt.HalfRoundDrain)
            {
                var half = (RoadExt.HalfRoundDrain)dim;
                return new HalfRoundDrainDimension(
                    half.FreeBoard,
                    half.H1,
                    half.W1, half.W2);

            }
            else if(dim is RoadExt.TrapezoidDrain)
            {
                var gdim = (RoadExt.TrapezoidDrain) dim;
                return new TrapezoidDrainDimension(
                    gdim.FreeBoard,
                    gdim.H,
                    gdim.W1, gdim.W2);

            }
            else // VShapeDrain
            {
                // Reached only after the four type checks above have failed.
                var vShape = (RoadExt.VShapeDrain)dim;
                return new VShapeDrainDimension(
                    vShape.FreeBoard,
                    vShape.H,
                    vShape.W1, vShape.W2);
            }

        }
    }
}
