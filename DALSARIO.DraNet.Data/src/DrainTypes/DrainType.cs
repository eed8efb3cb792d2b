/*
 * Models a drain type: freeboard, gradient limits, colour settings, a list of dimension sets, a
 * category and Manning coefficients, all held through the ObservableObject Get/Set store. Identity
 * is the pair of ID and category name: Equals, IsEqual and GetHashCode all use it. Serialize
 * always writes the version-5 layout. Deserialize picks a reader by version: versions up to 4
 * store a single Manning value that is wrapped in ManningCoeffUniform, while version 5 reads a
 * coefficient object. After any read, even one that throws, a uniform coefficient is passed with
 * this instance to DrainTypesDefault.SetManningCoefficients.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Media;
using DALSARIO.DraNet.Data.DrainDimensions;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Entities;
using DALSARIO.MiTS.Common.Data.Serialization;
using DALSARIO.DraNet.Data.Materials;
using DALSARIO.DraNet.Data.Parameters;
using static DALSARIO.DraNet.Data.DrainTypes.DrainTypes;

namespace DALSARIO.DraNet.Data.DrainTypes
{
    public class DrainType : ObservableObject, IMESSerializable, ICustomColor
    {
        #region binding properties

        public ID ID { get; set; }
        public DrainCategoryType Category { get; private set; }

        /// <summary>
        /// Gives the category the name "RC", the same fallback the version-4 and version-5 readers
        /// use when no category is stored; Dimensions is not created here, so the reader paths
        /// assign it.
        /// </summary>
        private DrainType()
        {
           Category = new DrainCategoryType() {Name = "RC"};
        }

        /// <summary>
        /// Manning coefficient values
        /// </summary>
        public IManningCoeff ManningCoefficients
        {
            get => Get<IManningCoeff>();
            set => Set(value);
        }

        /// <summary>
        /// Dimensions starts as an empty collection; a null category is allowed and makes
        /// PartFamilyName return an empty string.
        /// </summary>
        public DrainType(ID id, DrainCategoryType categoryName)
        {
            ID = id;
            Category = categoryName;
            Dimensions = new ObservableCollection<DimensionsBase>();
        }

        /// <summary>
        /// Two drain types with the same ID but different category names are not equal.
        /// </summary>
        public bool IsEqual(ID id, string partFamilyName)
        {
            return (id == ID && partFamilyName == PartFamilyName);
        }

        public string PartFamilyName
        {
            get
            {
                // Returning an empty string rather than null keeps GetHashCode from calling
                // GetHashCode on null when there is no category.
                if (Category != null) return Category.Name;
                return String.Empty;
            }
        }

        public override bool Equals(object obj)
        {
            if (obj is DrainType drainType)
            {
                return IsEqual(drainType.ID, drainType.PartFamilyName);
            }

            return false;
        }

        public override int GetHashCode()
        {
            // XOR of the same two values IsEqual compares, so equal drain types always hash alike.
            return ID.GetHashCode() ^ PartFamilyName.GetHashCode();
        }

        public double Freeboard
        {
            get => Get<double>();
            set => Set(value);
        }

        public double MinGradient
        {
            get => Get<double>();
            set => Set(value);
        }

        public double MaxGradient
        {
            get => Get<double>();
            set => Set(value);
        }

        public bool ColorByLayer
        {
            get => Get<bool>();
            set => Set(value);
        }

        public Color CustomColor
        {
            get => Get<Color>();
            set => Set(value);
        }

        public ObservableCollection<DimensionsBase> Dimensions
        {
            get => Get<ObservableCollection<DimensionsBase>>();
            set => Set(value);
        }

        #endregion

        #region serialization

        /// <summary>
        /// Serialize writes only this layout; Deserialize still reads versions 1 to 4.
        /// </summary>
        uint IMESSerializable.Version
        {
            get { return 5; }
        }

        /// <summary>
        /// The order here must match the version-5 branch of Deserialize field for field; changing
        /// one without the other misreads every later value.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Freeboard);
            writer.Write(MinGradient);
            writer.Write(MaxGradient);
            writer.Write(ColorByLayer);
            writer.Write(new SerializedColor(CustomColor));
            writer.Write(Dimensions);
            writer.Write(Category);
            writer.Write(ManningCoefficients);
        }

        /// <summary>
        /// In versions 1 to 3 the Manning value sits between Freeboard and the gradients. Version 1
        /// stops after the dimensions, version 2 adds a string, and version 3 also adds the ID.
        /// Category is never read, so it keeps its constructor value.
        /// </summary>
        void DeserializeVerLess3(IMESDeserializer reader, uint version)
        {
            Freeboard = reader.ReadDouble();
            double manningCoeffValue = reader.ReadDouble();
            ManningCoefficients = new ManningCoeffUniform(manningCoeffValue);
            MinGradient = reader.ReadDouble();
            MaxGradient = reader.ReadDouble();
            ColorByLayer = reader.ReadBoolean();
            CustomColor = reader.ReadObject<SerializedColor>().Color;
            Dimensions = new ObservableCollection<DimensionsBase>(reader.ReadList<DimensionsBase>());

            if (version == 1) return;
            // The string is read only to move past it in the stream; its value is discarded.
            reader.ReadString();

            if (version == 2) return;

            ID = reader.ReadEnum<ID>();
        }

        /// <summary>
        /// Version 4 has the same prefix as versions 1 to 3 with the category appended; the ID is
        /// not read.
        /// </summary>
        void DeserializeVer4(IMESDeserializer reader)
        {
            Freeboard = reader.ReadDouble();
            double manningCoeffValue = reader.ReadDouble();
            ManningCoefficients = new ManningCoeffUniform(manningCoeffValue);
            MinGradient = reader.ReadDouble();
            MaxGradient = reader.ReadDouble();
            ColorByLayer = reader.ReadBoolean();
            CustomColor = reader.ReadObject<SerializedColor>().Color;
            Dimensions = new ObservableCollection<DimensionsBase>(reader.ReadList<DimensionsBase>());
            Category = reader.ReadObject<DrainCategoryType>();
            if (Category == null)
            {
                
                Category = new DrainCategoryType() { Name = "RC" };
            }
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            try
            {
                // Older layouts return early; anything from version 5 on falls through to the
                // current layout below.
                if (version <= 3)
                {
                    DeserializeVerLess3(reader, version);
                    return;
                }

                if (version == 4)
                {
                    DeserializeVer4(reader);
                    return;
                }

                Freeboard = reader.ReadDouble();
                MinGradient = reader.ReadDouble();
                MaxGradient = reader.ReadDouble();
                ColorByLayer = reader.ReadBoolean();
                CustomColor = reader.ReadObject<SerializedColor>().Color;
                Dimensions = new ObservableCollection<DimensionsBase>(reader.ReadList<DimensionsBase>());
                Category = reader.ReadObject<DrainCategoryType>();
                if (Category == null)
                {
                    Category = new DrainCategoryType() {Name = "RC"};
                }

                // The Manning coefficients come last, as a full object rather than one double.
                ManningCoefficients = reader.ReadObject<IManningCoeff>();
            }
            finally
            {
                // Because this runs in finally, a uniform coefficient read before a failure still
                // reaches SetManningCoefficients; a non-uniform version-5 object skips it.
                if (ManningCoefficients is ManningCoeffUniform)
                {
                    DrainTypesDefault.SetManningCoefficients(this, (ManningCoeffUniform) ManningCoefficients);
                }
            }
        }

        #endregion
    }
}
