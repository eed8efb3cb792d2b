/*
 * Draws an intake accessory on a pipe as a diamond of four lines with a small circle at its
 * centre. Draw builds the shape once per VectorDraw document as a named block. It then places an
 * insert of that block at the accessory's Offset along its Pipe, turned to the pipe's direction
 * plus Rotation. DrawLongSec returns the same shape in bare units through VDraw. RectBound gives a
 * four-corner outline around the symbol, aligned with the pipe.
 */
using DALSARIO.Geometry;
using DALSARIO.VectorDrawUtilities.Entity;
using DALSARIO.VectorDrawUtilities.WinForm;
using System.Collections.Generic;
using System.ComponentModel;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;


namespace DALSARIO.LoopWin.Data
{
    [Description("Intake")]
    public class Intake : Accessory
    {
        /// <summary>
        /// Every intake shares this one block name, so all intake inserts in a document reuse the
        /// same block definition.
        /// </summary>
        public static readonly string BlockName = Project.ProjExt + "_Intake_Accessory";

        public Intake(Project proj) : base(proj)
        {
        }

        public Intake(Project proj, string pipeMark, double rotation, double offset) : base(proj, pipeMark, rotation, offset)
        {
        }

        public override void Draw(vdDocument document, string layerName)
        {
            vdBlock block = document.Blocks.FindName(BlockName);

            // The block is built only when the document does not already have it, so later calls
            // reuse the definition already held in that document.
            if (block == null)
            {
                block = document.Blocks.Add(BlockName);

                // The four lines join the corners (-2,0), (0,-2), (2,0) and (0,2), each scaled by
                // UnitSize, giving a diamond 4 UnitSize across; each entity goes on the layer
                // named by layerName.
                vdLine line = new vdLine();
                line.SetUnRegisterDocument(document);

                line.setDocumentDefaults();
                line.StartPoint = new gPoint(-2 * UnitSize, 0);
                line.EndPoint = new gPoint(0, -2 * UnitSize);
                line.PenColor = new vdColor(vdColor.ColorType.BlueViolet);
                line.Layer = document.Layers.FindName(layerName);
                block.Entities.AddItem(line);


                line = new vdLine();
                line.SetUnRegisterDocument(document);

                line.setDocumentDefaults();
                line.StartPoint = new gPoint(2 * UnitSize, 0);
                line.EndPoint = new gPoint(0, -2 * UnitSize);
                line.PenColor = new vdColor(vdColor.ColorType.BlueViolet);
                line.Layer = document.Layers.FindName(layerName);
                block.Entities.AddItem(line);

                line = new vdLine();
                line.SetUnRegisterDocument(document);

                line.setDocumentDefaults();
                line.StartPoint = new gPoint(0, 2 * UnitSize);
                line.EndPoint = new gPoint(-2 * UnitSize, 0);
                line.PenColor = new vdColor(vdColor.ColorType.BlueViolet);
                line.Layer = document.Layers.FindName(layerName);
                block.Entities.AddItem(line);

                line = new vdLine();
                line.SetUnRegisterDocument(document);

                line.setDocumentDefaults();
                line.StartPoint = new gPoint(0, 2 * UnitSize);
                line.EndPoint = new gPoint(2 * UnitSize, 0 * UnitSize);
                line.PenColor = new vdColor(vdColor.ColorType.BlueViolet);
                line.Layer = document.Layers.FindName(layerName);
                block.Entities.AddItem(line);

                // Block coordinates are relative to (0,0), so this circle of radius 0.2 UnitSize
                // sits on the insertion point.
                vdCircle circle = new vdCircle();
                circle.SetUnRegisterDocument(document);

                circle.setDocumentDefaults();
                circle.Center = new gPoint(0, 0);
                circle.Radius = 0.2 * UnitSize;
                circle.PenColor = new vdColor(vdColor.ColorType.BlueViolet);
                circle.Layer = document.Layers.FindName(layerName);
                block.Entities.AddItem(circle);
            }


            // Without a pipe the block is still defined, but no insert is placed.
            if (Pipe != null)
            {
                Point3D pos = Pipe.Point3DAt(Offset);
                vdInsert insert = new vdInsert();
                insert.SetUnRegisterDocument(document);
                insert.setDocumentDefaults();
                insert.Block = block;
                insert.Layer = document.Layers.FindName(layerName);
                insert.InsertionPoint = new gPoint(pos.X, pos.Y, pos.Z);
                // The pipe's angle at Offset is added to Rotation before conversion, so Rotation
                // is relative to the pipe direction: a pipe angle of 30 and a Rotation of 15 give
                // 45 before Deg2Rad.
                insert.Rotation = DALSARIO.Geometry.XMath.Deg2Rad(Pipe.LineAngleAt(Offset) + Rotation);
                document.ActiveLayOut.Entities.AddItem(insert);
            }

        }
        public override List<VGeometry> DrawLongSec(VDraw vdraw)
        {
            // Uses the same corners and circle as the block but without UnitSize, leaving any
            // scaling to VDraw.
            return (new List<VGeometry>()
                    {
                        vdraw.CreateLine(-2, 0, 0, -2),
                        vdraw.CreateLine(2, 0, 0, -2),
                        vdraw.CreateLine(0, 2, -2, 0),
                        vdraw.CreateLine(0, 2, 2, 0),
                        vdraw.CreateCircle(new PointD(0, 0),0.2)
                    });
        }

        public override PolygonD RectBound
        {
            get
            {
                // The polygon stays empty when there is no pipe.
                PolygonD retVal = new PolygonD();
                if (Pipe != null)
                {
                    double actualOffset;
                    // LineAt returns the pipe segment holding Offset and the distance along that
                    // segment; the centre line runs 2 UnitSize either side of that point along the
                    // segment.
                    LineD tmp = Pipe.LineAt(Offset, out actualOffset);
                    LineD centerLine = new LineD(tmp.Interpolate_Abs(actualOffset - 2 * UnitSize), tmp.Interpolate_Abs(actualOffset + 2 * UnitSize));
                    PointD rotCenter = Pipe.PointAt(Offset);
                    // Only Rotation is applied here because the centre line already follows the
                    // pipe; it turns about the accessory's point on the pipe.
                    centerLine = centerLine.RotateAt(DALSARIO.Geometry.XMath.Deg2Rad(Rotation), rotCenter);
                    var branch0 = centerLine.ParallelLine(-2 * UnitSize);
                    var branch1 = centerLine.ParallelLine(2 * UnitSize);

                    // The corners go start and end of one side, then end and start of the other,
                    // so the polygon runs round the 4 by 4 UnitSize square without crossing
                    // itself.
                    retVal.Add(branch0.StartPoint);
                    retVal.Add(branch0.EndPoint);
                    retVal.Add(branch1.EndPoint);
                    retVal.Add(branch1.StartPoint);
                }
                return retVal;
            }
        }
    }
}
