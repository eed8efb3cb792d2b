/*
 * Holds the Outputs list that all verifiers append to. The list is created once per instance, so
 * calling Verify again adds to earlier results.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using DALSARIO.Civil3DIntegrator.Data;

namespace DALSARIO.Civil3DIntegrator.Verification
{
    public abstract class VerifyBase : ACADTransaction
    {
        public List<VerificationOutput> Outputs { get; }

        protected VerifyBase(Database database, CivilDocument civilDocument) : base(database, civilDocument)
        {
            Outputs = new List<VerificationOutput>();
        }

        public abstract void Verify();
    }
}
