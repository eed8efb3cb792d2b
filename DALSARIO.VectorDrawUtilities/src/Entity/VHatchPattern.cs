using VectorDraw.Professional.vdPrimaries;
using static VectorDraw.Professional.vdPrimaries.vdHatchPattern;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdCollections;

namespace DALSARIO.VectorDrawUtilities.Entity
{
    /// <summary>
    /// Thin wrapper over a vdHatchPattern. It holds no state of its own, so every property reads
    /// and writes the wrapped engine object directly.
    /// </summary>
    public sealed class VHatchPattern
    {
        /// <summary>
        /// The pattern is stored without a null check. A null argument only fails later, on the
        /// first member that reads Me.
        /// </summary>
        public VHatchPattern(vdHatchPattern pattern)
        {
            Me = pattern;
        }

        /// <summary>
        /// The wrapped engine object. Two wrappers over the same pattern share every change.
        /// </summary>
        public vdHatchPattern Me { get; }

        /// <summary>
        /// Represents The name of the HatchPattern
        /// </summary>
        public string Name { get => Me.Name; set => Me.Name = value; }

        /// <summary>
        /// Represents the label of the object.
        /// </summary>
        public string Label { get => Me.Label; set => Me.Label = value; }


        /// <summary>
        /// Represents pattern lines group.PatternLine(default) is a collection of vdLineDef objects
        /// </summary>
        public VectorDraw.DrawElements.grPatternLines PatternLines => Me.PatternLines;

        /// <summary>
        /// Append a line definition in the end of the HatchLines
        /// </summary>
        public void AddLineDefinition(double angle, double x, double y, double dx, double dy, double[] dashes)
        {
            // The last argument is passed as false. Each call appends one more line family to the
            // pattern.
            VectorDraw.DrawElements.grPatternLine line = new VectorDraw.DrawElements.grPatternLine(angle, x, y, dx, dy, dashes, false);
            Me.PatternLines.AddItem(line);
        }

        /// <summary>
        /// Gets the Line Definition
        /// </summary>
        public void GetLineDefinitionAt(int index, ref double angle, ref double x, ref double y, ref double dx, ref double dy, ref double[] dashes)
        {
            // The index goes straight to the engine collection, so range checking is whatever
            // PatternLines does.
            VectorDraw.DrawElements.grPatternLine patline = Me.PatternLines[index];
            angle = patline.Angle;
            x = patline.Origin.x;
            y = patline.Origin.y;
            dx = patline.Offset.x;
            dy = patline.Offset.y;
            // A fresh array is built, so the caller's previous dashes array is replaced rather
            // than filled. Zero dashes gives an empty array, not null.
            dashes = new double[patline.Dashes.Count];
            int i = 0;
            foreach (double v in patline.Dashes)
            {
                dashes[i++] = v;
            }
        }

        /// <summary>
        /// Remove all Lines
        /// </summary>
        public void RemoveAllLines()
        {
            Me.PatternLines.RemoveAll();
        }

        /// <summary>
        /// Transforms the hatch pattern.
        /// </summary>
        /// <param name="rotation">Angle in radians of transformation</param>
        /// <param name="scale">Scale of transformation</param>
        public void TransformBy(double rotation, double scale)
        {
            Me.Transform(rotation, scale);
        }

        /// <summary>
        /// Transforms the hatch pattern according to the input matrix.
        /// </summary>
        public void TransformBy(Matrix matrix)
        {
            Me.Transform(matrix);
        }
    }

    /// <summary>
    /// Wraps a vdHatchPatterns collection. Each lookup creates a new VHatchPattern, so compare
    /// wrappers through Me, not by reference.
    /// </summary>
    public sealed class VHatchPatterns : System.Collections.IEnumerable
    {
        private vdHatchPatterns _patterns;

        internal VHatchPatterns(vdHatchPatterns pats)
        {
            // Rejects null at construction so that later members can use _patterns without
            // checking.
            if (pats == null)
                throw new System.ArgumentNullException();
            _patterns = pats;
        }

