/*
 * Holds soil material settings: shrink and swell factors, a list of extra soil layer types, the
 * far-field soil layers and the profile interpolation mode. The constructor creates both
 * collections once, and it then calls LoadDefaults to reset everything to one "Rock" layer, an
 * empty far-field list, factors of 1 and automatic interpolation. Serialize writes the factors,
 * then both collections, then the mode. Deserialize reads them in that order and stops earlier for
 * versions 1 and 2.
 */
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Library.Serialization;

namespace DALSARIO.EW3D.Data.Parameters
{
    public class Material : ObservableObject, IMESSerializable, IDesignParameter
    {
        public Material()
        {
            // These collections are get-only auto properties, so assigning them bypasses Set, and
            // the change notification is raised by hand after each one is created.
            this.ExtraSoilLayers = new ObservableCollectionEx<SoilType>();
            this.RaisePropertyChanged(nameof(ExtraSoilLayers));
            this.FarFieldSoilLayer = new ObservableCollectionEx<SoilInfo>();
            this.RaisePropertyChanged(nameof(FarFieldSoilLayer));
            this.SoilProfileInterpolation = SoilProfileInterpolation.AutoInterpolation;
            LoadDefaults();
        }

        /// <summary>
        /// The instance is fixed for the object's lifetime, so code changes its contents and never
        /// replaces the collection.
        /// </summary>
        public ObservableCollectionEx<SoilType> ExtraSoilLayers { get; }


        /// <summary>
        /// Gets a collection of soil layers which representative far field soil layers.
        /// </summary>
        /// <remarks>In automatic soil profile interpolation mode, this property can be used.</remarks>
        public ObservableCollectionEx<SoilInfo> FarFieldSoilLayer { get;}



        public SoilProfileInterpolation SoilProfileInterpolation
        {
            get { return Get<SoilProfileInterpolation>(); }
            set { Set(value); }
        }



        public double SoilShrinkFactor
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        public double SoilSwellFactor
        {
            get { return Get<double>(); }
            set { Set(value); }
        }
        #region Serialization

        public uint Version
        {
            get { return 3; }
        }

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(this.SoilShrinkFactor);
            writer.Write(this.SoilSwellFactor);
            writer.Write(this.ExtraSoilLayers);
            writer.Write(this.FarFieldSoilLayer);
            writer.Write(this.SoilProfileInterpolation);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            this.SoilShrinkFactor = reader.ReadDouble();
            this.SoilSwellFactor = reader.ReadDouble();

            // Version 1 streams hold only the two factors.
            if (version == 1)
            {
                return;
            }
            // The data is read into the existing collection because the property cannot be
            // reassigned.
            reader.ReadListIntoCollection(this.ExtraSoilLayers);

            // Version 2 added the extra soil layers, and version 3 added the far-field layers and
            // the interpolation mode after them.
            if (version == 2)
            {
                return;
            }
            reader.ReadListIntoCollection(this.FarFieldSoilLayer);
            this.SoilProfileInterpolation = reader.ReadEnum<SoilProfileInterpolation>();

        }

        /// <summary>
        /// Each collection is cleared before it is filled, so after a call there is exactly one
        /// "Rock" layer and no far-field layers, whatever the instance held before.
        /// </summary>
        public void LoadDefaults()
        {
            this.ExtraSoilLayers.Clear();
            this.ExtraSoilLayers.Add(new SoilType()
            {
                Mark = "Rock",
                Description = "Rock"
            });
            this.FarFieldSoilLayer.Clear();
            this.SoilShrinkFactor = 1;
            this.SoilSwellFactor = 1;
            this.SoilProfileInterpolation = SoilProfileInterpolation.AutoInterpolation;
        }

        #endregion
    }
}
