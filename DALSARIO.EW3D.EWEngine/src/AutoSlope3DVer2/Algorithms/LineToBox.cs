/*
 * Builds an oriented 3D box collision object from a 2D line. The line may first be shifted
 * sideways by half the box width. The box then takes the line's XY length, BoxSize as its width
 * and MaxZ−MinZ as its height. It is centred on the line midpoint, turned about Z to follow the
 * line, and raised to the middle of the Z range. The settings are fixed at construction.
 */
using System;
using DigitalRune.Geometry;
using DigitalRune.Geometry.Shapes;
using DigitalRune.Mathematics.Algebra;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.BaseData;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms;

internal class LineToBox
{
    public enum EnumCondition
    {
        OffsetLeft,
        Middle,
        OffsetRight
    }

    public double BoxSize { get; private set; }
    public double MaxZ { get; private set; }
    public double MinZ { get; private set; }

    public LineToBox(BoxShapeStruct boxShapeStruct) : this(boxShapeStruct.BoxSize, boxShapeStruct.MaxZ, boxShapeStruct.MinZ)
    {
    }

    public LineToBox(double boxSize, double maxZ, double minZ)
    {
        BoxSize = boxSize;
        MaxZ = maxZ;
        MinZ = minZ;
    }

    /// <summary>
    /// Endpoints are narrowed from double to float before the box is built.
    /// </summary>
    public GeometricObject GenerateBoxGeometryShape(LineD l1, EnumCondition enumCondition)
    {
        LineD lineD = ComputeRealLine(enumCondition, l1);
        return BoxGeometryShape(new Vector2F((float)lineD.EndPoint.X, (float)lineD.EndPoint.Y), new Vector2F((float)lineD.StartPoint.X, (float)lineD.StartPoint.Y), (float)BoxSize, (float)MaxZ, (float)MinZ);
    }

    /// <summary>
    /// A side offset of half BoxSize puts the box's centre half a width away from l1, so one long
    /// face lies along l1. For example, BoxSize 4 shifts by −2 or +2.
    /// </summary>
    private LineD ComputeRealLine(EnumCondition enumCondition, LineD l1)
    {
        // Any value outside the three cases returns LineD.Empty.
        LineD result = LineD.Empty;
        switch (enumCondition)
        {
            case EnumCondition.Middle:
                result = l1;
                break;
            case EnumCondition.OffsetLeft:
                result = l1.ParallelLine((0.0 - BoxSize) / 2.0);
                break;
            case EnumCondition.OffsetRight:
                result = l1.ParallelLine(BoxSize / 2.0);
                break;
        }
        return result;
    }

    public static GeometricObject BoxGeometryShape(Vector2F endPos, Vector2F startPos, float boxSize, float maxZ, float minZ)
    {
        return BoxGeometryShape(new Vector3F(endPos.X, endPos.Y, 0f), new Vector3F(startPos.X, startPos.Y, 0f), boxSize, maxZ, minZ);
    }

    public static GeometricObject BoxGeometryShape(Vector3F endPos, Vector3F startPos, float boxSize, float maxZ, float minZ)
    {
        // Length is taken in XY only, so input Z values do not change the size. Height is
        // maxZ−minZ; for example, maxZ 10 and minZ 2 give 8.
        BoxShape shape = new BoxShape((new Vector2F(endPos.X, endPos.Y) - new Vector2F(startPos.X, startPos.Y)).Length, boxSize, maxZ - minZ);
        Vector3F position = (endPos + startPos) / 2f;
        // This is the line's heading in XY. The matrix below turns the box about Z by that angle,
        // so its local X axis follows the line. For example, (0,0)→(0,5) gives π/2.
        double num = Math.Atan2(endPos.Y - startPos.Y, endPos.X - startPos.X);
        float num2 = (float)Math.Cos(num);
        float num3 = (float)Math.Sin(num);
        Matrix33F orientation = new Matrix33F(num2, 0f - num3, 0f, num3, num2, 0f, 0f, 0f, 1f);
        // The midpoint's Z is raised by (maxZ+minZ)/2. For 2D inputs the midpoint Z is 0, so the
        // box spans minZ..maxZ; for example, 2..10 is centred at 6.
        return new GeometricObject(shape, new Pose(position + new Vector3F(0f, 0f, (maxZ + minZ) / 2f), orientation));
    }
}
