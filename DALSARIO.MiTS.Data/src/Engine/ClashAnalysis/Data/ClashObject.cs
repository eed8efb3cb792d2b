/*
 * Wraps drainage, sewer and water-pipe network elements in clash-checking adapters and turns them
 * into collision objects. The adapters expose plan coordinates shifted by a shared center and keep
 * the untranslated points available as well. Invert levels, heights and sizes come from each
 * network's own data. ClashObjHelper turns each edge into one cylinder per non-degenerate segment
 * and each node into a tall vertical cylinder. Each collision object is tagged with its entity
 * kind as its collision group and points back to its source element through OriginalObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DigitalRune.Geometry.Collisions;
using DigitalRune.Mathematics.Algebra;
using DALSARIO.Dranet.DranetEngine;
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Data.Engine.ClashAnalysis.CollisionDetection;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.Data.Algorithms;
using DALSARIO.Networks.EdgeGeometries;
using DALSARIO.Utilities.Extension;
using Epsilon = DALSARIO.Geometry.Epsilon;

namespace DALSARIO.MiTS.Data.Engine.ClashAnalysis.Data;
public static class ClashObjHelper
{
    public static IEnumerable<CollisionObject> CreatePipeObjects(IEnumerable<IPipeClash> pipes,
        ClashingEntity entityType, Func<IPipeClash, double> radiusOfInfluence)
    {
        // Both methods use yield, so no object is built until the sequence is enumerated.
        // radiusOfInfluence is then called once for each kept segment.
        foreach (var pipe in pipes)
            foreach (var o in CreatePipeObject(pipe, entityType, radiusOfInfluence)) yield return o;
    }

    private static IEnumerable<CollisionObject> CreatePipeObject(IPipeClash pipe, ClashingEntity clashingEntity,
        Func<IPipeClash, double> radiusOfInfluence)
    {
        // index counts only the segments kept after the zero-length filter. A pipe with points A,
        // A, B, C yields the segments A-B with index 0 and B-C with index 1.
        var index = 0;
        foreach (var line in pipe.Shape.Pairwise((p1, p2) => new LineD(p1, p2))
                     .Where(l1 => !Epsilon.IsValueZero(l1.Length)))
        {
            var r = radiusOfInfluence(pipe);
            var obj = new CylinderObjectCreation(line, r, clashingEntity, index++).Create();
            obj.OriginalObject = pipe;
            // CollisionGroup holds the numeric ClashingEntity value, so every object of one entity
            // kind shares a group.
            yield return new CollisionObject(obj)
            {
                CollisionGroup = (int)clashingEntity
            };
        }
    }

    public static IEnumerable<CollisionObject> CreateNodeObjects(
        IEnumerable<INodeClash> manholes, double maxDim, ClashingEntity clashEntity,
        Func<INodeClash, double> radiusOfInfluence)
    {
        foreach (var mh in manholes) yield return CylinderObjectCreation(mh, maxDim, clashEntity, radiusOfInfluence);
    }

    /// <summary>
    /// Builds a vertical cylinder through the node's plan position, running from -3*maxDim to
    /// +3*maxDim. With maxDim 10 it spans z from -30 to 30. All coordinates are narrowed to float.
    /// </summary>
    public static CollisionObject CylinderObjectCreation(INodeClash mh, double maxDim,
        ClashingEntity clashingEntity,
        Func<INodeClash, double> radiusOfInfluence)
    {
        var top = new Vector3F((float)mh.Position.X, (float)mh.Position.Y, (float)(maxDim * 3));
        var bottom = new Vector3F((float)mh.Position.X, (float)mh.Position.Y, (float)(-(maxDim * 3)));
        var obj = new CylinderObjectCreation(top, bottom, radiusOfInfluence(mh), clashingEntity).Create();
        obj.OriginalObject = mh;
        return new CollisionObject(obj)
        {
            CollisionGroup = (int)clashingEntity
        };
    }
}

/// <summary>
/// Adapter for a drainage edge: plan points and sections come from its DrainGeometry and are
/// shifted by Center.
/// </summary>
public class DrainData : IPipeClash
{
    private DraNet.Data.DrainGeometries.DrainGeometry Geometry { get; }
    public DraNet.Data.Drain Data => Geometry.Drain;

    public INode StartNode => Data.StartNode;

    public INode EndNode => Data.EndNode;
    public PointD Center { get; }

    public DrainData(DraNet.Data.DrainGeometries.DrainGeometry geometry, PointD center)
    {
        Geometry = geometry;
        Center = center;
    }


    /// <summary>
    /// Depth plus wall thickness, plus a second thickness unless the dimension is a box or pipe
    /// culvert. Depth 600 and thickness 50 give 700, or 650 for a culvert.
    /// </summary>
    public double Height => Data.Dimension.Depth + Geometry.Edge.Thickness +
                            (Data.Dimension is DraNet.Data.DrainDimensions.BoxCulvert ||
                             Data.Dimension is DraNet.Data.DrainDimensions.PipeCulvert
                                ? 0
                                : Geometry.Edge.Thickness);

    public string Mark => Data.Mark;

    public double OuterDiameter => Geometry.OuterDim;
    public double InnerDiameter => Geometry.InnerDim;
    public PolygonD Profile => Geometry.Bounds.Translate(-Center);

    public PolygonD EffectiveProfile(double effectiveWidth)
        => Geometry.EffectiveBound(effectiveWidth).Translate(-Center);

    public IEnumerable<PointD> ShapeOriginal => Data.Points;

    public IEnumerable<PointD> Shape
    {
        get
        {
            foreach (var p in Data.Points) yield return p - Center;
        }
    }

    public ClashingEntity EntityType => ClashingEntity.Drain;
    IEdge IPipeClash.Data => this.Data;

    /// <summary>
    /// Uses the cascade drain info when the geometry output provides it. Otherwise the level falls
    /// linearly from the start invert and the wall thickness is subtracted.
    /// </summary>
    public double InvertLevelAt(double lengthOffset)
    {
        var cd = Geometry.Output?.EngineOutput.CascadeDrainInfo;
        if (cd is not null)
            return cd.CurrILLength(lengthOffset) - Geometry.Edge.Thickness;

        // An explicit inverse gradient is used when set; otherwise it is derived as length over
        // fall. Example: length 50, start 1000, end 900 gives grad 0.5, so offset 10 returns 1000
        // - 20 - thickness. With equal levels and a nonzero length, the double quotient is
        // infinite and the offset term becomes zero.
        var grad = Data.InverseGradient == 0
            ? Data.Length / (Data.StartInvertLevelMM - Data.EndInvertLevelMM)
            : Data.InverseGradient;
        return Data.StartInvertLevelMM - lengthOffset / grad - Geometry.Edge.Thickness;
    }
}

public static class IManholeExt
{
    public static double Radius(this IManhole manhole) => manhole.OuterDiameter / 2;
}

public static class ISumpExt
{
    public static RectangleD Shape(this ISump sump) => ShapeFunc(sump, s => s.Position);

    /// <summary>
    /// Square of side OuterDiameter offset by half the diameter from the chosen position. Position
    /// (10,10) with diameter 2 gives corner (9,9) and a 2 by 2 size.
    /// </summary>
    private static RectangleD ShapeFunc(ISump sump, Func<ISump, PointD> positionFunc) =>
        new(positionFunc(sump) - new PointD(sump.OuterDiameter, sump.OuterDiameter) / 2,
            sump.OuterDiameter, sump.OuterDiameter);

    public static RectangleD ShapeOriginal(this ISump sump) => ShapeFunc(sump, s => s.PositionOriginal);
}

/// <summary>
/// Sewer-node adapter: sizes come from TrueNodeSize, and Position is shifted by TranslatedCenter
/// while PositionOriginal is not.
/// </summary>
public class ManholeData : IManhole
{
    private readonly SewNet.Data.TrueNodeSize _trueNodeSize;
    public SewNet.Data.Entities.Node Manhole { get; }
    public PointD TranslatedCenter { get; }

    public ManholeData(SewNet.Data.Entities.Node manhole, SewNet.Data.TrueNodeSize trueNodeSize, PointD center)
    {
        TranslatedCenter = center;
        Manhole = manhole;
        _trueNodeSize = trueNodeSize;
    }

    /// <summary>
    /// Delegates to NetworkAnalysis.MinIL, passing the node connections held by TrueNodeSize and
    /// this node.
    /// </summary>
    public double BottomLevel => NetworkAnalysis<SewNet.Data.Entities.Node, SewNet.Data.Entities.Sewer>.MinIL(_trueNodeSize.NodeConnection, Manhole);

    public double OuterDiameter => _trueNodeSize.GetOuterSize(Manhole);
    public double InnerDiameter => _trueNodeSize.GetInnerSize(Manhole);
    public PointD PositionOriginal => Manhole.Position;
    public PointD Position => Manhole.Position - TranslatedCenter;
    public ClashingEntity EntityType => ClashingEntity.Manhole;
    public string Mark => Manhole.Mark;
    public override string ToString() => $"Manhole {Mark}";
}

/// <summary>
/// Water-pipe edge adapter. Unlike the drainage adapter, Height is just the edge's outer width.
/// </summary>
public class PipeData : IPipeClash
{
    public LoopWin.Data.Entities.Pipe Data { get; }
    private EdgeGeometry Geometry { get; }
    public INode StartNode => Data.StartNode;
    public INode EndNode => Data.EndNode;

    public PointD Center { get; }

    public PipeData(LoopWin.Data.Entities.Pipe data, EdgeGeometry geometry, PointD center)
    {
        Data = data;
        Geometry = geometry;
        Center = center;
    }

    public double Height => Geometry.Edge.OuterWidth;
    public string Mark => Data.Mark;

    public double OuterDiameter => Geometry.OuterDim;
    public double InnerDiameter => Geometry.InnerDim;
    public ClashingEntity EntityType => ClashingEntity.Pipe;
    public PolygonD Profile => Geometry.Bounds.Translate(-Center);

    public IEnumerable<PointD> ShapeOriginal => Data.Points;

    public IEnumerable<PointD> Shape
    {
        get
        {
            foreach (var p in Data.Points) yield return p - Center;
        }
    }

    IEdge IPipeClash.Data => this.Data;
    public PolygonD EffectiveProfile(double effectiveWidth) => Geometry.EffectiveBound(effectiveWidth).Translate(-Center);

    /// <summary>
    /// Returns the start invert unchanged when both levels match. Otherwise grad is length over
    /// (End - Start), so the level moves in the direction of that difference before the thickness
    /// is subtracted. LengthM 100, start 0 and end 2 give grad 50, so offset 25 adds 0.5.
    /// </summary>
    public double InvertLevelAt(double lengthOffset)
    {
        if (Data.EndInvertLevel == Data.StartInvertLevel)
            return Data.StartInvertLevelMM;

        var grad = Data.LengthM / (Data.EndInvertLevel - Data.StartInvertLevel);
        return Data.StartInvertLevelMM + lengthOffset / grad - Geometry.Edge.Thickness;
    }
}

/// <summary>
/// Sewer edge adapter; Height is the outer width, and points and profiles are shifted by Center.
/// </summary>
public class SewerData : IPipeClash
{
    public SewNet.Data.Entities.Sewer Data { get; }

    public INode StartNode => Data.StartNode;
    public INode EndNode => Data.EndNode;

    private EdgeGeometry Geometry { get; }
    public PointD Center { get; }

    public SewerData(SewNet.Data.Entities.Sewer data, EdgeGeometry geometry, PointD center)
    {
        Data = data;
        Geometry = geometry;
        Center = center;
    }

    public double Height => Geometry.Edge.OuterWidth;
    public string Mark => Data.Mark;

    public PolygonD EffectiveProfile(double effectiveWidth) => Geometry.EffectiveBound(effectiveWidth).Translate(-Center);
    public double OuterDiameter => Geometry.OuterDim;
    public double InnerDiameter => Geometry.InnerDim;
    public PolygonD Profile => Geometry.Bounds.Translate(-Center);

    public IEnumerable<PointD> ShapeOriginal => Data.Points;

    public IEnumerable<PointD> Shape
    {
        get
        {
            foreach (var p in Data.Points) yield return p - Center;
        }
    }

    public ClashingEntity EntityType => ClashingEntity.Sewer;
    IEdge IPipeClash.Data => this.Data;

    /// <summary>
    /// Same linear fall as the drainage fallback, with no cascade check: an explicit inverse
    /// gradient wins, otherwise length over fall is used.
    /// </summary>
    public double InvertLevelAt(double lengthOffset)
    {
        var grad = Data.InverseGradient == 0
            ? Data.Length / (Data.StartInvertLevelMM - Data.EndInvertLevelMM)
            : Data.InverseGradient;
        return Data.StartInvertLevelMM - lengthOffset / grad - Geometry.Edge.Thickness;
    }
}

/// <summary>
/// Drainage-node adapter used as a sump; the constructor's manhole argument becomes Sump.
/// </summary>
public class SumpData : ISump
{
    private readonly DraNet.Data.TrueNodeSize _trueNodeSize;
    public DraNet.Data.INode Sump { get; }
    public PointD TranslatedCenter { get; }

    public SumpData(DraNet.Data.TrueNodeSize trueNodeSize, DraNet.Data.INode manhole,
        PointD center)
    {
        TranslatedCenter = center;
        Sump = manhole;
        _trueNodeSize = trueNodeSize;
    }

    public PointD PositionOriginal => Sump.Position;
    public PointD Position => Sump.Position - TranslatedCenter;
    public double OuterDiameter => _trueNodeSize.GetOuterSize(Sump);
    public double InnerDiameter => _trueNodeSize.GetInnerSize(Sump);
    /// <summary>
    /// Delegates to NetworkAnalysis.MinIL over the drainage connections held by TrueNodeSize.
    /// </summary>
    public double BottomLevel => NetworkAnalysis<DraNet.Data.INode, DraNet.Data.Drain>.MinIL(_trueNodeSize.NodeConnection, Sump);
    public ClashingEntity EntityType => ClashingEntity.Sump;
    public string Mark => Sump.Mark;

    public override string ToString() => $"Sump {Mark}";
}
