/*
 * Catchment areas are modelled here, each as a polygon boundary linked by mark to a drain, along
 * with the project-wide list that owns them. A catchment looks up its drain in the project's drain
 * list to get the rainfall intensity and the Manning value. The same lookup sets the overland flow
 * line, from the midpoint of the drain's longest line to the polygon centroid, and slope and time
 * of concentration are derived from that line. Most setters record an undo point on the project.
 * Both classes write a version number ahead of their data, so older files can still be read.
 */
using DALSARIO.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using DALSARIO.Utilities.Interface;
using DALSARIO.Utilities.Helper;
using DALSARIO.Utilities;

namespace DALSARIO.Dranet.Data
{
    [System.ComponentModel.TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public class Catchment : IMESSerialize
    {
        string mark = "";
        string drain = "";
        bool userDefinedArea = false;
        double area = 0;
        double runoffCoefficient = 0;

        public string Mark
        {
            get
            {
                return mark;
            }
            set
            {
                // Values that are unchanged or blank are ignored without a message. A duplicate
                // mark shows a message and keeps the old mark, so no undo point is recorded.
                if (mark != value && value.Trim() != String.Empty)
                {
                    if (ProjectRef.Catchments.Record.Exists(c => { return c.mark == value; }))
                    {
                        MessageBox.Show("Mark cannot be duplicate!");
                        return;
                    }

                    mark = value;
                    ProjectRef?.SetUndoPoint("Update catchment mark");
                }
            }
        }

        public string Drain
        {
            get
            {
                return drain;
            }
            set
            {
                // The new mark is stored even when no drain matches it. In that case the previous
                // overland flow line is kept rather than cleared.
                drain = value;
                Drain linked = ProjectRef.Drains.Record.Find(d => { return d.Mark == drain; });
                if (linked != null)
                {
                    var p1 = linked.LongestLine.MidPoint;
                    var p2 = this.Poly.Centroid;
                    overlandFlow = new LineD(p1, p2);
                }
                ProjectRef?.SetUndoPoint("Update drain");
            }
        }

        public bool UserDefinedArea
        {
            get
            {
                return userDefinedArea;
            }
            set
            {
                userDefinedArea = value;
                ProjectRef?.SetUndoPoint("Update user defined area");
            }
        }

        public double AreaHectares
        {
            get
            {
                // The factor 1e-10 fits coordinates in millimetres, since 1 ha = 1e10 mm². For
                // example, 5e10 gives 5 ha.
                return Area * 1e-10;
            }
            set
            {
                Area = value * 1e+10;
            }
        }

        public double Area
        {
            get
            {
                // Unless the user-defined flag is set, the stored area is ignored and the
                // polygon's area is computed fresh on each read.
                return userDefinedArea ? area : Poly.Area;
            }
            set
            {
                // The value is stored even when the flag is off, so it only takes effect once
                // UserDefinedArea is turned on.
                area = Math.Round(value, 3);
                ProjectRef?.SetUndoPoint("Update area");
            }
        }

        public double RainfallIntensity
        {
            get
            {
                // A catchment without a project or without a matching drain reports an intensity
                // of 0.
                var linked = ProjectRef?.Drains.Record.Find(d => { return d.Mark == drain; });
                if(linked != null)
                {
                    return linked.RainfallIntensity;
                }
                return 0;
            }
        }

        public double RunoffCoefficient
        {
            get
            {
                return runoffCoefficient;
            }
            set
            {
                runoffCoefficient = Math.Round(value, 2);
                ProjectRef?.SetUndoPoint("Update runoff coefficient");
            }
        }

        public PolygonD Poly
        {
            get
            {
                // A new polygon is built from Points on every read, so the geometry always follows
                // the current boundary.
                PolygonD polyResult = new PolygonD();
                polyResult.Add(Points);
                return polyResult;
            }
        }

        public List<PointD> Points { get; }

        public Project ProjectRef { get; } = null;

        public double CA
        {
            get
            {
                // For example, a coefficient of 0.8 on 2.5 ha gives 2.0.
                return runoffCoefficient * AreaHectares;
            }
        }

        public double DistanceToDrain
        {
            get
            {
                // This reads the property rather than the field, so the line may be built lazily
                // on first use.
                return OverlandFlow.Length;
            }
        }

        public double TC
        {
            get
            {
                Drain linked = ProjectRef.Drains.Record.Find(d => { return d.Mark == Drain; });
                if (linked == null)
                    return 0;
                // Overland flow time 107 n L^(1/3) / S^(1/5) with L in metres, n the linked drain's
                // Manning value and S in percent. Without a linked drain, 0 is returned.
                double tc = 107.0 * linked.Manning * Math.Pow(DistanceToDrain / 1000.0, 1.0 / 3);
                // Worked example: Manning 0.015 and a DistanceToDrain of 8000 give 8^(1/3) = 2, so
                // tc = 3.21. With S = 32, 32^0.2 = 2 and the result is 1.605. A zero or negative
                // slope returns 0, which avoids dividing by zero.
                return S > 0 ? tc / Math.Pow(S, 0.2) : 0;
            }
        }

        public double S
        {
            get
            {
                // The centroid end of the line is taken at the highest platform height, and the
                // drain end at the lowest.
                double h = 0;
                Project.GetHeightFromPlatforms(ProjectRef, overlandFlow.EndPoint, out h,
                    Project.HeightPreference.Highest);

                Drain linked = ProjectRef.Drains.Record.Find(d => { return d.Mark == Drain; });
                double lowElev = 0;
                if (linked != null)
                {
                    Project.GetHeightFromPlatforms(ProjectRef, overlandFlow.StartPoint, out lowElev,
                        Project.HeightPreference.Lowest);
                }
                // The result is a percentage. For example, h = 12, lowElev = 10 and
                // DistanceToDrain = 50000 give 2 / 50 * 100 = 4. Without a linked drain, lowElev
                // stays 0 and the full height at the centroid counts as the fall.
                return (h - lowElev) / (DistanceToDrain / 1000.0) * 100;
            }
        }

        public bool outOfPlatforms
        {
            get
            {
                // This reads the field directly, so a line that the OverlandFlow getter has not
                // yet built counts as outside the platforms.
                if (overlandFlow != LineD.Empty)
                {
                    double h = 0;
                    Project.GetHeightFromPlatforms(ProjectRef, overlandFlow.EndPoint, out h,
                        Project.HeightPreference.Highest);

                    double lowElev = 0;
                    if (Drain != null)
                    {
                        Project.GetHeightFromPlatforms(ProjectRef, overlandFlow.StartPoint, out lowElev,
                            Project.HeightPreference.Lowest);
                    }
                    // A height of 0 from either lookup is treated as a point that no platform
                    // covers.
                    return h == 0 || lowElev == 0;
                }
                return true;
            }

        }

        private LineD overlandFlow = LineD.Empty;
        public LineD OverlandFlow
        {
            get
            {
                if (ProjectRef != null)
                {
                    // The line is built lazily and cached. After that it is replaced only by the
                    // setter, by Drain, by UpdateDrain or by deserialization.
                    if (overlandFlow.IsEmpty)
                    {
                        Drain linked = ProjectRef.Drains.Record.Find(d => { return d.Mark == drain; });
                        if (linked != null)
                        {
                            var p1 = linked.LongestLine.MidPoint;
                            var p2 = this.Poly.Centroid;
                            overlandFlow = new LineD(p1, p2);
                        }
                    }
                }
                else
                {
                    // Without a project there are no drains to link to, so an empty line is
                    // returned and the field is left untouched.
                    return LineD.Empty;
                }

                return overlandFlow;
            }
            set
            {
                overlandFlow = value;
                ProjectRef?.SetUndoPoint("Update overland flow");
            }
        }

        public Catchment(Project proj)
        {
            this.ProjectRef = proj;
            this.mark = "";
            this.drain = "";
            this.userDefinedArea = false;
            this.area = 0;
            this.runoffCoefficient = 0;
            this.Points = new List<PointD>();
            this.overlandFlow = LineD.Empty;
        }

        /// <summary>
        /// The runoff coefficient keeps its field default of 0. With a project and a matching
        /// drain, the overland flow line is built at once.
        /// </summary>
        public Catchment(Project proj, string mark, string drain, bool userDefinedArea, double area, List<PointD> pts)
        {
            this.ProjectRef = proj;
            this.mark = mark;
            this.drain = drain;
            this.userDefinedArea = userDefinedArea;
            this.area = area;
            this.Points = pts;
            this.overlandFlow = LineD.Empty;
            var linked = proj?.Drains.Record.Find(d => { return d.Mark == drain; });
            if (linked != null)
            {
                this.overlandFlow = new LineD(linked.LongestLine.MidPoint, this.Poly.Centroid);
            }
        }

        public void Serialize(BinaryWriter writer)
        {
            // The order written here must match Deserialize4: the fields, then the point count and
            // the points, then the overland flow line.
            int ver = 4;
            writer.Write(ver);

            writer.Write(Mark);
            writer.Write(drain);
            writer.Write(userDefinedArea);
            writer.Write(area);
            writer.Write(runoffCoefficient);

            writer.Write(Points.Count);
            for(int i = 0; i < Points.Count; i++)
            {
                Points[i].Serialize(writer);
            }

            overlandFlow.Serialize(writer);
        }

        public void Deserialize(BinaryReader reader)
        {
            int ver = reader.ReadInt32();
            // Any version number other than 1 to 4 reads nothing past the version integer and
            // leaves the fields as they were.
            switch (ver)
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
            }
        }

        private void Deserialize1(BinaryReader reader)
        {
            mark = reader.ReadString();
            drain = reader.ReadString();
            userDefinedArea = reader.ReadBoolean();
            area = reader.ReadDouble();
            // Inlet depth is read only to keep the stream aligned, and then it is discarded.
            double inletDepth = reader.ReadDouble();
            runoffCoefficient = reader.ReadDouble();

            Points.Clear();
            int pointsCount = reader.ReadInt32();
            for (int i = 0; i < pointsCount; i++)
            {
                PointD p;
                p = new PointD();
                p.Deserialize(reader);
                Points.Add(p);
            }
        }

        private void Deserialize2(BinaryReader reader)
        {
            mark = reader.ReadString();
            drain = reader.ReadString();
            userDefinedArea = reader.ReadBoolean();
            area = reader.ReadDouble();

            // These fields are consumed to advance the reader past them. None of them is kept.
            double inletDepth = reader.ReadDouble();
            int soilClass = reader.ReadInt32();
            string slope_s = reader.ReadString();
            bool rainfall_b = reader.ReadBoolean();
            double rainfall = reader.ReadDouble();
            runoffCoefficient = reader.ReadDouble();

            Points.Clear();
            int pointsCount = reader.ReadInt32();
            for (int i = 0; i < pointsCount; i++)
            {
                PointD p;
                p = new PointD();
                p.Deserialize(reader);
                Points.Add(p);
            }
        }

        private void Deserialize3(BinaryReader reader)
        {
            mark = reader.ReadString();
            drain = reader.ReadString();
            userDefinedArea = reader.ReadBoolean();
            area = reader.ReadDouble();
            runoffCoefficient = reader.ReadDouble();

            // Existing points are cleared first, so the list holds exactly the points that were
            // read.
            Points.Clear();
            int pointsCount = reader.ReadInt32();
            for (int i = 0; i < pointsCount; i++)
            {
                PointD p;
                p = new PointD();
                p.Deserialize(reader);
                Points.Add(p);
            }
        }

        private void Deserialize4(BinaryReader reader)
        {
            // Versions 1 to 3 carry no overland flow line, so the getter rebuilds it later from
            // the drain. Version 4 restores the saved line.
            Deserialize3(reader);
            overlandFlow.Deserialize(reader);
        }

        public void UpdateDrain(string val)
        {
            // This does the same relinking as the Drain setter but records no undo point.
            this.drain = val;
            Drain linked = ProjectRef.Drains.Record.Find(d => { return d.Mark == drain; });
            if (linked != null)
            {
                var p1 = linked.LongestLine.MidPoint;
                var p2 = this.Poly.Centroid;
                overlandFlow = new LineD(p1, p2);
            }
        }

        public void UpdatePoint(int ptIdx, PointD newPt)
        {
            // Indexes past the end are ignored. A negative index is not checked here, and the
            // overland flow line is not recomputed when the boundary moves.
            if (ptIdx < Points.Count)
            {
                Points[ptIdx] = newPt;
                ProjectRef?.SetUndoPoint("Update boundary");
            }
        }
    }

