/*
 * Prints the ground level at each chainage as a rotated text in a table row. Draw yields the
 * header first, then one text per chainage from GetAllCHs, all built in one block. CreateText
 * reads the level straight from the road rather than through an overridable elevation method,
 * places it by scaled chainage and turns it a quarter turn.
 */
using System.Collections.Generic;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using DALSARIO.Parameters.Road;
using DALSARIO.VectorDrawUtilities;

namespace DALSARIO.RenviTra.Report.VerticalDetailing
{
    /// <summary>
    /// Level row that prints the ground level at each chainage; its layout matches the road level
    /// rows.
    /// </summary>
    public class GroundLevelRenderer : TableEntryRenderer
    {
        public GroundLevelRenderer(IRoadString rs) : this(rs, "Ground Level") { }

        /// <summary>
        /// Both values are stored only so Draw can choose which GetAllCHs form to call.
        /// </summary>
        public GroundLevelRenderer(IRoadString rs, string tableName, bool startChainageZero = false, double offset = 0) : base(rs, tableName)
        {
            StartChainageZero = startChainageZero;
            Offset = offset;
        }

        public override IEnumerable<vdFigure> Draw(double y, double headerWidth, double cellHeight, double startChainage, double endChainage)
        {
            using (var blk = new vdBlock())
            {
                //draw header
                yield return DrawHeader(y, headerWidth, cellHeight);

                //Draw levels
                var txtStyle = GetTextStyle(TextLayerEnum.TableText);
                var txtLayer = GetLayer(TextLayerEnum.TableText);
                // The offset form is used only when both conditions hold: for example
                // StartChainageZero with Offset −5 takes it, while Offset 0 or any positive offset
                // falls back to the plain start-to-end range.
                var chs = StartChainageZero && Offset < 0 ? GetAllCHs(startChainage, endChainage, Offset) : GetAllCHs(startChainage, endChainage);
                foreach (var ch in chs) yield return CreateText(y, startChainage, endChainage, blk, txtStyle, txtLayer, ch);
            }
        }

        private vdText CreateText(double y, double startChainage, double endChainage, vdBlock blk, vdTextstyle txtStyle, vdLayer txtLayer, double currText)
        {
            var el = Road.GetGroundLevel(currText);
            // Text height comes from the text style itself, not from the layer's height scaled by
            // the vertical scale.
            var levelTxt = DrawHelper.AddText(Doc, blk, (currText - startChainage) * Settings.HorizontalScale, y, el.ToString(Settings.Decimals) + " ", txtLayer, txtStyle, txtStyle.Height, VdConstHorJust.VdTextHorLeft, VdConstVerJust.VdTextVerBaseLine);
            // Justification changes at the first and last labels keep the end texts inside the
            // range once rotated.
            if (currText > startChainage) levelTxt.VerJustify = VdConstVerJust.VdTextVerBottom;
            // This runs after the bottom check, so at the end chainage top justification overrides
            // bottom.
            if (currText == endChainage) levelTxt.VerJustify = VdConstVerJust.VdTextVerTop;
            levelTxt.Rotation = System.Math.PI / 2;
            levelTxt.AlignToView = false;
            DrawHelper.RotationSpecialHandle(levelTxt);

            return levelTxt;
        }

        bool StartChainageZero { get; }
        double Offset { get; }
    }
}
