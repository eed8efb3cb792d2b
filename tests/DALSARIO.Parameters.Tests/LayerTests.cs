using System.Collections.Generic;
using System.Drawing;
using System.IO;
using DALSARIO.Parameters.Detailing;
using DALSARIO.Parameters.DraNet;
using DALSARIO.Utilities;
using Xunit;

namespace DALSARIO.Parameters.Tests
{
    /// <summary>
    /// Detail layer sets: how layer dictionaries are written, checked and merged on load, and how
    /// older layer layouts are read.
    /// </summary>
    public class LayerTests
    {
        [Fact]
        public void DetailLayersSavedAndLoadedBackReplaceOnlyKnownLayers()
        {
            // Values changed away from the defaults, so the reload can be seen to carry them over.
            var saved = new DetailLayers();
            saved.TextLayers[TextLayerEnum.Title].TextHeight = 7.5;
            saved.LineLayers[LineLayerEnum.Drain].LineWeight = LineEnum.ConstLineWeight.LW_50;

            var loaded = new DetailLayers();
            // The target lacks Gradient, which shows how a layer missing from the target is
            // handled.
            loaded.TextLayers.Remove(TextLayerEnum.Gradient);
            Streams.Read(Streams.Write(saved.Serialize), loaded.Deserialize);

            Assert.Equal(7.5, loaded.TextLayers[TextLayerEnum.Title].TextHeight);
            Assert.Equal(LineEnum.ConstLineWeight.LW_50, loaded.LineLayers[LineLayerEnum.Drain].LineWeight);
            // A layer the target no longer holds is dropped rather than added back.
            Assert.False(loaded.TextLayers.ContainsKey(TextLayerEnum.Gradient));
        }

        [Fact]
        public void LayerOfAnotherKindInTheStreamIsRefused()
        {
            var text = new Dictionary<TextLayerEnum, DetailTextLayer> { { TextLayerEnum.Title, new DetailTextLayer() } };
            var data = Streams.Write(w => DictSerialization<TextLayerEnum, DetailTextLayer>.Serialization(text, w));

            using (var reader = new BinaryReader(new MemoryStream(data)))
            {
                // A text-layer dictionary read as a line-layer dictionary is refused with
                // InvalidDataException instead of being misread.
                Assert.Throws<InvalidDataException>(() => DictSerialization<LineLayerEnum, DetailLineLayer>.Deserialization(reader));
            }
        }

        [Fact]
        public void UnknownDetailVersionThrows()
        {
            // A stream holding only version 8, which the reader does not know.
            var data = Streams.Write(w => w.Write(8));
            using (var reader = new BinaryReader(new MemoryStream(data)))
            {
                Assert.Throws<SerializeVersionNotFound>(() => new DetailLayers().Deserialize(reader));
            }
        }

        [Fact]
        public void VersionOneLineLayerKeepsTheLaterFieldsAtTheirDefaults()
        {
            // The version 1 layout: version, name, visibility, an int, and pen style. Nothing
            // follows the pen style.
            var data = Streams.Write(w =>
            {
                w.Write(1);
                w.Write("Sump");
                w.Write(false);
                w.Write(3);
                w.Write((int)LineEnum.PenStyleConstant.DASHEDX2);
            });
            // Values set before reading, to show that fields missing from a version 1 stream are
            // left as they were.
            var layer = new DetailLineLayer { LineTypeScale = 10, PenSystemColor = Color.Red };

            Streams.Read(data, layer.Deserialize);

            Assert.Equal(new object[] { "Sump", false, LineEnum.PenStyleConstant.DASHEDX2, 10.0, Color.Red },
                new object[] { layer.Name, layer.IsVisible, layer.PenStyleType, layer.LineTypeScale, layer.PenSystemColor });
        }

        [Fact]
        public void VersionOneTableLayerHasNoSymbol()
        {
            var data = Streams.Write(w =>
            {
                w.Write(1);
                w.Write("Invert level");
                w.Write(false);
            });
            var layer = new TableLayer();

            Streams.Read(data, layer.Deserialize);

            // A version 1 stream carries no symbol, so Symbol comes out empty.
            Assert.Equal(new object[] { string.Empty, "Invert level", false }, new object[] { layer.Symbol, layer.Description, layer.IsVisible });
        }

        [Fact]
        public void NormalizeTextSetsOneWidthFactorOnEveryTextLayer()
        {
            var layers = new DetailLayers().TextLayers;

            TextDetailLayerUpdate<TextLayerEnum>.NormalizeText(layers, 1, 2);

            // Every text layer gets the width factor 2.
            Assert.All(layers.Values, l => Assert.Equal(2, l.WidthFactor));
        }
    }
}
