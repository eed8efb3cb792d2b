// Stand-ins for VectorDraw's named document tables' items (VectorDraw.Professional.vdPrimaries:
// vdLayer, vdBlock, vdTextstyle, vdLineType, vdHatchPattern, vdImageDef, vdSectionClip): they keep
// what the code sets. Own code written from the callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using VectorDraw.DrawElements;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Render;

namespace VectorDraw.Professional.vdPrimaries
{
    /// <summary>A document object that its table finds by name.</summary>
    internal interface INamedItem
    {
        string Name { get; set; }
    }

    public class vdLayer : vdPrimary, INamedItem
    {
        public vdLayer() { }
        /// <summary>A layer tied to the document, not added to its layer table.</summary>
        public vdLayer(vdDocument document, string name) { SetUnRegisterDocument(document); Name = name; }

        public string Name { get; set; }
        public string Description { get; set; }
        public bool On { get; set; } = true;
        public bool Frozen { get; set; }
        public bool Lock { get; set; }
        public vdColor PenColor { get; set; } = new vdColor();
        public vdLineType LineType { get; set; }
        public VdConstLineWeight LineWeight { get; set; } = VdConstLineWeight.LW_DEFAULT;

        /// <summary>The figures of the document (model, layouts and blocks) that are on this layer.</summary>
        public vdFigure[] GetReferenceObjects()
        {
            if (Document == null) return new vdFigure[0];
            var containers = new List<vdEntities> { Document.Model.Entities };
            containers.AddRange(Document.LayOuts.Select(l => l.Entities));
            containers.AddRange(Document.Blocks.Select(b => b.Entities));
            return containers.SelectMany(c => c).Where(f => f.Layer == this).ToArray();
        }
    }

    public partial class vdBlock : vdPrimary, INamedItem
    {
        public vdBlock() { Entities = new vdEntities { Owner = this }; }

        public string Name { get; set; }
        public gPoint Origin { get; set; } = new gPoint();
        public vdEntities Entities { get; }

        protected override void OnDocumentSelected(vdDocument document) => Entities?.SetUnRegisterDocument(document);

        /// <summary>Reloads an external reference; there are none here.</summary>
        public void XrefReLoad() { }

        /// <summary>The box of the block's figures, in block coordinates.</summary>
        public Box BoundingBox() => Entities.GetBoundingBox(false, false);

        public override void Update()
        {
            base.Update();
            foreach (var fig in Entities) fig.Update();
        }

        public override void MatchProperties(vdPrimary from, vdDocument thisdocument)
        {
            base.MatchProperties(from, thisdocument);
            if (!(from is vdBlock block)) return;
            Entities.RemoveAll();
            foreach (var fig in block.Entities) Entities.AddItem((vdFigure)fig.Clone(thisdocument));
        }
    }

    public class vdTextstyle : vdPrimary, INamedItem
    {
        public enum TextOrientationFlag { }

        public string Name { get; set; }
        public string FontFile { get; set; }
        public string BigFontFile { get; set; }
        public double Height { get; set; }
        public double WidthFactor { get; set; } = 1.0;
        public double ObliqueAngle { get; set; }
        public bool Bold { get; set; }
        public bool IsItalic { get; set; }
        public bool IsUnderLine { get; set; }
        public bool IsStrikeOut { get; set; }
        public bool IsOverLine { get; set; }
        public bool DrawOutline { get; set; }
        public TextOrientationFlag Flag { get; set; }
        public grTextStyle.VdConstCodePage CodePage { get; set; }
        public grTextStyleExtra Extra { get; set; } = new grTextStyleExtra();

        /// <summary>The font metrics used to lay out text in this style.</summary>
        public grTextStyle GrTextStyle => new grTextStyle(this);
    }

    public class vdLineType : vdPrimary, INamedItem
    {
        public string Name { get; set; }
    }

    /// <summary>A hatch pattern: families of parallel dashed lines.</summary>
    public class vdHatchPattern : vdPrimary, INamedItem
    {
        public string Name { get; set; }
        public grPatternLines PatternLines { get; } = new grPatternLines();

        /// <summary>Turns the lines by rotation (radians) and scales their spacing and dashes.</summary>
        public void Transform(double rotation, double scale)
        {
            var m = new Matrix();
            m.ScaleMatrix(scale, scale, scale);
            m.RotateZMatrix(rotation);
            Transform(m);
        }

        public void Transform(Matrix matrix)
        {
            foreach (var line in PatternLines) line.Transform(matrix);
        }
    }

    /// <summary>An image file that image entities show.</summary>
    public partial class vdImageDef : vdPrimary, INamedItem
    {
        public string Name { get; set; }
        public string FileName { get; set; }
    }

    /// <summary>A clipping plane through OriginPoint facing Direction: what lies in front of it shows.</summary>
    public class vdSectionClip : vdPrimary, INamedItem, ICloneable
    {
        public string Name { get; set; }
        public bool Enable { get; set; } = true;
        public gPoint OriginPoint { get; set; } = new gPoint();
        public Vector Direction { get; set; } = new Vector(0, 0, 1);

        /// <summary>Object coordinates to the plane's: origin at OriginPoint, z along Direction.</summary>
        public Matrix Object2SectionMatrix
        {
            get
            {
                var m = new Matrix();
                m.TranslateMatrix(-OriginPoint.x, -OriginPoint.y, -OriginPoint.z);
                m.ApplyWCS2ECS(Direction);
                return m;
            }
        }

        public object Clone() => new vdSectionClip { Name = Name, Enable = Enable, OriginPoint = new gPoint(OriginPoint), Direction = new Vector(Direction.x, Direction.y, Direction.z) };

        /// <summary>True when the point, taken to world by object2World, is not behind the plane.</summary>
        public bool IsSectionVisible(gPoint pt, Matrix object2World)
        {
            if (!Enable) return true;
            var w = object2World != null ? object2World.Transform(pt) : pt;
            return (w.x - OriginPoint.x) * Direction.x + (w.y - OriginPoint.y) * Direction.y + (w.z - OriginPoint.z) * Direction.z >= 0;
        }

        public bool IsSectionVisible(gPoints pts, Matrix object2World) => pts.Any(p => IsSectionVisible(p, object2World));
    }
}
