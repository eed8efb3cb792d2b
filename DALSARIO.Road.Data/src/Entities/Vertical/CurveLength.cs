/*
 * Holds a vertical curve's K value and length along with a flag that marks them as user defined,
 * and listens to the curve standards so K is raised to MinK whenever MinK changes while the value
 * is not user defined.
 */
using System.ComponentModel;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.Road.Data.RoadStandards;

namespace DALSARIO.Road.Data.Entities.Vertical
{
    public class CurveLength : ObservableObject, IMESSerializable
    {
        private readonly VerticalCurveStandardValues _standards;
        private readonly VerticalCurve _curve;
        /// <summary>
        /// Cleared by Halt and set again by Resume; MinK changes that arrive while it is false are
        /// ignored and are not replayed on Resume.
        /// </summary>
        private bool _canUpdate = true;

        public CurveLength(VerticalCurve curve, VerticalCurveStandardValues standards)
        {
            _curve = curve;
            _standards = standards;
            _standards.PropertyChanged += OnStandardsChanged;
        }

        public void Halt()
        {
            _canUpdate = false; 
        }

        public void Resume()
        {
            _canUpdate = true;
        }

        private void OnStandardsChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only raises K, never lowers it. With K at 10, MinK changing to 15 sets K to 15, and
            // a later change to 5 leaves K at 15.
            if (e.PropertyName == "MinK" && _canUpdate)
            {
                // Makes sure that our K is never less than MinK
                K = System.Math.Max(K, _standards.MinK);
            }
        }

    public double K
    {
        get => Get<double>();
        set => Set(value);
    }

    public double Length
    {
        get => Get<double>();
        set => Set(value);        
    }

    /// <summary>
    /// The constructor subscribes, which matches the default false. The handler is removed or
    /// re-added only when Set reports a change: turning the flag on stops the MinK clamping and
    /// turning it off starts it again.
    /// </summary>
    public bool IsUserDefined
    {
        get => Get<bool>();
        set
        {
            if (Set(value))
            {
                if (value)
                    _standards.PropertyChanged -= OnStandardsChanged;
                else
                    _standards.PropertyChanged += OnStandardsChanged;
            }
        }
    }

    uint IMESSerializable.Version => 1;

    void IMESSerializable.Serialize(IMESSerializer writer)
    {
        writer.Write(IsUserDefined);
        writer.Write(K);
        writer.Write(Length);
    }

    void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
    {
        IsUserDefined = reader.ReadBoolean();
        K = reader.ReadDouble();
        Length = reader.ReadDouble();
    }

}

}
