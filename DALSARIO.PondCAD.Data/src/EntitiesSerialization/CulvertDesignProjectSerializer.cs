/*
 * Restores a culvert design project from streams written in any of three top-level formats, and
 * writes it in the newest one. Version 1 holds only the name. Version 2 is a hand-laid record
 * decoded field by field, with nested version numbers. Version 3 hands the whole object to the
 * library's ReadObject/Write pair. In the version 2 record, each nested part starts with its own
 * UInt32 version and a boolean presence flag, and a false flag leaves that part's existing values
 * untouched. An unknown top-level version, or an unknown version on a design data, culvert data,
 * upstream, downstream, inlet type or loss coefficients block, throws NotImplementedException.
 */
using DALSARIO.Library.Serialization;
using DALSARIO.PondCAD.Data.Entities.Culvert;

namespace DALSARIO.PondCAD.Data.EntitiesSerialization
{
    internal static class CulvertDesignProjectSerializer
    {
        /// <summary>
        /// Picks the decoding path from the first UInt32. For example, a stream starting with 2
        /// goes to Deserialize2, which then reads a second version number of its own.
        /// </summary>
        public static void Deserialize(CulvertDesignProject prj, IMESDeserializer reader)
        {
            var ver = reader.ReadUInt32();
            switch (ver)
            {
                case 1:
                    // A version 1 stream carries only the name; every other property keeps its
                    // current value.
                    prj.Name = reader.ReadString();
                    break;
                case 2:
                    Deserialize2(prj, reader);
                    break;
                case 3:
                    // Version 3 is what Serialize writes, so files saved by this code take this
                    // branch.
                    reader.ReadObject(prj);
                    break;
                default:
                    // Only the top level puts the unknown version into the exception message; the
                    // nested readers throw without one.
                    throw new System.NotImplementedException(string.Format("{0} is not implemented", ver));
            }
        }

        /// <summary>
        /// Each InletType reader checks the presence flag first, and when it is false nothing more
        /// is consumed. The version 1 order is c, k, a discarded double, Name, y.
        /// </summary>
        private static void DeserializeVer1(InletType data, IMESDeserializer reader)
        {
            if (reader.ReadBoolean())
            {
                data.c = reader.ReadDouble();
                data.k = reader.ReadDouble();
                // The value is read only to move past it; without this read, Name and every later
                // field would be taken from the wrong position.
                var hb = reader.ReadDouble(); //obsolete;
                data.Name = reader.ReadString();
                data.y = reader.ReadDouble();
            }
        }

        /// <summary>
        /// Same layout as version 1, plus CulvertType at the end.
        /// </summary>
        private static void DeserializeVer2(InletType data, IMESDeserializer reader)
        {
            if (reader.ReadBoolean())
            {
                data.c = reader.ReadDouble();
                data.k = reader.ReadDouble();
                var hb = reader.ReadDouble(); //obsolete;
                data.Name = reader.ReadString();
                data.y = reader.ReadDouble();
                data.CulvertType = reader.ReadEnum<ApplicableCulvertType>();
            }
        }

        /// <summary>
        /// Version 3 drops the discarded double, so Name follows k directly.
        /// </summary>
        private static void DeserializeVer3(InletType data, IMESDeserializer reader)
        {
            if (reader.ReadBoolean())
            {
                data.c = reader.ReadDouble();
                data.k = reader.ReadDouble();
                data.Name = reader.ReadString();
                data.y = reader.ReadDouble();
                data.CulvertType = reader.ReadEnum<ApplicableCulvertType>();
            }
        }

        /// <summary>
        /// Loss coefficients have one layout behind the flag: Name, ke, then CulvertType.
        /// </summary>
        private static void DeserializeVer1(LostCoefficients data, IMESDeserializer reader)
        {
            if (reader.ReadBoolean())
            {
                data.Name = reader.ReadString();
                data.ke = reader.ReadDouble();
                data.CulvertType = reader.ReadEnum<ApplicableCulvertType>();
            }
        }

