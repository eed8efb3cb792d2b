/*
 * Holds the settings for a tracing drawing attached to a project: file name, display flags, color,
 * origin point and a list of layer indices to show. Each public setter, and each layer add or
 * remove that changes the list, calls SetDirty(false) on the project when one is set, while
 * deserializing writes the fields directly and does not. FilePath resolves the drawing against the
 * project's path, with different rules when Project.IsMiTS is set, and Exist builds on it.
 * Serialize always writes format version 4. Deserialize reads the version number and hands off to
 * the matching per-version reader.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using DALSARIO.DataSharing;
using DALSARIO.Geometry;
using DALSARIO.Utilities.Interface;


namespace DALSARIO.Dranet.Data
{
	public class TracingInfo: IMESSerialize
	{
		public static readonly string BlockName = "TracingBlock";
		public static readonly string LayerPrefix = "Trace";
        /// <summary>
        /// FilePath tries these extensions in this order when no file name is set, and the first
        /// file that exists wins.
        /// </summary>
        public static readonly string[] SupportedDrawingExtentions = new string[] { ".dwg", ".dxf", ".vdi", ".vdf" };
		/// <summary>
		/// May be null, which the setters allow for, but FilePath reads proj without a check and so
		/// needs a project.
		/// </summary>
		Project proj;
		string filename;
		bool showTracing, showOnTop, monochrome;
		System.Drawing.Color color;
		PointD originPoint;

		/// <summary>
		/// Sets the same defaults as LoadDefault but does not call SetDirty.
		/// </summary>
		public TracingInfo( Project proj)
		{
			this.proj = proj;
			this.filename = string.Empty;
			this.showTracing = true;
			this.showOnTop = false;
			this.monochrome = false;
			this.color = System.Drawing.Color.White;
			this.originPoint = new PointD(0.0,0.0);
            this.ShowLayers = new List<int>();
        }
		/// <summary>
		/// Gives ShowLayers a new list, so any reference a caller kept to the old list no longer
		/// sees later changes.
		/// </summary>
		public void LoadDefault()
		{
			this.filename = string.Empty;
			this.showTracing = true;
			this.showOnTop = false;
			this.monochrome = false;
			this.color = System.Drawing.Color.White;
			this.originPoint = new PointD(0.0,0.0);
			this.ShowLayers = new List<int>();
            proj?.SetDirty( false);
		}
		public string Filename { 
            get=>filename; 
            set
            {
                filename = value;
                proj?.SetDirty( false);
            }
        }
        public bool ShowTracing
        {
            get=> showTracing;
            set
            {
                showTracing = value;
                proj?.SetDirty( false);
            }
        }
        public bool ShowOnTop
        {
            get=> showOnTop;
            set
            {
                showOnTop = value;
                proj?.SetDirty( false);
            }
        }
        public bool Monochrome
        {
            get=>monochrome;
            set
            {
                monochrome = value;
                proj?.SetDirty( false);
            }
        }
        public System.Drawing.Color Color
        {
            get=>color;
            set
            {
                color = value;
                proj?.SetDirty( false);
            }
        }
        public PointD OriginPoint
        {
            get=> originPoint;
            set
            {
                originPoint = value;
                proj?.SetDirty( false);
            }
        }
		/// <summary>
		/// Under IsMiTS the resolved file must exist on disk; otherwise only a non-empty Filename
		/// is checked, not the file itself.
		/// </summary>
		public bool Exist
        {
            get
            {
                if (Project.IsMiTS)
                {
                    return File.Exists( FilePath);
                }

				return Filename != string.Empty;
            }
        }
        /// <summary>
        /// Keeps only the file name part of Filename. For example, Filename "C:\a\plan.dwg" with
        /// ProjectPath "D:\p" gives "D:\p\plan.dwg" outside IsMiTS; under IsMiTS, ProjectPath is
        /// treated as a file and its directory is used instead.
        /// </summary>
        public string FilePath { 
			get
			{
                string file = Path.GetFileName( Filename);
				if( Project.IsMiTS)
				{
                    if (string.IsNullOrEmpty(file))
                    {
                        // With no file name, the project file's own name is tried with each
                        // supported extension. For example, "site.prj" gives "site.dwg", then
                        // "site.dxf", and so on, in the ProjectPath directory.
                        string tFileName = Path.GetFileName(proj.FilePath);
                        string tFileDir = Path.GetDirectoryName(proj.ProjectPath);
                        foreach (string extention in SupportedDrawingExtentions)
                        {
                            string tAttachFileName = Path.ChangeExtension(tFileName, extention);
                            string tAttachFilePath = Path.Combine(tFileDir, tAttachFileName);
                            if (File.Exists(tAttachFilePath))
                            {
                                return tAttachFilePath;
                            }
                        }
                    }
                    // When the search finds nothing, combining with an empty name returns just the
                    // directory.
                    return Path.Combine( Path.GetDirectoryName(proj.ProjectPath), file);
                }
				return Path.Combine( proj.ProjectPath, file);
			}
		}
        List<int> showLayers;
        /// <summary>
        /// Only AddShowLayer keeps the list free of duplicates; callers can still change the list
        /// through this getter without a dirty mark.
        /// </summary>
        public List<int> ShowLayers { get{ return showLayers;} private set{ showLayers = value;} }
        /// <summary>
        /// Adds the index and marks the project dirty only when it is not already listed.
        /// </summary>
        public void AddShowLayer(Int32 idx)
        {
            if (!ShowLayers.Contains(idx))
            {
                ShowLayers.Add(idx);
                proj?.SetDirty( false);
            }
        }

        /// <summary>
        /// Removes the first occurrence only if present, so a call for an absent index marks
        /// nothing dirty.
        /// </summary>
        public void RemoveShowLayer(Int32 idx)
        {
            if (ShowLayers.Contains(idx))
            {
                ShowLayers.Remove(idx);
                proj?.SetDirty( false);
            }
        }
        #region serialize
        /// <summary>
        /// The write order must match Deserialize4 field for field: version, filename, three flags,
        /// color text, origin, then layer count followed by each index.
        /// </summary>
        public void Serialize(System.IO.BinaryWriter writer)
        {
            Int32 Version = 4;
            writer.Write(Version);

            writer.Write(this.filename);
            writer.Write(this.showTracing);
            writer.Write(this.showOnTop);
            writer.Write(this.monochrome);
            // The color is stored as text from its type converter and parsed back through
            // ConvertToColor on load.
            string Color = System.ComponentModel.TypeDescriptor.GetConverter(typeof(System.Drawing.Color)).ConvertToString(this.color);
            writer.Write(Color);
            this.originPoint.Serialize(writer);
            
            writer.Write(ShowLayers.Count);
            for (int i = 0; i < ShowLayers.Count; i++)
            {
                writer.Write(ShowLayers[i]);
            }
        }
        /// <summary>
        /// Any other version returns after reading only the version number, leaving every field as
        /// it was and the rest of the record unread.
        /// </summary>
        public void Deserialize( BinaryReader reader)
        {
            switch( reader.ReadInt32())
			{
                case 1: Deserialize1( reader); return;
                case 2: Deserialize2( reader); return;
                case 3: Deserialize3( reader); return;
                case 4: Deserialize4( reader); return;
                default: return;
			}
        }
        private System.Drawing.Color ConvertToColor( string colorString)
        {
            return Utils.ConvertColor( colorString, this.color);
        }
		/// <summary>
		/// Version 1 has a single flag, which is read and dropped, so showTracing, showOnTop and
		/// monochrome keep their current values.
		/// </summary>
		private void Deserialize1( BinaryReader reader)
		{
            this.filename = reader.ReadString();
            reader.ReadBoolean();
            string colorString = reader.ReadString();
            this.color = ConvertToColor( colorString);
            this.originPoint.Deserialize( reader);
		}
        /// <summary>
        /// Version 2 has no showTracing flag, so that field keeps its current value.
        /// </summary>
        private void Deserialize2( BinaryReader reader)
        {
            this.filename = reader.ReadString();
            this.showOnTop = reader.ReadBoolean();
            this.monochrome = reader.ReadBoolean();
            string colorString = reader.ReadString();
            this.color = ConvertToColor( colorString);
            this.originPoint.Deserialize( reader);
        }
        /// <summary>
        /// Version 3 has no layer list, so ShowLayers is left unchanged.
        /// </summary>
        private void Deserialize3( BinaryReader reader)
        {
            this.filename = reader.ReadString();
            this.showTracing = reader.ReadBoolean();
            this.showOnTop = reader.ReadBoolean();
            this.monochrome = reader.ReadBoolean();
            string colorString = reader.ReadString();
            this.color = ConvertToColor( colorString);
            this.originPoint.Deserialize( reader);
        }
        private void Deserialize4( BinaryReader reader)
        {
            this.filename = reader.ReadString();
            this.showTracing = reader.ReadBoolean();
            this.showOnTop = reader.ReadBoolean();
            this.monochrome = reader.ReadBoolean();
            string colorString = reader.ReadString();
            this.color = ConvertToColor( colorString);
            this.originPoint.Deserialize( reader);

            // Replaces the list instead of clearing it, so layers read here are not merged with
            // the ones set before.
            this.ShowLayers = new List<int>();
            Int32 count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                this.ShowLayers.Add(reader.ReadInt32());
            }
        }
        #endregion
        #region interface
        public void CopyTo( IMESSerialize target)
        {
            DALSARIO.Utilities.Interface.Copy.CopyObject<IMESSerialize>( this, target);
        }
        /// <summary>
        /// Calls the same copy helper as CopyTo with the arguments swapped, so this object is the
        /// target.
        /// </summary>
        public void CopyFrom( IMESSerialize source)
        {
            DALSARIO.Utilities.Interface.Copy.CopyObject<IMESSerialize>( source, this);
        }
        #endregion
    }
}