    public class Catchments : IMESSerialize
    {
        Project proj = null;

        public Catchments(Project proj)
        {
            this.proj = proj;
            Record = new List<Catchment>();
        }

        public List<Catchment> Record { get; set; }

        public int Count { get { return Record.Count; } }

        public void Clear()
        {
            Record.Clear();
        }

        public Catchment Add(string drain, List<PointD> pts)
        {
            var poly = new PolygonD(pts);
            // A self-intersecting boundary shows a message and returns null, and nothing is added.
            if (!poly.IsSelfIntersect())
            {
                // The new mark is generated against every existing mark. The point list is copied,
                // so later changes to the caller's list do not move the boundary.
                var mark = Mark.GenerateNew(Record.Select(c => { return c.Mark; }).ToList());
                // The area flag is false and the area is 0, so Area comes from the polygon until
                // the user overrides it.
                Catchment p = new Catchment(proj, mark, drain, false, 0, 
                    new List<PointD>(pts));
                Record.Add(p);
                proj.SetUndoPoint("Add catchment");
                return p;
            }
            else
            {
                MessageBox.Show("Catchment cannot self intersect!");
            }

            return null;
        }

        public void Remove(Catchment catchment)
        {
            Record.Remove(catchment);
            // An undo point is recorded even when the catchment was not in the list.
            proj.SetUndoPoint("Delete catchment");
        }

