/*
 * Holds one surveyed point: its coordinates, a number and code string, and elevation-label
 * settings, optionally tied to a Project. Property setters record an undo point on the project
 * only when the value changes. Constructors and Deserialize write the fields directly and record
 * none. Serialize writes version 3 of a binary layout, and Deserialize reads versions 1 to 3. Each
 * newer reader calls the older one first, because every version adds fields at the end of the
 * previous layout.
 */
using System.IO;
using DALSARIO.Geometry;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.EW3D.Data
{
    public class SurveyorPoint : IMESSerialize, IMESCopy<IMESSerialize>
    {
        private string number = string.Empty;
        private string code = string.Empty;
        private double x = 0.0f;
        private double y = 0.0f;
        private double z = 0.0f;

        public bool ElevationLabelIsSuffix { get; set; } = true;

        public string ElevationLabel { get; set; } = string.Empty;

        public SurveyorPoint(Project proj)
        {
            ProjectRef = proj;
        }

        public SurveyorPoint(Project proj, double x, double y, double z)
        {
            ProjectRef = proj;
            this.x = x;
            this.y = y;
            this.z = z;
        }

        /// <summary>
        /// Passes a null project, so later property changes record no undo point until ProjectRef
        /// is set.
        /// </summary>
        public SurveyorPoint(string number, double x, double y, double z, string code)
            : this(null, number, x, y, z, code)
        {
        }

        public SurveyorPoint(Project proj, string number, double x, double y, double z, string code)
            : this(proj, x, y, z)
        {
            this.number = number;
            this.code = code;
        }

        public string Number
        {
            get { return number; }
            set
            {
                // Comparing first stops repeated assignments of the same value from adding undo
                // points; Code, X, Y and Z follow the same rule.
                if (number != value)
                {
                    number = value;
                    ProjectRef?.SetUndoPoint("Update surveyor point");
                }
            }
        }

        public string Code
        {
            get { return code; }
            set
            {
                if (code != value)
                {
                    code = value;
                    ProjectRef?.SetUndoPoint("Update surveyor point");
                }
            }
        }

        public double X
        {
            get { return x; }
            set
            {
                if (x != value)
                {
                    x = value;
                    ProjectRef?.SetUndoPoint("Update surveyor point");
                }
            }
        }

        public double Y
        {
            get { return y; }
            set
            {
                if (y != value)
                {
                    y = value;
                    ProjectRef?.SetUndoPoint("Update surveyor point");
                }
            }
        }

        public double Z
        {
            get { return z; }
            set
            {
                if (z != value)
                {
                    z = value;
                    ProjectRef?.SetUndoPoint("Update surveyor point");
                }
            }
        }

        /// <summary>
        /// Drops Z and gives only the plan position.
        /// </summary>
        public PointD PointD
        {
            get { return new PointD(x, y); }
        }

        public Point3D Point3D
        {
            get { return new Point3D(x, y, z); }
        }

        public Project ProjectRef
        {
            get; set;
        }

        public void Serialize(BinaryWriter writer)
        {
            // The field order below must match Deserialize3. Number, code and ElevationLabel must
            // be non-null, because BinaryWriter.Write(string) throws on null.
            int version = 3;

            writer.Write(version);

            writer.Write(x);
            writer.Write(y);
            writer.Write(z);
            writer.Write(number);
            writer.Write(code);

            writer.Write(ElevationLabelIsSuffix);
            writer.Write(ElevationLabel);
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
                    // A version 2 record leaves ElevationLabelIsSuffix and ElevationLabel at their
                    // current values, which for a newly built point are true and empty.
                    Deserialize2(reader);
                    break;

                case 3:
                    Deserialize3(reader);
                    break;

                // An unknown version returns after reading only the version int. All fields keep
                // their values, and the stream is left positioned at the point data.
                default:
                    return;
            }
        }

        /// <summary>
        /// Version 1 held only coordinates, so number and code keep their current values.
        /// </summary>
        private void Deserialize1(BinaryReader reader)
        {
            x = reader.ReadDouble();
            y = reader.ReadDouble();
            z = reader.ReadDouble();
        }

        private void Deserialize2(BinaryReader reader)
        {
            Deserialize1(reader);
            number = reader.ReadString();
            code = reader.ReadString();
        }

        private void Deserialize3(BinaryReader reader)
        {
            Deserialize2(reader);
            ElevationLabelIsSuffix = reader.ReadBoolean();
            ElevationLabel = reader.ReadString();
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
