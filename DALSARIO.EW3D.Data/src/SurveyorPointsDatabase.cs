/*
 * Keeps surveyor point groups in a dictionary keyed by group name. It supports import, removal,
 * merging and flattening across groups. It raises SurveyPointDatabaseChanged with the names of the
 * affected groups, so listeners can refresh. Undo points go to the owning Project, either from
 * here or from the SurveyorPoints methods it calls. Serialize writes version 3: the group count,
 * each name followed by its group's record, then the label setting and the active group name.
 * Deserialize reads versions 1 to 3 and replaces the whole dictionary.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.EW3D.Data
{
    /// <summary>
    /// Event data naming the collection action and the groups it touched.
    /// </summary>
    public class SurveyPointDatabaseChanged : EventArgs
    {
        public SurveyPointDatabaseChanged(System.Collections.Specialized.NotifyCollectionChangedAction action, string groupName)
        {
            Action = action;
            GroupNames = new string[] { groupName };
        }

        public SurveyPointDatabaseChanged(System.Collections.Specialized.NotifyCollectionChangedAction action, IEnumerable<string> groupNames)
        {
            Action = action;
            // ToArray copies the names, so later changes to the passed collection do not show in
            // the event.
            GroupNames = groupNames.ToArray();
        }

        public System.Collections.Specialized.NotifyCollectionChangedAction Action
        {
            get; set;
        }

        public string[] GroupNames
        {
            get; private set;
        }
    }

    public class SurveyorPointsDatabase : IMESSerialize, IMESCopy<SurveyorPointsDatabase>
    {
        private Project project;

        public event EventHandler<SurveyPointDatabaseChanged> SurveyPointDatabaseChanged;

        public SurveyorPointsDatabase(Project project)
        {
            this.project = project;
            Database = new Dictionary<string, SurveyorPoints>();
            ActiveGroup = string.Empty;
        }

        public Dictionary<string, SurveyorPoints> Database
        {
            get; set;
        }

        /// <summary>
        /// Sums the point counts over every group; the result is 0 when there are no groups.
        /// </summary>
        public int PointsCount
        {
            get { return Database.Values.Sum(points => points.List.Count); }
        }

        public int Count
        {
            get { return Database.Count; }
        }

        public SurveyorPointsLabel Label
        {
            get; set;
        }

        public string ActiveGroup
        {
            get; set;
        }

        /// <summary>
        /// The getter returns null for an unknown name instead of throwing. The setter adds or
        /// replaces the group and always raises Replace, even when the name was new.
        /// </summary>
        public SurveyorPoints this[string key]
        {
            get
            {
                if (Database.ContainsKey(key))
                    return Database[key];
                return null;
            }
            set
            {
                Database[key] = value;
                project?.SetUndoPoint("Update database surveyor point");
                SurveyPointDatabaseChanged?.Invoke(this, new SurveyPointDatabaseChanged(System.Collections.Specialized.NotifyCollectionChangedAction.Replace, key));
            }
        }

        public bool Has(string name)
        {
            return Database.ContainsKey(name);
        }

        /// <summary>
        /// Returns the name of the first group, in dictionary enumeration order, that holds this
        /// exact instance. Returns null when no group holds it.
        /// </summary>
        public string FromDatabase(SurveyorPoint point)
        {
            foreach (var entry in Database)
                if (entry.Value.List.Contains(point))
                    return entry.Key;
            return null;
        }

        public void Import(string name, SurveyorPoints points, bool overwrite)
        {
            if (Database.ContainsKey(name) && overwrite == false)
                throw new ArgumentException("Database name exists");

            if (overwrite)
            {
                // The given SurveyorPoints instance itself is stored, so later changes made
                // through the caller's reference also change this group. This path records no undo
                // point here and raises no event.
                Database[name] = points;

            }
            else
            {
                // This path appends copies of the points to a new group.
                if (Database.ContainsKey(name) == false)
                    Database[name] = new SurveyorPoints(project);
                // overwrite is false here, so ImportSurveyorPoints appends coordinate copies and
                // records its own undo point.
                Database[name].ImportSurveyorPoints(points.List, overwrite);
                SurveyPointDatabaseChanged?.Invoke(this, new SurveyPointDatabaseChanged(System.Collections.Specialized.NotifyCollectionChangedAction.Add, name));
            }
        }

        public bool Remove(string name)
        {
            bool ret = false;
            if (Database.ContainsKey(name))
            {
                ret = Database.Remove(name);
                project?.SetUndoPoint("Remove surveyor points");
                SurveyPointDatabaseChanged?.Invoke(this, new SurveyPointDatabaseChanged(System.Collections.Specialized.NotifyCollectionChangedAction.Remove, name));
            }

            return ret;
        }

        /// <summary>
        /// Removal and its undo point are handled by SurveyorPoints.Remove. A group left empty is
        /// dropped and reported as removed.
        /// </summary>
        public void Remove(string name, List<SurveyorPoint> points)
        {
            if (Database.ContainsKey(name))
            {
                SurveyorPoints db = Database[name];
                db.Remove(points);

                if(db.Count == 0)
                {
                    Database.Remove(name);
                    SurveyPointDatabaseChanged?.Invoke(this, new SurveyPointDatabaseChanged(System.Collections.Specialized.NotifyCollectionChangedAction.Remove, name));
                }
            }
        }

        public void Remove(List<SurveyorPoint> points)
        {
            // Points are removed from every group. Groups left empty, including any that were
            // empty before, are gathered during the loop and deleted after it. Removing dictionary
            // entries while enumerating the dictionary would throw InvalidOperationException.
            List<string> group = new List<string>();
            foreach (var item in Database)
            {
                item.Value.Remove(points);

                if (item.Value.List.Count == 0)
                    group.Add(item.Key);
            }

            foreach (var item in group)
            {
                Database.Remove(item);
            }

            // Raised even when no group was dropped, in which case GroupNames is empty.
            SurveyPointDatabaseChanged?.Invoke(this, new SurveyPointDatabaseChanged(System.Collections.Specialized.NotifyCollectionChangedAction.Remove, group));
        }

        /// <summary>
        /// Removes straight from each group's List, so an undo point is recorded for each group
        /// that held the point. A group left empty stays in the dictionary until Cleanup.
        /// </summary>
        public void Remove(SurveyorPoint point)
        {
            foreach (var pt in Database)
            {
                if (pt.Value.List.Contains(point))
                {
                    pt.Value.List.Remove(point);
                    project?.SetUndoPoint("Remove surveyor point");
                }
            }
        }

        /// <summary>
        /// Groups from source are stored by reference and replace any group here with the same
        /// name; no undo point or event follows.
        /// </summary>
        public void Merge(SurveyorPointsDatabase source)
        {
            foreach (var entry in source.Database)
            {
                Database[entry.Key] = entry.Value;
            }
        }

        public void Cleanup()
        {
            // ToList materialises the names before any removal, because deleting while enumerating
            // Keys would throw.
            List<string> toRemove = Database.Keys.Where(p => Database[p].Count == 0).ToList();
            for (int i = 0; i < toRemove.Count; i++)
            {
                Database.Remove(toRemove[i]);
            }

            // Raised even when toRemove is empty.
            SurveyPointDatabaseChanged?.Invoke(this, new SurveyPointDatabaseChanged(System.Collections.Specialized.NotifyCollectionChangedAction.Remove, toRemove));
        }

        /// <summary>
        /// If the group exists and overwrite is false, the points are appended. Otherwise a new
        /// empty group replaces any existing one, so its unit and colour start at their defaults.
        /// Example: an existing name with overwrite true gives a new group and a Replace event; an
        /// absent name with overwrite false gives a new group and an Add event.
        /// </summary>
        public void ImportSurveyorPoints(string name, List<Point3D> points, bool overwrite)
        {
            if (Database.ContainsKey(name) && overwrite == false)
            {
                Database[name].ImportSurveyorPoints(points, overwrite);
            }
            else
            {
                Database[name] = new SurveyorPoints(project);
                Database[name].ImportSurveyorPoints(points, overwrite);
            }
            // This is a second undo point, after the one recorded by
            // SurveyorPoints.ImportSurveyorPoints.
            project?.SetUndoPoint("Update surveyor points");
            SurveyPointDatabaseChanged?.Invoke(this, new SurveyPointDatabaseChanged(overwrite ? System.Collections.Specialized.NotifyCollectionChangedAction.Replace : System.Collections.Specialized.NotifyCollectionChangedAction.Add, name));
        }

        public void ImportSurveyorPoints(string name, List<Point3D> points, bool overwrite, System.Drawing.Color groupColor)
        {
            if (Database.ContainsKey(name) && overwrite == false)
            {
                Database[name].ImportSurveyorPoints(points, overwrite);
            }
            else
            {
                Database[name] = new SurveyorPoints(project);
                Database[name].ImportSurveyorPoints(points, overwrite);
            }

            // Set after the import, so it also applies when appending to an existing group. The
            // GroupColor setter records another undo point.
            Database[name].GroupColor = groupColor;

            project?.SetUndoPoint("Update surveyor points");
            SurveyPointDatabaseChanged?.Invoke(this, new SurveyPointDatabaseChanged(overwrite ? System.Collections.Specialized.NotifyCollectionChangedAction.Replace : System.Collections.Specialized.NotifyCollectionChangedAction.Add, name));
        }

        /// <summary>
        /// The returned group shares its point objects with the stored groups, so editing a point
        /// changes it in its own group. Adding to or removing from the returned list does not
        /// change any stored group. Its colour, unit and name keep their defaults.
        /// </summary>
        public SurveyorPoints AllSurveyPoints()
        {
            SurveyorPoints spts = new SurveyorPoints(project);
            var list = Database.Values.SelectMany(p => p.List).ToList();
            spts.List = list;
            return spts;
        }

        public void Serialize(BinaryWriter writer)
        {
            int version = 3;

            writer.Write(version);

            writer.Write(Database.Count);
            foreach (var pair in Database)
            {
                writer.Write(pair.Key);
                pair.Value.Serialize(writer);
            }

            // Label and ActiveGroup are written after all groups, in the order versions 2 and 3
            // added them. ActiveGroup must not be null, because BinaryWriter.Write(string) throws
            // on null.
            writer.Write((int)Label);
            writer.Write(ActiveGroup);
        }

        public void Deserialize(BinaryReader reader)
        {
            int ver = reader.ReadInt32();
            switch (ver)
            {
                case 1:
                    DeserializeVersion1(reader);
                    break;

                case 2:
                    DeserializeVersion2(reader);
                    break;

                case 3:
                    DeserializeVersion3(reader);
                    break;

                default:
                    // An unknown version leaves the dictionary, Label and ActiveGroup untouched.
                    return;
            }
        }

        private void DeserializeVersion1(BinaryReader reader)
        {
            // A fresh dictionary replaces the old one, so groups absent from the stream are gone.
            // If a name repeats in the stream, the later group wins.
            Database = new Dictionary<string, SurveyorPoints>();

            int cnt = reader.ReadInt32();
            for (int i = 0; i < cnt; i++)
            {
                var db = reader.ReadString();

                SurveyorPoints sPts = new SurveyorPoints(project);
                sPts.Deserialize(reader);

                Database[db] = sPts;
            }
        }

        private void DeserializeVersion2(BinaryReader reader)
        {
            DeserializeVersion1(reader);
            // A version 1 read leaves Label unchanged, and a version 2 read leaves ActiveGroup
            // unchanged.
            Label = (SurveyorPointsLabel)reader.ReadInt32();
        }

        private void DeserializeVersion3(BinaryReader reader)
        {
            DeserializeVersion2(reader);
            ActiveGroup = reader.ReadString();
        }

        public void CopyTo(SurveyorPointsDatabase target)
        {
            Utilities.Interface.Copy.CopyObject(this, target);
        }

        public void CopyFrom(SurveyorPointsDatabase source)
        {
            Utilities.Interface.Copy.CopyObject(source, this);
        }
    }
}
