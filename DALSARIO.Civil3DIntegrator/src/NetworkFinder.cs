/*
 * Creates Civil 3D gravity and pressure pipe networks and lists networks, parts lists, TIN
 * surfaces, part families and fitting styles, mostly as EntityC3DInfo handle/name pairs. Every
 * public method puts its work in a lambda passed to the inherited Read or Write, which supplies
 * the object ts used to open database objects. Lookups by Handle go through ACADDatabase, while
 * enumerations start from CivilDoc. Methods that take a handle return an empty list or
 * EntityC3DInfo.Default without calling Read when the handle is the default value.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using DALSARIO.Civil3DIntegrator.Data;
using DALSARIO.Civil3DIntegrator.Extensions;
using System.Collections.Generic;
using System.Linq;
using Entity = Autodesk.AutoCAD.DatabaseServices.Entity;
using DBObject = Autodesk.AutoCAD.DatabaseServices.DBObject;

namespace DALSARIO.Civil3DIntegrator
{
    public class NetworkFinder : ACADTransaction
    {
        public NetworkFinder(Database database, CivilDocument civilDocument)
            : base(database, civilDocument)
        {

        }

        public PressurePipeNetwork CreatePressureNetwork(string networkName, Handle partListHandle)
        {
            return Write(ts => {
                // The name check ignores case under the current culture. A match makes the method
                // return null instead of creating a second network with that name, so callers must
                // expect null.
                if ((from ppn in CivilDoc.GetPressurePipeNetworkIds().OfType<ObjectId>()
                                         .Select(id => ts.GetObject<PressurePipeNetwork>(id, OpenMode.ForRead))
                     where ppn != null && string.Equals(ppn.Name, networkName,
                                        System.StringComparison.CurrentCultureIgnoreCase)
                     select ppn).Any())
                {
                    return null;
                }

                ObjectId ppnObjId = PressurePipeNetwork.Create(ACADDatabase, networkName);
                PressurePipeNetwork pressurePipeNetwork = ts.GetObject<PressurePipeNetwork>(ppnObjId, OpenMode.ForWrite);
                // The parts list is resolved from its handle with GetObjectId(false, handle, 0)
                // and assigned through the SetPartsListRobust extension rather than a property.
                pressurePipeNetwork.SetPartsListRobust(ACADDatabase.GetObjectId(false, partListHandle, 0));
                // New networks start with no reference surface.
                pressurePipeNetwork.ReferenceSurfaceId = ObjectId.Null;

                return pressurePipeNetwork;
            });
        }

        public Network CreateNetwork(string networkName, Handle partListHandleValue)
        {
            return Write(ts => {
                // networkName is passed by ref, but it is this method's own copy, so any name
                // written back by Create never reaches the caller. Unlike the pressure variant,
                // this method runs no duplicate-name check before creating.
                ObjectId ntwkObjId = Network.Create(CivilDoc, ref networkName);
                Network ntwk = ts.GetObject<Network>(ntwkObjId, OpenMode.ForWrite);
                ntwk.PartsListId = ACADDatabase.GetObjectId(false, partListHandleValue, 0);
                ntwk.ReferenceSurfaceId = ObjectId.Null;
                
                return ntwk;
            });
        }

        public List<EntityC3DInfo> GetPartsList(Handle networkHandle)
        {
            if (networkHandle == default(Handle))
                return new List<EntityC3DInfo>();

            return Read(ts => {
                Network ntwk = ts.GetObject<Network>(ACADDatabase, networkHandle, OpenMode.ForRead);
                // A null result from the handle lookup falls back to an empty list rather than
                // failing.
                if (ntwk == null)
                    return new List<EntityC3DInfo>();

                // The query only copies the results of the GetPartsList extension into a new list.
                return (from pl in ntwk.GetPartsList(ts)
                        select pl).ToList();
            });
        }

        public EntityC3DInfo GetPartList(Handle networkHandle)
        {
            if (networkHandle == default(Handle))
                return EntityC3DInfo.Default;

            return Read(ts=> {
                Network ntwk = ts.GetObject<Network>(ACADDatabase, networkHandle, OpenMode.ForRead);
                if (ntwk == null)
                    return EntityC3DInfo.Default;

                // The result pairs the network's PartsListId handle with its PartsListName.
                return new EntityC3DInfo(ntwk.PartsListId.Handle, ntwk.PartsListName);                 
            });

        }

        /// <summary>
        /// Returns the first entity, in collection order, for which filterFunc returns true. It
        /// returns null when the collection is empty or nothing matches.
        /// </summary>
        public T GetEntity<T>(ObjectIdCollection objectIdCollection,
                                       System.Func<T, bool> filterFunc) where T : Entity
        {
            return Read(ts => {
                foreach (ObjectId objEnt in objectIdCollection)
                {
                    T ent = ts.GetObject<T>(objEnt, OpenMode.ForRead);
                    if (filterFunc(ent))
                        return ent;
                }
                return null;
            });

        }

        public void RemoveEntities(List<ObjectId> removedEntities)
        {
            // Forwards to the inherited RemoveEntities(ts, list) overload inside a Write call.
            Write(ts => RemoveEntities(ts, removedEntities));
        }

        public T GetEntity<T>(EntityC3DInfo objectId, OpenMode openMode) where T : DBObject
        {
            // ForRead opens through Read. Every other mode, including ForWrite and ForNotify, goes
            // through Write.
            if (openMode == OpenMode.ForRead)
            {
                return Read(ts => {
                    return ts.GetObject<T>(ACADDatabase, objectId, openMode);
                });
            }
            else
            {
                return Write(ts => {
                    return ts.GetObject<T>(ACADDatabase, objectId, openMode);
                });
            }
        }

        public EntityC3DInfo GetPressurePartList(Handle networkHandle)
        {
            if (networkHandle == default(Handle))
                return EntityC3DInfo.Default;

            return Read(ts => {
                PressurePipeNetwork pipeNetwork = ts.GetObject<PressurePipeNetwork>(ACADDatabase, networkHandle, OpenMode.ForRead);
                if (pipeNetwork == null)
                    return EntityC3DInfo.Default;

                // Pressure networks read their parts-list id and name through the Robust extension
                // helpers, not through properties as gravity networks do.
                return new EntityC3DInfo(pipeNetwork.GetPartsListIdRobust().Handle, pipeNetwork.GetPartsListNameRobust());
            });
        }

        public List<EntityC3DInfo> GetTINSurfaces()
        {
            return Read(ts => {
                List<EntityC3DInfo> surfaces = new List<EntityC3DInfo>();
                foreach (ObjectId objId in CivilDoc.GetSurfaceIds())
                {
                    TinSurface tinSurface = ts.GetObject<TinSurface>(objId, OpenMode.ForRead);

                    // Only ids for which GetObject<TinSurface> returns non-null are listed, so
                    // other surface ids are skipped.
                    if (tinSurface != null)
                        surfaces.Add(new EntityC3DInfo(tinSurface.Handle, tinSurface.Name));
                }
                return surfaces;
            });

        }

        public List<EntityC3DInfo> GetPartListSet()
        {
            return Read(ts => {
                List<EntityC3DInfo> surfaces = new List<EntityC3DInfo>();
                foreach (ObjectId objId in CivilDoc.Styles.PartsListSet)
                {
                    PartsList partsList = ts.GetObject<PartsList>(objId, OpenMode.ForRead);

                    // Entries keep the order of PartsListSet and pair each id's handle with the
                    // parts list's Name.
                    surfaces.Add(new EntityC3DInfo(objId.Handle, partsList.Name));
                }
                return surfaces;
            });

        }

        public List<EntityC3DInfo> GetPressurePartListSet()
        {
            return Read(ts => {
                List<EntityC3DInfo> surfaces = new List<EntityC3DInfo>();
                // The pressure parts lists come from the GetPressurePartsListRobust extension on
                // the styles root.
                foreach (ObjectId objId in CivilDoc.Styles.GetPressurePartsListRobust())
                {
                    PressurePartList pressurePartsList = ts.GetObject<PressurePartList>(objId, OpenMode.ForRead);

                    surfaces.Add(new EntityC3DInfo(objId.Handle, pressurePartsList.Name));
                }
                return surfaces;
            });
        }

        public List<EntityC3DInfo> GetStructurePartList(Handle partFamilyHandle)
        {
            if (partFamilyHandle == default(Handle))
                return new List<EntityC3DInfo>();

            return Read(ts => {
                // Each part size of the family becomes one handle/name pair.
                return (from ps in ts.GetObject<PartFamily>(ACADDatabase, partFamilyHandle, OpenMode.ForRead).GetPartSizes()
                        select new EntityC3DInfo(ps.Handle, ps.Name)).ToList();
            });
        }

        public List<EntityC3DInfo> GetStructurePartFamilies(Handle networkHandle)
        {
            if (networkHandle == default(Handle))
                return new List<EntityC3DInfo>();

            return Read(ts => {
                Network ntwk = ts.GetObject<Network>(ACADDatabase, networkHandle, OpenMode.ForRead);
                if (ntwk == null)
                    return new List<EntityC3DInfo>();

                // Only part families of DomainType.Structure are kept.
                return (from pf in ntwk.GetPartFamilies(ts, DomainType.Structure)
                        select new EntityC3DInfo(pf.ObjectId.Handle, pf.Name)).ToList();
            });
        }

        public List<string> FindAlFittingStyleStyles()
        {
            return Read(ts => {
                List<string> pfStyles = new List<string>();
                foreach (ObjectId objId in CivilDoc.Styles.GetPressureFittingStyles())
                {
                    // Only style names are collected, not handles.
                    PressureFittingStyle fittingStyle =  ts.GetObject(objId, OpenMode.ForRead) as PressureFittingStyle;

                    pfStyles.Add(fittingStyle.Name);
                }
                return pfStyles;
            });
        }

        public List<EntityC3DInfo> FindAllPressurePipeNetworks()
        {
            return Read(ts => {
                List<EntityC3DInfo> pfpn = new List<EntityC3DInfo>();
                foreach (ObjectId objId in CivilDoc.GetPressurePipeNetworkIds())
                {
                    PressurePipeNetwork pipeNetwork = ts.GetObject<PressurePipeNetwork>(objId, OpenMode.ForRead);

                    pfpn.Add(pipeNetwork.ToEntityInfo());
                }

                // A default-constructed EntityC3DInfo is always appended after the real networks.
                // For example, two pressure networks give three entries, and a drawing with none
                // gives one. FindAllPipeNetworks adds no such entry.
                pfpn.Add(new EntityC3DInfo());
                return pfpn;
            });
        }

        public List<EntityC3DInfo> FindAllPipeNetworks()
        {
            return Read(ts => {
                List<EntityC3DInfo> pfpn = new List<EntityC3DInfo>();
                foreach (ObjectId objId in CivilDoc.GetPipeNetworkIds())
                {
                    Network pipeNetwork = ts.GetObject<Network>(objId, OpenMode.ForRead);
                    // Conversion to handle/name uses the ToEntityInfo extension, the same one used
                    // for pressure networks.
                    pfpn.Add(pipeNetwork.ToEntityInfo());
                }
                return pfpn;
            });
        }
    }
}
