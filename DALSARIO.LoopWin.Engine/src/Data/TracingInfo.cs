/*
 * Stores the settings of a background tracing drawing attached to a project: its file, visibility,
 * drawing order, monochrome flag, color, origin and the visible layer indices. Each setter and
 * each layer change stores the value and then calls SetDirty(false) on the owning project when one
 * is set. Deserialize writes the fields directly and makes no such call. FilePath works out where
 * the drawing lies, by different rules when Project.IsMiTS is set, and Exist builds on it.
 * Serialize writes layout 4, and Deserialize dispatches on the stored number to one reader per
 * layout.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

using DALSARIO.DataSharing;
using DALSARIO.Geometry;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.LoopWin.Data
{

    public class TracingInfo : IMESSerialize
    {
        public static readonly string BlockName = "TracingBlock";
        public static readonly string LayerPrefix = "Trace";
        /// <summary>
        /// FilePath tries these extensions in this order when no file name is stored.
        /// </summary>
        public static readonly string[] SupportedDrawingExtentions = new string[] { ".dwg", ".dxf", ".vdi", ".vdf" };

        private Project proj = null;
        private string filename = string.Empty;
        private bool showTracing = true;
        private bool showOnTop = false;
        private bool monochrome = false;
        private Color color = Color.White;
        private PointD originPoint = new PointD(0, 0);

        /// <summary>
        /// Sets the same defaults as LoadDefault but does not call SetDirty. proj may be null, and
        /// the setters then skip the project call.
        /// </summary>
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

        /// <summary>
        /// Replaces ShowLayers with a new empty list, so any reference to the old list no longer
        /// sees changes.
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
            this.proj?.SetDirty(false);
        }

        #region Properties
        public string Filename
        {
            get { return filename; }
            set
            {
                filename = value;
                this.proj?.SetDirty(false);
            }
        }

        public bool ShowTracing
        {
            get { return showTracing; }
            set
            {
                showTracing = value;
                this.proj?.SetDirty(false);
            }
        }

        public bool ShowOnTop
        {
            get { return showOnTop; }
            set
            {
                showOnTop = value;
                this.proj?.SetDirty(false);
            }
        }

        public bool Monochrome
        {
            get { return monochrome; }
            set
            {
                monochrome = value;
                this.proj?.SetDirty(false);
            }
        }

        public Color Color
        {
            get { return color; }
            set
            {
                color = value;
                this.proj?.SetDirty(false);
            }
        }

        public PointD OriginPoint
        {
            get { return originPoint; }
            set
            {
                originPoint = value;
                this.proj?.SetDirty(false);
            }
        }

        public bool Exist
        {
            get 
            {
                // In IsMiTS mode the file is checked on disk through FilePath. Otherwise any
                // non-empty stored name counts, and the file system is not touched.
                if (Project.IsMiTS) return File.Exists(FilePath);
                return Filename != string.Empty; 
            }
        }

        public string FilePath
        {
            get
            {
                // Only the file name part of the stored value is used, so any directory in it is
                // dropped.
                var name = Path.GetFileName(Filename);
                if (Project.IsMiTS)
                {
                    // With no stored name, looks in the project's folder for a drawing named after
                    // the project file. For example, a project file Site with any extension gives
                    // Site.dwg, then Site.dxf, Site.vdi and Site.vdf, and the first one that
                    // exists is returned.
                    if (string.IsNullOrEmpty(name))
                    {
                        var projName = Path.GetFileName(proj.FilePath);
                        var projFolder = Path.GetDirectoryName(proj.ProjectPath);
                        foreach (var ext in SupportedDrawingExtentions)
                        {
                            var block = Path.ChangeExtension(projName, ext);
                            var path = Path.Combine(projFolder, block);
                            if (File.Exists(path)) return path;
                        }
                    }

                    // Reached when a name is stored or when no candidate exists. With an empty
                    // name, Path.Combine returns the folder itself.
                    return Path.Combine(Path.GetDirectoryName(proj.ProjectPath), name);
                }
                // Outside IsMiTS mode, ProjectPath itself is used as the folder, while the branch
                // above takes its directory.
                return Path.Combine(proj.ProjectPath, name);
            }
        }

        public List<int> ShowLayers { get; private set; }
        #endregion
        #region Methods
        /// <summary>
        /// Adds the index only if it is absent, so the list holds no duplicates, and only then
        /// marks the project.
        /// </summary>
        public void AddShowLayer(int idx)
        {
            if (!ShowLayers.Contains(idx))
            {
                ShowLayers.Add(idx);
                this.proj?.SetDirty(false);
            }
        }

        /// <summary>
        /// Only an index that is present is removed and reported, so removing a missing index
        /// changes nothing.
        /// </summary>
        public void RemoveShowLayer(int idx)
        {
            if (ShowLayers.Contains(idx))
            {
                ShowLayers.Remove(idx);
                this.proj?.SetDirty(false);
            }
        }

        #endregion

        #region Serializer/Deserializer
        public void Serialize(BinaryWriter writer)
        {
            int version = 4;

            writer.Write(version);

            writer.Write(filename);
            writer.Write(showTracing);
            writer.Write(showOnTop);
            writer.Write(monochrome);
            // The color is stored as text from the Color type converter, and the readers turn it
            // back through Utils.ConvertColor.
            var convert = System.ComponentModel.TypeDescriptor.GetConverter(typeof(Color));
            string colorStr = convert.ConvertToString(color);
            writer.Write(colorStr);
            originPoint.Serialize(writer);

            writer.Write(ShowLayers.Count);
            for (int i = 0; i < ShowLayers.Count; i++)
                writer.Write(ShowLayers[i]);
        }

        public void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();
            // An unknown number matches no case, so nothing after it is read and all fields keep
            // their values.
            switch (version)
            {
                case 1: Deserialize1(reader); break;
                case 2: Deserialize2(reader); break;
                case 3: Deserialize3(reader); break;
                case 4: Deserialize4(reader); break;
            }
        }

        private void Deserialize1(BinaryReader reader)
        {
            filename = reader.ReadString();
            // Layout 1 stored a boolean here that is read and discarded, which keeps the stream
            // aligned for the color string.
            reader.ReadBoolean();
            string colorStr = reader.ReadString();
            color = Utils.ConvertColor(colorStr, color);
            originPoint.Deserialize(reader);
        }

        private void Deserialize2(BinaryReader reader)
        {
            filename = reader.ReadString();
            // Layout 2 has no visibility flag, so showTracing keeps its current value.
            showOnTop = reader.ReadBoolean();
            monochrome = reader.ReadBoolean();
            string colorStr = reader.ReadString();
            color = Utils.ConvertColor(colorStr, color);
            originPoint.Deserialize(reader);
        }

        private void Deserialize3(BinaryReader reader)
        {
            filename = reader.ReadString();
            showTracing = reader.ReadBoolean();
            showOnTop = reader.ReadBoolean();
            monochrome = reader.ReadBoolean();
            string colorStr = reader.ReadString();
            color = Utils.ConvertColor(colorStr, color);
            originPoint.Deserialize(reader);
        }

        private void Deserialize4(BinaryReader reader)
        {
            filename = reader.ReadString();
            showTracing = reader.ReadBoolean();
            showOnTop = reader.ReadBoolean();
            monochrome = reader.ReadBoolean();
            string colorStr = reader.ReadString();
            color = Utils.ConvertColor(colorStr, color);
            originPoint.Deserialize(reader);

            // Only layout 4 holds layers; layouts 1 to 3 leave ShowLayers as it was.
            ShowLayers = new List<int>();
            int cnt = reader.ReadInt32();
            for (int i = 0; i < cnt; i++)
                ShowLayers.Add(reader.ReadInt32());
        }

        #endregion

        #region ICopy Interface Members
        public void CopyTo(IMESSerialize target)
        {
            Utilities.Interface.Copy.CopyObject<IMESSerialize>(this, target);
        }

        public void CopyFrom(IMESSerialize source)
        {
            Utilities.Interface.Copy.CopyObject<IMESSerialize>(source, this);
        }
        #endregion
    }

}
