/*
 * Holds one named group of surveyor points together with its unit and display colour. It records
 * undo points on the owning Project when points are added, removed or replaced. The import methods
 * build fresh SurveyorPoint objects bound to this group's project and record a single undo point
 * per batch. Serialize writes version 3: a count, each point's own versioned record, the unit, a
 * zero placeholder int and the colour as a string. Deserialize reads versions 1 to 3 by chaining
 * the older readers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.Utilities.Interface;
using DALSARIO.Utilities.Measurements;

namespace DALSARIO.EW3D.Data
{
    public class SurveyorPoints : IMESSerialize, IMESCopy<IMESSerialize>
    {
        public static readonly double Radius = 100.0f;

        private Project proj;

        public SurveyorPoints(Project proj)
        {
            this.proj = proj;
            List = new List<SurveyorPoint>();
        }

        /// <summary>
        /// Only X, Y and Z are taken from the input. With overwrite false, the new points are
        /// appended after the existing ones.
        /// </summary>
        public void ImportSurveyorPoints(List<Point3D> sPoints, bool overwrite)
        {
            if (overwrite)
                List.Clear();

            for (int i = 0; i < sPoints.Count; i++)
            {
                Point3D pt = sPoints[i];
                List.Add(new SurveyorPoint(proj, pt.X, pt.Y, pt.Z));
            }

            proj?.SetUndoPoint("Update surveyor points");
        }

        /// <summary>
        /// Only coordinates are copied; Number, Code and the elevation-label settings of the source
        /// points are not. The new points belong to this group's project rather than the source's.
        /// </summary>
        public void ImportSurveyorPoints(List<SurveyorPoint> sPoints, bool overwrite)
        {
            if (overwrite)
                List.Clear();

            for (int i = 0; i < sPoints.Count; i++)
            {
                SurveyorPoint sPt = sPoints[i];
                List.Add(new SurveyorPoint(proj, sPt.X, sPt.Y, sPt.Z));
            }

            proj?.SetUndoPoint("Update surveyor points");
        }

        /// <summary>
        /// Matching uses List.Contains and List.Remove, which compare SurveyorPoint instances by
        /// reference, so only the very objects stored in this group are removed. An undo point is
        /// recorded when ret is true after the loop.
        /// </summary>
        public bool Remove(List<SurveyorPoint> sPoints)
        {
            bool ret = false;

            for (int i = sPoints.Count - 1; i >= 0; i--)
            {
                if (List.Contains(sPoints[i]))
                {
                    ret = List.Remove(sPoints[i]);
                }
            }

            if (ret && proj != null)
                proj.SetUndoPoint("Remove surveyor points");

            return ret;
        }

        public void Remove(SurveyorPoint sPt)
        {
            if (List.Contains(sPt))
            {
                List.Remove(sPt);
                proj?.SetUndoPoint("Remove surveyor point");
            }
        }

        public List<SurveyorPoint> List
        {
            get; set;
        }

        public SurveyorPoint this[int index]
        {
            get
            {
                return List[index];
            }

            set
            {
                // The new point's ProjectRef is not changed here.
                List[index] = value;
                proj?.SetUndoPoint("Update surveyor point");
            }
        }

        public Unit Unit
        {
            get; set;
        }

        public int Count
        {
            get { return List.Count; }
        }

        public string GroupName
        {
            get; set;
        }

        private System.Drawing.Color groupColor;

        public System.Drawing.Color GroupColor
        {
            get { return groupColor; }
            // Records an undo point even when the colour is unchanged.
            set { groupColor = value; proj?.SetUndoPoint("Change surveyor point color"); }
        }

        public void Serialize(BinaryWriter writer)
        {
            int ver = 3;

            writer.Write(ver);

            writer.Write(Count);
            for (int i = 0; i < Count; i++)
            {
                List[i].Serialize(writer);
            }

            writer.Write((int)Unit);
            // A placeholder int that Deserialize2 reads and discards.
            writer.Write(0);

            var converter = new System.Drawing.ColorConverter();
            // ColorConverter turns the colour into a string, which Deserialize3 turns back into a
            // colour with ConvertFromString.
            writer.Write(converter.ConvertToString(groupColor));
        }

        public void Deserialize(BinaryReader reader)
        {
            int ver = reader.ReadInt32();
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

                // An unknown version leaves the group untouched.
                default:
                    return;
            }
        }

        private void Deserialize1(BinaryReader reader)
        {
            int cnt = reader.ReadInt32();

            // The list is emptied before reading, so deserializing replaces the group's points
            // rather than appending to them. Each point is created with this group's project.
            List.Clear();
            for (int i = 0; i < cnt; i++)
            {
                var pt = new SurveyorPoint(proj);
                pt.Deserialize(reader);

                List.Add(pt);
            }
        }

        private void Deserialize2(BinaryReader reader)
        {
            Deserialize1(reader);
            this.Unit = (Unit)reader.ReadInt32();
            reader.ReadInt32();
        }

        private void Deserialize3(BinaryReader reader)
        {
            Deserialize2(reader);
            var converter = new System.Drawing.ColorConverter();
            groupColor = (System.Drawing.Color)converter.ConvertFromString(reader.ReadString());
        }

        public void CopyTo(IMESSerialize target)
        {
            Utilities.Interface.Copy.CopyObject(this, target);
        }

        public void CopyFrom(IMESSerialize source)
        {
            Utilities.Interface.Copy.CopyObject(source, this);
        }
    }
}
