using System;
using System.Collections.Generic;
using System.IO;
using DALSARIO.Dranet.DranetEngine.DrainInfo;
using DALSARIO.Dranet.DranetEngine.Materials;
using DALSARIO.Geometry;
using Xunit;
using static DALSARIO.Dranet.DranetEngine.Tests.Network;
using Params = DALSARIO.Parameters.DraNet;

namespace DALSARIO.Dranet.DranetEngine.Tests
{
    /// <summary>
    /// Hydraulics of single drains: materials, sections, water depth, gradients, saving.
    /// </summary>
    public class DrainTests
    {
        // 60 m from invert 99000 down to 98700: 1 in 200.
        private static Box Box600(double caHectare)
        {
            var drain = Box("AB", End(Sump("A", 0, 100000), 99000), End(Sump("B", 60000, 99500), 98700), caHectare, 600);
            drain.H = 450;
            return drain;
        }

        [Fact]
        public void CompositeMaterialsCombineByHortonEinstein()
        {
            var drain = Box600(0);
            drain.Properties.ManningCoeffs = new ManningCoefficientBox(CompositeManningEq.HortonEinstein, 0.015, 0.012, 0.015);

            // Wetted 400 mm walls (450 less 50 freeboard) and a 600 mm base:
            // n = ((2 x 400 x 0.015^1.5 + 600 x 0.012^1.5) / 1400)^(2/3) = 0.0137547.
            Assert.Equal(0.0137547, drain.Properties.ManningCoefficient(drain), 7);
            // At 1 in 100: R = 0.24 / 1.4 = 0.171429 m, v = 0.308580 x 0.1 / 0.0137547 = 2.24356 m/s.
            Assert.Equal(2.24356, drain.Velocity(0.01), 5);
            drain.Properties.ManningCoeffs.SetUniformValue(0.013);
            Assert.Equal(0.013, drain.Properties.ManningCoefficient(drain), 12);
        }

        [Fact]
        public void SectionsGiveTheirWettedAreaAndPerimeter()
        {
            // Half round W2 = 300 under 450 mm walls, 600 mm deep at its end, 50 mm freeboard:
            // H1 = 600 - 150 = 450, A = (400 x 450 + pi/2 x 150^2) / 1e6, P = 2 x 400 + 150 + 150 pi.
            var halfRound = new HalfRound(End(Sump("A", 0, 100000), 99300), End(Sump("B", 50000, 99500), 98900),
                new Params.Drain.HalfRoundDrain(), Rain(0), "") { W1 = 450, W2 = 300, FreeBoard = 50 };
            Assert.Equal(450, halfRound.H1);
            Assert.Equal(0.2153429, halfRound.FlowAreaM2, 7);
            Assert.Equal(1.4212389, halfRound.WettedPerimeterM, 7);
            Assert.Equal(200, halfRound.MinH);
            // Two 600 mm pipes with 100 mm freeboard: the water line is 200 mm above the centre,
            // wetted angle 2 pi - 2 acos(200 / 300) = 4.601048, A = 2 x (4.601048 - sin) x 300^2 / 2.
            var pipe = new PipeCulvert(End(Sump("A", 0, 100000), 98000), End(Sump("B", 50000, 99500), 97800),
                new Params.Drain.PipeCulvertDrain(), Rain(0), "", 2, 300, 50) { InnerDiameter = 600, FreeBoard = 100 };
            Assert.Equal(4.601048, pipe.Omega, 6);
            Assert.Equal(2 * 0.2517685, pipe.FlowAreaM2, 7);
            Assert.Equal(2 * 1.3803144, pipe.WettedPerimeterM, 7);
            // Cover over the pipe at the shallower end: 99500 - 97800 - 600 - 50.
            Assert.Equal(1050, pipe.CoverDepth, 9);
            Assert.Equal(950, pipe.MinH);
        }