        /// <summary>
        /// Dispatches on the version word written ahead of every LostCoefficients block; only
        /// version 1 is known.
        /// </summary>
        private static void Deserialize(LostCoefficients data, IMESDeserializer reader)
        {
            var ver = reader.ReadUInt32();
            switch (ver)
            {
                case 1:
                    DeserializeVer1(data, reader);
                    break;
                default:
                    throw new System.NotImplementedException();
            }
        }

        private static void Deserialize(InletType data, IMESDeserializer reader)
        {
            var ver = reader.ReadUInt32();
            switch (ver)
            {
                case 1:
                    DeserializeVer1(data, reader);
                    break;
                case 2:
                    DeserializeVer2(data, reader);
                    break;
                case 3:
                    DeserializeVer3(data, reader);
                    break;
                default:
                    throw new System.NotImplementedException();
            }
        }

        /// <summary>
        /// Upstream has a single layout of four doubles behind the presence flag.
        /// </summary>
        private static void Deserialize(UpStream data, IMESDeserializer reader)
        {
            var ver = reader.ReadUInt32();
            switch (ver)
            {
                case 1:
                    if (reader.ReadBoolean())
                    {
                        data.AcceptableFloodLevel = reader.ReadDouble();
                        data.FreeBoard = reader.ReadDouble();
                        data.Level = reader.ReadDouble();
                        data.ProposedPavement = reader.ReadDouble();
                    }
                    break;
                default:
                    throw new System.NotImplementedException();
            }
        }

        /// <summary>
        /// Downstream and culvert data follow the same pattern as Upstream: version 1, then the
        /// flag, then fixed doubles.
        /// </summary>
        private static void Deserialize(Downstream data, IMESDeserializer reader)
        {
            var ver = reader.ReadUInt32();
            switch (ver)
            {
                case 1:
                    if (reader.ReadBoolean())
                    {
                        data.Level = reader.ReadDouble();
                        data.TailWaterLevel = reader.ReadDouble();
                    }
                    break;
                default:
                    throw new System.NotImplementedException();
            }
        }

        private static void Deserialize(CulvertData data, IMESDeserializer reader)
        {
            var ver = reader.ReadUInt32();
            switch (ver)
            {
                case 1:
                    if (reader.ReadBoolean())
                    {
                        data.ChannelTotalWidth = reader.ReadDouble();
                        data.Length = reader.ReadDouble();
                        data.Velocity = reader.ReadDouble();
                    }
                    break;
                default:
                    throw new System.NotImplementedException();
            }
        }

        /// <summary>
        /// Chooses the layout for the design data block; version 4 extends 3, which extends 2,
        /// which extends 1.
        /// </summary>
        private static void Deserialize(Entities.Culvert.Data data, IMESDeserializer reader)
        {
            var ver = reader.ReadUInt32();
            switch (ver)
            {
                case 1:
                    DeserializeVer1(data, reader);
                    break;
                case 2:
                    DeserializeVer2(data, reader);
                    break;
                case 3: //added IDF selection support
                    DeserializeVer3(data, reader);
                    break;
                case 4: //added Contributing catchment Area in CDP calculation
                    DeserializeVer4(data, reader);
                    break;
                default:
                    throw new System.NotImplementedException();
            }
        }

        /// <summary>
        /// Version 2 is version 1 plus the selected loss coefficients block at the end.
        /// </summary>
        private static void DeserializeVer2(Entities.Culvert.Data data, IMESDeserializer reader)
        {
            if (reader.ReadBoolean())
            {
                // Nested parts are filled in place, so CulvertData, Downstream, SelectedInletType,
                // Upstream and SelectedLostCoefficients must already exist on data.
                Deserialize(data.CulvertData, reader);
                data.DesignEdition = reader.ReadEnum<DALSARIO.Parameters.PondCAD.MSMA>();
                data.Discharge = reader.ReadDouble();
                Deserialize(data.Downstream, reader);
                data.RunoffCoefficient = reader.ReadDouble();
                Deserialize(data.SelectedInletType, reader);
                Deserialize(data.Upstream, reader);
                Deserialize(data.SelectedLostCoefficients, reader);
            }
        }

