using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data.Import;

namespace DALSARIO.EW3D.Data.Import.Platform
{
    public class Polygon3DImportOptions : ShapeImportOptions
    {
        /// <summary>
        /// Function takes input of current shapefile point <see cref="Point3D"/> and 
        /// output of new point <see cref="Point3D"/>.
        /// This function should be used when new reference is made.
        /// </summary>
        public Func<Point3D, Point3D> TransformPoint { get; set; } = 
            new Func<Point3D, Point3D>(p => p);
        /// <summary>
        /// Z values from the shape are accepted by default.
        /// </summary>
        public Polygon3DImportOptions(IEnumerable<string> layerNames)
            :base(layerNames)
        {
            ImportCADZValues = true;
        }

        /// <summary>
        /// Indicating default accept the elevation from shape file.
        /// </summary>
        public bool ImportCADZValues { get; set; }
    }
}
