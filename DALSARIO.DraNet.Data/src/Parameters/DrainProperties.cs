/*
 * Defines the labels that can be drawn beside a drain. Each DrawingProperty pairs a
 * DrainPropertyEnum key and a short tag string (or null) with a function that formats one value of
 * a Drain. All yields them in a fixed order, and the explicit IDrawingProperties.All hands out
 * that same sequence. Only each label's Visible flag is saved; tags and formatters always come
 * from the constructor.
 */
using DALSARIO.DraNet.Data.DrainTypes;
using DALSARIO.DraNet.Data.DrainDimensions;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Parameters;
using System;
using System.Collections.Generic;

namespace DALSARIO.DraNet.Data.Parameters;

public class DrainProperties : IMESSerializable, IDrawingProperties<Drain, DrainPropertyEnum>
{
    /// <summary>
    /// Drain size, freeboard and the two invert levels start hidden.
    /// </summary>
    public DrainProperties()
    {
        Mark = new DrawingProperty<Drain, DrainPropertyEnum>(DrainPropertyEnum.Mark, "Dr", d => d.Mark);
        DrainType = new DrawingProperty<Drain, DrainPropertyEnum>(DrainPropertyEnum.DrainType, null, d => new DrainTypeShortStringVisitor().Process(d.Dimension));
        // "n0" prints a whole number with group separators, so a display size of 1200 shows as
        // 1,200 under an English culture.
        DrainSize = new DrawingProperty<Drain, DrainPropertyEnum>(DrainPropertyEnum.DrainSize, null, d => d.Dimension.DisplaySize.ToString("n0"))
        { Visible = false };

        Freeboard = new DrawingProperty<Drain, DrainPropertyEnum>(DrainPropertyEnum.FreeBoard, "FB", d => d.Dimension.FreeBoard.ToString("n0"))
        { Visible = false };

        Dimensions = new DrawingProperty<Drain, DrainPropertyEnum>(DrainPropertyEnum.Dimensions, null, d => new DimensionOnlyStringVisitor().Process(d.Dimension));
        // Shows the gradient as a ratio: an InverseGradient of 250 prints as 1/250.
        Slope = new DrawingProperty<Drain, DrainPropertyEnum>(DrainPropertyEnum.Slope, "S", d => "1/" + d.InverseGradient.ToString("n0"));
        // One decimal plus a unit, so a length of 12.34 prints as 12.3m; the invert levels below
        // use the same format.
        Length = new DrawingProperty<Drain, DrainPropertyEnum>(DrainPropertyEnum.Length, "L", d => d.LengthM.ToString("n1") + "m");

        StartIL = new DrawingProperty<Drain, DrainPropertyEnum>(DrainPropertyEnum.StartIL, "SIL", d => d.StartInvertLevel.ToString("n1") + "m") { Visible = false };
        EndIL = new DrawingProperty<Drain, DrainPropertyEnum>(DrainPropertyEnum.EndIL, "EIL", d => d.EndInvertLevel.ToString("n1") + "m") { Visible = false };
    }

    public string PropertyType
    {
        get { return "DrainEdge"; }
    }

    public DrawingProperty<Drain, DrainPropertyEnum> Mark { get; }

    public DrawingProperty<Drain, DrainPropertyEnum> DrainType { get; }

    public DrawingProperty<Drain, DrainPropertyEnum> DrainSize { get; }

    public DrawingProperty<Drain, DrainPropertyEnum> Freeboard { get; }

    public DrawingProperty<Drain, DrainPropertyEnum> Dimensions { get; }

    public DrawingProperty<Drain, DrainPropertyEnum> Slope { get; }

    public DrawingProperty<Drain, DrainPropertyEnum> Length { get; }

    public DrawingProperty<Drain, DrainPropertyEnum> StartIL { get; }

    public DrawingProperty<Drain, DrainPropertyEnum> EndIL { get; }

    public IEnumerable<DrawingProperty<Drain, DrainPropertyEnum>> All
    {
        get
        {
            yield return Mark;
            yield return DrainType;
            yield return DrainSize;

            yield return Freeboard;

            yield return Dimensions;
            yield return Slope;
            yield return Length;

            yield return StartIL;
            yield return EndIL;
        }
    }

    #region IMESSerializable Members

    /// <summary>
    /// Version 2 records carry nine flags; version 1 records stop after Length.
    /// </summary>
    uint IMESSerializable.Version
    {
        get { return 2; }
    }

    /// <summary>
    /// Writes one bool per label in the order of All, and Deserialize reads them in that same
    /// order.
    /// </summary>
    void IMESSerializable.Serialize(IMESSerializer writer)
    {
        writer.Write(Mark.Visible);
        writer.Write(DrainType.Visible);
        writer.Write(DrainSize.Visible);
        writer.Write(Freeboard.Visible);
        writer.Write(Dimensions.Visible);
        writer.Write(Slope.Visible);
        writer.Write(Length.Visible);
        writer.Write(StartIL.Visible);
        writer.Write(EndIL.Visible);
    }

    void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
    {
        Mark.Visible = reader.ReadBoolean();
        DrainType.Visible = reader.ReadBoolean();
        DrainSize.Visible = reader.ReadBoolean();
        Freeboard.Visible = reader.ReadBoolean();
        Dimensions.Visible = reader.ReadBoolean();
        Slope.Visible = reader.ReadBoolean();
        Length.Visible = reader.ReadBoolean();
        // A version 1 file has only seven flags, so StartIL and EndIL keep their constructor
        // state, which is hidden.
        if (version == 1) return;
        StartIL.Visible = reader.ReadBoolean();
        EndIL.Visible = reader.ReadBoolean();
    }

    /// <summary>
    /// Exposes the typed sequence through the untyped interface, so both yield the same objects in
    /// the same order.
    /// </summary>
    IEnumerable<DALSARIO.MiTS.Common.Data.Parameters.IDrawingProperty> IDrawingProperties.All
    {
        get
        {
            return All;
        }
    }

    #endregion IMESSerializable Members
}
