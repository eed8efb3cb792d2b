/*
 * Stores the settings of a tracing drawing attached to a project: file name, visibility, draw
 * order, colour, origin and the indices of layers to show. Setters mark the owning project dirty
 * unless editing mode has been entered with SetEditingMode. LoadDefault, by contrast, always marks
 * it dirty. The static RunningInMiTS switch changes how the drawing path is resolved and how
 * existence is checked. Serialization writes version 2 and can read versions 1 and 2.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;

using DALSARIO.Framework.Interface;
using DALSARIO.Geometry;

namespace DALSARIO.Framework.Project
{
    public class TracingInfo : DALSARIO.Utilities.Interface.IMESSerialize, DALSARIO.Framework.Interface.ITracingInfo
    {
        /// <summary>
        /// Fixed names used wherever the tracing drawing is inserted as a block and its layers are
        /// prefixed.
        /// </summary>
        public static readonly string BlockName = "TracingBlock";
        public static readonly string LayerPrefix = "Trace";
        /// <summary>
        /// Lookup order used by FilePath when no file name has been set.
        /// </summary>
        public static readonly string[] SupportedDrawingExtentions = { ".dwg", ".dxf", ".vdi", ".vdf" };
        
        private IProject proj;
        private string filename = string.Empty;
        private bool showTracing = true;
        private bool showOnTop = false;
        private bool monochrome = false;
        private Color color = Color.White;
        private PointD originPoint = new PointD(0.0, 0.0);
        /// <summary>
        /// When false, property setters and layer changes update values without marking the project
        /// dirty.
        /// </summary>
        private bool explicitSetDirty = true;

        public List<int> ShowLayers { get; private set; } = new List<int>();

        /// <summary>
        /// Static, so it affects every instance in the process at once.
        /// </summary>
        public static bool RunningInMiTS = false;

        public TracingInfo(IProject p) { proj = p; }

        public void LoadDefault()
        {
            filename = string.Empty;
            showTracing = true;
            showOnTop = false;
            monochrome = false;
            color = Color.White;
            originPoint = new PointD(0.0, 0.0);
            // Replaces the list rather than clearing it, so references taken earlier keep the old
            // contents.
            ShowLayers = new List<int>();
            proj?.SetDirty();
        }

        public void SetEditingMode()
        {
            explicitSetDirty = false;
        }

        public void SetNormalMode()
        {
            explicitSetDirty = true;
        }

        public string Filename
        {
            get { return this.filename; }
            set { this.filename = value; if (explicitSetDirty) proj?.SetDirty(); }
        }

        public bool ShowTracing
        {
            get { return this.showTracing; }
            set { this.showTracing = value; if (explicitSetDirty) proj?.SetDirty(); }
        }


        public bool ShowOnTop
        {
            get { return this.showOnTop; }
            set { this.showOnTop = value; if (explicitSetDirty) proj?.SetDirty(); }
        }

        public bool Monochrome
        {
            get { return this.monochrome; }
            set { this.monochrome = value; if (explicitSetDirty) proj?.SetDirty(); }
        }

        public Color Color
        {
            get { return this.color; }
            set { this.color = value; if (explicitSetDirty) proj?.SetDirty(); }
        }

        public PointD OriginPoint
        {
            get { return this.originPoint; }
            set { this.originPoint = value; if (explicitSetDirty) proj?.SetDirty(); }
        }

        public bool Exist
        {
            get
            {
                // In MiTS mode this checks the disk; otherwise it only checks that a file name has
                // been set.
                if (RunningInMiTS) return File.Exists(FilePath);
                else return Filename != string.Empty;
            }
        }

        public string FilePath
        {
            get
            {
                // Only the file-name part of Filename is used, so any stored directory is ignored
                // and the file is looked up beside the project.
                var acceptedFilename = Path.GetFileName(Filename);
                if (RunningInMiTS)
                {
                    // When no name is set, tries the project file's name with each supported
                    // extension in turn, returning the first that exists, such as Site.dwg before
                    // Site.dxf. If none exists, it returns the project directory itself.
                    if (string.IsNullOrEmpty(acceptedFilename))
                    {
                        var projName = Path.GetFileName(proj.FilePath);
                        var projDir = Path.GetDirectoryName(proj.ProjectPath);
                        foreach (var ext in SupportedDrawingExtentions)
                        {
                            var drawingFilename = Path.ChangeExtension(projName, ext);
                            var potentialDrawingPath = Path.Combine(projDir, drawingFilename);
                            if (File.Exists(potentialDrawingPath))
                                return potentialDrawingPath;
                        }
                    }
                    return Path.Combine(Path.GetDirectoryName(proj.ProjectPath), acceptedFilename);
                }
                else
                {
                    // Here ProjectPath is treated as a directory, while the MiTS branch uses its
                    // parent directory.
                    return Path.Combine(proj.ProjectPath, acceptedFilename);
                }
            }
        }

        public void AddShowLayer(int idx)
        {
            // Ignores duplicates, so the list holds each index at most once.
            if (!ShowLayers.Contains(idx))
            {
                ShowLayers.Add(idx);
                if(explicitSetDirty) proj?.SetDirty();
            }
        }

        public void RemoveShowLayer(int idx)
        {
            if (ShowLayers.Contains(idx))
            {
                ShowLayers.Remove(idx);
                if (explicitSetDirty) proj?.SetDirty();
            }
        }

        #region IMESSerialize Members
        public void Serialize(BinaryWriter writer)
        {
            // Field order below must match Deserialize2 exactly.
            int version = 2;
            writer.Write(version);
            writer.Write(filename);
            writer.Write(showTracing);
            writer.Write(showOnTop);
            writer.Write(monochrome);
            // Stores the colour as its type-converter string and reads it back the same way.
            string c = TypeDescriptor.GetConverter(typeof(Color)).ConvertToString(color);
            writer.Write(c);
            originPoint.Serialize(writer);

            writer.Write(ShowLayers.Count);
            for (int i = 0; i < ShowLayers.Count; i++)
                writer.Write(ShowLayers[i]);
        }

        public void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();
            // An unknown version reads nothing further and leaves every field unchanged.
            switch (version)
            {
                case 1:
                    Deserialize1(reader);
                    break;
                case 2:
                    Deserialize2(reader);
                    break;
            }
        }

        /// <summary>
        /// Version 1 has no showTracing flag and no layer list, so those keep their current values.
        /// </summary>
        void Deserialize1(BinaryReader reader)
        {
            filename = reader.ReadString();
            showOnTop = reader.ReadBoolean();
            monochrome = reader.ReadBoolean();
            string c = reader.ReadString();
            color = (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFromString(c);
            originPoint.Deserialize(reader);
        }

        void Deserialize2(BinaryReader reader)
        {
            filename = reader.ReadString();
            showTracing = reader.ReadBoolean();
            showOnTop = reader.ReadBoolean();
            monochrome = reader.ReadBoolean();
            string c = reader.ReadString();
            color = (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFromString(c);
            originPoint.Deserialize(reader);

            // Replaces, rather than appends to, any layers already present.
            ShowLayers = new List<int>();
            var numOfShouldShowLayer = reader.ReadInt32();
            for (int i = 0; i < numOfShouldShowLayer; i++)
                ShowLayers.Add(reader.ReadInt32());
        }

        #endregion

        public void CopyTo(DALSARIO.Utilities.Interface.IMESSerialize target)
        {
            DALSARIO.Utilities.Interface.Copy.CopyObject(this, target);
        }

        public void CopyFrom(DALSARIO.Utilities.Interface.IMESSerialize source)
        {
            DALSARIO.Utilities.Interface.Copy.CopyObject(source, this);
        }
    }
}
