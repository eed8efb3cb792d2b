using System;
using System.Linq;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.Data.Plotter;
using DALSARIO.MiTS.Common.Data.UserSettings;
using DALSARIO.MiTS.Common.UI.SF.Converters;
using DALSARIO.MiTS.Common.UI.SF.Extensions;
using DALSARIO.MiTS.Common.UI.SF.Plotters;
using DALSARIO.MiTS.Common.UI.SF.ThreeDView;
using DALSARIO.MiTS.Common.UI.SF.WpfUtilities;
using DALSARIO.Parameters;
using DALSARIO.Utilities.Measurements;
using devDept.Geometry;
using Xunit;
using VmDockState = DALSARIO.MiTS.Common.VM.WpfUtilities.Docking.DockState;
using SfDockState = Syncfusion.Windows.Tools.Controls.DockState;
using Mesh = devDept.Eyeshot.Entities.Mesh;

namespace DALSARIO.MiTS.Common.UI.SF.Tests
{
    /// <summary>Values of the view models turned into what the views and libraries show, and back.</summary>
    public class ConverterTests
    {
        [Fact]
        public void DockStatesMapBothWays()
        {
            foreach (var state in new[] { VmDockState.Unknown, VmDockState.Document, VmDockState.Floating, VmDockState.Hidden, VmDockState.Docked })
                Assert.Equal(state, state.ConvertState().ConvertState());
            // Unknown becomes AutoHidden and comes back as Unknown, so the round trip holds.
            Assert.Equal(SfDockState.AutoHidden, VmDockState.Unknown.ConvertState());
            // States the docking manager has no counterpart for are refused.
            Assert.Throws<ArgumentException>(() => VmDockState.Closed.ConvertState());
            Assert.Equal(Syncfusion.Windows.Tools.Controls.DockSide.Bottom, DALSARIO.MiTS.Common.VM.WpfUtilities.Docking.DockSide.Bottom.ConvertSide());
        }

        [Fact]
        public void MeasurementUnitsMapToDrawingAndModelUnits()
        {
            Assert.Equal(VectorDraw.Professional.vdObjects.vdDocument.InsUnitsEnum.Feet, Unit.Feet.ToInsUnitsEnum());
            Assert.Equal(linearUnitsType.Millimeters, Unit.Millimeter.ToLinearUnitsType());
            // Units without a counterpart are refused rather than guessed.
            Assert.Throws<NotImplementedException>(() => Unit.Centimeter.ToInsUnitsEnum());
            Assert.Throws<NotImplementedException>(() => Unit.None.ToLinearUnitsType());
        }

        [Fact]
        public void LayerEdgeStylesMapToMeshEdgeStyles()
        {
            Assert.Equal(Mesh.edgeStyleType.None, EdgeStyleConverter.Convert(EdgeStyleType.None));
            Assert.Equal(Mesh.edgeStyleType.Sharp, EdgeStyleConverter.Convert(EdgeStyleType.Sharp));
            Assert.Equal(Mesh.edgeStyleType.Free, EdgeStyleConverter.Convert(EdgeStyleType.Free));
        }

        [Fact]
        public void TitleBlockMarginsAreGivenToThePrinterInHundredthsOfAnInch()
        {
            // Margins are read as millimetres. 254 mm is 10 in, which is 1000 hundredths. 10 mm is
            // 39.37, given as 39, and 25 mm is 98.43, given as 98.
            var margin = new PlotDimSettings { Left = 254, Top = 0, Right = 10, Bottom = 25 };
            var context = new TitleBlockDrawingContext(null, null, PaperType.A0, margin, new PlotDimSettings());

            var printer = context.Margin_In_Hundred_Inches;

            Assert.Equal(new uint[] { 1000, 0, 39, 98 }, new[] { printer.Left, printer.Top, printer.Right, printer.Bottom });
        }

        [Fact]
        public void NullableEnumSourceOffersAnEmptyChoiceBeforeTheValues()
        {
            // Nothing from the service provider is needed here.
            var values = (Array)new EnumBindingSourceExtension(typeof(DayOfWeek?)).ProvideValue(null);

            // The null choice comes first, and the values follow in declaration order.
            Assert.Equal(new object[] { null, DayOfWeek.Sunday, DayOfWeek.Monday }, values.Cast<object>().Take(3));
        }
    }
}
