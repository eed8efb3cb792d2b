/*
 * Holds culvert design parameters: inlet types with their k, c and y constants, entrance loss
 * coefficients ke, design coefficients, and a catalogue of pipe and box culvert sizes. The
 * constructor and LoadDefault fill the collections from built-in tables. LoadDefault clears each
 * collection before refilling it, so repeated calls do not duplicate entries. Serialize writes
 * inlet types, coefficients, catalogue and loss coefficients in that order. Deserialize reads back
 * the subset that the given version holds and keeps defaults for anything missing.
 */
using System;
using DALSARIO.PondCAD.Data.Entities.Culvert;
using DALSARIO.Library.Serialization;
using DALSARIO.Library.Mvvm;

namespace DALSARIO.PondCAD.Data.Parameters.Culvert
{
    public class ParaCulvert :ObservableObject, IMESSerializable
    {

        /// <summary>
        /// Both collections have private setters and are created once in the constructor. After
        /// that the same instances are only cleared and refilled, never replaced.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<InletType> InletTypes { get; private set; }
        public System.Collections.ObjectModel.ObservableCollection<LostCoefficients> LostCoefficients { get; private set; }
        /// <summary>
        /// Held by the base class under the key "Coefficients". Deserialize replaces it with a
        /// newly read object.
        /// </summary>
        public DesignCoefficients Coefficients
        {
            get { return Get<DesignCoefficients>("Coefficients"); }
            set { Set<DesignCoefficients>(value, "Coefficients"); }
        }
        /// <summary>
        /// CulvertList must be assigned before AddPipeList and AddBoxList run, since both add to
        /// its lists. Deserialize replaces the whole object.
        /// </summary>
        public ManufacturerCulvertList CulvertList
        {
            get { return Get<ManufacturerCulvertList>("CulvertList"); }
            set { Set<ManufacturerCulvertList>(value, "CulvertList"); }
        }
        /// <summary>
        /// Fixed at 4. In Deserialize, versions 1 and 2 use the older list reading, version 3 stops
        /// before the loss coefficients, and 4 or higher reads the full layout.
        /// </summary>
        public uint Version { get { return 4; } }

        /// <summary>
        /// Appends the three box inlet types. Each call adds to what is already there, so
        /// LoadDefault clears InletTypes before calling it.
        /// </summary>
        void AddBoxInlet()
        {
            InletTypes.Add(new InletType { Name = "Wingwall Flare 30°-75°", CulvertType = ApplicableCulvertType.Box, k = 0.026, c = 0.0347, y = 0.81 });
            InletTypes.Add(new InletType { Name = "Wingwall Flare 90°", CulvertType = ApplicableCulvertType.Box, k = 0.061, c = 0.04, y = 0.8 });
            InletTypes.Add(new InletType { Name = "Wingwall Flare 0°", CulvertType = ApplicableCulvertType.Box, k = 0.061, c = 0.0423, y = 0.82 });
        }

