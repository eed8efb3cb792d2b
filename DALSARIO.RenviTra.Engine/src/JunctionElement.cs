/*
 * Holds the corner-rounding settings for one junction element: a main radius, two further radii
 * for multi-radius use, a crossfall rate and a kerb flag. Enabled is not stored; it is derived
 * from MainRadius being positive, and the Delegator attribute re-raises it when the radius
 * changes. Copying goes through the library copy helper. The binary form has a version tag, the
 * fields in a fixed order, and a trailing Enabled value.
 */
namespace DALSARIO.RenviTra.Engine;

using DALSARIO.Library.Mvvm;
using DALSARIO.Utilities.Interface;
using System.IO;

public class JunctionElement : ObservableObject, IMESCopy<JunctionElement>, IMESSerialize
{
    public const string Radius1Property = "Radius1";
    public const string Radius2Property = "Radius2";
    public const string CrossfallRateProperty = "CrossfallRate";
    public const string MultiRadiusProperty = "MultiRadius";
    public const string WithKerbProperty = "WithKerb";

    /// <summary>
    /// A new element starts enabled with main radius 5, both extra radii 3, crossfall 3, and
    /// multi-radius and kerb switched off.
    /// </summary>
    public JunctionElement()
    {
        this.MainRadius = 5;
        this.Radius1 = 3;
        this.Radius2 = 3;
        this.CrossfallRate = 3;
        this.MultiRadius = false;
        this.WithKerb = false;
    }

    [Delegator(nameof(MainRadius))]
    public bool Enabled => this.MainRadius > 0;

    public double MainRadius { get => this.Get<double>(); set => this.Set(value); }

    public double Radius1 { get => this.Get<double>(); set => this.Set(value); }

    public double Radius2 { get => this.Get<double>(); set => this.Set(value); }

    public double CrossfallRate { get => this.Get<double>(); set => this.Set(value); }

    public bool MultiRadius { get => this.Get<bool>(); set => this.Set(value); }

    public bool WithKerb { get => this.Get<bool>(); set => this.Set(value); }

    public void CopyFrom(JunctionElement source) => Utilities.Interface.Copy.CopyObject(source, this);

    public void CopyTo(JunctionElement target) => Utilities.Interface.Copy.CopyObject(this, target);

    public void Deserialize(BinaryReader reader)
    {
        // The version tag is read and discarded, so every stored version is parsed with this one
        // layout.
        reader.ReadInt32();
        this.MainRadius = reader.ReadDouble();
        this.MultiRadius = reader.ReadBoolean();
        this.Radius1 = reader.ReadDouble();
        this.Radius2 = reader.ReadDouble();
        this.CrossfallRate = reader.ReadDouble();
        this.WithKerb = reader.ReadBoolean();
        // This skips the trailing Enabled flag written by Serialize. The value is not restored
        // because Enabled is always derived from MainRadius.
        reader.ReadBoolean();
    }

    public void Serialize(BinaryWriter writer)
    {
        var version = 1;
        // The field order here must match Deserialize exactly, including MultiRadius between
        // MainRadius and Radius1.
        writer.Write(version);
        writer.Write(this.MainRadius);
        writer.Write(this.MultiRadius);
        writer.Write(this.Radius1);
        writer.Write(this.Radius2);
        writer.Write(this.CrossfallRate);
        writer.Write(this.WithKerb);
        writer.Write(this.Enabled);
    }
}
