/*
 * Pairs a layer's current font, read and written straight through to TextProperties.Font, with the
 * font names to choose from. The hash code and ToString use only the current font name, so the
 * object displays as that name.
 */
using System.Collections.Generic;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.VM.PropertyGrid;

namespace DALSARIO.MiTS.Common.VM.Various.LayerProperties
{
  public class FontNameCollection
  {
    readonly TextProperties _textProperties;

    public string Name
    {
      get { return _textProperties.Font; }
      set { _textProperties.Font = value; }
    }

    public IEnumerable<string> Names { get; }
    
    public FontNameCollection(TextProperties txtProperties, IEnumerable<string> names)
    {
      _textProperties = txtProperties;
      Names = names;
    }

    public override bool Equals(object obj)
    {
      if (!(obj is FontCollectionName fcn))
        return false;

      return fcn.Name == Name;
    }

    public override int GetHashCode()
    {
      return Name?.GetHashCode() ?? 0;
    }

    public override string ToString()
    {
      return Name;
    }
  }
}
