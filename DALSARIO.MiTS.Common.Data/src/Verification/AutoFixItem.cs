/*
 * Models selectable auto-fix choices, each tied to a verification type. Items are gathered into
 * named groups whose three-state selection sums up the items and can set them all at once.
 */
using DALSARIO.Library.Mvvm;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.MiTS.Common.Data.Verification;

public class AutoFixItem : ObservableObject
{
    public bool IsSelected
    {
        get => Get<bool>();
        set => Set(value);
    }

    public Type AutoVerificationType { get; }

    public AutoFixItem(Type autoVerificationType)
    {
        AutoVerificationType = autoVerificationType;
    }

}

public abstract class AutoFixItemGroup : ObservableObject
{
    public abstract IEnumerable<AutoFixItem> Items { get; }

    public string Name { get; }

    public bool? IsSelected
    {
        get
        {
            // Also true for a group with no items, since All over an empty sequence is true. A mix
            // of selected and unselected items gives null.
            if (Items.All(itt => itt.IsSelected))
                return true;
            else if (Items.All(itt => !itt.IsSelected))
                return false;
            else
                return null;
        }

        set
        {
            // Assigning null deselects every item, because GetValueOrDefault turns it into false.
            foreach (var item in Items)
                item.IsSelected = value.GetValueOrDefault();

            RaisePropertyChanged(nameof(IsSelected));
        }
    }

    protected AutoFixItemGroup(string name)
    {
        Name = name;
    }
}
