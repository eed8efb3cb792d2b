/*
 * Edits text styles through one view model per style. TextStylesVM clones each loaded style before
 * wrapping it, and Save copies each edited style back onto the target list by position. Each
 * TextStyleVM property except color writes straight into its style. The color lives in a separate
 * ColorVM and reaches the style only when Data is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DALSARIO.Library.ActionsManager.Interfaces;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.VM.SpreadInput;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.Parameters;
using DALSARIO.Utilities.Extension;

namespace DALSARIO.MiTS.Common.VM.Parameters
{
    public class TextStyleVM : ObservableObject, ISpreadInputItemVM
    {
        private readonly TextStyle _data;

        public TextStyle Data
        {
            get
            {
                // Pushes the color editor's value into the style on every read, which is how Save
                // picks up color edits.
                _data.Color = Color.Color;
                return _data;
            }
        }

        public TextStyleVM(TextStyle data)
        {
            Color = new ColorVM()
            {
                Color = data.Color
            };
            _data = data;
        }

        public string Name => _data.Name;

        public string Font
        {
            get => _data.FontName;
            set => _data.FontName = value;
        }

        public float Size
        {
            get => _data.FontSize;
            set => _data.FontSize = value;
        }

        /// <summary>
        /// Set from the style's color in the constructor; edits stay here until Data is read.
        /// </summary>
        public ColorVM Color { get; }

        public bool Bold
        {
            get => _data.Bold;
            set => _data.Bold = value;
        }

        public bool Italic
        {
            get => _data.Italic;
            set => _data.Italic = value;
        }

        public bool Underline
        {
            get => _data.Underline;
            set => _data.Underline = value;
        }

        public bool Caps
        {
            get => _data.AllCaps;
            set => _data.AllCaps = value;
        }

        public TextJustifyEnum Justify
        {
            get => _data.HorizontalAlignment;
            set => _data.HorizontalAlignment = value;
        }

        public IAction GetUpdateAction(object newValue, string property)
        {
            // Spread-input undo actions are not offered for text styles, so both of these methods
            // throw.
            throw new System.NotSupportedException();
        }

        public IAction CreateBatchAction(IEnumerable<IAction> actions, string property)
        {
            throw new System.NotSupportedException();
        }
    }

    public class TextStylesVM : ObservableObject, IParameterContent
    {
        private readonly IEnumerable<TextStyle> _defaults;

        public TextStylesVM(IEnumerable<TextStyle> defaults)
        {
            _defaults = defaults;
        }

        public IEnumerable<TextStyleVM> Styles { get; private set; }

        public void Load(IEnumerable<TextStyle> data)
        {
            // Clones keep edits away from the source until Save.
            Styles = data.Select(d => new TextStyleVM(d.CreateClone()))
                .ToList();
            RaisePropertyChanged(nameof(Styles));
        }

        public void SetToDefaults()
        {
            // Reloads fresh clones of the defaults, which stay unchanged.
            Load(_defaults);
        }

        public bool PrepareCommit()
        {
            return true;
        }

        public void Save(IEnumerable<TextStyle> data)
        {
            foreach (var (item, value) in data.Zip(Styles))
            {
                item.CopyFrom(value.Data);
            }
        }
    }
}
