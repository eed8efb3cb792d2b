/*
 * Models a V-shaped drain with sloped sides of horizontal widths W1 and W2 and depth H, optionally
 * topped by a vertical wall of WallHeight. It computes flow area and wetted perimeter, taking
 * freeboard into account through WallFreeboardHelper, and turns a flow depth into a flow through
 * ComputeFlow. Dimensions are in millimetres and results in metres and square metres. It writes
 * version 4 of a binary format and reads versions 1 to 4.
 */
using DALSARIO.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

using DALSARIO.Dranet.DranetEngine.GenDimensionTable;
using DALSARIO.Dranet.DranetEngine;
using DALSARIO.Parameters.DraNet;

namespace DALSARIO.Dranet.DranetEngine.DrainInfo
{
  [Description("VD")]
  public class VShape : Drain
  {
    #region Constructor
    public VShape()
      : this(new SumpInfo(), new SumpInfo(), new DALSARIO.Parameters.DraNet.Drain.VShapeDrain(), new RainfallInfo(),
      string.Empty)
    {
    }
    /// <summary>
    /// Defaults to true; decides whether the wall counts in FlowAreaM2 and WettedPerimeterM, and
    /// which check IsDimensionOK applies.
    /// </summary>
    public bool IncludeWallHeightInArea { get; set; } = true;
    public VShape(SumpInfo firstNode, SumpInfo secondNode, DALSARIO.Parameters.DraNet.Drain.VShapeDrain config,
               RainfallInfo rainfallInfo, string partFamily)
      : base(firstNode, secondNode, config, rainfallInfo, partFamily)
    {
    }
    #endregion
    #region Properties
    private double _h;
    public double H
    {
      get { return _h; }
      // Only H raises a change notification; W1, W2 and WallHeight are set silently.
      set { _h = value; RaisePropertyChanged("H"); }
    }
    public double WallHeight
    {
      get;
      set;
    }

    protected internal override Func<double, double> FlowFunction
    {
      get
      {
        // Maps a flow depth in metres to a flow; a zero depth returns 0 without calling
        // ComputeFlow.
        return (d1 =>
        {
          if (d1 == 0)
            return 0;

          var d1mm = d1 * 1000;

          Func<double> wetPerimeterCalc = () =>
          {
            // The helper is built with wall height 0 here, so the walls counted come only from the
            // freeboard and H given to it.
            var freeboardHelper = new WallFreeboardHelper(0, FreeBoard, H);
            var sideWall = 2 * freeboardHelper.RemainingWallHeight;
            // Each sloped side is the hypotenuse of the depth and its scaled horizontal width.
            // Example: depth 300, W1 400, ratio 1 gives sqrt(90000 + 160000) = 500 mm.
            var sideTribl1 = Math.Sqrt(Math.Pow(d1mm, 2) + Math.Pow(W1 * freeboardHelper.ComputeWidthRatio(d1mm), 2));
            var sideTribl2 = Math.Sqrt(Math.Pow(d1mm, 2) + Math.Pow(W2 * freeboardHelper.ComputeWidthRatio(d1mm), 2));

            return (sideWall + sideTribl1 + sideTribl2) / 1000;
          };
          Func<double> flowAreaCalc = () => 
          {
            var helper = new WallFreeboardHelper(0, FreeBoard, H);
            // Triangle area is depth times the scaled top width over two. Example: depth 200,
            // ratio 0.5, Width 800 gives 200 * 400 / 2 = 40000 mm², or 0.04 m² after the division
            // below.
            var triangleArea = d1mm * (helper.ComputeWidthRatio(d1mm) * Width) / 2;
            var wallArea = helper.RemainingWallHeight * Width;

            return (triangleArea + wallArea) / 1000000;
          };

          return ComputeFlow(wetPerimeterCalc, flowAreaCalc);
        });
      }
    }
    #endregion

    #region Methods
    protected override void DrainWallExtension()
    {
      // The wall fills the gap between the end node depth and the V. Example: EndNodeDepth 1200
      // and H 400 give WallHeight 800.
      WallHeight = EndNodeDepth - H;
    }
    public double W1 { get; set; }
    public double W2 { get; set; }
    internal override Dictionary<string, double> PropValues
    {
      get
      {
        Dictionary<string, double> dicRes = base.PropValues;
        dicRes.Add("W1", W1);
        dicRes.Add("W2", W2);
        dicRes.Add("H", H);
        return dicRes;
      }
    }
    /// <summary>
    /// Total height stacks the wall on top of the V depth.
    /// </summary>
    public override double HeightDimension
    {
      get { return H + WallHeight; }
    }

    public override double Width
    {
      get
      {
        return W1 + W2;
      }
    }

    public override double MinH
    {
      get { return H; }
    }

    public override double FlowAreaM2
    {
      get
      {
        // Passing 0 as the wall height when the flag is off leaves only the V part, after
        // freeboard, in the area.
        var freeboardHelper = new WallFreeboardHelper(IncludeWallHeightInArea ? WallHeight : 0, FreeBoard, H);

        var vShapeRemainingHeight = freeboardHelper.RemainingDrainHeight;
        var triangleArea = vShapeRemainingHeight * (freeboardHelper.WidthRatio * Width) / 2;
        var wallArea = freeboardHelper.RemainingWallHeight * Width;

        return (triangleArea + wallArea) / 1000000;
      }
    }

