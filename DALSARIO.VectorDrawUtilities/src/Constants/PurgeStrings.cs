/*
 * Holds the keyword strings that name what a purge works on.
 */
namespace DALSARIO.VectorDrawUtilities.Constants
{
    public sealed class PurgeStrings
    {
        public const string All 				= "ALL";
        public const string Layers 				= "LAYERS";
        public const string TextStyles			= "TEXTSTYLES";
        public const string DimensionStyles		= "DIMSTYLES";
        public const string Blocks				= "BLOCKS";
        public const string Images				= "IMAGES";
        /// <summary>
        /// The GET-prefixed keywords cover only layers, text styles, dimension styles and blocks;
        /// images and ALL have no GET form.
        /// </summary>
        public const string GetLayers 			= "GETLAYERS";
        public const string GetTextStyles		= "GETTEXTSTYLES";
        public const string GetDimensionStyles	= "GETDIMSTYLES";
        public const string GetBlocks			= "GETBLOCKS";
    }
}
