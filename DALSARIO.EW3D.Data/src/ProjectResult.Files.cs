/*
 * Saves and loads a calculation result as a binary file. GetResultType maps the object's runtime
 * type to a ResultType. Serialize writes that value as a leading int and then lets the result
 * object write its own data. Deserialize reads the int back to choose which result object to
 * create and fill from the rest of the stream. A file without a recognised leading int is read
 * from its start as ZoneCutFill data.
 */
using System;
using System.IO;

namespace DALSARIO.EW3D.Data
{
    public partial class ProjectResult
    {
        public enum ResultType
        {
            Invalid = 831456,
            Default = 831457,
            AsBuilt = 831458,
        }

        /// <summary>
        /// Compares exact runtime types, so a subclass of either engine type maps to Invalid.
        /// </summary>
        private static ResultType GetResultType(object result)
        {
            var deviceType = result.GetType();
            if (deviceType == typeof(EWEngine.Calc.ZoneCutFill))
                return ResultType.Default;
            else if (deviceType == typeof(EWEngine.Calc.AsBuilt))
                return ResultType.AsBuilt;
            return ResultType.Invalid;
        }

        public static void Serialize(object result, string projectResultPath)
        {
            ResultType resType = GetResultType(result);
            if (resType == ResultType.Invalid)
                throw new ArgumentException("Unsupported result type", nameof(result));

            // Create truncates, so a shorter result leaves no bytes of the older file
            // after the new data.
            using (var fs = new FileStream(projectResultPath, FileMode.Create))
            {
                using (var writer = new BinaryWriter(fs))
                {
                    // The enum value is the header that Deserialize switches on, so it must be
                    // written before the payload.
                    writer.Write((int)resType);
                    switch (resType)
                    {
                        case ResultType.Default:
                            (result as EWEngine.Calc.ZoneCutFill).Serialize(writer);
                            break;

                        case ResultType.AsBuilt:
                            (result as EWEngine.Calc.AsBuilt).Serialize(writer);
                            break;

                        default:
                            return;
                    }
                }
            }
        }

        public static object Deserialize(string projectResultPath, out ResultType type)
        {
            // FileMode.Open throws FileNotFoundException when the file does not exist.
            using (var fs = new FileStream(projectResultPath, FileMode.Open))
            {
                using (var reader = new BinaryReader(fs))
                {
                    ResultType res = (ResultType)reader.ReadInt32();
                    //set to start and read from start if invalid
                    if (Enum.IsDefined(typeof(ResultType), res) == false)
                    {
                        // A leading int that is not one of the three enum values is taken as the
                        // first bytes of header-less ZoneCutFill data. The stream is rewound so
                        // ZoneCutFill reads those four bytes again. Example: a first int of 5
                        // fails IsDefined, the stream goes back to 0, and the result is read as
                        // Default.
                        fs.Seek(0, SeekOrigin.Begin);
                        res = ResultType.Default;
                    }

                    type = res;
                    switch (res)
                    {
                        case ResultType.Default:
                            var zcf = new EWEngine.Calc.ZoneCutFill();
                            zcf.Deserialize(reader);
                            return zcf;

                        case ResultType.AsBuilt:
                            var ab = new EWEngine.Calc.AsBuilt();
                            ab.Deserialize(reader);
                            return ab;

                        // Reached only when the header equals Invalid, which IsDefined accepts;
                        // the method then returns null and sets type to Invalid.
                        default:
                            return null;
                    }
                }
            }
        }
    }
}
