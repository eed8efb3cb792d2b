namespace DALSARIO.Road.Data.RoadStandards
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using Library.Mvvm;
    using Library.Serialization;
    using DALSARIO.RenviTra.Engine;
    using DALSARIO.RenviTra.Engine.Standards;    
    using Parameters.Design;
    using MiTS.Common.Data.Serialization;
    using System.Linq;

    /// <summary>
    /// Enforces standards on a class that inherits from IRoadStandardsConstrained.
    /// </summary>
    public class RoadStandardsEnforcer : IWeakEventListener
    {
        readonly RoadStandardValues _standards;
        readonly IRoadStandardsConstrained _subject;

        /// <summary>
        /// Listens to both objects through the WPF weak event manager and starts active.
        /// </summary>
        public RoadStandardsEnforcer(RoadStandardValues standards, IRoadStandardsConstrained subject)
        {
            _standards = standards;
            _subject = subject;
            PropertyChangedEventManager.AddListener(standards, this, "");
            PropertyChangedEventManager.AddListener(subject, this, "");
            IsActive = true;
        }

        #region IWeakEventListener Members

        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // While halted, changes are ignored but still reported as handled to the weak event
            // manager.
            if(IsActive == false)
            {
                return true;
            }

            // The cast holds because the only registrations are with PropertyChangedEventManager.
            PropertyChangedEventArgs event_args = (PropertyChangedEventArgs)e;
            // Any sender that is not the standards object is treated as the subject.
            if(sender == _standards)
            {
                HandleStandardsUpdate(event_args);
            }
            else
            {
                HandleSubjectUpdate(event_args);
            }
            return true;
        }

        #endregion


        /// <summary>gets called when a property of the standards class is changed
        /// Overridden child calsses should still call this base implimentations method with super().HandleStandardsUpdated(e);
        /// This is because the parent (this) class will always prompt you to change the design speed if you change the 
        /// design standard, category and terrain type.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void HandleStandardsUpdate(PropertyChangedEventArgs e)
        {
            // Only a change in MaxDesignSpeed pushes a new speed. Standard, category and terrain
            // reach here through their effect on MaxDesignSpeed.
            if(e.PropertyName == nameof(RoadStandardValues.MaxDesignSpeed))
            {
                UpdateDesignSpeed();
            }
        }

        protected virtual void HandleSubjectUpdate(PropertyChangedEventArgs e)
        {
            _ = e.PropertyName == nameof(IRoadStandardsConstrained.DesignSpeed);
        }

        ///////////////////////////////////////////////////////
        // Utilities Here

        /// <summary>
        /// Called within HandleStandardsUpdated if you want a design speed change
        /// To become effective
        /// </summary>
        protected void UpdateDesignSpeed()
        {
            // Zero means no matching standard entry or a failed lookup. In that case the subject
            // keeps its current speed.
            if(_standards.MaxDesignSpeed > 0)
            {
                _subject.DesignSpeed = _standards.MaxDesignSpeed;
            }
        }

        ///////////////////////////////////////////////////////
        // Control Here

        public void Halt()
        {            
            // Stops enforcement without unsubscribing. Changes that arrive while halted are not
            // replayed on Resume.
            IsActive = false;
        }

        public void Resume()
        {            
            IsActive = true;
        }

        protected bool IsActive { get; private set; }
    }

    /// <summary>
    /// Contains all the required values to enact design standards
    /// </summary>
    public class RoadStandardValues : CachingObservableObject, IMESSerializable
    {
        public DesignParams DesignParam
        {
            get { return Get<DesignParams>(); }
            set { Set(value); }
        }
        #region ctors
        public RoadStandardValues()
        {
            // LocationType must be set before TerrainType, because the valid terrains come from
            // the location. First() throws if the provider returns no terrains for it.
            LocationType = TypeOfLocation.Urban;
            DesignStandardID = "U1";
            Category = RoadCategory.LocalStreet;
            var terrain_provider = new BasicTerrainTypeProvider();
            TerrainType = terrain_provider.GetTerrains(LocationType).First();            
        }

        #endregion


        /// <summary>
        /// Gets the DesignStandards From a Design Parameter
        /// </summary> 
        [Delegator("DesignParam", "DesignStandards")]
        public IDesignStandards DesignStandards => DesignParam?.GetStandards().StandardsProvider;

        /// <summary>
        /// Gets or sets the location type identifier for the design standard
        /// </summary>
        public TypeOfLocation LocationType
        {
            get { return Get<TypeOfLocation>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets or sets the identifier for the design standard
        /// </summary> 
        public string DesignStandardID
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets or sets the road category
        /// </summary>
        public RoadCategory Category
        {
            get { return Get<RoadCategory>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets or sets the description of the terrain. 
        /// Valid values are defined by LocationType
        /// </summary>
        public AreaTerrainType TerrainType
        {
            get { return Get<AreaTerrainType>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets or sets the design type, aggregate of design standard, category and terrain
        /// </summary>
        public DesignType Design
        {
            get
            {
                // A new snapshot on every call. Editing its fields does not change this object.
                return new DesignType()
                {
                    Category = this.Category,
                    DesignStandardID = this.DesignStandardID,
                    LocationType = this.LocationType,
                    TerrainType = this.TerrainType,
                };
            }
        }

        /// <summary>
        /// Gets the maximum design speed given the terrain type, design standard id and road category
        /// </summary>
        [Delegator("DesignStandards")]
        [Delegator("DesignStandardID")]
        [Delegator("Category")]
        [Delegator("TerrainType")]
        public int MaxDesignSpeed
        {
            get
            {
                int result = 0;
                try
                {
                    // A null DesignStandards (no DesignParam) or an unknown standard/category pair
                    // gives 0.
                    var item = DesignStandards?.GetItem(DesignStandardID, Category);
                    if(item == null)
                    {
                        return 0;
                    }

                    // A terrain ID missing from AllSpeeds throws, and the catch turns that into 0.
                    result = item.AllSpeeds[TerrainType.ID];
                }
                catch
                {
                    return 0;
                }

                return result;
            }
        }

        /// <summary>
        /// DesignParam is not saved. The write order here must match the read order in Deserialize.
        /// </summary>
        uint IMESSerializable.Version => 1;
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(this.LocationType);
            writer.Write(Category);
            writer.Write(DesignStandardID);
            writer.Write(this.TerrainType);
        }
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            this.LocationType = reader.ReadEnum<TypeOfLocation>();
            Category = reader.ReadEnum<RoadCategory>();
            DesignStandardID = reader.ReadString();
            // TerrainType is filled in place rather than replaced, so it relies on the constructor
            // having created it.
            reader.Read(TerrainType);
        }
    }

    /// <summary>
    /// Provides access to values against the relevant design standard for a vertical curve
    /// </summary>
    public class VerticalCurveStandardValues : ObservableObject
    {
        /// <summary>
        /// Destination - parent class for all constrained parameters
        /// Is essentially a curve within an alignment element
        /// </summary>
        private IVerticalCurveStandardsConstrained Curve { get; }


        public VerticalCurveStandardValues(IVerticalCurveStandardsConstrained parent)
        {
            Curve = parent;
            RaisePropertyChanged(() => Curve);
        }

        public DesignParams Design
        {
            get { return Get<DesignParams>(); }
            set { Set(value); }
        }

        /// <summary>
        /// A lookup for min k for the relevant design type
        /// </summary>
        [Delegator("Design", "DesignStandards")]
        public IMinKLookup MinKLookup => Design?.GetStandards().MinKProvider;

        [Delegator("MinKLookup")]
        [Delegator("Curve", "DesignSpeed")]
        [Delegator("Curve", "CurveType")]
        public double MinK
        {
            get
            {
                // Falls back to 0 when no standards are attached.
                return MinKLookup?.LookupValue(Curve.DesignType, Curve.DesignSpeed, Curve.CurveType) ?? 0;
            }
        }


    }


}
