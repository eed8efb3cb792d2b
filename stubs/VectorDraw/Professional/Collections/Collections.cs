// Stand-ins for VectorDraw's concrete collections (VectorDraw.Professional.vdCollections): the
// document's tables, entity lists and selections, and a list of strings. Own code written from the
// callers.
using System;
using System.Collections.Generic;
using System.Linq;
using VectorDraw.Generics;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;

namespace VectorDraw.Professional.vdCollections
{
    /// <summary>A list of figures (a layout's, a block's, or a loose one).</summary>
    public partial class vdEntities : vdCollection<vdFigure>
    {
        public vdEntities() { }
        public vdEntities(vdFigure[] figures) { foreach (var f in figures) AddItem(f); }

        public void Add(vdFigure figure) => AddItem(figure);

        /// <summary>The figure with that Id, or null.</summary>
        public vdFigure FindFromId(int id) => items.FirstOrDefault(f => f.Id == id);

        /// <summary>Marks every figure erased (deleted) and empties the list.</summary>
        public void EraseAll()
        {
            foreach (var f in items) f.Deleted = true;
            items.Clear();
        }

        /// <summary>The box of the figures; onlyVisible leaves out the hidden ones.</summary>
        public Box GetBoundingBox(bool onlyVisible, bool recalculate)
        {
            var box = new Box();
            foreach (var f in items)
            {
                if (f.Deleted || (onlyVisible && !f.IsVisible())) continue;
                if (recalculate) f.Update();
                box.AddBox(f.BoundingBox);
            }
            return box;
        }
    }

    public partial class vdLayers : vdNamedCollection<vdLayer>
    {
        internal override string DefaultName => "0";

        /// <summary>Brings the layers' properties up to date; they always are here.</summary>
        public void ResolveProperties() { }
    }

    public partial class vdBlocks : vdNamedCollection<vdBlock>
    {
        internal override string DefaultName => "*Model_Space";

        /// <summary>A block made of copies of another document's model figures.</summary>
        public vdBlock AddFromDocument(string name, vdDocument document, bool redefine)
        {
            var block = FindName(name);
            if (block != null && !redefine) return block;
            block = block ?? Add(name);
            block.Entities.RemoveAll();
            foreach (var fig in document.Model.Entities) block.Entities.AddItem((vdFigure)fig.Clone(Document));
            return block;
        }

        /// <summary>The arrow block that dimensions draw by default, and the one that draws no arrow.</summary>
        public vdBlock VDDIM_DEFAULT => Add("_VDDIM_DEFAULT");
        public vdBlock VDDIM_NONE => Add("_VDDIM_NONE");

        /// <summary>No drawing files are read: nothing is added.</summary>
        public vdBlock AddFromFile(string fileName, bool redefine) => null;
        /// <summary>No drawing files are read: nothing is added.</summary>
        public vdBlock AddFromStream(string name, System.IO.MemoryStream stream) => null;
    }

    public class vdTextstyles : vdNamedCollection<vdTextstyle> { }

    public class vdDimstyles : vdNamedCollection<vdDimstyle> { }

    public partial class vdLineTypes : vdNamedCollection<vdLineType>
    {
        internal override string DefaultName => "CONTINUOUS";

        /// <summary>The line type that draws nothing.</summary>
        public vdLineType Invisible => Add("INVISIBLE");
    }

    public class vdHatchPatterns : vdNamedCollection<vdHatchPattern>
    {
        internal override string DefaultName => "SOLID";

        public vdHatchPattern Solid => Add("SOLID");
        public vdHatchPattern Single => Add("SINGLE");
        public vdHatchPattern Double => Add("DOUBLE");
        public vdHatchPattern Horizontal => Add("HORIZONTAL");
        public vdHatchPattern Vertical => Add("VERTICAL");
        public vdHatchPattern Cross => Add("CROSS");
        public vdHatchPattern BDiagonal => Add("BDIAGONAL");
        public vdHatchPattern FDiagonal => Add("FDIAGONAL");
        public vdHatchPattern DiagCross => Add("DIAGCROSS");

        /// <summary>Adds the built-in patterns.</summary>
        public void AddDefaults() { _ = Solid; _ = Single; _ = Double; _ = Horizontal; _ = Vertical; _ = Cross; _ = BDiagonal; _ = FDiagonal; _ = DiagCross; }
        public void AddStandards() => AddDefaults();
    }

    public class vdLayouts : vdNamedCollection<vdLayout>
    {
        internal override string DefaultName => "Layout1";
    }

    public class vdImages : vdNamedCollection<vdImageDef> { }

    public class vdLights : vdNamedCollection<vdLight> { }

    public class vdSectionClips : vdNamedCollection<vdSectionClip> { }

    public class vdSelections : vdNamedCollection<vdSelection> { }

    public class vdXProperties : vdNamedCollection<vdXProperty>
    {
        /// <summary>The property of that name (added if missing) set to the value.</summary>
        public vdXProperty Add(string name, object value)
        {
            var property = Add(name);
            property.PropValue = value;
            return property;
        }
    }

    public class vdAttribs : vdCollection<vdAttrib> { }

    /// <summary>The curves that bound one area of a hatch.</summary>
    public partial class vdCurves : vdCollection<vdCurve>
    {
        /// <summary>How this boundary combines with the ones before it.</summary>
        public VectorDraw.Geometry.GpcWrapper.ClippingOperation Operation { get; set; }

        public vdCurves() { }
        public vdCurves(vdCurve[] curves) { foreach (var c in curves) AddItem(c); }
    }

    public class vdPolyCurves : vdCollection<vdCurves> { }

    /// <summary>A list of strings.</summary>
    public class StringArray : vdArray<string>
    {
        public StringArray() { }
        public StringArray(IEnumerable<string> strings) : base(strings) { }

        public bool Contains(string value, bool ignoreCase)
            => items.Any(s => string.Equals(s, value, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal));

        public string[] ToStringArray() => items.ToArray();
    }
}
