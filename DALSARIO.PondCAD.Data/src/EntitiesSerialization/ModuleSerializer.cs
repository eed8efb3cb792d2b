/*
 * Writes and reads a whole project as a uint version, its assembly-qualified type name, then a
 * payload whose format is chosen by type. Two dedicated serializers are tried first. Types
 * implementing IMESSerializable then go through the generic object writer and reader, and
 * everything else falls to the legacy per-type serializers. The legacy reader takes idfParam,
 * sedParam and osdParam because several project types are built with those objects as constructor
 * arguments.
 */
using DALSARIO.Library.Serialization;
using DALSARIO.Parameters.PondCAD;
using DALSARIO.PondCAD.Project;
using System;

namespace DALSARIO.PondCAD.Data.EntitiesSerialization
{
    public static class ModuleSerializer
    {
        /// <summary>
        /// type.IsAssignableFrom(typeof(X)) is true when the runtime type is X itself or a base
        /// class or interface of X, not when it derives from X. The checks are not chained with
        /// else, so every test that passes writes its payload in turn, in the order listed.
        /// </summary>
        static void SerializeLegacy(IPMProject prjGeneral, IMESSerializer writer)
        {
            Type type = prjGeneral.GetType();
            if (type.IsAssignableFrom(typeof(BaseIDFProject_MSMA2)))
            {
                BaseIDFProject2Serializer.Serialize((BaseIDFProject_MSMA2)prjGeneral, writer);
            }

            if (type.IsAssignableFrom(typeof(BaseRWHProject_MSMA2)))
            {
                BaseRWHProject2Serializer.Serialize((BaseRWHProject_MSMA2)prjGeneral, writer);
            }

            if (type.IsAssignableFrom(typeof(BaseOSDProject_MSMA2_SimplifiedMethod)))
            {
                BaseOSDProjectSimplified2Serializer.Serialize((BaseOSDProject_MSMA2_SimplifiedMethod)prjGeneral, writer);
            }

            if (type.IsAssignableFrom(typeof(SedBasinProject_MSMA2)))
            {
                SedBasinProject2Serializer.Serialize((SedBasinProject_MSMA2)prjGeneral, writer);
            }

            if (type.IsAssignableFrom(typeof(BaseOSDProject_MSMA2)))
            {
                BaseOSDProject2Serializer.Serialize((BaseOSDProject_MSMA2)prjGeneral, writer);
            }

            if (type.IsAssignableFrom(typeof(DetPondProject_MSMA2_Rational)))
            {
                DetPondProject2RationalSerializer.Serialize((DetPondProject_MSMA2_Rational)prjGeneral, writer);
            }

            if (type.IsAssignableFrom(typeof(DetPondProject_MSMA2_TimeArea)))
            {
                DetPondProject2TASerialize.Serialize((DetPondProject_MSMA2_TimeArea)prjGeneral, writer);
            }

            if (type.IsAssignableFrom(typeof(BaseRWHProject_MSMA2_WaterBalance)))
            {
                BaseRWHWBProjectSerializer.Serialize((BaseRWHProject_MSMA2_WaterBalance)prjGeneral, writer);
            }

            if (type.IsAssignableFrom(typeof(BaseIDFProject)))
            {
                BaseIDFProjectSerializer.Serialize((BaseIDFProject)prjGeneral, writer);
            }

            if (type.IsAssignableFrom(typeof(BaseRWHProject)))
            {
                BaseRWHProjectSerializer.Serialize((BaseRWHProject)prjGeneral, writer);
            }

            if (type.IsAssignableFrom(typeof(SedBasinProject)))
            {
                SedBasinProjectSerializer.Serialize((SedBasinProject)prjGeneral, writer);
            }

            if (type.IsAssignableFrom(typeof(BaseOSDProject)))
            {
                BaseOSDProjectSerializer.Serialize((BaseOSDProject)prjGeneral, writer);
            }

            if (type.IsAssignableFrom(typeof(DetPondProject)))
            {
                DetPondProjectTASerializer.Serialize((DetPondProject)prjGeneral, writer);
            }
        }

        /// <summary>
        /// The version is fixed at 1 and written before the type name; Deserialize reads both back
        /// in that order before choosing a branch.
        /// </summary>
        public static void Serialize(IPMProject prjGeneral, IMESSerializer writer)
        {
            uint version = 1;
            writer.Write(version);

            Type type = prjGeneral.GetType();
            // The assembly-qualified name lets Deserialize rebuild the exact runtime type with
            // Type.GetType and Activator.
            writer.Write(type.AssemblyQualifiedName);

            // Branch order sets precedence: a type matched by either of the first two tests uses
            // its dedicated serializer even if it also implements IMESSerializable.
            if (type.IsAssignableFrom(typeof(ESCPDesignProject)))
            {
                ESCPDesignProjectSerializer.Serialize((ESCPDesignProject)prjGeneral, writer);
            }

            else if (type.IsAssignableFrom(typeof(CulvertDesignProject)))
            {
                CulvertDesignProjectSerializer.Serialize((CulvertDesignProject)prjGeneral, writer);
            }

            // new generic solution implemented...
            else if (prjGeneral is IMESSerializable)
            {
                writer.Write((IMESSerializable)prjGeneral);
            }

            else
            {
                SerializeLegacy(prjGeneral, writer);
            }
        }

