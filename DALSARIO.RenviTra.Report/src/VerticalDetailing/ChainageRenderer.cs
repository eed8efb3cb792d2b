/*
 * Renders the chainage row of a vertical detailing table as a header followed by one rotated text
 * label per chainage in a segment. Draw yields the header first, then asks GetChainages for the
 * positions. GetChainages merges the values from GetAllCHs with the road's own chainages inside
 * the range. When the segment reaches the road's end, the end chainage is also added. Each label
 * is placed by its distance from the segment start times the horizontal scale.
 */
using DALSARIO.Geometry;
using DALSARIO.Parameters.Road;
using static System.Math;
using System.Linq;
using DALSARIO.VectorDrawUtilities;
using System.Collections.Generic;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Professional.Constants;

namespace DALSARIO.RenviTra.Report.VerticalDetailing
{
    public class ChainageRenderer : TableEntryRenderer
    {
        private readonly IChainageFormatter _formatter;

        private bool StartChainageZero { get; }
        private double Offset { get; }

        public ChainageRenderer(IRoadString rs, IChainageFormatter formatter)
            : this(rs, "Chainage/Station", formatter)
        {
        }

        public ChainageRenderer(IRoadString rs, string tablenName, IChainageFormatter formatter, bool startChainageZero = false, double chainageOffset = 0)
            : base(rs, tablenName)
        {
            _formatter = formatter;
            StartChainageZero = startChainageZero;
            Offset = chainageOffset;
        }

        /// <summary>
        /// The measured text height h is returned; the width w is discarded.
        /// </summary>
        public override double HeaderWidth
        {
            get
            {
                DrawHelper.GetTextSize(Doc, FullHeader, this.GetTextStyle(TextLayerEnum.Chainage), 0,
                    out double w, out double h);
                return h;
            }
        }

        /// <summary>
        /// For example, a HeaderText of "Chainage/Station" and a road mark "R1" give
        /// "Chainage/Station (R1)".
        /// </summary>
        private string FullHeader => HeaderText + $" ({Road.Mark})";

        public override IEnumerable<vdFigure> Draw(double y, double headerWidth, double cellHeight, double startChainage, double endChainage)
        {
            using (var blk = new vdBlock())
            {
                yield return DrawHeader(y, headerWidth, cellHeight, FullHeader);

                var txtStyle = this.GetTextStyle(TextLayerEnum.Chainage);
                var txtLayer = this.GetLayer(TextLayerEnum.Chainage);

                var chainages = GetChainages(startChainage, endChainage);
                // Only the last segment of the road gets a label at its end chainage, and only if
                // no label is already there.
                if (endChainage == Road.Length && !chainages.Contains(endChainage))
                    chainages = chainages.Concat(new List<double> { endChainage });
                foreach (double ch in chainages)
                {
                    // For example, with startChainage 100, ch 150 and a horizontal scale of 2, the
                    // label sits at x = 100. The text is the formatted offset chainage plus a
                    // trailing space.
                    vdText txt = DrawHelper.AddText(Doc, blk,
                        (ch - startChainage) * Settings.HorizontalScale, y,
                        _formatter.Format(Road.GetOffsetChainage(ch)) + " ",
                        txtLayer, txtStyle, txtStyle.Height,
                        VdConstHorJust.VdTextHorLeft, VdConstVerJust.VdTextVerBaseLine);

                    // The label at the segment start keeps baseline justification, later labels
                    // hang from the top, and the end label is centred, overriding the top setting.
                    if (ch > startChainage)
                        txt.VerJustify = VdConstVerJust.VdTextVerTop;

                    if (ch == endChainage)
                        txt.VerJustify = VdConstVerJust.VdTextVerCen;

                    // About π/2 radians, so the label reads vertically.
                    txt.Rotation = 1.5707963267948;

                    txt.AlignToView = false;
                    DrawHelper.RotationSpecialHandle(txt);
                    yield return txt;
                }
            }
        }

        private IEnumerable<double> GetChainages(double startChainage, double endChainage)
        {
            // Only when StartChainageZero is set and the offset is negative is the offset passed
            // to GetAllCHs; otherwise the overload without an offset is used.
            var result = StartChainageZero && Offset < 0 
                ? GetAllCHs(startChainage, endChainage, Offset) 
                : GetAllCHs(startChainage, endChainage);

            // The road's own chainages within the range are appended after the generated ones.
            foreach (double c in Road.GetChainages().Where(ch => ch.IsWithinRange(startChainage, endChainage)))
            {
                result.Add(c);
            }

            return result;
        }
    }
}
