/*
 * Declares the shared shape of every drain parameter set and of its cross-section size rows.
 * DrainConfigBase holds the settings each drain type serializes, and Drain<D> adds the typed list
 * of size rows. DrainDimension stores a row's values in a map keyed by DrainDimensionItemKey,
 * created from the keys listed in a DrainDimensionType.
 */
using System;
using System.IO;
using System.Collections.Generic;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.Parameters.DraNet.Drain
{
    
    // ALL X-SECTION DIMENSIONS ARE IN MM
    public abstract class DrainConfigBase : IMESSerialize
    {
        public abstract void Serialize(BinaryWriter writer);
        public abstract void Deserialize(BinaryReader reader);

        public virtual double Manning { get; set; }
        public bool ColourByLayer { get; set; }
        public System.Drawing.Color Colour { get; set; }
        public double FB { get; set; }        
        public double MaxGradient { get; set; }
        public double MinGradient { get; set; }
        /// <summary>
        /// BoxDrain, BoxCulvertDrain and HalfRoundDrain call this first in their LoadDefaults and
        /// then set their own colour, freeboard and sizes.
        /// </summary>
        protected void LoadCommonDefaults()
        {    
            MaxGradient = 50;
            MinGradient = 200;
            Manning = 0.013;
            ColourByLayer = true; 
        }
        public DrainDimensionType DimensionConfiguration { get; protected set; }
    }
    public abstract class Drain<D> : DrainConfigBase where D : DrainDimension
    {
        public List<D> Dimensions { get; set; }
    }

    public struct DrainDimensionType
    {
        public string Name { get; set; }
        public List<DrainDimensionItemKey> ValueTypes { get; set; }
    }

    public struct DrainDimensionItemKey
    {
        public string SpreadSheetHeader { get; set; }
        public string InputLabel { get; set; }
    }

    public abstract class DrainDimension
    {
        /// <summary>
        /// Holds exactly one entry per key in Configuration.ValueTypes. The indexer never adds
        /// keys, so this set of keys is fixed after construction.
        /// </summary>
        private Dictionary<DrainDimensionItemKey, double> _mappings;
        public DrainDimensionType Configuration { get; private set; }

        protected DrainDimension(DrainDimensionType configuration)
        {
            Configuration = configuration;
            _mappings = new Dictionary<DrainDimensionItemKey, double>();
            // Every key starts at 0.0 and must exist before LoadDefaults runs, because the
            // overrides write through the indexer, which throws for unknown keys. A duplicate key
            // in ValueTypes would make Add throw.
            Configuration.ValueTypes.ForEach(t => _mappings.Add(t, 0.0));
            LoadDefaults();
        }

        /// <summary>
        /// Reads or writes one value by key. A key that is not in this row's type throws
        /// ArgumentException, for example asking a half-round row for a W key.
        /// </summary>
        public double this[DrainDimensionItemKey key]
        {
            get
            {
                if (!_mappings.ContainsKey(key))
                {
                    throw new ArgumentException("This dimension has no such value");
                }

                return _mappings[key];
            }
            set
            {
                if (!_mappings.ContainsKey(key))
                {
                    throw new ArgumentException("This dimension has no such value");
                }

                _mappings[key] = value;
            }
        }

        public abstract void LoadDefaults();
    }

    /// <summary>
    /// The self-referencing constraint lets CopyTo, CopyFrom and IParameter&lt;T&gt; work with the
    /// concrete row type.
    /// </summary>
    public abstract class DrainDimension<T> : DrainDimension, IParameter<T> where T : DrainDimension<T>
    {
        protected DrainDimension(DrainDimensionType configuration) : base(configuration)
        {
        }

        public void CopyTo(T target)
        {
            Utilities.Interface.Copy.CopyObject(this, target);
        }

        public void CopyFrom(T source)
        {
            Utilities.Interface.Copy.CopyObject(source, this);
        }

        public abstract void Serialize(BinaryWriter writer);
        public abstract void Deserialize(BinaryReader reader);
    }
}
