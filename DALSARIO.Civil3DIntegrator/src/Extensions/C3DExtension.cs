/*
 * Extension methods that read Civil 3D gravity-network data: a network's reference surface and
 * part families, part sizes and their dimensions in millimetres, pipe shapes and sizes, and the
 * link between network nodes and drawing entities through a Civil3D entry in XData. Most calls
 * open objects through the caller's Transaction, so they must run while it is active. Several
 * methods return lazy sequences that open objects only when they are enumerated. Pipes are matched
 * to part-family sizes by comparing converted dimensions, and part families are matched to
 * PipeMapping records through EntityC3DInfo.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;

using DALSARIO.MiTS.Common.Data.Entities;
using DALSARIO.Civil3DIntegrator.Data;
using DALSARIO.Civil3DIntegrator.Data.Parameters;

using System;
using System.Collections.Generic;
using System.Linq;
using GeoEntity = Autodesk.Civil.DatabaseServices.Entity;

namespace DALSARIO.Civil3DIntegrator.Extensions
{

    public static class NetworkExtension
    {
        /// <summary>
        /// Returns null when the network has no reference surface, so callers must check the result
        /// before sampling elevations from it.
        /// </summary>
        public static Autodesk.Civil.DatabaseServices.Surface GetSurface(this Network network, Transaction ts)
        {
            if (network.ReferenceSurfaceId == ObjectId.Null)
            {
                return null;
            }
            return ts.GetObject<Autodesk.Civil.DatabaseServices.Surface>(network.ReferenceSurfaceId, 
                OpenMode.ForRead);
        }

        /// <summary>
        /// Uses a filter that accepts every family; with no domain argument, only storm-domain
        /// families are returned.
        /// </summary>
        public static IEnumerable<PartFamily> GetPartFamilies(this Network network, Transaction ts, DomainType domainType = DomainType.Storm)
        {
            return GetPartFamilies(network, ts, pf => true, domainType);
        }

        public static IEnumerable<PartFamily> GetPartFamilies(this Network network, Transaction ts, 
            Func<PartFamily, bool> filterCondition, DomainType domainType = DomainType.Storm)
        {
            // The families come from the network's assigned parts list, which is opened read-only
            // in the caller's transaction.
            var partsList = ts.GetObject<PartsList>(network.PartsListId, OpenMode.ForRead);

            return partsList.GetPartFamilies(ts, filterCondition, domainType);
        }

        /// <summary>
        /// Turns each storm-domain family into an EntityC3DInfo holding its handle and name. The
        /// sequence is lazy, so the transaction must still be open when it is enumerated.
        /// </summary>
        public static IEnumerable<EntityC3DInfo> GetPartsList(this Network network, Transaction ts)
        {
            var partFamilyList = network.GetPartFamilies(ts);
            return partFamilyList.Select(pf => new EntityC3DInfo(pf.Handle, pf.Name));
        }
    }   
    
    public static class ExDataExtension
    {
        /// <summary>
        /// Builds a Handle from the Civil3D entry of the XData map. When there is no such entry, it
        /// returns the default Handle instead of throwing.
        /// </summary>
        public static Handle GetHandleValue(this IExData exData)
        {
            if (!exData.XData.ContainsKey(OtherSoftwareType.Civil3D))
            {
                return default;
            }
            return new Handle(exData.XData[OtherSoftwareType.Civil3D]);
        }
    }

    public static class NodeExtension
    {
        /// <summary>
        /// Builds a drawing point from the node: X and Y go through MMtoDbUnits, while the
        /// elevation ilM goes through MtoDbUnits, so the plan position and the level come in
        /// different source units.
        /// </summary>
        public static Autodesk.AutoCAD.Geometry.Point3d NodePositionToDbUnits(this DALSARIO.Networks.Data.INode node, double ilM, CivilDocument civilDocument)
        {
            return new Autodesk.AutoCAD.Geometry.Point3d(
                node.Position.X.MMtoDbUnits(civilDocument),
                node.Position.Y.MMtoDbUnits(civilDocument),
                ilM.MtoDbUnits(civilDocument)
                );
        }

        /// <summary>
        /// A node matches an entity only when its XData holds a Civil3D entry equal to the numeric
        /// Value of the entity's handle; a node without that entry never matches.
        /// </summary>
        public static bool IsEqual(this DALSARIO.Networks.Data.INode node, GeoEntity geoEntity)
        {
            if (node.XData.ContainsKey(OtherSoftwareType.Civil3D) is false)
            {
                return false;
            } 
            return node.XData[OtherSoftwareType.Civil3D] == geoEntity.Handle.Value;
        }

        /// <summary>
        /// Places the node at elevation zero.
        /// </summary>
        public static Autodesk.AutoCAD.Geometry.Point3d NodePositionToDbUnits(this DALSARIO.Networks.Data.INode node, CivilDocument civilDocument)
        {
            return node.NodePositionToDbUnits(
                0.0,
                civilDocument
                );
        }
    }

    public struct MaterialProperties
    {
        public double Manning { get; set; }
        public double HazemWilliam { get; set; }
    };
    
    public static class PartFamilyExtension
    {
        /// <summary>
        /// Only a circular swept shape maps to Circular; every other swept shape is treated as Box.
        /// </summary>
        public static PartsShape GetPartShape(this PartFamily partFamily)
        {
            if (partFamily.SweptShape == SweptShapeType.Circular)
            {
                return PartsShape.Circular;
            }
            return PartsShape.Box;
        }

        /// <summary>
        /// Reads the Manning and Hazen-Williams values from the first part size only. A family with
        /// no sizes yields a default struct with both values at zero.
        /// </summary>
        public static MaterialProperties GetMaterialProperties(this PartFamily partFamily)
        {
            if (partFamily.PartSizeCount == 0)
            {
                return default;
            }
            // ObjectId.GetObject opens the object through the database's top transaction, so a
            // transaction must be active.
            var s1 = partFamily[0].GetObject(OpenMode.ForRead) as PartSize;

            double manningN = (double)s1.SizeDataRecord.GetDataFieldBy(PartContextType.PipeManning).Value;
            double hazeem = (double)s1.SizeDataRecord.GetDataFieldBy(PartContextType.PipeHazenWilliams).Value;

            return new MaterialProperties
            {
                HazemWilliam = hazeem,
                Manning = manningN

            };
        }

        /// <summary>
        /// Opens the size at the given position read-only; if the object is not a PartSize, the as
        /// cast returns null.
        /// </summary>
        public static PartSize Get(this PartFamily partFamily, int index)
        {
            return partFamily[index].GetObject(OpenMode.ForRead) as PartSize;
        }

        /// <summary>
        /// Lazy iterator: each size is opened only when the consumer reaches it.
        /// </summary>
        public static IEnumerable<PartSize> GetPartSizes(this PartFamily partFamily)
        {
            for(int i = 0; i <  partFamily.PartSizeCount; i++)
            {
                var s = partFamily[i].GetObject(OpenMode.ForRead) as PartSize;
                yield return s;

            }
        }

        /// <summary>
        /// Returns the first size, in family order, that meets the condition, or null when none
        /// does.
        /// </summary>
        public static PartSize Get(this PartFamily partFamily, Func<PartSize, bool> filterCond)
        {
            for (int i = 0; i < partFamily.PartSizeCount; i++)
            {
                var s = partFamily[i].GetObject(OpenMode.ForRead) as PartSize;
                if (filterCond(s))
                {
                    return s;
                }
            }
            return default;
        }
    }

    public static class PartListExtension
    {
        /// <summary>
        /// Lazy: the family ids for the domain are fetched when enumeration starts. Each family is
        /// opened in openMode before the filter sees it, so families the filter rejects are still
        /// opened.
        /// </summary>
        public static IEnumerable<PartFamily> GetPartFamilies(
            this PartsList partsList,
            Transaction ts,
            Func<PartFamily, bool> filterFunc,
            DomainType domainType = DomainType.Storm,
            OpenMode openMode = OpenMode.ForRead)
        {
            var pfIds = partsList.GetPartFamilyIdsByDomain(domainType);
            foreach (ObjectId pfId in pfIds)
            {
                var pf = ts.GetObject<PartFamily>(pfId, openMode);
                if (filterFunc(pf))
                {
                    yield return pf;
                }
            }
        }
    }

    /// <summary>
    /// Reads dimensions from a part size's SizeDataRecord and passes each field through Convert2MM,
    /// giving values in the same units as the Pipe overloads below, so the two can be compared.
    /// </summary>
    public static class PartSizeExtension
    {
        public static double GetDiameterMM(this PartSize size)
        {
            return size.SizeDataRecord.GetDataFieldBy(PartContextType.PipeDiameter).Convert2MM();
        }

        public static double GetMatThicknessMM(this PartSize size)
        {
            return size.SizeDataRecord.GetDataFieldBy(PartContextType.MaterialThickness).Convert2MM();    
        }

        /// <summary>
        /// Returns width first and height second, the same order as the Pipe overload, so the two
        /// tuples can be compared element by element.
        /// </summary>
        public static Tuple<double, double> GetBoxDimensionMM(this PartSize size)
        {
            var widthField = size.SizeDataRecord.GetDataFieldBy(PartContextType.ConduitSectionWidth);
            var heightField = size.SizeDataRecord.GetDataFieldBy(PartContextType.ConduitSectionHeight);

            return Tuple.Create(widthField.Convert2MM(), heightField.Convert2MM());
        }
    }

    public static class PipeC3DExtension
    {
        /// <summary>
        /// A circular shape compares only the diameter; any other shape compares both width and
        /// height. Equality is exact, so a pipe at 300 mm matches a size at 300 mm but not one at
        /// 300.0001 mm.
        /// </summary>
        public static bool IsPipeSizeConsistentWithPart(this Pipe pipe,
                PartSize partSize, PartsShape partsShape)
        {
            if (partsShape == PartsShape.Circular)
            {
                return pipe.GetDiameterMM() == partSize.GetDiameterMM();
            }            
            var (w1, h1) = pipe.GetBoxDimensionMM();
            var (w2, h2) = partSize.GetBoxDimensionMM();

            return w1 == w2 && h1 == h2;
        }

        
        static bool IsPartFamilySameSlow(Pipe pipec3D, PartFamily partFamily)
        {
            for (int i = 0; i < partFamily.PartSizeCount; i++)
            {
                var size = partFamily[i].GetObject(OpenMode.ForRead) as PartSize;
                if (pipec3D.IsPipeSizeConsistentWithPart(size, partFamily.GetPartShape()))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Opens the pipe's own part family and returns its first size whose dimensions match the
        /// pipe's current data. The family's swept shape decides which comparison is used, and null
        /// is returned when no size matches.
        /// </summary>
        public static PartSize GetPartSize(this Pipe pipe, Transaction ts)
        {

            var pf = pipe.FindPartFamilyInfo(ts);

            for (int i = 0; i < pf.PartSizeCount; i++)
            {
                var size = pf[i].GetObject(OpenMode.ForRead) as PartSize;
                if (pipe.IsPipeSizeConsistentWithPart(size, pf.GetPartShape()))
                {
                    return size;
                }
            }
            return null;
        }

        public static string PartFamilyNameRobust(this Pipe pipe)
        {
            return pipe.PartFamilyName;
        }

        /// <summary>
        /// Opens the family read-only from the pipe's PartFamilyId in the given transaction.
        /// </summary>
        public static PartFamily FindPartFamilyInfo(this Pipe pipec3D, Transaction ts)
        {
            return ts.GetObject<PartFamily>(pipec3D.PartFamilyId, OpenMode.ForRead);
        }

        /// <summary>
        /// Chooses the text through PartShape, which probes the pipe's own data: a circular pipe of
        /// 300 gives "Diameter =300 mm", and any other pipe gives its width and height.
        /// </summary>
        public static string DimensionDescription(this Pipe pipe, Transaction ts)
        {
            if (pipe.PartShape() == PartsShape.Circular)
            {
                return $"Diameter ={pipe.GetDiameterMM()} mm";
            }

            var (width, height) = pipe.GetBoxDimensionMM();

            return $"width = {width}, height ={height} mm";
        }

        static double GetPipeHeightMM(this Pipe pipe, Transaction ts, CivilDocument civilDocument)
        {
            var pf = ts.GetObject<PartFamily>(pipe.PartFamilyId, OpenMode.ForRead);
            if (pf.GetPartShape() == PartsShape.Circular)
            {
                return pipe.GetDiameterMM();
            }
            else
            {
                return pipe.GetPipeHeightMM_internalMM();
            }
        }

        /// <summary>
        /// Probes the pipe's part data. If reading the diameter throws ArgumentException, the pipe
        /// is treated as a box; any other exception reaches the caller.
        /// </summary>
        public static PartsShape PartShape(this Pipe pipe)
        {
            try
            {
                pipe.GetDiameterMM();
                return PartsShape.Circular;
            }
            catch (ArgumentException)
            {
                return PartsShape.Box;
            }
        }

        static double GetPipeHeightMM_internalMM(this Pipe pipe)
        {
            var val = pipe.PartData.GetDataFieldBy(PartContextType.ConduitSectionHeight);
            return val.Convert2MM();
        }

        public static double GetDiameterMM(this Pipe pipe)
        {
            return pipe.PartData.GetDataFieldBy(PartContextType.PipeDiameter).Convert2MM();
        }

        public static double GetMatThicknessMM(this Pipe pipe)
        {
            return pipe.PartData.GetDataFieldBy(PartContextType.MaterialThickness).Convert2MM();
        }

        /// <summary>
        /// Returns width first and height second, matching the PartSize overload.
        /// </summary>
        public static Tuple<double, double> GetBoxDimensionMM(this Pipe pipe)
        {
            var widthField = pipe.PartData.GetDataFieldBy(PartContextType.ConduitSectionWidth);
            var heightField = pipe.PartData.GetDataFieldBy(PartContextType.ConduitSectionHeight);

            return Tuple.Create(widthField.Convert2MM(), heightField.Convert2MM());
        }

    }

    public static class PipeMappingExtension
    {
        /// <summary>
        /// Searches the list in order and returns the first mapping whose C3DPartFamily equals the
        /// given info under ==, or null when there is none.
        /// </summary>
        public static PM FindPipeMapping<PM>(this System.Collections.ObjectModel.ObservableCollection<PM> mappingInfo, EntityC3DInfo partFamily)
            where PM : PipeMapping
        {
            foreach (var item in mappingInfo)
            {
                if (item.C3DPartFamily == partFamily)
                {
                    return item;
                }
            }
            return default;
        }
    }
    

}
