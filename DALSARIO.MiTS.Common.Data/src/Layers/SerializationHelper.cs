/*
 * Brings deserialized layers in line with a list of default layers, pairing them by position.
 */
using DALSARIO.Library.Serialization;
using DALSARIO.Utilities.Extension;


namespace DALSARIO.MiTS.Common.Data.Layers;

public static class SerializationHelper
{
        public static void EnsureProperties(IEnumerable<ILayerXProp> current, IEnumerable<ILayerXProp> defaults)
        {
                // Zip stops at the shorter sequence, so extra layers on either side are left
                // alone.
                foreach ((ILayerXProp cur, ILayerXProp def) in current.Zip(defaults))
                {
                        // Names always come from the defaults.
                        cur.Name = def.Name;

                        // A property object absent from the default is removed. One missing from
                        // the current layer is cloned from the default. One that already exists
                        // keeps its stored values.
                        if (def.TextProperties is null)
                                cur.TextProperties = null;
                        else if (cur.TextProperties is null)
                                cur.TextProperties = def.TextProperties.CreateClone();

                        // For line and hatch properties, an existing object also takes its
                        // availability flag from the default, because that flag is not serialized.
                        if (def.LineProperties is null)
                                cur.LineProperties = null;
                        else if (cur.LineProperties is null)
                                cur.LineProperties = def.LineProperties.CreateClone();
                        else
                                cur.LineProperties.IsArrowSizeAvailable = def.LineProperties.IsArrowSizeAvailable;

                        if (def.HatchProperties is null)
                                cur.HatchProperties = null;
                        else if (cur.HatchProperties is null)
                                cur.HatchProperties = def.HatchProperties.CreateClone();
                        else
                                cur.HatchProperties.IsScaleAvailable = def.HatchProperties.IsScaleAvailable;
                }
        }
}