        [Fact]
        public void WaterDepthAndGradientsFollowManning()
        {
            // 0.36 ha at 100 mm/h gives 0.1 m3/s in a 600 mm wide box at 1 in 200. Depth d solves
            // 0.6 d (0.6 d / (2 d + 0.6))^(2/3) x 0.070711 / 0.013 = 0.1: d = 0.14458 m.
            var drain = Box600(0.36);
            drain.CulmulativeCA = 0.36;
            Assert.Equal(0.14458, drain.MaxWaterDepth(), 4);
            Assert.Equal(99000 + 144.58, drain.MaxWaterElevationStartIL(), 1);
            // The gradient for 1.5 m/s full to the freeboard: (0.013 x 1.5 / 0.171429^(2/3))^2.
            Assert.Equal(Math.Pow(0.013 * 1.5 / Math.Pow(0.24 / 1.4, 2 / 3.0), 2), drain.ComputeGradient(1.5).Value, 9);
            Assert.Equal(98700, drain.EndIL);
            // The gradient at which it just carries 0.1 m3/s: (0.1 / (0.24 x 0.308580 / 0.013))^2.
            Assert.Equal(Math.Pow(0.1 / (0.24 * Math.Pow(0.24 / 1.4, 2 / 3.0) / 0.013), 2), drain.MinGradientDueToCapacity(), 9);
            // With no flow there is nothing to limit.
            Assert.Equal(0, Box600(0).ComputeMinGradient(0.6).Value);
            Assert.Equal(double.MaxValue, Box600(0).ComputeMaxGradient(3).Value);
        }

        [Fact]
        public void DrainsAreSavedAndReadBackWithTheirTypes()
        {
            var box = Box600(0.36);
            box.Properties.ManningCoeffs = new ManningCoefficientBox(CompositeManningEq.HortonEinstein, 0.015, 0.012, 0.015);
            box.IntermediatePoints = new List<PointD> { new PointD(30000, 5000) };
            box.CascadeDrainInfo = new CascadingDrain(500, 60000, 0.01, 99000, 97000);
            box.CascadeDrainInfo.Compute();
            var pipe = new PipeCulvert(End(Sump("B", 60000, 99500), 98000), End(Sump("C", 90000, 99000), 97800, false),
                new Params.Drain.PipeCulvertDrain(), Rain(0.2), "Concrete", 2, 300, 50) { Mark = "BC", InnerDiameter = 600, FreeBoard = 100 };
            pipe.Properties = new DrainPhysicalProperties { ManningCoeffs = new ManningCoefficientPipeCulvert(0.012) };
            var stream = new MemoryStream();
            new Result(box, pipe).Serialize(new BinaryWriter(stream));
            stream.Position = 0;
            var result = new Result();

            result.Deserialize(new BinaryReader(stream));

            var readBox = Assert.IsType<Box>(result.DrainList[0]);
            var readPipe = Assert.IsType<PipeCulvert>(result.DrainList[1]);
            Assert.Equal(("AB", 600.0, 450.0, 99000.0, 98700.0), (readBox.Mark, readBox.W, readBox.H, readBox.StartIL, readBox.EndIL));
            Assert.Equal(box.Length, readBox.Length, 9);
            Assert.Equal(0.36, readBox.CA, 12);
            Assert.Equal(box.Properties.ManningCoefficient(box), readBox.Properties.ManningCoefficient(readBox), 12);
            Assert.IsType<Params.Drain.BoxDrain>(readBox.DrainConfig);
            Assert.Equal(box.CascadeDrainInfo.StepNumber, readBox.CascadeDrainInfo.StepNumber);
            Assert.Equal((600.0, 2u, 950.0, "Concrete", false), (readPipe.InnerDiameter, readPipe.NOpening, readPipe.MinH, readPipe.PartFamilyName, readPipe.EndNodeIL.Iterate));
            Assert.Equal(0.012, readPipe.Properties.ManningCoefficient(readPipe));
        }

        [Fact]
        public void PipeCulvertSavedInVersion3IsReadBack()
        {
            var pipe = new PipeCulvert(End(Sump("A", 0, 100000), 98000), End(Sump("B", 50000, 99500), 97800),
                new Params.Drain.PipeCulvertDrain(), Rain(0), "", 2, 300, 50) { InnerDiameter = 600 };
            var current = new MemoryStream();
            pipe.Serialize(new BinaryWriter(current));
            // Version 3 is version 4 with H after the diameter: the last 20 bytes are the cover,
            // the wall thickness and the barrel count.
            var bytes = current.ToArray();
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            writer.Write(3);
            writer.Write(bytes, 4, bytes.Length - 24);
            writer.Write(pipe.H);
            writer.Write(bytes, bytes.Length - 20, 20);
            stream.Position = 0;
            var read = new PipeCulvert();

            read.Deserialize(new BinaryReader(stream));

            // Cover 300 + wall 50 + diameter 600.
            Assert.Equal((600.0, 2u, 950.0), (read.InnerDiameter, read.NOpening, read.MinH));
        }
    }
}
