/*
 * Wraps a 3D point with an optional value converter so that ToString can show the point as text.
 */
using DALSARIO.Geometry;
using System;
using System.Globalization;
using System.Windows.Data;

namespace DALSARIO.MiTS.Common.VM.Dialogs
{
    public class PointProxy
    {
        public Point3D Point { get; set; }

        public IValueConverter Formatter { get; set; }

        public override string ToString()
        {
            // Converts with the current culture and no parameter. With no Formatter the result is
            // null.
            return (string)(Formatter?.Convert(Point, typeof(string), null, CultureInfo.CurrentCulture));
        }
    }
}
