/*
 * Describes a project: its file and paths, its parameters, its tracing data and its dirty state.
 * InheritedExport makes MEF export every implementing class under IProject.
 */
using System;
using System.ComponentModel.Composition;
using DALSARIO.Parameters;
using DALSARIO.Framework.Project;

namespace DALSARIO.Framework.Interface
{
    [InheritedExport]
    public interface IProject
    {
        event EventHandler IsDirtyChanged;

        string FilePath { get; set; }
        string ProjectPath { get; }
        string ProjectName { get; }
        bool IsLoaded { get; set; }
        DALSARIO.Parameters.Parameter Parameter { get; }
        string ParamFilePath { get; }
        TracingInfo TraceInfo { get; set; }
        bool IsDirty { get; set; }

        void SetDirty();
    }
}