        /// <summary>
        /// Appends 35 box sizes, grouped by the second argument and rising in the first within each
        /// group. For example, the 1200 group runs from 300 up to 1200 in the first argument.
        /// </summary>
        void AddBoxList()
        {
            CulvertList.BoxList.Add(new BoxCulvert(300, 300));
            CulvertList.BoxList.Add(new BoxCulvert(300, 450));
            CulvertList.BoxList.Add(new BoxCulvert(450, 450));
            CulvertList.BoxList.Add(new BoxCulvert(300, 600));
            CulvertList.BoxList.Add(new BoxCulvert(450, 600));
            CulvertList.BoxList.Add(new BoxCulvert(600, 600));
            CulvertList.BoxList.Add(new BoxCulvert(300, 750));
            CulvertList.BoxList.Add(new BoxCulvert(450, 750));
            CulvertList.BoxList.Add(new BoxCulvert(600, 750));
            CulvertList.BoxList.Add(new BoxCulvert(750, 750));
            CulvertList.BoxList.Add(new BoxCulvert(300, 900));
            CulvertList.BoxList.Add(new BoxCulvert(450, 900));
            CulvertList.BoxList.Add(new BoxCulvert(600, 900));
            CulvertList.BoxList.Add(new BoxCulvert(750, 900));
            CulvertList.BoxList.Add(new BoxCulvert(900, 900));
            CulvertList.BoxList.Add(new BoxCulvert(300, 1200));
            CulvertList.BoxList.Add(new BoxCulvert(450, 1200));
            CulvertList.BoxList.Add(new BoxCulvert(600, 1200));
            CulvertList.BoxList.Add(new BoxCulvert(750, 1200));
            CulvertList.BoxList.Add(new BoxCulvert(900, 1200));
            CulvertList.BoxList.Add(new BoxCulvert(1050, 1200));
            CulvertList.BoxList.Add(new BoxCulvert(1200, 1200));
            CulvertList.BoxList.Add(new BoxCulvert(600, 1500));
            CulvertList.BoxList.Add(new BoxCulvert(750, 1500));
            CulvertList.BoxList.Add(new BoxCulvert(900, 1500));
            CulvertList.BoxList.Add(new BoxCulvert(1050, 1500));
            CulvertList.BoxList.Add(new BoxCulvert(1200, 1500));
            CulvertList.BoxList.Add(new BoxCulvert(1350, 1500));
            CulvertList.BoxList.Add(new BoxCulvert(1500, 1500));
            CulvertList.BoxList.Add(new BoxCulvert(900, 1800));
            CulvertList.BoxList.Add(new BoxCulvert(1050, 1800));
            CulvertList.BoxList.Add(new BoxCulvert(1200, 1800));
            CulvertList.BoxList.Add(new BoxCulvert(1350, 1800));
            CulvertList.BoxList.Add(new BoxCulvert(1650, 1800));
            CulvertList.BoxList.Add(new BoxCulvert(1800, 1800));
        }

        /// <summary>
        /// Appends 13 pipe sizes in ascending order from 300 to 1800.
        /// </summary>
        void AddPipeList()
        {
            CulvertList.PipeList.Add(new PipeCulvert(300));
            CulvertList.PipeList.Add(new PipeCulvert(375));
            CulvertList.PipeList.Add(new PipeCulvert(450));
            CulvertList.PipeList.Add(new PipeCulvert(525));
            CulvertList.PipeList.Add(new PipeCulvert(600));
            CulvertList.PipeList.Add(new PipeCulvert(675));
            CulvertList.PipeList.Add(new PipeCulvert(750));
            CulvertList.PipeList.Add(new PipeCulvert(1050));
            CulvertList.PipeList.Add(new PipeCulvert(1200));
            CulvertList.PipeList.Add(new PipeCulvert(1350));
            CulvertList.PipeList.Add(new PipeCulvert(1500));
            CulvertList.PipeList.Add(new PipeCulvert(1650));
            CulvertList.PipeList.Add(new PipeCulvert(1800));
        }

        /// <summary>
        /// These pipe inlet types are added before the box ones, both in the constructor and in
        /// LoadDefault, so pipe entries come first in InletTypes.
        /// </summary>
        void AddPipeInlet()
        {
            InletTypes.Add(new InletType { Name = "Headwall with Square Edge", CulvertType = ApplicableCulvertType.Pipe, k = 0.0098, c = 0.0398, y = 0.67 });
            InletTypes.Add(new InletType { Name = "Headwall with Socket End", CulvertType = ApplicableCulvertType.Pipe, k = 0.0018, c = 0.0292, y = 0.74 });
            InletTypes.Add(new InletType { Name = "Projecting with Socket End", CulvertType = ApplicableCulvertType.Pipe, k = 0.0045, c = 0.0317, y = 0.69 });
        }

