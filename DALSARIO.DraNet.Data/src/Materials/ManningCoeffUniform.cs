/*
 * Holds a single observable coefficient Value, exposes it as the one-pair Coefficients sequence
 * named "Value", and streams it as one double. Setting Value also raises a change notice for
 * Coefficients, and ToString prints just the number.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace DALSARIO.DraNet.Data.Materials
{
    public class ManningCoeffUniform : ObservableObject, IManningCoeff
    {
        /// <summary>
        /// Starts at zero, which prints as "0".
        /// </summary>
        public ManningCoeffUniform() : this(0) { }
        public ManningCoeffUniform(double val)
        {
            Value = val;
        }

        /// <summary>
        /// Manning coefficient
        /// </summary>
        public double Value
        {
            get => Get<double>();
            set => Set<double>(value);
        }

        public override string ToString()
        {
            return Value.ToString();
        }

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            // Keeps Coefficients bindings in step with Value; other property changes only reach
            // the base handler.
            if (args.PropertyName == nameof(Value)) RaisePropertyChanged(nameof(Coefficients));
        }

        public IEnumerable<Tuple<string, double>> Coefficients
        {
            get{
                yield return new Tuple<string,double>(nameof(Value), Value);
            }
        }

        #region IMESSerializable Interface Implementation

        public uint Version => 1;

        /// <summary>
        /// Reads the single double written by Serialize; the version is not used.
        /// </summary>
        public void Deserialize(IMESDeserializer reader, uint version)
        {
            Value = reader.ReadDouble();
        }

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(Value);
        }
        #endregion
    }
}
