/*
 * Wraps a SubPlatform2 together with its parent Platform so the pair can be passed wherever
 * ISubPlatform, IPlatform, IGetZer or IPolyBound is expected. GenerateExtras and XProp come from
 * the parent. Every other member forwards to the wrapped sub-platform.
 */
using System.Collections.Generic;
using DALSARIO.Geometry;
using DALSARIO.EW3D.EWData;

namespace DALSARIO.EW3D.EWReport.CutSection;

public class SubPlatformWithParent : ISubPlatform, IPlatform, IGetZer, IPolyBound
{
    /// <summary>
    /// The wrapper keeps a reference, not a copy, so state is shared with anyone else holding the
    /// same sub-platform.
    /// </summary>
    private readonly SubPlatform2 _platform;

    /// <summary>
    /// Nothing checks the parent here, so reading GenerateExtras or XProp relies on a parent having
    /// been passed in.
    /// </summary>
    public Platform Parent { get; }

    public bool GenerateExtras => Parent.GenerateExtras;

    public string XProp => Parent.XProp;

    public SubPlatformType SubPlatformType => _platform.SubPlatformType;

	public PlatformType PlatformType => _platform.PlatformType;

	public Line3D PlatformEdge
    {
        get => _platform.PlatformEdge;
        // The setters write straight through, changing the wrapped object itself.
        set => _platform.PlatformEdge = value;
    }

	public CutFillRatio CutFillOption
    {
        get => _platform.CutFillOption;
        set => _platform.CutFillOption = value;
    }

	public Direction SlopeOutOrIn => _platform.SlopeOutOrIn;

	public PlatFormCondition PlatformCondition => _platform.PlatformCondition;

	public string Name
    {
        get => _platform.Name;
        set => _platform.Name = value;
    }

    public List<Point3D> PtList
    {
        get => _platform.PtList;
        set => _platform.PtList = value;
    }

    public SubPlatformWithParent(SubPlatform2 subPlatform, Platform parent)
    {
        _platform = subPlatform;
        Parent = parent;
    }

    public string GetName()
    {
        return _platform.GetName();
    }

    public PolygonD PolyBound()
    {
        return _platform.PolyBound();
    }

    /// <summary>
    /// Height lookup, plane and pavement offset all come from the sub-platform alone, never from
    /// the parent.
    /// </summary>
    public double GetZ(PointD pt)
    {
        return _platform.GetZ(pt);
    }

    public Plane3D GetPlan()
    {
        return _platform.GetPlan();
    }

    public IPlatform PavementOffsetPlatform()
    {
        return _platform.PavementOffsetPlatform();
    }
}
