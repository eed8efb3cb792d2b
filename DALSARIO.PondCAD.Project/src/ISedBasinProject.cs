/*
 * Declares the sediment basin project contracts for MSMA 1 and MSMA 2. Both expose settable state,
 * location and basin type, a getter-only location index, and getter-only requirement, sizing and
 * outlet objects. The MSMA 2 version uses its own _MSMA2 result types and adds IsRiserPipeEnabled
 * and ParaIDF.
 */
using System;
using DALSARIO.Parameters.PondCAD;
using DALSARIO.PondCAD.Engine;

namespace DALSARIO.PondCAD.Project
{
    public interface ISedBasinProject : IPMProject
    {
        string State { get; set; }
        string Location { get; set; }
        int LocationIndex { get; }
        void SetLocation(string state, string loc);

        BasinType Type { get; set; }
        BasinRequirement Requirement { get; }
        BasinSizing Sizing { get; }
        OutletDesign Outlet { get; }
        double CatchAreaBasinRequirement { get; set; }
    }

    public interface ISedBasinProject_MSMA2 : IPMProject
    {
        string State { get; set; }
        string Location { get; set; }
        int LocationIndex { get; }
        void SetLocation(string state, string loc);

        bool IsRiserPipeEnabled { get; }

        BasinType Type { get; set; }
        BasinRequirement_MSMA2 Requirement { get; }
        BasinSizing_MSMA2 Sizing { get; }
        OutletDesign_MSMA2 Outlet { get; }
        double CatchAreaBasinRequirement { get; set; }

        ParaIDF ParaIDF { get; }
    }
}