        public static VHatchPatterns Create(vdHatchPatterns pats)
        {
            return new VHatchPatterns(pats);
        }

        public VHatchPattern Add(string name)
        {
            vdHatchPattern p = _patterns.Add(name);
            // A null from the engine's Add is passed back as null rather than wrapped.
            if (p == null)
                return null;
            return new VHatchPattern(p);
        }

        public void AddDefaults()
        {
            _patterns.AddDefaults();
        }

        public void Add(VHatchPattern item)
        {
            // Adds the wrapped engine object itself, so the same pattern is now reachable through
            // both the wrapper and the collection.
            _patterns.AddItem(item.Me);
        }

        public void AddStandards()
        {
            _patterns.AddStandards();
        }

        /// <summary>
        /// Find a HatchPattern. if not found null otherwise VHatchPattern
        /// </summary>
        /// <param name="name">Hatch Pattern name</param>
        public VHatchPattern FindName(string name)
        {
            vdHatchPattern hp = _patterns.FindName(name);
            if (hp == null)
                return null;
            return new VHatchPattern(hp);
        }

        /// <summary>
        /// Determines if VHatchPattern exists in the collection.
        /// </summary>
        /// <param name="item">HatchPattern to look for.</param>
        public bool FindItem(VHatchPattern item)
        {
            return _patterns.FindItem(item.Me);
        }

        /// <summary>
        /// Remove unused HatchPatterns.
        /// </summary>
        public void Purge()
        {
            _patterns.Purge();
        }

        /// <summary>
        /// Remove all HatchPatterns.
        /// </summary>
        public void RemoveAll()
        {
            _patterns.RemoveAll();
        }

        /// <summary>
        /// Remove an item see also RemoveItem
        /// </summary>
        public void RemoveAt(int index)
        {
            _patterns.RemoveAt(index);
        }

        /// <summary>
        /// Removes a VHatchPattern from the collection.
        /// </summary>
        /// <param name="item">VHatchPattern to remove from the collection.</param>
        public bool RemoveItem(VHatchPattern item)
        {
            return _patterns.RemoveItem(item.Me);
        }

        public int Count => _patterns.Count;

        /// <summary>
        /// Returns null when the engine returns null for the slot. Otherwise it returns a new
        /// wrapper on each access.
        /// </summary>
        public VHatchPattern this[int index]
        {
            get
            {
                vdHatchPattern p = _patterns[index];
                if (p == null) return null;
                return new VHatchPattern(p);
            }
        }
        public VHatchPattern this[string name]
        {
            get
            {
                return FindName(name);
            }
        }
        /// <summary>
        /// The named patterns below are wrapped without a null check. A wrapper over null only
        /// fails when its members are used.
        /// </summary>
        public VHatchPattern BDiagonal
        {
            get { return new VHatchPattern(_patterns.BDiagonal); }
        }

        public VHatchPattern Cross
        {
            get { return new VHatchPattern(_patterns.Cross); }
        }

        public VHatchPattern DiagCross
        {
            get { return new VHatchPattern(_patterns.DiagCross); }
        }

        public VHatchPattern Double
        {
            get { return new VHatchPattern(_patterns.Double); }
        }

        public VHatchPattern FDiagonal
        {
            get { return new VHatchPattern(_patterns.FDiagonal); }
        }

        public VHatchPattern Horizontal
        {
            get { return new VHatchPattern(_patterns.Horizontal); }
        }

        public VHatchPattern Single
        {
            get { return new VHatchPattern(_patterns.Single); }
        }

        public VHatchPattern Solid
        {
            get { return new VHatchPattern(_patterns.Solid); }
        }

        public VHatchPattern Vertical
        {
            get { return new VHatchPattern(_patterns.Vertical); }
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            // Wraps lazily on each step, so every enumeration yields new wrapper instances.
            foreach (vdHatchPattern item in _patterns)
            {
                yield return new VHatchPattern(item);
            }
        }
    }
}