        public void Remove(List<Catchment> cs)
        {
            bool deleteOccurs = false;
            // Entries not in Record are skipped. One undo point covers the whole batch and is
            // recorded only if something was removed.
            for (int i = cs.Count - 1; i >= 0; i--)
            {
                if (Record.Contains(cs[i]))
                {
                    Record.Remove(cs[i]);
                    deleteOccurs = true;
                }
            }

            if (deleteOccurs && proj != null)
            {
                proj.SetUndoPoint("Remove catchments");
            }
        }

        public void Serialize(BinaryWriter writer)
        {
            int ver = 1;
            writer.Write(ver);

            writer.Write(Record.Count);
            foreach (Catchment p in Record)
            {
                p.Serialize(writer);
            }
        }

        public void Deserialize(BinaryReader reader)
        {
            int ver = reader.ReadInt32();
            switch (ver)
            {
                case 1:
                    Deserialize1(reader);
                    break;
                default:
                    // Unlike Catchment.Deserialize, an unknown version here throws instead of
                    // being skipped.
                    throw new SerializeVersionNotFound(ver);
            }
        }

        private void Deserialize1(BinaryReader reader)
        {
            Record.Clear();
            int catchmentCount = reader.ReadInt32();
            for (int i = 0; i < catchmentCount; i++)
            {
                // Each catchment is built with the owning project, so drain lookups and undo
                // points work after loading. Catchments keep the order in which they were saved.
                Catchment p = new Catchment(proj);
                p.Deserialize(reader);
                Record.Add(p);

            }
        }
    }
}
