/*
 * Common base of all drain shape dimensions. It holds the optional parent DrainType, the freeboard
 * and the material thickness, and it declares the geometric and hydraulic values that each shape
 * computes. Shapes call back into a DimensionsVisitor through Accept. Its own serialized part
 * stores the parent, freeboard and thickness, with version 2 adding the thickness.
 */
using DALSARIO.DraNet.Data.DrainTypes;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using System;

namespace DALSARIO.DraNet.Data.DrainDimensions
{
    public abstract class DimensionsBase : ObservableObject, IMESSerializable
    {
        protected DimensionsBase(DrainType parent)
        {
            Parent = parent;
            // This default of 50 also remains for data read as version 1, which carries no
            // thickness.
            MaterialThickness = 50;
        }
        public abstract DrainTypes.DrainTypes.ID DrainTypeID { get; }
        public abstract double Depth { get; }
        public abstract double CrossSectionArea { get; }
        public abstract double DisplaySize { get; } //Use for displaying as icon.
        public abstract double TotalWidth { get; }
        public abstract void Accept(DimensionsVisitor visitor);
        public abstract double FlowAreaM2 { get; }
        public abstract double WettedPerimeterM { get; }
        /// <summary>
        /// Private, so only the constructor and deserialization give it a value, and setting
        /// FreeBoard clears it.
        /// </summary>
        private DrainType Parent
        {
            get => Get<DrainType>(); 
            set => Set(value);
        }
        public double MaterialThickness
        {
            get => Get<double>();
            set => Set(value);
        }
        [Delegator("Parent", "Freeboard")]
        public double FreeBoard
        {
            // A parent's Freeboard takes precedence over the locally stored value, and the local
            // value is used only without a parent.
            get => Parent?.Freeboard ?? Get<double>();
            // Setting a value detaches the parent so the local value takes effect. Deserializing
            // restores the Parent it read after writing FreeBoard.
            set
            {
                Set(value);
                Parent = null;
            }
        }
        #region Serialization
        uint IMESSerializable.Version => 2;
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            // Written in this order and read back in the same order by DeserializeVer1 and
            // DeserializeVer2.
            writer.Write(Parent);
            writer.Write(FreeBoard);
            //From version 2
            writer.Write(MaterialThickness);
        }
        private void DeserializeVer1(IMESDeserializer reader) 
        {
            var parent = reader.ReadObject<DrainType>();
            FreeBoard = reader.ReadDouble();
            Parent = parent;
        }
        private void DeserializeVer2(IMESDeserializer reader) 
        {
            // The version-2 layout is the version-1 layout followed by the thickness.
            DeserializeVer1(reader);
            MaterialThickness = reader.ReadDouble();
        }
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            switch (version)
            {
                case 1:
                    DeserializeVer1(reader);
                    break;
                case 2:
                    DeserializeVer2(reader);
                    break;
                // Any version other than 1 or 2 throws, so unknown data fails instead of being
                // misread.
                default: throw new NotImplementedException($"{version} is not implemented");
            }
        }
        #endregion
    }
}
