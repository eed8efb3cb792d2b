/*
 * Holds the settings for an external drawing shown as a tracing background: file name, visibility,
 * draw-on-top, monochrome, color, origin and the indices of layers to show. Every setter and layer
 * change calls proj?.SetDirty(false), so changes here are reported to the project. FilePath
 * resolves the drawing's location from the project paths, using a different base directory when
 * Project.IsMiTS is set and, in that mode, probing for a drawing named after the project.
 * Serialize always writes format 4, while Deserialize dispatches on the stored version to readers
 * for formats 1 to 4.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using DALSARIO.DataSharing;
using DALSARIO.Geometry;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.SewNet.Data.Compatibility
{
    public class TracingInfo : IMESSerialize
    {
        #region Member var

        public static readonly string BlockName = "TracingBlock";
        public static readonly string LayerPrefix = "Trace";

        /// <summary>
        /// Tried in this order when FilePath looks for a drawing named after the project.
        /// </summary>
        public static readonly string[] SupportedDrawingExtentions = { ".dwg", ".dxf", ".vdi", ".vdf" };

        readonly Project proj;
        string filename;
        bool showTracing;
        bool showOnTop;
        bool monochrome;
        Color color;
        PointD originPoint;

        #endregion

        #region constructor

        public TracingInfo(Project proj)
        {
            this.proj = proj;

            filename = string.Empty;
            showTracing = true;
            showOnTop = false;
            monochrome = false;
            color = Color.White;
            originPoint = new PointD(0, 0);

            ShowLayers = new List<int>();
        }

        #endregion

        #region General methods

        /// <summary>
        /// Resets to the same values the constructor sets, with a fresh ShowLayers list, and then
        /// notifies the project.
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

        #endregion

        #region Properties

        public string Filename
        {
            get => filename;
            set
            {
                filename = value;
                proj?.SetDirty(false);
            }
        }

        public bool ShowTracing
        {
            get => showTracing;
            set
            {
                showTracing = value;
                proj?.SetDirty(false);
            }
        }

        public bool ShowOnTop
        {
            get => showOnTop;
            set
            {
                showOnTop = value;
                proj?.SetDirty(false);
            }
        }

        public bool Monochrome
        {
            get => monochrome;
            set
            {
                monochrome = value;
                proj?.SetDirty(false);
            }
        }

        public Color Color
        {
            get => color;
            set
            {
                color = value;
                proj?.SetDirty(false);
            }
        }

        public PointD OriginPoint
        {
            get => originPoint;
            set
            {
                originPoint = value;
                proj?.SetDirty(false);
            }
        }

        public bool Exist
        {
            get
            {
                // Under IsMiTS the drawing must exist on disk at FilePath; otherwise a non-empty
                // Filename is enough.
                if (Project.IsMiTS)
                    return File.Exists(FilePath);
                return Filename != string.Empty;
            }
        }

        public string FilePath
        {
            get
            {
                // Only the file name part of Filename is kept, so a stored path such as
                // C:\a\plan.dwg resolves to plan.dwg inside the project directory.
                var purname = Path.GetFileName(Filename);
                if (Project.IsMiTS)
                {
                    // With no file name, a project file named X with any extension is tried as
                    // X.dwg, X.dxf, X.vdi and X.vdf next to the project path, and the first that
                    // exists is returned.
                    if (string.IsNullOrEmpty(purname))
                    {
                        var designedName = Path.GetFileName(proj.FilePath);
                        var directory = Path.GetDirectoryName(proj.ProjectPath);
                        foreach (var ext in SupportedDrawingExtentions)
                        {
                            var file = Path.ChangeExtension(designedName, ext);
                            var path = Path.Combine(directory, file);
                            if (File.Exists(path)) return path;
                        }
                    }

                    // If nothing was found this combines the directory with an empty name, giving
                    // just the directory.
                    return Path.Combine(Path.GetDirectoryName(proj.ProjectPath), purname);
                }

                // Outside IsMiTS, ProjectPath itself is used as the directory, not its parent as
                // in the branch above.
                return Path.Combine(proj.ProjectPath, purname);
            }
        }

        /// <summary>
        /// Only replaced by LoadDefault and the format 4 reader; callers change it through
        /// AddShowLayer and RemoveShowLayer.
        /// </summary>
        public List<int> ShowLayers { get; private set; }

        #endregion

        #region ShowLayer

        /// <summary>
        /// Duplicates are ignored, and the project is notified only when the list actually changes.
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

        #endregion

        #region Serialization

        public void Serialize(BinaryWriter writer)
        {
            // Field order here must match Deserialize4 exactly.
            var version = 4;
            writer.Write(version);
            writer.Write(filename);
            writer.Write(showTracing);
            writer.Write(showOnTop);
            writer.Write(monochrome);
            // The color is stored as text from the Color type converter and read back through
            // Utils.ConvertColor, with the current color as its second argument.
            var s = TypeDescriptor
                .GetConverter(typeof(Color))
                .ConvertToString(color);
            writer.Write(s);
            originPoint.Serialize(writer);
            writer.Write(ShowLayers.Count);
            for (var i = 0; i < ShowLayers.Count; i++)
            {
                writer.Write(ShowLayers[i]);
            }
        }

        public void Deserialize(BinaryReader reader)
        {
            // An unknown version reads nothing further and keeps all current values.
            var version = reader.ReadInt32();
            switch (version)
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

        void Deserialize1(BinaryReader reader)
        {
            filename = reader.ReadString();
            // Format 1 stores one boolean that is read and discarded to keep the stream aligned;
            // showTracing, showOnTop and monochrome keep their current values.
            reader.ReadBoolean();
            var colorStr = reader.ReadString();
            color = Utils.ConvertColor(colorStr, color);
            originPoint.Deserialize(reader);
        }

        void Deserialize2(BinaryReader reader)
        {
            filename = reader.ReadString();
            // Format 2 has no showTracing value, so it keeps its current value.
            showOnTop = reader.ReadBoolean();
            monochrome = reader.ReadBoolean();
            var colorStr = reader.ReadString();
            color = Utils.ConvertColor(colorStr, color);
            originPoint.Deserialize(reader);
        }

        void Deserialize3(BinaryReader reader)
        {
            filename = reader.ReadString();
            showTracing = reader.ReadBoolean();
            showOnTop = reader.ReadBoolean();
            monochrome = reader.ReadBoolean();
            var colorStr = reader.ReadString();
            color = Utils.ConvertColor(colorStr, color);
            originPoint.Deserialize(reader);
        }

        void Deserialize4(BinaryReader reader)
        {
            filename = reader.ReadString();
            showTracing = reader.ReadBoolean();
            showOnTop = reader.ReadBoolean();
            monochrome = reader.ReadBoolean();
            var colorStr = reader.ReadString();
            color = Utils.ConvertColor(colorStr, color);
            originPoint.Deserialize(reader);
            // Only format 4 stores layers; the older readers leave ShowLayers as it was.
            ShowLayers = new List<int>();
            var count = reader.ReadInt32();
            for (var i = 0; i < count; i++)
            {
                ShowLayers.Add(reader.ReadInt32());
            }
        }
        #endregion

        #region Copy

        public void CopyTo(IMESSerialize target)
        {
            // Copying is delegated to Copy.CopyObject in both directions.
            Utilities.Interface.Copy.CopyObject(this, target);
        }

        public void CopyFrom(IMESSerialize source)
        {
            Utilities.Interface.Copy.CopyObject(source, this);
        }
        #endregion
    }
}
