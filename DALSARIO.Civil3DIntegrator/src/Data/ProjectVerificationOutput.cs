/*
 * Carries one verification message tagged with the kind of civil entity it concerns.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;

namespace DALSARIO.Civil3DIntegrator.Data
{
    public class ProjectVerificationOutput
    {
        public CivilEntityType Type { get; set; }
        public string Message { get; set; }
    }
}
