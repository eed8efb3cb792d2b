/*
 * Base for one row of a vertical detailing table: subclasses implement the positioned Draw, and
 * the base supplies header measurement, a header label left of x = 0 and sorted chainage sets. The
 * chainage helpers read RoadString, which the constructor receives. They also read Settings and
 * Road, which are set by Init, so Init must run before they are used.
 */
using DALSARIO.Parameters.Road;
using System;
using System.Collections.Generic;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdPrimaries;
using DALSARIO.VectorDrawUtilities;

namespace DALSARIO.RenviTra.Report.VerticalDetailing
{
    public abstract class TableEntryRenderer : RendererBase
    {
        protected readonly string HeaderText;

        public TableEntryRenderer(IRoadString rs, string headerText = "")
        {
            RoadString = rs;
            HeaderText = headerText;
        }

        /// <summary>
        /// Set once in the constructor, separately from Road, which Init sets.
        /// </summary>
        protected IRoadString RoadString { get; }
        public abstract IEnumerable<vdFigure> Draw(double y, double headerWidth, double cellHeight, double startChainage, double endChainage);

        /// <summary>
        /// Example: with no PVI2 points, startCh 0, endCH 250, XInterval 100 and Road.Length 1000,
        /// the result is {0, 100, 200, 250}. XInterval must be positive or the loop never advances.
        /// </summary>
        protected SortedSet<double> GetAllCHs(double startCh, double endCH)
        {
            var chainages = new SortedSet<double>();

            foreach (var vc in RoadString?.VertCurves ?? new List<IVertCurve>())
            {
                if (vc.PVI2.Chainage < startCh || vc.PVI2.Chainage > endCH)
                    continue;
                chainages.Add(vc.PVI2.Chainage);
            }

            chainages.Add(startCh);
            // Steps by XInterval but never past the road length; if endCH is beyond Road.Length,
            // the steps end below the length and endCH is added after them.
            for (var i = startCh; i < endCH && i < Road.Length; i = Math.Min(i + Settings.XInterval, Road.Length))
            {
                chainages.Add(i);
            }
            chainages.Add(endCH);
            return chainages;
        }

        /// <summary>
        /// Steps up from -offset towards endCH and down from -offset towards startCH. Example with
        /// startCH 0, endCH 250, offset -120, XInterval 50 and a long road: up 120, 170, 220, then
        /// 250; down 120, 70, 20, then 0.
        /// </summary>
        protected SortedSet<double> GetAllCHs(double startCH, double endCH, double offset)
        {
            var chainages = new SortedSet<double>();

            foreach (var vc in RoadString?.VertCurves ?? new List<IVertCurve>())
            {
                if (vc.PVI2.Chainage < startCH || vc.PVI2.Chainage > endCH)
                    continue;
                chainages.Add(vc.PVI2.Chainage);
            }

            var start = -offset;
            chainages.Add(start);
            for (var i = start; i < endCH && i < Road.Length; i = Math.Min(i + Settings.XInterval, Road.Length))
            {
                chainages.Add(i);
            }
            chainages.Add(endCH);
            // Steps are floored at zero, so this loop ends only when startCH is zero or more.
            for (var i = start; i > startCH; i = Math.Max(i - Settings.XInterval, 0))
            {
                chainages.Add(i);
            }
            chainages.Add(startCH);
            return chainages;
        }

        /// <summary>
        /// Width of the table header
        /// </summary>
        public virtual double HeaderWidth
        {
            get {
                DrawHelper.GetTextSize(Doc, HeaderText, GetTextStyle(TextLayerEnum.TableLabel), 0, out _, out double height);
                return height; //incorrect when writing out text formatting characters eg. %%u
            }
        }

        /// <summary>
        /// Uses the header text given to the constructor.
        /// </summary>
        protected vdText DrawHeader(double y, double headerWidth, double cellHeight)
            => DrawHeader(y, headerWidth, cellHeight, HeaderText);

        /// <summary>
        /// Places the text 1.1 header widths left of x = 0, with its baseline at mid cell height.
        /// </summary>
        protected vdText DrawHeader(double y, double headerWidth, double cellHeight, string text)
        {
            using (var blk = new vdBlock())
            {
                return DrawHelper.AddText(Doc, blk,
                    - headerWidth * 1.1,
                    y + cellHeight / 2.0 * Settings.VerticalScale,
                    text,
                    GetLayer(TextLayerEnum.TableLabel)
                    , GetTextStyle(TextLayerEnum.TableLabel),
                    VdConstHorJust.VdTextHorLeft,
                    VdConstVerJust.VdTextVerBaseLine);
            }
        }
    }
}
