/*
 * Describes an import field by name and unit, both kept in the ObservableObject property store
 * through Get and Set, while Key is a plain auto-property outside that store.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Utilities.Measurements;

namespace DALSARIO.MiTS.Common.Data.Import
{
    public class Field : ObservableObject
    {
        public Field(string name)
        {
            Name = name;
        }

        public string Name
        {
            get => Get<string>(nameof(Name));
            set => Set(value, property: nameof(Name));
        }

        public Unit Unit
        {
            get => Get<Unit>(nameof(Unit));
            set => Set(value, nameof(Unit));
        }

        public string Key { get; set; }
    }
}
