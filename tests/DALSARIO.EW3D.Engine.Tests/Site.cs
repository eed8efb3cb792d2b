using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.EW3D.Data.Parameters;
using DALSARIO.EW3D.Data.Parameters.Design;
using DALSARIO.EW3D.Data.Result;
using DALSARIO.EW3D.Engine.Compatibility;
using DALSARIO.EW3D.Engine.Inquiry;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data.Async;

namespace DALSARIO.EW3D.Engine.Tests
{
    /// <summary>
    /// Shared ground, in millimetres as the engine works: 100 m x 100 m rising 0.1 in x
    /// (z = 0.1 x), as two triangles, and flat pads on it.
    /// </summary>
    internal static class Site
    {
        public static ElementCoordinate3D Surface(Func<double, double> z) => ElementCoordinate3D.ConvertToElemCoord(
            new Plane3D(new Point3D(0, 0, z(0)), new Point3D(100000, 0, z(100000)), new Point3D(100000, 100000, z(100000))),
            new Plane3D(new Point3D(0, 0, z(0)), new Point3D(100000, 100000, z(100000)), new Point3D(0, 100000, z(0))));

        public static ElementCoordinate3D SlopingTerrain() => Surface(x => 0.1 * x);

        public static PolygonD Square(double x0, double y0, double x1, double y1) =>
            new PolygonD(new PointD(x0, y0), new PointD(x1, y0), new PointD(x1, y1), new PointD(x0, y1));

        /// <summary>A flat platform as the user enters it, with the given slope on every edge.</summary>
        public static Platform Pad(double x0, double y0, double x1, double y1, double z, SlopeProperties slope = null) =>
            new Platform(Square(x0, y0, x1, y1), z, slope ?? SlopeProperties.None) { Mark = "P" + x0 };

        /// <summary>Records what the verifications would show.</summary>
        public sealed class Displays<T> : MiTS.Common.Data.Verification.IEntityDisplayFactory<T>
        {
            public List<T> Shown { get; } = new List<T>();
            public MiTS.Common.Data.Verification.IEntityDisplay Create(T entity) => new Shower(() => Shown.Add(entity));
            private sealed class Shower : MiTS.Common.Data.Verification.IEntityDisplay
            {
                private readonly Action _show;
                public Shower(Action show) => _show = show;
                public void Display(object parameter = null) => _show();
            }
        }

        public static Boundary Zone(string mark, double x0, double x1, double topSoilDepth) =>
            new Boundary(Square(x0, x0, x1, x1)) { Mark = mark, TopSoilDepth = topSoilDepth };

        /// <summary>Entered platforms as the engine takes them, snap rounded at 1 mm.</summary>
        public static SnapRoundedData Snap(params Platform[] pads)
        {
            var platforms = new PlatformCollection();
            platforms.AddRange(pads);
            return PlatformSnapRoundConverter.Convert(platforms, new BoundaryCollection(), new EffectivePlatformCollection(),
                new SlopeGeneration(), new Kernel(), 1);
        }

        public static Dictionary<EWData.Platform, List<EWData.SubPlatform2>> WithoutSlopes(IEnumerable<EWData.Platform> platforms) =>
            platforms.ToDictionary(p => p, p => new List<EWData.SubPlatform2>());

        /// <summary>
        /// A soil profile with no boreholes. Its constructor subscribes through WPF's weak-event
        /// managers, which Mono lacks, so it is made without it: the object and its overlay
        /// calculation get only their base constructors.
        /// </summary>
        public static SoilProfileGenerator NoBoreholes()
        {
            var generator = Bare<SoilProfileGenerator>(typeof(ObservableObject), new object[0]);
            var overlay = Bare<SoilProfileGenerator.SoilLayerOverlayMeshCompute>(typeof(AsyncCalculation<ElementCoordinate3D>), new object[] { "overlay", null });
            typeof(SoilProfileGenerator).GetField("<OverlayMeshCompute>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(generator, overlay);
            return generator;
        }

        private static T Bare<T>(Type baseType, object[] args)
        {
            var obj = System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(T));
            baseType.GetConstructors(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                .Single(c => c.GetParameters().Length == args.Length).Invoke(obj, args);
            return (T)obj;
        }
    }
}
