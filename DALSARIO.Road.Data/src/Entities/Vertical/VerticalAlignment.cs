/*
 * Models a vertical alignment as a chain of points, lines and curves ordered by chainage, where
 * each curve carries the alignment's design parameters. Whenever the point collection or any
 * property changes, point marks that look automatic are renumbered: the first point becomes Start,
 * the last End and those between VIP1, VIP2 and so on. On a closed alignment, every auto-marked
 * point is numbered. Add inserts points in chainage order. Serialization stores no fields of its
 * own; version 1 data holds a parameters object that is read and discarded.
 */
using DALSARIO.Library.Serialization;
using DALSARIO.Road.Data.Parameters.Design;
using System;
using System.Collections.Specialized;
using System.Linq;

namespace DALSARIO.Road.Data.Entities.Vertical
{
    public class VerticalAlignment : Alignment<VerticalPoint, VerticalLine, VerticalCurve>, IMESSerializable
    {
        DesignParams _params;

        /// <summary>
        /// Setting Design also pushes it to every existing curve; curves created later receive it
        /// from CreateCurve.
        /// </summary>
        public DesignParams Design
        {
            get { return this._params; }
            set
            {
                this._params = value;
                foreach (var curve in Curves)
                    curve.Standards.Design = value;
            }
        }

        public VerticalAlignment()
            : base(true)
        {
            ((INotifyCollectionChanged)Points).CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(OnPointsChanged);
            this.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(OnPointsChanged);
        }

        /// <summary>
        /// Example: four auto-marked points on an open alignment become Start, VIP1, VIP2 and End;
        /// on a closed alignment they become VIP1 to VIP4. A user-named point keeps its mark and
        /// does not use up a number. A single point gets only the first mark.
        /// </summary>
        void OnPointsChanged(object sender, EventArgs e)
        {
            if (Points.Count == 0)
                return;

            var point = Points.First();
            int auto = 1;

            if (IsAutoMark(point))
                point.Mark = IsClosed ? ("VIP" + auto++) : "Start";

            for (int i = 1; i < Points.Count - 1; i++)
            {
                point = Points[i];
                if (IsAutoMark(point))
                    point.Mark = "VIP" + auto++;
            }

            if (Points.Count > 1)
            {
                point = Points.Last();
                if (IsAutoMark(point))
                    point.Mark = IsClosed ? ("VIP" + auto++) : "End";
            }
        }

        /// <summary>
        /// A mark counts as automatic when it is empty, Start, End, or VIP followed by an integer.
        /// For example, "VIP7" is automatic, while "VIP", "VIPx" and "Bridge" are not.
        /// </summary>
        static bool IsAutoMark(VerticalPoint pt)
        {
            if (!String.IsNullOrEmpty(pt.Mark))
            {
                int i;
                if (!(pt.Mark.StartsWith("VIP") && Int32.TryParse(pt.Mark.Substring(3), out i)))
                {
                    if (pt.Mark != "Start" && pt.Mark != "End")
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The index counts the points whose X is at or below the new X, so a point at the same
        /// chainage as an existing one goes after it. Example: X values 0, 100 and 200 with a new X
        /// of 100 give index 2.
        /// </summary>
        public void Add(VerticalPoint point, VerticalCurve curve = null)
        {
            int index = 0;
            foreach (var pt in Points)
            {
                if (pt.X <= point.X)
                    index++;
            }

            AddPoint(point, index, curve: curve);
        }

        protected override VerticalLine CreateLine(params VerticalLine[] references)
            => new VerticalLine();

        protected override VerticalCurve CreateCurve(params VerticalCurve[] references)
            => new VerticalCurve() { Standards = { Design = Design } };

        uint IMESSerializable.Version => 2;

        /// <summary>
        /// Writes no fields at version 2.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            // Version 1 streams carry a VerticalAlignmentParams object, which is read only to move
            // past it.
            if (version == 1)
                reader.ReadObject<VerticalAlignmentParams>();
        }
    }
}
