/*
 * Extension methods for Civil 3D pressure networks. They read a network's reference surface and
 * the fitting sizes from its parts list, pass the parts-list id and name through, compare a size's
 * diameter text with a number, and read a pressure pipe's start part, end part and inner diameter.
 * Objects are opened through the caller's Transaction, so it must be active.
 */
using System;
using System.Collections.Generic;

using Autodesk.AutoCAD.DatabaseServices;

using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;

using DALSARIO.Geometry.Extension;

namespace DALSARIO.Civil3DIntegrator.Extensions
{

    public static class PressureNetworkExtension
    {
        /// <summary>
        /// Returns null when no surface is set; the as cast also gives null if the referenced
        /// object is not a Surface.
        /// </summary>
        public static Autodesk.Civil.DatabaseServices.Surface GetSurface(this PressurePipeNetwork network, Transaction ts)
        {
            if (network.ReferenceSurfaceId == ObjectId.Null)
            {
                return null;
            }
            return ts.GetObject(network.ReferenceSurfaceId, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Surface;
        }

        public static ObjectId GetPartsListIdRobust(this PressurePipeNetwork network)
        {
            return network.PartsListId;
        }

        /// <summary>
        /// Opens the network's parts list read-only as a PressurePartList and returns the sizes in
        /// its fittings domain.
        /// </summary>
        public static List<PressurePartSize> GetFittingPartSizes(this PressurePipeNetwork network, Transaction ts)
        {
            var pplist = ts.GetObject(network.GetPartsListIdRobust(), OpenMode.ForRead) as PressurePartList;
            return pplist.GetParts(PressurePartDomainType.Fittings);
        }

        public static string GetPartsListNameRobust(this PressurePipeNetwork network)
        {
            return network.PartsListName;
        }

        public static void SetPartsListRobust(this PressurePipeNetwork network, ObjectId partlisObjectId)
        {
            network.PartsListId = partlisObjectId;
        }

    }

    public static class PressurePartSizeExtension
    {
        /// <summary>
        /// Reads the Diameter property as text and parses only the part before the first space, so
        /// "150.25 mm" gives 150.25. That number is compared exactly with the input after
        /// Truncate(2). double.Parse uses the current culture and throws if the first token is not
        /// a number.
        /// </summary>
        public static bool IsInnerDiameterEqual(this PressurePartSize partSize, double innerDiameter)
        {
            var innerDiameterProperty = (string)partSize.GetProperty(PressurePartContextType.Diameter);

            var values = innerDiameterProperty.Split(new char[] { ' ' });
            var val = double.Parse(values[0]);
            return val == innerDiameter.Truncate(2);
        }
    }

    public static class PressurePartListExtension
    {
        public static StyleCollectionBase GetPressurePartsListRobust(this StylesRoot styles)
        {
            return styles.GetPressurePartLists();
        }
        static StyleCollectionBase GetPressurePartsListsExt(StylesRoot styles)
        {
            var method = typeof(StylesRootPressurePipesExtension).GetMethods(
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)[0];
            return method.Invoke(null, new object[] { styles }) as StyleCollectionBase;
        }
    }

    public static partial class PressurePipeExtension
    {
        /// <summary>
        /// Returns the id stored as the pipe's end part; the method below does the same for the
        /// start part.
        /// </summary>
        public static ObjectId GetEndStructureId(this PressurePipe pressurePipe)
        {
            return pressurePipe.EndPartId;
        }

        public static ObjectId GetStartStructureId(this PressurePipe pressurePipe)
        {
            return pressurePipe.StartPartId;
        }

        static double GetPipeHeightMM(this PressurePipe pipe, Transaction ts, CivilDocument civilDocument)
        {
            return pipe.GetDiameterMM(civilDocument);

        }


        /// <summary>
        /// Converts InnerDiameter to millimetres with ToMM, using the given document.
        /// </summary>
        public static double GetDiameterMM(this PressurePipe pipe, CivilDocument civilDocument)
        {
            return pipe.InnerDiameter.ToMM(civilDocument);
        }
    }


}
