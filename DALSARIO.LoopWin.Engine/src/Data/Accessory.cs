/*
 * Base for accessories placed on a pipe: each stores a pipe mark, a rotation in degrees and an
 * offset along that pipe, and looks the pipe up by mark whenever Pipe is read. Subclasses supply
 * the plan symbol (Draw), a long-section symbol in units of UnitSize (DrawLongSec) and a footprint
 * polygon (RectBound). The public DrawLongSec overload scales, mirrors and places that symbol and
 * adds a leader line. The Rotation and Offset setters round the value and record an undo point,
 * while Serialize and Deserialize move the raw fields.
 */
using DALSARIO.Geometry;
using DALSARIO.Utilities;
using DALSARIO.VectorDrawUtilities.Entity;
using DALSARIO.VectorDrawUtilities.WinForm;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using VectorDraw.Professional.vdObjects;

namespace DALSARIO.LoopWin.Data;

[TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
public abstract class Accessory : DALSARIO.Utilities.Interface.IMESSerialize
{
    /// <summary>
    /// Drawing length of one symbol unit; subclass symbols are sized in multiples of it, so 2U is
    /// 1000.
    /// </summary>
    public static readonly double UnitSize = 500;
    private double rotation;
    private double offset;
    /// <summary>
    /// Used when reading from a stream; Deserialize then fills in mark, rotation and offset.
    /// </summary>
    public Accessory(Project proj)
    {
        this.Proj = proj;
        PipeMark = "";
        rotation = 0;
        offset = 0;
    }

    public Accessory(Project proj, string pipeMark, double rotation, double offset)
    {
        this.Proj = proj;
        PipeMark = pipeMark;
        this.rotation = rotation;
        this.offset = offset;
    }

    [Browsable(false)]
    public Project Proj { get; private set; }

    [Browsable(false)]
    public string PipeMark { get; private set; }

    /// <summary>
    /// Looked up on every read as the first pipe in the project whose Mark equals PipeMark. It is
    /// null when there is no project or no such pipe, which is why drawing code tests Pipe first.
    /// </summary>
    [Browsable(false)]
    public PipeProperty Pipe => Proj?.Pipes.Record.Find(p => p.Mark == PipeMark);

    /// <summary>
    /// Footprint shifted so that the pipe's start node becomes the origin; this needs Pipe to be
    /// found.
    /// </summary>
    [Browsable(false)]
    public PolygonD PolyRelativeToStartNode
    {
        get
        {
            var startNode = Pipe.FromNodeProperty.Position;
            return PolyRelative(startNode);
        }
    }

    /// <summary>
    /// Moves RectBound by minus pt, which gives the footprint in coordinates relative to pt.
    /// </summary>
    public PolygonD PolyRelative(PointD pt)
    {
        return RectBound.Translate(-pt);
    }

    [Category("Accessory")]
    [PropertyOrder(0)]
    [DisplayName("Type")]
    public string AccType
    {
        get
        {
            // Reads the Description attribute of the concrete class, for example "Air Valve" for
            // AirValve; a class without one shows an empty string.
            var attrMember = GetType().GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (attrMember.Length > 0)
                return ((DescriptionAttribute)attrMember[0]).Description;
            return string.Empty;
        }
    }

    [Category("Accessory")]
    [PropertyOrder(1)]
    public double Rotation
    {
        get => rotation;
        set
        {
            // The value is rounded to two decimals, then taken % 360, which keeps the sign in C#:
            // 725 becomes 5, and -450.123 becomes -90.12.
            rotation = System.Math.Round(value, 2) % 360;
            Proj?.SetUndoPoint("Update rotation");
        }
    }

    [Category("Accessory")]
    [PropertyOrder(2)]
    public double Offset
    {
        get => offset;
        set
        {
            // Offset is a whole number. With a known pipe, a value outside 0 to the rounded pipe
            // length shows a message and leaves both offset and the undo history unchanged; with
            // no pipe found, any rounded value is accepted. Example: a length of 99.6 rounds to
            // 100, so 100.4 (which rounds to 100) is accepted and 100.6 (which rounds to 101) is
            // refused.
            var ov = System.Math.Round(value, 0);
            if (Pipe != null)
            {
                if (ov < 0 || ov > System.Math.Round(this.Pipe.Length, 0))
                {
                    MessageBox.Show("Accessory must within the pipe!");
                    return;
                }
            }
            offset = System.Math.Round(value, 0);
            Proj?.SetUndoPoint("Update offset");
        }
    }

    [Browsable(false)]
    public abstract PolygonD RectBound { get; }

    public abstract void Draw(vdDocument document, string layerName);
    public VGeometry DrawTest(VDraw vDraw, string layerName, PointD insertionPoint, double roateRad)
    {
        string blkName = "Haha";

        var vl = vDraw.CreateLine(0, -2 * UnitSize, 0, 2 * UnitSize);
        vl.LayerName = layerName;
        var vi = vDraw.CreateGeometriesAsBlock(insertionPoint, blkName, vl);
        vi.LayerName = layerName;
        return vi;
    }
    public abstract List<VGeometry> DrawLongSec(VDraw vdraw);
    public List<VGeometry> DrawLongSec(VDraw vdraw, PointD insertionPoint, double vertLength, bool leftToRight)
    {
        if (Pipe == null)
            return new List<VGeometry>();
        // The subclass symbol is in units, so it is scaled about the origin by UnitSize, before
        // any mirroring.
        var geoms = this.DrawLongSec(vdraw);
        geoms.ForEach(g => g.Scale(new DALSARIO.Geometry.Point3D(), UnitSize));
        // The mirror for right-to-left and the mirror for a rotation strictly between 90 and 270
        // degrees (by absolute value) cancel out when both apply.
        if (!leftToRight)
            geoms.ForEach(MirrorX);
        if (System.Math.Abs(Rotation) > 90 && System.Math.Abs(Rotation) < 270)
            geoms.ForEach(MirrorX);
        // The leader line runs from the symbol base straight down by vertLength in drawing units;
        // it is added after scaling so its length is not multiplied.
        geoms.Add(vdraw.CreateLine(0, 0, 0, -vertLength));
        // Everything moves to insertionPoint last, so mirroring happens about the symbol's own
        // vertical axis at x = 0.
        geoms.ForEach(g => g.Move(insertionPoint));
        return geoms;
    }

    private static void MirrorX(VGeometry geom)
    {
        // Negates x and keeps y and z, which reflects the geometry across the vertical axis
        // through the origin.
        geom.Transform(new VectorDraw.Geometry.Matrix() { A00 = -1, A11 = 1, A22 = 1, A33 = 1 });
    }

    /// <summary>
    /// Serializes a AccessoryProperty object to a BinaryWriter.
    /// </summary>
    /// <param name="writer">The BinaryWriter.</param>
    public void Serialize(BinaryWriter writer)
    {
        // Writes the private fields, so reading them back in Deserialize1 passes through no
        // rounding, range check or undo point. The order mark, rotation, offset must match
        // Deserialize1.
        int version = 1;  // version number if need to update format in future
        writer.Write(version);
        writer.Write(this.PipeMark);
        writer.Write(this.rotation);
        writer.Write(this.offset);
    }

    /// <summary>
    /// Deserializes a AccessoryProperty object from a BinaryReader.
    /// </summary>
    /// <param name="reader">The BinaryReader.</param>
    public void Deserialize(BinaryReader reader)
    {
        // recover from binary file.
        int version = reader.ReadInt32();   // version number
        if (version == 1)
        {
            Deserialize1(reader);
        }
    }

    /// <summary>
    /// Deserializes a AccessoryProperty object from a BinaryReader with protocol V1.
    /// </summary>
    /// <param name="reader">The BinaryReader.</param>
    private void Deserialize1(BinaryReader reader)
    {
        this.PipeMark = reader.ReadString();
        this.rotation = reader.ReadDouble();
        this.offset = reader.ReadDouble();
    }
}
