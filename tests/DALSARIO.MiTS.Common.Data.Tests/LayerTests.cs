using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.Parameters;
using Xunit;

namespace DALSARIO.MiTS.Common.Data.Tests
{
    // Layers whose colour is a System.Windows.Media.Color can't be loaded under Mono (no
    // PresentationCore there); the multi-colour layer and the styles stand for them.
    public class LayerTests
    {
        [Fact]
        public void A_layer_with_its_line_text_and_hatch_styles_is_saved_and_read_back()
        {
            var layer = new MultiColorLayer("Pipes", null)
            {
                IsVisible = false,
                EdgeStyle = EdgeStyleType.Sharp,
                LineProperties = new LineProperties { PenStyle = LineEnum.PenStyleConstant.ByBlock, Scale = 500, ArrowSize = 12 },
                TextProperties = new TextProperties { Font = "Consolas", Height = 2.5, Bold = true, HorizontalJustification = TextEnum.ConstHorJust.VdTextHorRight },
                HatchProperties = new HatchProperties { Pattern = SolidEnum.HatchPattern.U10, Scale = 7 },
            };

            using var dir = new TempDir();
            var file = dir.File("layer.dat");
            Serializers.Binary.Write(layer, file);
            var back = Serializers.Binary.Read<MultiColorLayer>(file);

            Assert.Equal(("Pipes", false, EdgeStyleType.Sharp), (back.Name, back.IsVisible, back.EdgeStyle));
            Assert.Equal((LineEnum.PenStyleConstant.ByBlock, 500d, 12d), (back.LineProperties.PenStyle, back.LineProperties.Scale, back.LineProperties.ArrowSize));
            // Italic was never set and comes back false.
            Assert.Equal(("Consolas", 2.5, true, false, TextEnum.ConstHorJust.VdTextHorRight),
                (back.TextProperties.Font, back.TextProperties.Height, back.TextProperties.Bold, back.TextProperties.Italic, back.TextProperties.HorizontalJustification));
            Assert.Equal((SolidEnum.HatchPattern.U10, 7d), (back.HatchProperties.Pattern, back.HatchProperties.Scale));
        }

        [Fact]
        public void Loaded_layers_take_names_styles_and_flags_that_are_not_saved_from_the_defaults()
        {
            // "old" has a scale, a cleared arrow flag and a hatch but no text style; "extra" has
            // no default at its position.
            var loaded = new[]
            {
                new MultiColorLayer("old", null) { LineProperties = new LineProperties { Scale = 9, IsArrowSizeAvailable = false }, HatchProperties = new HatchProperties() },
                new MultiColorLayer("extra", null),
            };
            var defaults = new[]
            {
                new MultiColorLayer("Drain", null) { LineProperties = new LineProperties { IsArrowSizeAvailable = true }, TextProperties = new TextProperties { Font = "Arial Narrow" } },
            };

            // Layers are matched with defaults by position, not by name, so "old" takes the name
            // "Drain".
            SerializationHelper.EnsureProperties(loaded, defaults);

            Assert.Equal("Drain", loaded[0].Name);
            // The saved scale stays, while the arrow flag is taken from the default.
            Assert.Equal((9d, true), (loaded[0].LineProperties.Scale, loaded[0].LineProperties.IsArrowSizeAvailable));
            Assert.Equal("Arial Narrow", loaded[0].TextProperties.Font);
            // The missing text style is filled with a copy of the default's, not the same
            // instance.
            Assert.NotSame(defaults[0].TextProperties, loaded[0].TextProperties);
            // The default has no hatch, so the loaded hatch is cleared.
            Assert.Null(loaded[0].HatchProperties);
            // A layer with no default at its position keeps its own name.
            Assert.Equal("extra", loaded[1].Name);
        }
    }
}
