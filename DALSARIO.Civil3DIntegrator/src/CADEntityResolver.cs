/*
 * Decodes the DALSARIO XData attached to AutoCAD entities. Each lookup turns the entity's XData
 * into an array, reads the version from slot 0, and uses small version switches to find the pipe,
 * sewer or drain fields: version 1 keeps them one slot earlier than other versions. The results
 * serve mapping checks, node detection, marks, dimension labels and running-network names. Methods
 * that test XData for null first return null, false or an empty string for entities without it.
 * GetRunningNetworkName, GetEntityVersion and GetEntityType expect XData to be present.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using DALSARIO.Civil3DIntegrator.Data.Parameters;
using DALSARIO.DraNet.Data.DrainTypes;
using static DALSARIO.MiTS.Data.Parameters.ThreeDLayers;
using DALSARIO.Networks.Parameters;
using DALSARIO.Utilities.Utils;

namespace DALSARIO.Civil3DIntegrator
{
    /// <summary>
    /// Reads the fields that DALSARIO writes into entity XData. Slot 0 holds the version, slot 2
    /// the layer type name and slot 3 the mark. Where the other fields sit depends on the version.
    /// </summary>
    public static class CADEntityResolver
    {
        /// <summary>
        /// 检查当前类型的实体是否存在于类型匹配中
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="mappings"></param>
        /// <returns></returns>
        public static bool? IsDefinedInMappings(Entity entity, ObservableCollection<PipeMapping> mappings)
        {
            // null means "not a DALSARIO entity". false means "DALSARIO entity, but no mapping
            // matches".
            if (entity.XData == null) return null;

            if (mappings == null) return false;

            TypedValue[] typeValues = entity.XData.AsArray();

            // uint.Parse throws if slot 0 does not hold an unsigned integer string. The parsed
            // version only decides which slot is read next.
            var versionCompared = uint.Parse(typeValues[0].Value.ToString());

            int sewerPipeIndex = SewerTypeIndex(versionCompared);

            // The match is an exact, case-sensitive string comparison against the sewer type slot,
            // which is slot 4 for version 1 and slot 5 otherwise. An empty mapping collection
            // gives false.
            return mappings.Any(pm => pm.PipeType_DALSARIO == typeValues[sewerPipeIndex].Value.ToString());
        }

        /// <summary>
        /// 检查当前类型的实体是否是代表排水系统节点
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public static bool? IsNode(Entity entity)
        {
            if (entity.XData == null) return null;

            // The type comes from the enum name stored in slot 2. Only the SewNet_Node and
            // Drain_Node layer types count as nodes, and every other type returns false.
            LayerNames type = GetEntityType(entity);

            if (type == LayerNames.SewNet_Node || type == LayerNames.SewNet_Node ||
                type == LayerNames.Drain_Node)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 检查当前类型的实体是否存在于类型匹配中
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="mappings"></param>
        /// <returns></returns>
        public static bool? IsDefinedInMappings(Entity entity, ObservableCollection<DrainPipeMapping> mappings)
        {
            if (entity.XData == null) return null;

            if (mappings == null) return false;

            TypedValue[] typeValues = entity.XData.AsArray();

            var versionCompared = uint.Parse(typeValues[0].Value.ToString());

            // A drain mapping must match both the category string and the shape enum. Version 1
            // reads the shape from slot 4 and the category from slot 5, and other versions read
            // them from slots 5 and 6.
            int drainCategoryIndex = DrainCategoryIndex(versionCompared);
            int drainTypeIndex = DrainTypeIndex(versionCompared);

            return mappings.Any(pm => pm.PipeType_DALSARIO == typeValues[drainCategoryIndex].Value.ToString() &&
                                      pm.DrainShape ==
                                      EnumUtils.GetEnumFromEnumName<DrainTypes.ID>(typeValues[drainTypeIndex].Value
                                          .ToString()));
        }

        /// <summary>
        /// 获取实体的标记
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public static string GetMark(Entity entity)
        {
            if (entity.XData == null) return string.Empty;

            TypedValue[] typeValues = entity.XData.AsArray();

            // The mark sits in slot 3 in every version, so no version parsing is needed here.
            return typeValues[3].Value.ToString();
        }


        /// <summary>
        /// 获取实体的尺寸信息
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public static string GetDimensionInfo(Entity entity)
        {
            if (entity.XData == null) return string.Empty;

            LayerNames type = GetEntityType(entity);

            TypedValue[] typeValues = entity.XData.AsArray();

            uint versionCompared = uint.Parse(typeValues[0].Value.ToString());

            // For a drain entity of version 2, the shape name from slot 5 is parsed to
            // DrainTypes.ID and joined with the category from slot 6 by a hyphen, giving
            // "shape-category".
            if (type == LayerNames.Drain)
            {
                int drainTypeIndex = DrainTypeIndex(versionCompared);
                int drainPipeCategoryIndex = DrainCategoryIndex(versionCompared);

                DrainTypes.ID Id = EnumUtils.GetEnumFromEnumName<DrainTypes.ID>(typeValues[drainTypeIndex].Value
                    .ToString());
                string category = typeValues[drainPipeCategoryIndex].Value.ToString();

                return $"{Id}-{category}";
            }

            // Pipe and sewer entities return their raw type text. Any other layer type, such as a
            // node, falls through to the empty string.
            if (type == LayerNames.Pipe)
            {
                int pipeTypeIndex = PipeTypeIndex(versionCompared);
                return typeValues[pipeTypeIndex].Value.ToString();
            }

            if (type == LayerNames.Sewer)
            {
                int sewerTypeIndex = SewerTypeIndex(versionCompared);
                return typeValues[sewerTypeIndex].Value.ToString();
            }


            return string.Empty;
        }

        /// <summary>
        /// 获取运行网络名称
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public static string GetRunningNetworkName(Entity entity)
        {
            var (version, typeValues) = TypedValues(entity);

            // Versions 0 and 1 store no network name, so they get the default name. From version 2
            // on, the name is read from slot 4.
            if (version <= 1)
            {
                return RunningNetworkInfo.DefaultName;
            }

            return typeValues[4].Value.ToString();
        }

        /// <summary>
        /// 获取实体版本
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public static uint GetEntityVersion(Entity entity)
        {
            var (version, _) = TypedValues(entity);
            return version;
        }

        private static (uint version, TypedValue[] typeValues) TypedValues(Entity entity)
        {
            // There is no null check here, so an entity without XData throws before any slot is
            // read.
            TypedValue[] typeValues = entity.XData.AsArray();

            uint version = uint.Parse(typeValues[0].Value.ToString());
            return (version, typeValues);
        }

        /// <summary>
        /// Only version 1 uses the shorter layout. Any other value, including 0, takes slot 5.
        /// </summary>
        private static int PipeTypeIndex(uint version)
        {

            if (version == 1)
            {
                return 4;
            }

            return 5;
        }

        private static int SewerTypeIndex(uint version)
        {
            if (version == 1)
            {
                return 4;
            }

            return 5;
        }

        private static int DrainTypeIndex(uint version)
        {
            if (version == 1)
            {
                return 4;
            }

            return 5;
        }

        /// <summary>
        /// The category always sits one slot after the drain shape: slot 5 for version 1 and slot 6
        /// otherwise.
        /// </summary>
        private static int DrainCategoryIndex(uint version)
        {
            if (version == 1)
            {
                return 5;
            }

            return 6;
        }

        public static LayerNames GetEntityType(Entity entity)
        {
            return EnumUtils.GetEnumFromEnumName<LayerNames>(entity.XData.AsArray()[2].Value.ToString());
        }
    }
}
