namespace DALSARIO.Protection.Utils
{
    /// <summary>
    /// The type of package modul creation
    /// </summary>
    /// 
    public enum InitPkgModuleCreation : byte
    {
        /// <summary>
        /// New flag-package can be created by E4R_UpdateFile API
        /// </summary>
        E4RU_FLAG_CREATE_NEW_MODULE = 1,
        /// <summary>
        /// The module to be updated should already exist
        /// </summary>
        E4RU_FLAG_UPDATE_EXISTING_ONLY = 2
    }

    /// <summary>
    /// Client directory operation type
    /// </summary>
    public enum ClientDirCreateEnum : uint
    {
        /// <summary>
        /// Full content of destination directory shall be erased
        /// </summary>
        E4RU_ERASE_DIR = 0,
        /// <summary>
        /// Existing destination directory shall be updated
        /// </summary>
        E4RU_UPDATE_FILE = 1
    }

    /// <summary>
    /// Update conditions
    /// </summary>
    /// 
    public enum InitPkgUpdateCondition : byte
    {
        /// <summary>
        /// Package is updateable at once. After update, it shall be removed from the list
        /// </summary>
        E4RU_FLAG_UPDATE_ONCE = 4,
        /// <summary>
        /// Package is updateable endlessly. After updating, the package will remain in the list
        /// </summary>
        E4RU_FLAG_UPDATE_PERMANENT = 8
    }

    /// <summary>
    /// User conditions
    /// </summary>
    /// 
    public enum InitPkgUserCondition : byte
    {
        /// <summary>
        /// Package is intended for any users with valid Service ID
        /// </summary>
        E4RU_FLAG_ALL_USER = 16,
        /// <summary>
        /// Package is intended for individual user only, having valid Service Run-time key
        /// </summary>
        E4RU_FLAG_INDIVIDUAL_USER = 18
    }

    ///<summary>Type of files added into Uniyune package</summary>
    public enum AddFileTypeEnum : byte
    {
        /// <summary>For EXE-files</summary>
        E4RU_FILE_TYPE_EXE = 0,
        /// <summary>For so-called "data-EXE" files</summary>
        E4RU_FILE_TYPE_EXE_DATA = 1,
        /// <summary>For RSA-public encryption keys</summary>
        E4RU_FILE_TYPE_RSA_PUB = 2,
        /// <summary>For RSA-private encryption keys</summary>
        E4RU_FILE_TYPE_RSA_SEC = 3
    }
}