        /// <summary>
        /// Tries each known legacy type in turn and returns on the first match, so the order of the
        /// checks decides which serializer reads the stream. As in SerializeLegacy, a check passes
        /// when type is the listed class or one of its bases, and no match throws
        /// NotImplementedException.
        /// </summary>
        static IPMProject DeserializeLegacy(ParaIDF idfParam, ParaSedBasin sedParam,
            ParaOSD osdParam, Type type, IMESDeserializer reader)
        {
            if (type.IsAssignableFrom(typeof(BaseIDFProject_MSMA2)))
            {
                // Types in this group are built with their parameterless constructor; the
                // parameter objects go only to the types below that take them.
                var prj = (BaseIDFProject_MSMA2)Activator.CreateInstance(type);
                BaseIDFProject2Serializer.Deserialize(prj, reader);
                return prj;
            }
            if (type.IsAssignableFrom(typeof(BaseRWHProject_MSMA2)))
            {
                var prj = (BaseRWHProject_MSMA2)Activator.CreateInstance(type);
                BaseRWHProject2Serializer.Deserialize(prj, reader);
                return prj;
            }
            if (type.IsAssignableFrom(typeof(BaseOSDProject_MSMA2_SimplifiedMethod)))
            {
                var prj = (BaseOSDProject_MSMA2_SimplifiedMethod)Activator.CreateInstance(type);
                BaseOSDProjectSimplified2Serializer.Deserialize(prj, reader);
                return prj;
            }
            if (type.IsAssignableFrom(typeof(SedBasinProject_MSMA2)))
            {
                // Activator picks the public constructor matching these arguments, so this type
                // needs one taking a ParaSedBasin and then a ParaIDF.
                var prj = (SedBasinProject_MSMA2)Activator.CreateInstance(type, sedParam, idfParam);
                SedBasinProject2Serializer.Deserialize(prj, reader);
                return prj;
            }
            if (type.IsAssignableFrom(typeof(BaseOSDProject_MSMA2)))
            {
                var prj = (BaseOSDProject_MSMA2)Activator.CreateInstance(type, idfParam, osdParam);
                BaseOSDProject2Serializer.Deserialize(prj, reader);
                return prj;
            }
            if (type.IsAssignableFrom(typeof(DetPondProject_MSMA2_Rational)))
            {
                var prj = (DetPondProject_MSMA2_Rational)Activator.CreateInstance(type, idfParam);
                DetPondProject2RationalSerializer.Deserialize(prj, reader);
                return prj;
            }
            if (type.IsAssignableFrom(typeof(DetPondProject_MSMA2_TimeArea)))
            {
                var prj = (DetPondProject_MSMA2_TimeArea)Activator.CreateInstance(type, idfParam);
                DetPondProject2TASerialize.Deserialize(prj, reader);
                return prj;
            }

            if (type.IsAssignableFrom(typeof(BaseRWHProject_MSMA2_WaterBalance)))
            {
                var prj = (BaseRWHProject_MSMA2_WaterBalance)Activator.CreateInstance(type);
                BaseRWHWBProjectSerializer.Deserialize(prj, reader);
                return prj;
            }

            if (type.IsAssignableFrom(typeof(BaseIDFProject)))
            {
                var prj = (BaseIDFProject)Activator.CreateInstance(type);
                BaseIDFProjectSerializer.Deserialize(prj, reader);
                return prj;
            }

            if (type.IsAssignableFrom(typeof(BaseRWHProject)))
            {
                var prj = (BaseRWHProject)Activator.CreateInstance(type);
                BaseRWHProjectSerializer.Deserialize(prj, reader);
                return prj;
            }

            if (type.IsAssignableFrom(typeof(SedBasinProject)))
            {
                var prj = (SedBasinProject)Activator.CreateInstance(type, sedParam);
                SedBasinProjectSerializer.Deserialize(prj, reader);
                return prj;
            }

            if (type.IsAssignableFrom(typeof(BaseOSDProject)))
            {
                var prj = (BaseOSDProject)Activator.CreateInstance(type, osdParam);
                BaseOSDProjectSerializer.Deserialize(prj, reader);
                return prj;
            }

            if (type.IsAssignableFrom(typeof(DetPondProject)))
            {
                var prj = (DetPondProject)Activator.CreateInstance(type, idfParam);
                DetPondProjectTASerializer.Deserialize(prj, reader);
                return prj;
            }

            throw new NotImplementedException();
        }

        /// <summary>
        /// Reads the header written by Serialize, resolves the stored type name, then tests the
        /// dedicated formats, the generic reader and finally the legacy fallback. Here
        /// typeof(X).IsAssignableFrom(type) is true when the stored type is X or derives from it.
        /// </summary>
        public static IPMProject Deserialize(ParaIDF idfParam, ParaSedBasin sedParam,
            ParaOSD osdParam, IMESDeserializer reader)
        {
            uint version = reader.ReadUInt32();
            string aqn = reader.ReadString();
            // Type.GetType returns null when the name cannot be resolved, for example when its
            // assembly is not loaded.
            Type type = Type.GetType(aqn);

            if (typeof(ESCPDesignProject).IsAssignableFrom(type))
            {
                var prj = (ESCPDesignProject)Activator.CreateInstance(type);
                ESCPDesignProjectSerializer.Deserialize(prj, reader);
                return prj;
            }

            if (typeof(CulvertDesignProject).IsAssignableFrom(type))
            {
                var prj = (CulvertDesignProject)Activator.CreateInstance(type);
                CulvertDesignProjectSerializer.Deserialize(prj, reader);
                return prj;
            }

            if (typeof(IMESSerializable).IsAssignableFrom(type))
            {
                // ReadObject is generic with no parameters, so reflection closes it over the
                // stored type to call ReadObject<type>() on the reader. The result is cast back to
                // IPMProject, which throws if the stored type does not implement it.
                var mi = typeof(IMESDeserializer).GetMethod(nameof(IMESDeserializer.ReadObject), new Type[0]).MakeGenericMethod(type);
                return (IPMProject)mi.Invoke(reader, new object[0]);
            }

            return DeserializeLegacy(idfParam, sedParam, osdParam, type, reader);
        }
    }
}