        /// <summary>
        /// Restores every collection to the built-in defaults, clearing each one just before its
        /// Add method runs. Coefficients is left as it is, and the CulvertList instance is kept
        /// rather than recreated.
        /// </summary>
        public void LoadDefault()
        {
            CulvertList.PipeList.Clear();
            AddPipeList();
            CulvertList.BoxList.Clear();
            AddBoxList();
            InletTypes.Clear();
            AddPipeInlet();
            AddBoxInlet();
            LostCoefficients.Clear();
            AddLostCoefficients();
        }

        /// <summary>
        /// Coefficients and CulvertList are created before the Add calls because those calls write
        /// into CulvertList. The inlet and loss collections are likewise created just before they
        /// are filled.
        /// </summary>
        public ParaCulvert()
        {
            Coefficients = new DesignCoefficients();
            CulvertList = new ManufacturerCulvertList("unnamed");
            AddPipeList();
            AddBoxList();
            InletTypes = new System.Collections.ObjectModel.ObservableCollection<InletType>();
            AddPipeInlet();
            AddBoxInlet();
            LostCoefficients = new System.Collections.ObjectModel.ObservableCollection<LostCoefficients>();
            AddLostCoefficients();
        }

        /// <summary>
        /// Appends 24 entries: nine pipe entries, six more pipe entries, then nine box entries.
        /// Names are not unique across groups. For example, "Bevelled edges, 33.7° or 45° bevels"
        /// appears with ke 0.2 and again with ke 0.25.
        /// </summary>
        void AddLostCoefficients()
        {
            LostCoefficients.Add(new LostCoefficients { Name = "Projecting from fill, socket end", CulvertType = ApplicableCulvertType.Pipe, ke = 0.2 });
            LostCoefficients.Add(new LostCoefficients { Name = "Projecting from fill, square cut end", CulvertType = ApplicableCulvertType.Pipe, ke = 0.5 });
            LostCoefficients.Add(new LostCoefficients { Name = "Headwall or headwall and wing walls socket end of pipe", CulvertType = ApplicableCulvertType.Pipe, ke = 0.2 });
            LostCoefficients.Add(new LostCoefficients { Name = "Headwall or headwall and wing walls  square-edge", CulvertType = ApplicableCulvertType.Pipe, ke = 0.5 });
            LostCoefficients.Add(new LostCoefficients { Name = "Headwall or headwall and wing walls  Rounded (radius = 1/12D)", CulvertType = ApplicableCulvertType.Pipe, ke = 0.2 });
            LostCoefficients.Add(new LostCoefficients { Name = "Mitred to confirm to fill slope", CulvertType = ApplicableCulvertType.Pipe, ke = 0.7 });
            LostCoefficients.Add(new LostCoefficients { Name = "End-section conforming to fill slope ( standard to precast)", CulvertType = ApplicableCulvertType.Pipe, ke = 0.5 });
            LostCoefficients.Add(new LostCoefficients { Name = "Bevelled edges, 33.7° or 45° bevels", CulvertType = ApplicableCulvertType.Pipe, ke = 0.2 });
            LostCoefficients.Add(new LostCoefficients { Name = "Side-tapered or slope-tapered inlets", CulvertType = ApplicableCulvertType.Pipe, ke = 0.2 });

            LostCoefficients.Add(new LostCoefficients { Name = "Projecting from fill", CulvertType = ApplicableCulvertType.Pipe, ke = 0.9 });
            LostCoefficients.Add(new LostCoefficients { Name = "Headwall or headwall and wingwalls, square edge", CulvertType = ApplicableCulvertType.Pipe, ke = 0.5 });
            LostCoefficients.Add(new LostCoefficients { Name = "Mitred to conform to fill slope", CulvertType = ApplicableCulvertType.Pipe, ke = 0.7 });
            LostCoefficients.Add(new LostCoefficients { Name = "End section conforming to fill slope ( standard prefab)", CulvertType = ApplicableCulvertType.Pipe, ke = 0.5 });
            LostCoefficients.Add(new LostCoefficients { Name = "Bevelled edges, 33.7° or 45° bevels", CulvertType = ApplicableCulvertType.Pipe, ke = 0.25 });
            LostCoefficients.Add(new LostCoefficients { Name = "Side-tapered or slope-tapered inlets", CulvertType = ApplicableCulvertType.Pipe, ke = 0.2 });

            LostCoefficients.Add(new LostCoefficients { Name = "Headwall square-edged on 3 edges", CulvertType = ApplicableCulvertType.Box, ke = 0.5 });
            LostCoefficients.Add(new LostCoefficients { Name = "Rounded on 3 edges to radius of 1/12 barred dimensions", CulvertType = ApplicableCulvertType.Box, ke = 0.2 });
            LostCoefficients.Add(new LostCoefficients { Name = "Wingwalls at 30° to 75° to barrel square-edged at crown", CulvertType = ApplicableCulvertType.Box, ke = 0.4 });
            LostCoefficients.Add(new LostCoefficients { Name = "Wingwalls at 30° to 75° to barrel crown edge rounded to radius of 1/12 barred dimensions", CulvertType = ApplicableCulvertType.Box, ke = 0.2 });
            LostCoefficients.Add(new LostCoefficients { Name = "Wingwalls at 10° to 25° to barrel square-edged at crown", CulvertType = ApplicableCulvertType.Box, ke = 0.5 });
            LostCoefficients.Add(new LostCoefficients { Name = "Wingwalls parallel square-edged at crown", CulvertType = ApplicableCulvertType.Box, ke = 0.7 });
            LostCoefficients.Add(new LostCoefficients { Name = "Side-tapered or slope-tapered inlet", CulvertType = ApplicableCulvertType.Box, ke = 0.2 });
            LostCoefficients.Add(new LostCoefficients { Name = "Projecting square-edge", CulvertType = ApplicableCulvertType.Box, ke = 0.7 });
            LostCoefficients.Add(new LostCoefficients { Name = "Bevelled edges,  33.7° to 45° bevels ", CulvertType = ApplicableCulvertType.Box, ke = 0.2 });
        }

