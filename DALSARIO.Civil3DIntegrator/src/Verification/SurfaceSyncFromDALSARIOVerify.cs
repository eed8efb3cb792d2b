/*
 * Validates surface mappings before syncing surfaces from DALSARIO, adding errors to the Outputs
 * list inherited from VerifyBase. Verify runs four passes in order. First, each mapped Civil 3D
 * handle must still resolve to a TIN surface. Second, every mapping needs both a DALSARIO surface
 * and a part family name. Third and fourth, among fully filled mappings, neither DALSARIO surface
 * names nor Civil 3D part family names may repeat. The passes do not stop one another, so a single
 * mapping can produce several errors.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using DALSARIO.Civil3DIntegrator.Data;
using DALSARIO.Civil3DIntegrator.Data.Parameters;
using DALSARIO.Civil3DIntegrator.Extensions;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.SewNet.Data;
using DALSARIO.SewNet.Data.Entities;
using DALSARIO.SewNet.Data.SewerTypes;
using DALSARIO.Utilities.Extension;

namespace DALSARIO.Civil3DIntegrator.Verification
{
    public class SurfaceSyncFromDALSARIOVerify:VerifyBase
    {
        private readonly ObservableCollection<SurfaceMapping> _surfaceMappings;

        public SurfaceSyncFromDALSARIOVerify(ObservableCollection<SurfaceMapping> surfaceMappings, Database database, CivilDocument civil) : base(database, civil)
        {
            _surfaceMappings = surfaceMappings;
        }

        /// <summary>
        /// Rows missing either name are excluded here and reported by SurfaceNameNullTest instead.
        /// The Duplicates extension decides which of the remaining rows are flagged for a shared
        /// DALSARIOSurface.
        /// </summary>
        private void DALSARIOMappingNameUniqueTest()
        {
            foreach (var r in _surfaceMappings.Where(x=>!string.IsNullOrEmpty(x.PartFamily?.Name)&&!string.IsNullOrEmpty(x.DALSARIOSurface)).Duplicates(sm=>sm.DALSARIOSurface))
            {
                Outputs.Add(new VerificationOutput
                {
                    CivilType = ModuleType,
                    VerificationTypeEnum = VerificationTypeEnum.EDuplicatedNetworkMapping,
                    Type = VerificationOutput.Level.Error,
                    Mark = $"DALSARIO {ModuleType} Parameter",
                    Message = "The Surface " + r.DALSARIOSurface + " is map  more than once",
                    Suggestion = "In Parameter dialog, make sure that you only map " + r.DALSARIOSurface + " once"
                });
            }
        }

        private void C3DMappingNameUniqueTest()
        {
            // Groups the filled rows by part family name and emits one error per name used more
            // than once. For example, names A, A, B give one error for A and none for B.
            foreach (var r in _surfaceMappings.Where(x => !string.IsNullOrEmpty(x.PartFamily?.Name) && !string.IsNullOrEmpty(x.DALSARIOSurface)).GroupBy(x=>new { x.PartFamily.Name }).Select(x=>new
                                   { Count = x.Count(), ID = x.Key, First = new { x.First().PartFamily.Name } }).Where(res=>res.Count>1&& res.ID.Name!=string.Empty))
            {
                Outputs.Add(new VerificationOutput
                {
                    CivilType = ModuleType,
                    VerificationTypeEnum = VerificationTypeEnum.EDuplicatedNetworkMapping,
                    Type = VerificationOutput.Level.Error,
                    Mark = $"C3D {ModuleType} Parameter",
                    Message = "The Surface " + r.ID.Name + " is map  more than once",
                    Suggestion = "In Parameter dialog, make sure that you only map " + r.ID.Name + " once"
                });
            }
        }

        private void SurfaceNameNullTest()
        {
            // Adds one error per row with either name missing. The message is the same for each
            // row and does not name it, so three bad rows give three identical entries.
            foreach (var m in _surfaceMappings.Where(x => string.IsNullOrEmpty(x.DALSARIOSurface) || string.IsNullOrEmpty(x.PartFamily?.Name)))
            {
                Outputs.Add(new VerificationOutput
                {
                    CivilType = ModuleType,
                    VerificationTypeEnum = VerificationTypeEnum.ENetworkMappingNotDefined,
                    Type = VerificationOutput.Level.Error,
                    Mark = $"C3D {ModuleType} Parameter",
                    Message = "Mappings are found for null surface/ surface with empty name",
                    Suggestion = "In Parameter dialog, make sure that only valid surface name is defined"
                });
            }
        }

        public override void Verify()
        {
            //First surface valid test
            C3DSurfaceValid();

            //Test 2, null test
            SurfaceNameNullTest();

            //Test 3: All DALSARIO Name Unique test
            DALSARIOMappingNameUniqueTest();

            //Test 4: All C3D Name Unique test
            C3DMappingNameUniqueTest();
        }

        private void C3DSurfaceValid()
        {
            foreach (var syncMapping in _surfaceMappings)
            {
                // Runs over every mapping, including rows without a name, and reports each mapping
                // whose stored handle IsHandleEvenValid rejects for a TinSurface.
                if (!IsHandleEvenValid<TinSurface>(syncMapping.PartFamily.Handle))
                {
                    Outputs.Add(new VerificationOutput
                    {
                        CivilType = ModuleType,
                        Message = $"The surface sync surface mapping for Civil 3D {syncMapping.PartFamily.Name} is no longer valid",
                        Suggestion = "Please redefine again",
                        VerificationTypeEnum = VerificationTypeEnum.ESurfaceDeleted
                    });
                }
            }
        }

        /// <summary>
        /// Fixed to Surface and used as the CivilType, and in the Mark text, of every output.
        /// </summary>
        private CivilEntityType ModuleType => CivilEntityType.Surface;
    }
}
