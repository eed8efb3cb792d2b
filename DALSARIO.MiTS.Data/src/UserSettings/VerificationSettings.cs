/*
 * Verification settings holding one show flag per module. The constructor fills the list with
 * every Module value except PondCAD, all shown. After the list is loaded, it is reconciled against
 * a fresh default list, so new modules are added and unknown ones are removed.
 */
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.UserSettings;
using DALSARIO.Utilities.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.MiTS.Data.UserSettings
{
    public class VerificationSettings : MiTS.Common.Data.UserSettings.VerificationSettings, IMESSerializable
    {
        public List<ModuleContainer> Modules { get; }

        public VerificationSettings()
        {
            Modules = new List<ModuleContainer>();

            // Trace: each enum value gets a container with Show true, and PondCAD is the one value
            // skipped.
            foreach (var module in EnumUtils.GetValues<Module>())
            {
                if (module == Module.PondCAD)
                    continue;
                Modules.Add(new ModuleContainer(module)
                {
                    Show = true
                });
            }
        }

        uint IMESSerializable.Version => 1u;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Modules);
        }

        /// <summary>
        /// First adds any default module missing from the current list, copying its default Show
        /// flag. Then it removes entries whose module is not in the defaults, such as PondCAD from
        /// older data. Modules present in both keep their loaded Show flag, and duplicates already
        /// in the current list are left as they are.
        /// </summary>
        private static void EnsurePropertiesExist(List<ModuleContainer> currentContainers, List<ModuleContainer> defaultContainers)
        {
            foreach (var defaultParameter in defaultContainers)
            {
                if (!currentContainers.Exists(pp => pp.Module == defaultParameter.Module))
                {
                    currentContainers.Add(new ModuleContainer(defaultParameter.Module)
                    {
                        Show = defaultParameter.Show
                    });
                }
            }

            var outdatedModules = currentContainers.Where(currentContainer => defaultContainers.Exists(pp => pp.Module == currentContainer.Module) == false).ToList();
            currentContainers.RemoveAll(pp => outdatedModules.Exists(pp2 => pp2.Module == pp.Module));
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            try
            {
                reader.ReadListIntoCollection(Modules);
            }
            
            finally
            {
                // Runs in finally, so the list is reconciled even if the read throws part way.
                EnsurePropertiesExist(Modules, new VerificationSettings().Modules);
            }
        }
    }
}
