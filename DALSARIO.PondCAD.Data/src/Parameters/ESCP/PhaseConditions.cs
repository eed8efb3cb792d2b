/*
 * Defines the phase condition names, a single named condition, and the observable list of
 * conditions that starts with the three names from PhaseConditionStr. Each condition serializes
 * only its name, and the list is written and read back as a whole into the collection the
 * constructor created.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Library.Serialization;

namespace DALSARIO.PondCAD.Data.Parameters.ESCP
{
    public static class PhaseConditionStr
    {
        /// <summary>
        /// Default condition names; LoadDefault builds one PhaseCondition from each.
        /// </summary>
        public static string Existing = "Existing";
        public static string EWUncontrolled = "EW-Uncontrolled";
        public static string EWControlled = "EW-controlled";
    }
    
    public class PhaseCondition : ObservableObject, IMESSerializable
    {
        public string Name
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public PhaseCondition() : this(string.Empty)
        {
        }

        public PhaseCondition(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Returning the name means any text rendering of the object shows that name.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        #region Serialization
        public uint Version
        {
            get { return 1; }
        }

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(Name);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            Name = reader.ReadString();
        }
        #endregion
    }

    public class PhaseConditions : ObservableObject, IMESSerializable
    {
        /// <summary>
        /// Get-only, so the same collection instance stays in place through Deserialize.
        /// </summary>
        public ObservableCollectionEx<PhaseCondition> Conditions { get; }

        public PhaseConditions()
        {
            Conditions = new ObservableCollectionEx<PhaseCondition>();
            LoadDefault();
        }

        /// <summary>
        /// Called from the constructor; seeds Existing, EW-Uncontrolled and EW-controlled in that
        /// order.
        /// </summary>
        public void LoadDefault()
        {
            Conditions.Add(new PhaseCondition(PhaseConditionStr.Existing));
            Conditions.Add(new PhaseCondition(PhaseConditionStr.EWUncontrolled));
            Conditions.Add(new PhaseCondition(PhaseConditionStr.EWControlled));
        }

        #region Serialization

        public uint Version
        {
            get { return 1; }
        }

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(Conditions);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            reader.ReadListIntoCollection(Conditions);
        }

        #endregion
    }
}
