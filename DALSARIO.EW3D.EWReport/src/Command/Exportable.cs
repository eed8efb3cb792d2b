/*
 * Models one node of a report export tree: a display name, a selection flag, an optional factory
 * that builds an IExport for the node, an optional list of child nodes, and a free Data slot.
 * FileName is derived from DisplayName unless a name is set.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;
using DALSARIO.OutputBase.Export;
using System;

namespace DALSARIO.EW3D.EWReport.Command
{
    public class Exportable
    {
        private string fileName;

        /// <summary>
        /// Each shorter constructor chains to the four-argument one, passing null for the child
        /// list or exporter it omits.
        /// </summary>
        public Exportable(string displayName) : this(displayName, null, null)
        {
            
        }

        public Exportable(string displayName, Func<Exportable, IExport> exporter) : this(displayName, null, exporter)
        {
            
        }

        public Exportable(string displayName, List<Exportable> exportables) : this(displayName, exportables, null)
        {
            
        }

        public Exportable(string displayName, List<Exportable> exportables, Func<Exportable, IExport> exporter)
        {
            DisplayName = displayName;
            Exportables = exportables;
            GetExporter = exporter;
        }

        public string DisplayName { get; private set; }
        public List<Exportable> Exportables { get; private set; }
        public bool IsSelected { get; set; }
        public object Data { get; set; }        

        public string FileName
        {
            get
            {
                // Strips every invalid file-name character from DisplayName and trims; e.g.
                // "Cut/Fill: Sum" becomes "CutFill Sum". A null DisplayName throws here. A result
                // that is empty or whitespace is not kept, so it is rebuilt on each read.
                if (string.IsNullOrWhiteSpace(fileName))
                    fileName = Path.GetInvalidFileNameChars().Aggregate(DisplayName,
                    (s, c) => s.Replace(c.ToString(), string.Empty).Trim());
                return fileName;
            }
            set => fileName = value;
        }

        /// <summary>
        /// The factory receives this node, so it can read Data and DisplayName when building the
        /// exporter.
        /// </summary>
        public Func<Exportable, IExport> GetExporter { get; private set; }
        
    }
}
