/*
 * Contract that exposes one cut section's points and lines, whether it is the master string along
 * with its left offset, and a method that returns its section info.
 */
namespace DALSARIO.EW3D.EWReport.Presenter
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    using DALSARIO.EW3D.EWReport.CutSection;
    using DALSARIO.Geometry;
    using DALSARIO.Parameters.EW3D;

    /// <summary>
    /// 记录了在每个Cut Section里面各种信息的接口
    /// </summary>
    public interface ICutSectionData
    {
        List<PointD> Points { get; }

        IEnumerable<LineD> Lines { get; }

        bool IsMasterString { get; }

        double MasterLeftOffset { get; }

        CutSectionPresenter.CutSectionInfos GetCutSectionInfo();
    }
}
