/*
 * Top-level project: shared Parameters, a collection of design sub-modules, the selected
 * CurrentModule and tracing data. The IProject hooks pass file checks on to TracingData. Saved
 * data is version 2: Parameters first, then a count and each sub-module through ModuleSerializer.
 * Version 1 data stored the sub-modules before Parameters. Loading a sub-module needs the IDF,
 * sediment basin and OSD parameter objects, so they are passed in from Parameters.
 */
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.Library.Serialization;
using DALSARIO.Parameters.PondCAD;
using DALSARIO.PondCAD.Data.EntitiesSerialization;
using DALSARIO.PondCAD.Data.Parameters;
using DALSARIO.PondCAD.Project;
using IProject = DALSARIO.MiTS.Common.Data.IProject;

namespace DALSARIO.PondCAD.Data
{
    public class Project : Library.Mvvm.ObservableObject, IProject
    {
        uint IMESSerializable.Version => 2;

        public ObservableCollectionEx<IPMProject> SubModules { get; } = new ObservableCollectionEx<IPMProject>();

        public Parameters.Parameters Parameters { get; } = new Parameters.Parameters();


        public Project()
        {
            TracingData = new TracingData(this);
            // New projects default to leaving CCF out; loading a version 1 file changes this to
            // Include.
            Parameters.PondCADIDF.IncludeCCF = CCFEnum.NotInclude;
        }
        #region IProject impl
        public void SaveTracingFileInformation()
        {
            TracingData.SaveLayerInformation();
        }

        public void AfterOpenCorrection()
        {
            TracingData.EnsureFilePresent();
        }

        public void BackupAction(string backupDir)
        {

        }

        public void EnsureExternalFilesPresent(string prevDir)
        {
            TracingData.EnsureFilePresent();
        }



        /// <summary>
        /// Returns a new TracingSettings on each access.
        /// </summary>
        public TracingSettings TracingSettings => new TracingSettings();


        public IPMProject CurrentModule { get => Get<IPMProject>(); set => Set(value); }

        IMasterParameter IProject.Parameters => Parameters;

        public string ProjectVersion => Get<string>();

        public RectangleD BoundingBox
        {
            get
            {
                var left   = double.MaxValue;
                var bottom = double.MaxValue;
                var top    = double.MinValue;
                var right  = double.MinValue;
                return new RectangleD(left, bottom, right - left, top - bottom);
            }
        }

        public TracingData TracingData { get; }

        public string File { get => Get<string>(); set => Set(value); }

        #endregion
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Parameters);

            Serialize(SubModules, writer);
        }
        private static void Serialize(ObservableCollectionEx<IPMProject> submodules, IMESSerializer writer)
        {
            writer.Write(submodules.Count);
            foreach (var sub in submodules)
                ModuleSerializer.Serialize(sub, writer);
        }

        private static void Deserialize(ObservableCollectionEx<IPMProject> submodule,
            DALSARIO.Parameters.PondCAD.ParaIDF idfParam, DALSARIO.Parameters.PondCAD.ParaSedBasin sedParam, DALSARIO.Parameters.PondCAD.ParaOSD osdParam,
            IMESDeserializer reader)
        {
            // Clears the collection first, so loading replaces existing modules instead of adding
            // to them.
            submodule.Clear();
            var count = reader.ReadInt32();
            for (var i = 0; i < count; ++i)
            {
                var pmProject = ModuleSerializer.Deserialize(idfParam, sedParam, osdParam, reader);
                submodule.Add(pmProject);
            }
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            if (version == 1)
            {
                // Set before the version 1 sub-modules are read, so ModuleSerializer gets an IDF
                // parameter object that already has CCF included.
                Parameters.PondCADIDF.IncludeCCF = CCFEnum.Include;
                Deserialize(SubModules,
                    Parameters.PondCADIDF, Parameters.PondCADSedBasin, Parameters.PondCADOSD, reader);
                reader.ReadObject(Parameters);
            }
            else
            {
                // For version 2 the Parameters are filled first, so sub-modules are built against
                // the loaded values. This order must stay in step with Serialize.
                reader.ReadObject(Parameters);
                Deserialize(SubModules,
                    Parameters.PondCADIDF, Parameters.PondCADSedBasin, Parameters.PondCADOSD, reader);

            }
        }
    }




}