    public override double WettedPerimeterM
    {
      get
      {
        var freeboardHelper = new WallFreeboardHelper(IncludeWallHeightInArea ? WallHeight : 0, FreeBoard, H);

        var vShapeRemainingHeight = freeboardHelper.RemainingDrainHeight;
        var widthRatio = freeboardHelper.WidthRatio;
        var sideWall = 2 * freeboardHelper.RemainingWallHeight;
        var sideTribl1 = Math.Sqrt(Math.Pow(vShapeRemainingHeight, 2) + Math.Pow(W1 * widthRatio, 2));
        var sideTribl2 = Math.Sqrt(Math.Pow(vShapeRemainingHeight, 2) + Math.Pow(W2 * widthRatio, 2));

        return (sideWall + sideTribl1 + sideTribl2) / 1000;
      }
    }

    public override bool IsDimensionOK()
    {
      // With the wall counted, a positive total width is enough to pass.
      if (!IncludeWallHeightInArea)
        return FlowAreaM2 > 0; //means the freeboard smaller than H of this drain, so the flow Area will be counted only with the wall of this drain.

      return Width > 0;
    }

    public override string DimensionNotOKMessage()
    {
      // Picks the freeboard message only in the case where the wall is excluded and the V is no
      // deeper than the freeboard.
      if (!IncludeWallHeightInArea && H <= FreeBoard)
        return "Depth of drain " + Mark + " is smaller than its freeboard.";

      return "Drain " + Mark + " has no area through which water may flow. ";
    }
    #endregion

    #region "Serialization"
    /// <summary>
    /// Version 1 stores only the total width. Deserialize1 splits it evenly, so W1 300 and W2 500
    /// are written as 800 and read back as 400 and 400.
    /// </summary>
    public void Serialize1(BinaryWriter binaryWriter)
    {
      base.Serialize(binaryWriter);
      binaryWriter.Write(H);
      binaryWriter.Write(W1 + W2);
    }

    public void Serialize2(BinaryWriter binaryWriter)
    {
      base.Serialize(binaryWriter);
      binaryWriter.Write(H);
      binaryWriter.Write(W1);
      binaryWriter.Write(W2);
    }

    public void Serialize3(BinaryWriter binaryWriter)
    {
      base.Serialize(binaryWriter);
      binaryWriter.Write(H);
      binaryWriter.Write(W1);
      binaryWriter.Write(W2);
      binaryWriter.Write(WallHeight);
    }

    /// <summary>
    /// Version 4 is the version 3 layout plus the flag, so Deserialize4 must read in the same
    /// order.
    /// </summary>
    public void Serialize4(BinaryWriter binaryWriter)
    {
      Serialize3(binaryWriter);
      binaryWriter.Write(IncludeWallHeightInArea);
    }

    public override void Serialize(BinaryWriter writer)
    {
      // The version is written first as an int so Deserialize can pick the matching reader with
      // ReadInt32.
      writer.Write(VerCurr);

      switch (VerCurr)
      {
        case 1:
          Serialize1(writer);
          break;
        case 2:
          Serialize2(writer);
          break;
        case 3:
          Serialize3(writer);
          break;
        case 4:
          Serialize4(writer);
          break;
        default:
          throw new SerializeVersionNotFound(VerCurr);
      }
    }

    /// <summary>
    /// Fixed at 4, so Serialize only reaches Serialize4; the older writers are not called from
    /// here.
    /// </summary>
    protected int VerCurr
    {
      get { return 4; }
    }

    private void Deserialize1(BinaryReader reader)
    {
      base.Deserialize(reader);
      H = reader.ReadDouble();
      // Version 1 holds only the total width, so it is halved between both sides.
      W1 = reader.ReadDouble() / 2;
      W2 = W1;
    }

    private void Deserialize2(BinaryReader reader)
    {
      base.Deserialize(reader);
      H = reader.ReadDouble();
      W1 = reader.ReadDouble();
      W2 = reader.ReadDouble();
    }

    private void Deserialize3(BinaryReader reader)
    {
      base.Deserialize(reader);
      H = reader.ReadDouble();
      W1 = reader.ReadDouble();
      W2 = reader.ReadDouble();
      WallHeight = reader.ReadDouble();
    }

    public void Deserialize4(BinaryReader reader)
    {
      Deserialize3(reader);
      IncludeWallHeightInArea = reader.ReadBoolean();
    }
    /// <summary>
    /// Versions 1 and 2 leave WallHeight unchanged, and versions 1 to 3 leave
    /// IncludeWallHeightInArea at its current value, which is true on a new instance.
    /// </summary>
    public override void Deserialize(BinaryReader reader)
    {
      var version = reader.ReadInt32();

      switch (version)
      {
        case 1:
          Deserialize1(reader);
          break;
        case 2:
          Deserialize2(reader);
          break;
        case 3:
          Deserialize3(reader);
          break;
        case 4:
          Deserialize4(reader);
          break;
        default:
          throw new SerializeVersionNotFound(version);
      }
    }
    #endregion
  }
}
