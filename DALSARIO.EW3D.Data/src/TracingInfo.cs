/*
 * Holds the settings for a background tracing drawing shown with a project. These cover which file
 * it is, whether and how it is drawn, its colour, its origin point, the visible layer indices and
 * custom colours. Most setters mark the project dirty, while moving the origin records an undo
 * point only when it changes. FilePath turns the stored file name into a full path in one of two
 * ways, chosen by the static RunningInMiTS flag. Exist uses the same flag to decide between
 * checking the disk and checking for a non-empty name. Serialize writes version 4, and Deserialize
 * reads versions 1 to 4.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using DALSARIO.Geometry;
using DALSARIO.Parameters;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.EW3D.Data
{
    public class TracingInfo : IMESSerialize
    {
        public static readonly string BlockName = "TracingBlock";
        public static readonly string LayerPrefix = "Trace";

        /// <summary>
        /// The order matters: FilePath probes these extensions in turn and returns the first file
        /// found.
        /// </summary>
        public static readonly string[] SupportedDrawingExtentions =
        {
            ".dwg", ".dxf", ".vdi", ".vdf"
        };

        /// <summary>
        /// Static, so it applies to every instance at once.
        /// </summary>
        public static bool RunningInMiTS = false;

        private Project proj;

        private string filename;

        private bool showTracing;
        private bool showOnTop;
        private bool monochrome;
        private Color color;

        private PointD originPoint;

        public TracingInfo(Project proj)
        {
            this.proj = proj;

            filename = String.Empty;

            showTracing = true;
            showOnTop = false;
            monochrome = false;
            color = Color.White;

            originPoint = new PointD(0, 0);

            ShowLayers = new List<int>();
            CustomColors = new CustomColors();
        }

        /// <summary>
        /// Resets the same fields as the constructor except CustomColors, which keeps its content.
        /// ShowLayers is replaced with a new list.
        /// </summary>
        public void LoadDefault()
        {
            filename = string.Empty;

            showTracing = true;
            showOnTop = false;
            monochrome = false;
            color = Color.White;

            originPoint = new PointD(0, 0);

            ShowLayers = new List<int>();

            proj?.SetDirty(false);
        }

        public string Filename
        {
            get { return filename; }
            // Any directory part is dropped later by FilePath, which uses only the file name.
            set
            {
                filename = value;
                proj?.SetDirty(false);
            }
        }

        public bool ShowTracing
        {
            get { return showTracing; }
            set
            {
                showTracing = value;
                proj?.SetDirty(false);
            }
        }

        public bool ShowOnTop
        {
            get { return showOnTop; }
            set
            {
                showOnTop = value;
                proj?.SetDirty(false);
            }
        }

        public bool Monochrome
        {
            get { return monochrome; }
            set
            {
                monochrome = value;
                proj?.SetDirty(false);
            }
        }

        public Color Color
        {
            get { return color; }
            set
            {
                color = value;
                proj?.SetDirty(false);
            }
        }

        public PointD OriginPoint
        {
            get { return originPoint; }
            set
            {
                // Compared before assignment, so an unchanged origin records no undo point.
                bool v = value != originPoint;
                originPoint = value;
                if (v && proj != null)
                    proj.SetUndoPoint("Change tracing origin point", false);
            }
        }

        public bool Exist
        {
            get
            {
                // In this mode the file must exist on disk. Otherwise a non-empty name is enough,
                // whether or not the file exists.
                if (RunningInMiTS)
                {
                    return File.Exists(FilePath);
                }

                return Filename != string.Empty;
            }
        }

        /// <summary>
        /// Requires a non-null project. In RunningInMiTS mode with no stored name, the project's
        /// folder is searched for a drawing named like the project file. Example: a project file
        /// Site.prj leads to checks for Site.dwg, then Site.dxf, Site.vdi and Site.vdf.
        /// </summary>
        public string FilePath
        {
            get
            {
                string fileName = Path.GetFileName(Filename);
                if (RunningInMiTS)
                {
                    if (string.IsNullOrEmpty(fileName))
                    {
                        string projectFileName = Path.GetFileName(proj.FilePath);
                        string projectFolder = Path.GetDirectoryName(proj.ProjectPath);
                        foreach (var ext in SupportedDrawingExtentions)
                        {
                            var tracingFileName = Path.ChangeExtension(projectFileName, ext);
                            var tracingFilePath = Path.Combine(projectFolder, tracingFileName);
                            if (File.Exists(tracingFilePath))
                            {
                                return tracingFilePath;
                            }
                        }
                    }

                    // If the name was empty and no drawing was found, combining with an empty name
                    // returns the project's parent directory itself.
                    return Path.Combine(Path.GetDirectoryName(proj.ProjectPath), fileName);
                }

                // Outside RunningInMiTS, ProjectPath is used as the folder itself, not its parent
                // directory.
                return Path.Combine(proj.ProjectPath, fileName);
            }
        }

        public List<int> ShowLayers
        {
            get; private set;
        }

        /// <summary>
        /// Keeps the indices unique; only an actual addition marks the project dirty.
        /// </summary>
        public void AddShowLayer(int idx)
        {
            if (ShowLayers.Contains(idx) == false)
            {
                ShowLayers.Add(idx);
                proj?.SetDirty(false);
            }
        }

        public void RemoveShowLayer(int idx)
        {
            if (ShowLayers.Contains(idx))
            {
                ShowLayers.Remove(idx);
                proj?.SetDirty(false);
            }
        }

        public CustomColors CustomColors
        {
            get; private set;
        }

        public void Serialize(BinaryWriter writer)
        {
            // The field order below must match Deserialize4, which reads the version 3 layout and
            // then CustomColors.
            int version = 4;

            writer.Write(version);

            writer.Write(filename);
            writer.Write(showTracing);
            writer.Write(showOnTop);
            writer.Write(monochrome);

            // The colour is stored as the string form from the Color type converter and parsed
            // back with the same converter when read.
            string colorStr = System.ComponentModel.TypeDescriptor.GetConverter(typeof(Color)).ConvertToString(color);
            writer.Write(colorStr);

            originPoint.Serialize(writer);

            writer.Write(ShowLayers.Count);
            for (int i = 0; i < ShowLayers.Count; i++)
            {
                writer.Write(ShowLayers[i]);
            }

            CustomColors.Serialize(writer);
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

                case 4:
                    Deserialize4(reader);
                    break;

                // An unknown version leaves every setting untouched.
                default:
                    return;
            }
        }

        /// <summary>
        /// Version 1 has no showTracing flag, so that flag keeps its current value, and ShowLayers
        /// is kept as it was.
        /// </summary>
        private void Deserialize1(BinaryReader reader)
        {
            filename = reader.ReadString();
            showOnTop = reader.ReadBoolean();
            monochrome = reader.ReadBoolean();

            string colorStr = reader.ReadString();
            color = (Color)System.ComponentModel.TypeDescriptor.GetConverter(typeof(Color)).ConvertFromString(colorStr);

            originPoint.Deserialize(reader);
        }

        /// <summary>
        /// Versions 1, 2 and 3 each read their full layout without calling an older reader. A
        /// version 2 read leaves ShowLayers unchanged.
        /// </summary>
        private void Deserialize2(BinaryReader reader)
        {
            filename = reader.ReadString();
            showTracing = reader.ReadBoolean();
            showOnTop = reader.ReadBoolean();
            monochrome = reader.ReadBoolean();

            string colorStr = reader.ReadString();
            color = (Color)System.ComponentModel.TypeDescriptor.GetConverter(typeof(Color)).ConvertFromString(colorStr);

            originPoint.Deserialize(reader);
        }

        private void Deserialize3(BinaryReader reader)
        {
            filename = reader.ReadString();
            showTracing = reader.ReadBoolean();
            showOnTop = reader.ReadBoolean();
            monochrome = reader.ReadBoolean();

            string colorStr = reader.ReadString();
            color = (Color)System.ComponentModel.TypeDescriptor.GetConverter(typeof(Color)).ConvertFromString(colorStr);

            originPoint.Deserialize(reader);

            // A new list replaces the old one, so layers held before the read are dropped.
            ShowLayers = new List<int>();
            int cnt = reader.ReadInt32();
            for (int i = 0; i < cnt; i++)
            {
                ShowLayers.Add(reader.ReadInt32());
            }
        }

        private void Deserialize4(BinaryReader reader)
        {
            Deserialize3(reader);
            CustomColors.Deserialize(reader);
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
