/*
 * Declares the general project settings contract: company, project and designer names, backup
 * interval and file count, plus loading defaults and binary serialization.
 */
using System.IO;

namespace DALSARIO.Parameters
{
    public interface IParaGeneral
    {
        void LoadDefaults();
        void Serialize(BinaryWriter writer);
        void Deserialize(BinaryReader reader);

        string CompanyName { get; set; }
        string ProjectName { get; set; }
        string DesignerName { get; set; }
        int BackupInterval { get; set; }
        int BackupFiles { get; set; }
    }
}
