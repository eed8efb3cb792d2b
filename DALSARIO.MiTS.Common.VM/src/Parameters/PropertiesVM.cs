/*
 * Shows drawing-property visibility flags as a list of label and checkbox rows. Load turns each
 * property into a row labelled with its key's description text. Save copies the visible flags back
 * onto the target list by position, since the rows keep no link to the original keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.Utilities.Extension;
using DALSARIO.Utilities.Utils;

namespace DALSARIO.MiTS.Common.VM.Parameters
{
    public class PropertiesVM : ObservableObject, IParameterContent
    {
        /// <summary>
        /// One row: a display label and an editable visibility flag that raises change
        /// notifications.
        /// </summary>
        public class DrawingPropertyVM : ObservableObject
        {
            public DrawingPropertyVM(string key, bool visible)
            {
                Key = key;
                Visible = visible;
            }

            public string Key { get; }

            public bool Visible
            {
                get => Get<bool>();
                set => Set(value);
            }
        }

        public string PropertyType { get; }

        public PropertiesVM(IDrawingProperties defaults)
        {
            PropertyType = defaults.PropertyType;
            // Captured once; SetToDefaults reloads from this sequence each time.
            _defaults = defaults.All;
        }

        public IEnumerable<DrawingPropertyVM> Properties
        {
            get => Get<IEnumerable<DrawingPropertyVM>>();
            private set => Set(value);
        }

        public void Load(IEnumerable<IDrawingProperty> data)
        {
            Properties = data.Select(p => new DrawingPropertyVM(p.Key.Description(), p.Visible)).ToList();
        }

        public void SetToDefaults()
        {
            Load(_defaults);
        }

        public bool PrepareCommit()
        {
            return true;
        }

        public void Save(IEnumerable<IDrawingProperty> data)
        {
            foreach (var (item, value) in data.Zip(Properties)) item.Visible = value.Visible;
        }

        private readonly IEnumerable<IDrawingProperty> _defaults;
    }
}