        #region IMESSerializable 成员

        /// <summary>
        /// Writes the four items in the same order that Deserialize reads them for version 4. No
        /// version number is written here, so the version passed to Deserialize comes from the
        /// caller.
        /// </summary>
        public void Serialize(IMESSerializer writer)
        {
            writer.Write<InletType>(InletTypes);
            writer.Write(Coefficients);
            writer.Write(CulvertList);
            writer.Write<LostCoefficients>(LostCoefficients);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            // InletTypes is cleared for every version, but LostCoefficients is only cleared on the
            // version 4 path. Older data therefore keeps whatever loss coefficients the object
            // already held, such as the constructor defaults.
            InletTypes.Clear();
            if (version <= 2)
            {
                // Versions 1 and 2 read the inlet list as a separate object and copy it item by
                // item into the existing collection instead of replacing it.
                var items = reader.ReadList<InletType>();
                foreach (var t in items)
                    InletTypes.Add(t);
                Coefficients = reader.ReadObject<DesignCoefficients>();
                CulvertList = reader.ReadObject<ManufacturerCulvertList>();
                
                // Add box culvert to the list
                if (version == 1)
                {
                    // Only version 1 gets the default box sizes and box inlet types appended after
                    // the entries it read. Version 2 uses what it read as it is.
                    AddBoxList();
                    AddBoxInlet();
                }
            }
            else
            {
                // From version 3 on, the inlet list is read straight into the existing collection.
                reader.ReadListIntoCollection<InletType>(InletTypes);
                Coefficients = reader.ReadObject<DesignCoefficients>();
                CulvertList = reader.ReadObject<ManufacturerCulvertList>();
                // Version 3 stops here and leaves LostCoefficients unchanged.
                if (version == 3)
                    return;
                // Version 4 and any higher value replace the loss coefficients with the stored
                // list.
                LostCoefficients.Clear();
                reader.ReadListIntoCollection<LostCoefficients>(LostCoefficients);
            }
            
        }

        #endregion
    }
}
