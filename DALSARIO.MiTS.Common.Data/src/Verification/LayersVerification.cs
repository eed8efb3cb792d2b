/*
 * Warns about fonts that layers use but that are not installed. The installed family names are
 * read once in the constructor. Layers whose text font is missing are grouped by font name, and
 * each group becomes one warning that lists the affected layers. Fonts installed later are not
 * noticed by an existing instance.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DALSARIO.MiTS.Common.Data.Layers;

namespace DALSARIO.MiTS.Common.Data.Verification
{
    public class LayersVerification : VerificationBase
    {
        public LayersVerification(string sectionType, IEnumerable<ILayer> layers)
        {
            var fontFamilies = FontFamily.Families.Select(fm => fm.Name).ToArray();
            foreach (var group in GetNotInstalledFonts(layers, fontFamilies))
            {
                UpdateOutput(true, new VerificationOutput($"The {group.Key} font type is not installed on your computer; {sectionType}'s layers ({GetLayers(group.Value)}) may not display properly", VerificationOutput.Level.Warning, null, $"Install the {group.Key} font type and restart the application, or go to the relevant parameter section to change to the available font type"));
            }
        }

        private static string GetLayers(List<string> layerList)
        {
            // Joined with a bare comma, so layers L1 and L2 appear as "L1,L2".
            return string.Join(",", layerList);
        }

        private static Dictionary<string, List<string>> GetNotInstalledFonts(IEnumerable<ILayer> layers, string[] fontFamilies)
        {
            Dictionary<string, List<string>> localNotFonts = new Dictionary<string, List<string>>();
            foreach (var layer in layers)
            {
                // Layers without TextProperties are skipped, and the name match is exact and
                // case-sensitive. Example: L1 and L2 both use uninstalled font "X", giving {"X":
                // [L1, L2]} and one warning.
                if (layer.TextProperties != null && !fontFamilies.Any(ff => string.Equals(ff, layer.TextProperties.Font)))
                {
                    if (!localNotFonts.ContainsKey(layer.TextProperties.Font))
                    {
                        localNotFonts.Add(layer.TextProperties.Font, new List<string>());
                    }

                    localNotFonts[layer.TextProperties.Font].Add(layer.Name);
                }
            }

            return localNotFonts;
        }
    }
}
