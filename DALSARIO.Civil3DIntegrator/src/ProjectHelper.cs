/*
 * Loads a Project from a file and returns an empty Project when the path does not exist. When
 * reading fails, the file's recorded version is compared with the version of the assembly holding
 * Project, so that a file saved by a newer build can be reported.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Serialization;
using DALSARIO.MiTS.Common.VM.Menu.Commands.FileCommands;
using DALSARIO.MiTS.Data;
using DALSARIO.Utilities.Reflection;

namespace DALSARIO.Civil3DIntegrator
{
    public static class ProjectHelper
    {
        /// <summary>
        /// Uses the serializer built by SerializerInitializer, which carries the legacy type
        /// mappings.
        /// </summary>
        public static Project Load(string mitsFilePath)
        {
            return Load(SerializerInitializer.Init(), mitsFilePath);
        }

        public static Project Load(ISerializer<XContainer, XContainer> serializer, string mcFilePath)
        {
            try
            {
                return File.Exists(mcFilePath) ? serializer.Read<Project>(mcFilePath) : new Project();
            }
            catch
            {
                // A failure becomes ProjectTooNewException only when the file's version parses and
                // is newer than the assembly's. Otherwise the bare throw rethrows the original
                // read error with its stack trace.
                var fileProjectVersion =
                    XMLSerializationHelper.ObtainProjectVersion(mcFilePath, "<String>MiTS.Data</String>");

                var latestProjectVersion = AssemblyUtil.GetAssemblyVersion(Assembly.GetAssembly(typeof(Project)));
                if (Version.TryParse(fileProjectVersion, out var version))
                {
                    if (version > latestProjectVersion)
                    {
                        throw new ProjectTooNewException(version, latestProjectVersion);
                    }
                }

                throw;
            }
            
        }
    }
}
