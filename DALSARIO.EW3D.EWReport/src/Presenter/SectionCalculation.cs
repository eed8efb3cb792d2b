/*
 * Holds the area and volume figures of one cross section measured against its preceding reference
 * section. The two-section constructor splits the work by boundary mark: it computes one
 * SectionAreaVolume per distinct mark plus one for the unmarked part. All totals are sums over
 * that list, recomputed on each read. The single-section constructor leaves the list empty, so
 * every total is zero.
 */
using static DALSARIO.EW3D.EWReport.Volume.EndArea;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.EW3D.EWReport.Volume;

namespace DALSARIO.EW3D.EWReport.Presenter
{
    /// <summary>
    /// 断面计算数据
    /// </summary>
    public class SectionCalculation
    {
        /// <summary>
        /// 当前断面
        /// </summary>
        private readonly SectionResult section;

        /// <summary>
        /// 仅包含边际的断面计算数据
        /// </summary>
        /// <param name="section">当前断面</param>
        public SectionCalculation(SectionResult section)
        {
            // Without a reference section, Interval is 0, ReferenceSection is null and the empty
            // list makes all totals 0.
            this.section = section;
            this.Interval = 0;
            this.AreaVolContainer = new List<SectionAreaVolume>();
        }


        /// <summary>
        /// 断面计算数据
        /// </summary>
        /// <param name="section">当前断面</param>
        /// <param name="referenceSection">参考断面</param>
        /// <param name="interval">当前断面距参考断面距离</param>
        public SectionCalculation(SectionResult section, SectionResult referenceSection,double interval)
        {
            // The interval is stored as given and passed unchanged to every volume computation.
            this.section = section;
            this.ReferenceSection = referenceSection;
            this.Interval = interval;
            // Marks are collected from the CutFillArea of both sections, skipping null, and
            // deduplicated; marks found only in ExtraCutFillArea get no entry of their own. For
            // example, marks A and B in this section and B and C in the reference give entries A,
            // B and C.
            IEnumerable<string> source1 = section.CutFillArea.Where(container => container.BoundaryMarks != null).Concat(referenceSection.CutFillArea.Where(container => container.BoundaryMarks != null)).Select(sec => sec.BoundaryMarks).Distinct();
            this.AreaVolContainer = source1.Select(str1 => {

                return ComputeAreaVolume(section, referenceSection, str1, interval);
                }).ToList();
            // A final entry with a null mark covers the containers that carry no boundary mark, so
            // the list holds one more entry than there are distinct marks.
            this.AreaVolContainer.Add(ComputeAreaVolume(section, referenceSection, null, interval));

        }

        /// <summary>
        /// Looks up the container with the given mark in each of the section's two area lists; a
        /// null mark matches only unmarked containers. SingleOrDefault throws if two containers in
        /// one list share the mark, and a missing container yields areas of 0.
        /// </summary>
        private static SectionAreaVolume ComputeAreaVolume(SectionResult section, SectionResult referenceSection, string boundaryMarks, double interval)
        {
            // Expanded cut and shrunk fill areas come from ExtraCutFillArea, and plain cut and
            // fill areas from CutFillArea. Only this section's areas are reported, while the
            // volumes also use the reference section and the interval.
            CutFillAreaContainer expandedCutFillArea = section.ExtraCutFillArea.SingleOrDefault(container => container.BoundaryMarks == boundaryMarks);
            CutFillAreaContainer cutFillArea = section.CutFillArea.SingleOrDefault(container => container.BoundaryMarks == boundaryMarks);
            return new SectionAreaVolume
                   {
                           Volume = section.Volume(referenceSection, boundaryMarks, interval),
                           CutVolume = section.CutExpandedVolume(referenceSection, boundaryMarks, interval),
                           FillVolume = section.FillExpandedVolume(referenceSection, boundaryMarks, interval),
                           ExpandedCutArea = expandedCutFillArea != null ? expandedCutFillArea.CutArea : 0.0,
                           ShrinkFillArea = expandedCutFillArea != null ? expandedCutFillArea.FillArea : 0.0,
                           CutArea = cutFillArea != null ? cutFillArea.CutArea : 0.0,
                           FillArea = cutFillArea != null ? cutFillArea.FillArea : 0.0,
                           Marks = boundaryMarks
                   };
        }

        /// <summary>
        /// 面积体积数据容器
        /// </summary>
        public List<SectionAreaVolume> AreaVolContainer { get; }

        /// <summary>
        /// 断面名称
        /// </summary>
        public string SectionName { get; set; }

        /// <summary>
        /// 挖方面积
        /// </summary>
        public double SumCutArea => this.AreaVolContainer.Sum(container=>container.CutArea);

        /// <summary>
        /// 膨胀挖方面积
        /// </summary>
        public double SumExpandedCutArea => this.AreaVolContainer.Sum(container=>container.ExpandedCutArea);

        /// <summary>
        /// 填方面积
        /// </summary>
        public double FillArea=>this.AreaVolContainer.Sum(container=>container.FillArea);

        /// <summary>
        /// 收缩后的填方面积
        /// </summary>
        public double ShrinkedFillArea=>this.AreaVolContainer.Sum(container=>container.ShrinkFillArea);

        /// <summary>
        /// 距参考断面的距离
        /// </summary>
        public double Interval { get; private set; }

        /// <summary>
        /// 膨胀体积
        /// </summary>
        public double Volume=> this.AreaVolContainer.Sum(container=>container.Volume);

        /// <summary>
        /// 挖方体积
        /// </summary>
        public double CutVolume=> this.AreaVolContainer.Sum(container=>container.CutVolume);

        /// <summary>
        /// 收缩后的填方体积
        /// </summary>
        public double FillVolume=>this.AreaVolContainer.Sum(container => container.FillVolume);

        /// <summary>
        /// 参考断面
        /// </summary>
        public SectionResult ReferenceSection { get; }



        /// <summary>
        /// 计算的单位数据
        /// </summary>
        public class SectionAreaVolume
        {
            /// <summary>
            /// 面积标记
            /// </summary>
            public string Marks { get; set; }

            /// <summary>
            /// 挖方面积
            /// </summary>
            public double CutArea { get; set; }

            /// <summary>
            /// 膨胀挖方面积
            /// </summary>
            public double ExpandedCutArea { get; set; }

            /// <summary>
            /// 填方面积
            /// </summary>
            public double FillArea { get; set; }

            /// <summary>
            /// 收缩后的填方面积
            /// </summary>
            public double ShrinkFillArea { get; set; }

            /// <summary>
            /// 膨胀体积
            /// </summary>
            public double Volume { get; set; }

            /// <summary>
            /// 挖方体积
            /// </summary>
            public double CutVolume { get; set; }

            /// <summary>
            /// 收缩后的填方体积
            /// </summary>
            public double FillVolume { get; set; }
        }

    }
}