        private static void DeserializeVer3(Entities.Culvert.Data data, IMESDeserializer reader)
        {
            if (reader.ReadBoolean())
            {
                Deserialize(data.CulvertData, reader);
                data.DesignEdition = reader.ReadEnum<DALSARIO.Parameters.PondCAD.MSMA>();
                data.Discharge = reader.ReadDouble();
                Deserialize(data.Downstream, reader);
                data.RunoffCoefficient = reader.ReadDouble();
                Deserialize(data.SelectedInletType, reader);
                Deserialize(data.Upstream, reader);
                Deserialize(data.SelectedLostCoefficients, reader);
                // The state and district strings come after the loss coefficients block. The IDF
                // location is set from them, and IDFCoefficientCorrection is called after that.
                var state = reader.ReadString();
                var district = reader.ReadString();
                data.SetIDFLocation(state, district);
                data.IDFCoefficientCorrection();
            }
        }

        private static void DeserializeVer4(Entities.Culvert.Data data, IMESDeserializer reader)
        {
            if (reader.ReadBoolean())
            {
                Deserialize(data.CulvertData, reader);
                data.DesignEdition = reader.ReadEnum<DALSARIO.Parameters.PondCAD.MSMA>();
                data.Discharge = reader.ReadDouble();
                Deserialize(data.Downstream, reader);
                data.RunoffCoefficient = reader.ReadDouble();
                Deserialize(data.SelectedInletType, reader);
                Deserialize(data.Upstream, reader);
                Deserialize(data.SelectedLostCoefficients, reader);
                var state = reader.ReadString();
                var district = reader.ReadString();
                data.SetIDFLocation(state, district);
                data.IDFCoefficientCorrection();
                // The catchment area is the last value in version 4, so the IDF calls above run
                // before it is assigned.
                data.CatchmentAreaHactere = reader.ReadDouble();
            }
        }

        /// <summary>
        /// Version 1 stops after Upstream, so the selected loss coefficients keep whatever values
        /// they had.
        /// </summary>
        private static void DeserializeVer1(Entities.Culvert.Data data, IMESDeserializer reader)
        {
            if (reader.ReadBoolean())
            {
                Deserialize(data.CulvertData, reader);
                data.DesignEdition = reader.ReadEnum<DALSARIO.Parameters.PondCAD.MSMA>();
                data.Discharge = reader.ReadDouble();
                Deserialize(data.Downstream, reader);
                data.RunoffCoefficient = reader.ReadDouble();
                Deserialize(data.SelectedInletType, reader);
                Deserialize(data.Upstream, reader);
            }
        }

        /// <summary>
        /// Reads its own version number and stops early at each level. For example, 1 reads only
        /// Name and DesignData; 2 adds calculation settings, culvert type and both culvert objects;
        /// any other value also reads nChannel.
        /// </summary>
        private static void Deserialize2(CulvertDesignProject prj, IMESDeserializer reader)
        {
            var varsion = reader.ReadUInt32();

            prj.Name = reader.ReadString();
            Deserialize(prj.DesignData, reader);
            if (varsion == 1)
            {
                return;
            }

            prj.CalculationSettings = reader.ReadEnum<CalcSettings>();
            prj.CulvertType = reader.ReadEnum<ApplicableCulvertType>();
            // Both the box and the pipe culvert objects are read, whichever CulvertType was just
            // set.
            prj.SelectedBoxCulvert = reader.ReadObject<BoxCulvert>();
            prj.SelectedPipeCulvert = reader.ReadObject<PipeCulvert>();
            if (varsion == 2)
            {
                return;
            }
            prj.nChannel = reader.ReadInt32();
        }

        /// <summary>
        /// Writes version 3 followed by the whole object, which Deserialize reads back through
        /// ReadObject.
        /// </summary>
        public static void Serialize(CulvertDesignProject prj, IMESSerializer writer)
        {
            uint ver = 3;
            writer.Write(ver);
            writer.Write(prj);
        }
    }
}
