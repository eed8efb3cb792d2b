/*
 * Base class for table rows that print a road level at each chainage. Draw yields the header and
 * then one vertical text per chainage, and subclasses supply GetElevation to choose which level is
 * printed. Each text is placed at the chainage's distance from the window start, scaled
 * horizontally, on the row's y. The startChainageZero flag together with a negative offset selects
 * the GetAllCHs overload that takes the offset.
 */
using DALSARIO.Parameters.Road;
using System;
using System.Collections.Generic;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using DALSARIO.VectorDrawUtilities;

namespace DALSARIO.RenviTra.Report.VerticalDetailing
{
    public abstract class RoadLevelRenderer:TableEntryRenderer
    {
        public RoadLevelRenderer(IRoadString rs, string levelName, bool startChainageZero, double offset): base(rs, levelName)
        {
            StartChainageZero = startChainageZero;
            Offset = offset;
        }

        public override IEnumerable<vdFigure> Draw(double y, double headerWidth, double cellHeight, double startChainage, double endChainage)
        {
            using (var blk = new vdBlock())
            {
                yield return DrawHeader(y, headerWidth, cellHeight);

                //Draw levels
                var txtStyle = GetTextStyle(TextLayerEnum.TableText);
                var txtLayer = GetLayer(TextLayerEnum.TableText);
                // The offset overload is used only when both startChainageZero is set and the
                // offset is below zero; any other combination falls back to the plain window.
                var chs = StartChainageZero && Offset < 0 ? GetAllCHs(startChainage, endChainage, Offset) : GetAllCHs(startChainage, endChainage);
                foreach (var ch in chs)
                {
                    yield return CreateText(y, startChainage, endChainage, blk, txtStyle, txtLayer, ch);
                }
            }
        }

        private vdText CreateText(double y, double startChainage, double endChainage, vdBlock blk, vdTextstyle txtStyle, vdLayer txtLayer, double currCH)
        {
            var el = GetElevation(currCH);
            // The text's height comes from the text style's Height. It is left-justified and then
            // rotated, so the number reads upward from the chainage position.
            var levelTxt = DrawHelper.AddText(Doc, blk, (currCH - startChainage) * Settings.HorizontalScale, y, el.ToString(Settings.Decimals) + " ", txtLayer, txtStyle, txtStyle.Height, VdConstHorJust.VdTextHorLeft, VdConstVerJust.VdTextVerBaseLine);
            // Vertical justification by position: baseline at the window start, bottom for inner
            // chainages, and top at the end chainage. The end check comes last so that it
            // overrides the inner one.
            if (currCH > startChainage) levelTxt.VerJustify = VdConstVerJust.VdTextVerBottom;
            if (currCH == endChainage) levelTxt.VerJustify = VdConstVerJust.VdTextVerTop;
            levelTxt.Rotation = Math.PI / 2;
            levelTxt.AlignToView = false;
            DrawHelper.RotationSpecialHandle(levelTxt);

            return levelTxt;
        }

        protected abstract double GetElevation(double currCH);
        private bool StartChainageZero { get; }
        private double Offset { get; }
    }
}
