/*
 * Keeps named colour lists, with "default" as the usual name, and saves them as name, count and
 * ARGB values. GetPalette hands out the stored list itself and creates an empty one on first
 * request, so callers such as ColorEditor change a palette by editing that list. Empty lists count
 * as absent in ContainsPalette and are dropped when saving.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.Parameters
{
    public class CustomColors : IMESSerialize
    {
        private Dictionary<string, List<Color>> customColors;
        public CustomColors()
        {
            customColors = new Dictionary<string, List<Color>>();
        }

        public bool ContainsPalette(string name)
        {
            return customColors.ContainsKey(name) && customColors[name].Count != 0;
        }

        public void SetPalette(List<Color> colors, string name = "default")
        {
            // Keeps the caller's list reference, so later edits to that list show up here.
            customColors[name] = colors;
        }

        public List<Color> GetPalette(string name = "default")
        {
            if (!customColors.ContainsKey(name))
            {
                customColors.Add(name, new List<Color>());
            }
            return customColors[name];
        }

        public void Serialize(BinaryWriter writer)
        {
            writer.Write(1);
            // Empty palettes are removed from the dictionary itself, not just skipped. ToArray
            // copies them first, because removing entries while enumerating the dictionary would
            // throw.
            foreach (var customColor in customColors.Where(p => p.Value.Count == 0).ToArray())
            {
                customColors.Remove(customColor.Key);
            }

            writer.Write(customColors.Count);
            foreach (var customColor in customColors)
            {
                writer.Write(customColor.Key);
                writer.Write(customColor.Value.Count);
                foreach (var color in customColor.Value)
                {
                    writer.Write(color.ToArgb());
                }
            }
        }

        public void Deserialize(BinaryReader reader)
        {
            // The version is read but not checked, and the dictionary is replaced rather than
            // merged.
            reader.ReadInt32();
            customColors = new Dictionary<string, List<Color>>();
            var count = reader.ReadInt32();
            for (var i = 0; i < count; i++)
            {
                var name = reader.ReadString();
                var colorsCount = reader.ReadInt32();
                var customColor = new List<Color>(colorsCount);
                for (var j = 0; j < colorsCount; j++)
                {
                    var color = reader.ReadInt32();
                    customColor.Add(Color.FromArgb(color));
                }
                customColors.Add(name, customColor);
            }
        }
    }
}
