/*
 * Writes a project's T and X junctions to a binary stream and reads them back, with a leading
 * version number choosing how the records are read. Each record starts with a type name string,
 * from which createJunction builds an empty instance by reflection. The per-type parse methods
 * then read the fields in exactly the order the convert methods wrote them. Roads are stored only
 * by ID and looked up in proj.RoadStrings on read, so the project's roads must already be loaded
 * before Deserialize runs.
 */
using DALSARIO.RenviTra.Engine;
using DALSARIO.RenviTra.Engine.Junctions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DALSARIO.BrivoVik
{
    /// <summary>
    /// 序列化路口。
    /// </summary>
    internal static class JunctionSerializer
    {
        /// <summary>
        /// 搞序列化
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="proj"></param>
        public static void Serialize(BinaryWriter writer, Project proj)
        {
            // Version 2 is the layout written here: the junction count, then for each junction an
            // assembly-qualified type name and its fields. Deserialize reads version 1 with the
            // same field layout but an older type name.
            var version = 2;
            writer.Write(version);
            writer.Write(proj.Junctions.Count);
            foreach(var junction in proj.Junctions)
            {
                if (junction is JunctionT)
                    convertJunctionT(writer, junction as JunctionT);
                else if (junction is JunctionX)
                    convertJunctionX(writer, junction as JunctionX);
            }
        }

        private static void convertJunctionT(BinaryWriter writer, JunctionT jt)
        {
            // The assembly-qualified name lets Type.GetType in createJunction find the class in
            // its own assembly when reading back.
            writer.Write(typeof(JunctionT).AssemblyQualifiedName);
            // The ID is written, but parseJunctionT reads and discards it; the fields after it
            // must keep this exact order because the reader relies on it.
            writer.Write(jt.ID);
            writer.Write(jt.Mark);
            writer.Write(jt.AtLeftOfMajor);
            writer.Write(jt.AtStartOfMinor);
            jt.Location.Serialize(writer);
            // Only the road IDs are stored, and reading resolves them against proj.RoadStrings; a
            // null MajorRoad or MinorRoad here throws when .ID is read.
            writer.Write(jt.MajorRoad.ID);
            writer.Write(jt.MinorRoad.ID);
            jt.LeftRadius.Serialize(writer);
            jt.RightRadius.Serialize(writer);
            writer.Write(jt.IntersectionChainage);
        }
        private static void convertJunctionX(BinaryWriter writer, JunctionX jx)
        {
            // X records have no side flags and no chainage, and carry four radii instead of two.
            writer.Write(typeof(JunctionX).AssemblyQualifiedName);//和其他类型对齐
            writer.Write(jx.ID);
            writer.Write(jx.Mark);
            jx.Location.Serialize(writer);
            writer.Write(jx.Road1.ID);
            writer.Write(jx.Road2.ID);
            jx.Radius1.Serialize(writer);
            jx.Radius2.Serialize(writer);
            jx.Radius3.Serialize(writer);
            jx.Radius4.Serialize(writer);
        }
        /// <summary>
        /// 反序列化节点
        /// 两种写法反序列化，因为MES平台进行过重构编译生成的二进制文件会改变名称
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="proj"></param>
        public static void Deserialize(BinaryReader reader, Project proj)
        {
            // An unknown version number falls to default and reads nothing more, leaving
            // proj.Junctions as it was.
            int version = reader.ReadInt32();
            switch (version)
            {
                case 1:
                    deserialize1(reader, proj);
                    break;
                case 2:
                    deserialize2(reader, proj);
                    break;
                default:
                    break;
            }
        }
        private static void deserialize1(BinaryReader reader, Project proj)
        {
            int count = reader.ReadInt32();
            IList<IJunction> junctions = new List<IJunction>();
            for (int i = 0; i < count; i++)
            {
                string type = reader.ReadString();
                // Version 1 files hold type names whose namespace prefix no longer resolves;
                // everything from "Junction" onward is kept and the current namespace is put in
                // front. For example, "Old.NS.JunctionT, Asm" becomes
                // "DALSARIO.RenviTra.Engine.Junctions.JunctionT, Asm". If the name does not
                // contain "Junction", IndexOf returns -1 and Substring throws.
                int index=type.IndexOf("Junction");
                type= "DALSARIO.RenviTra.Engine.Junctions."+type.Substring(index);//从Junctions开始截取字符串
                IJunction junction = createJunction(type);
                if (junction != null)
                {
                    if (junction is JunctionT)
                    {
                        JunctionT jt = junction as JunctionT;
                        parseJunctionT(reader, proj, ref jt);
                    }
                    else if (junction is JunctionX)
                    {
                        JunctionX jx = junction as JunctionX;
                        parseJunctionX(reader, proj, ref jx);
                    }

                    junctions.Add(junction);
                }
            }
            // The project's list is replaced only after every record is read, so if a read throws
            // partway, the project keeps its previous junctions.
            proj.Junctions = junctions;
        }
        private static void deserialize2(BinaryReader reader, Project proj)
        {
            int count = reader.ReadInt32();
            IList<IJunction> junctions = new List<IJunction>();
            for (int i = 0; i < count; i++)
            {
                string type = reader.ReadString();
                // createJunction returns null for a type that resolves but does not implement
                // IJunction, and such an entry is left out of the list.
                IJunction junction = createJunction(type);
                if (junction != null)
                {
                    if (junction is JunctionT)
                    {
                        JunctionT jt = junction as JunctionT;
                        parseJunctionT(reader, proj, ref jt);
                    }
                    else if (junction is JunctionX)
                    {
                        JunctionX jx = junction as JunctionX;
                        parseJunctionX(reader, proj, ref jx);
                    }

                    junctions.Add(junction);
                }
            }
            proj.Junctions = junctions;
        }
        private static IJunction createJunction(string typeName)
        {
            // The name must resolve to a type with a public parameterless constructor, since
            // Activator.CreateInstance builds it without arguments.
            Type type = Type.GetType(typeName);
            if (type != null && !typeof(IJunction).IsAssignableFrom(type))
                return null;
            return Activator.CreateInstance(type) as IJunction;
        }
        private static void parseJunctionT(BinaryReader reader, Project proj, ref JunctionT jt)
        {
            // The stored ID is consumed only to keep the stream aligned; the new instance keeps
            // the ID it was created with.
            reader.ReadString();//id
            string mark = reader.ReadString();
            bool atLeftOfMajor = reader.ReadBoolean();
            bool atStartOfMinor = reader.ReadBoolean();

            jt.Mark = mark;
            jt.AtLeftOfMajor = atLeftOfMajor;
            jt.AtStartOfMinor = atStartOfMinor;
            // Location gets a fresh PointD filled from the stream, while the radii are read into
            // the objects the new junction already holds.
            var location = new Geometry.PointD();
            location.Deserialize(reader);
            jt.Location = location;
            int major = reader.ReadInt32();
            int minor = reader.ReadInt32();
            // SingleOrDefault gives null when no road has the stored ID and throws when more than
            // one road does.
            jt.MajorRoad = proj.RoadStrings.SingleOrDefault(x => x.ID == major);
            jt.MinorRoad = proj.RoadStrings.SingleOrDefault(x => x.ID == minor);
            jt.LeftRadius.Deserialize(reader);
            jt.RightRadius.Deserialize(reader);
            jt.IntersectionChainage = reader.ReadDouble();
        }
        private static void parseJunctionX(BinaryReader reader, Project proj, ref JunctionX jx)
        {
            reader.ReadString();//ID
            string mark = reader.ReadString();
            jx.Mark = mark;
            // Unlike parseJunctionT, the location is read into the existing Location object rather
            // than a new one.
            jx.Location.Deserialize(reader);
            int major = reader.ReadInt32();
            int minor = reader.ReadInt32();
            jx.Road1 = proj.RoadStrings.SingleOrDefault(x => x.ID == major);
            jx.Road2 = proj.RoadStrings.SingleOrDefault(x => x.ID == minor);
            jx.Radius1.Deserialize(reader);
            jx.Radius2.Deserialize(reader);
            jx.Radius3.Deserialize(reader);
            jx.Radius4.Deserialize(reader);
        }
        
    }
}
