/*
 * Describes one point with a stripped ground level, a topsoil thickness, a stack of extra soil
 * layers and a PlZ level. It derives each layer's elevation and the thickness of each layer that
 * lies above PlZ. ZLevels walks down from the stripped level by each layer depth, and
 * DepthPerLayer clips consecutive levels against PlZ. The layer list is persisted through a
 * private wrapper type that writes each mark and depth.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.EW3D.Data.Parameters;
using DALSARIO.Geometry;
using DALSARIO.Library.Serialization;
using static DALSARIO.MiTS.Common.Data.Serialization.LegacySerialization;

namespace DALSARIO.EW3D.Data.Volume
{
    public class PointOglplEx : IMESSerializable
    {
        public double X { get; private set; }
        public double Y { get; private set; }
        public double PlZ { get; private set; }
        public double StrippedGL { get; private set; }
        public double TopSoil { get; private set; }

        /// <summary>
        /// Sum of the stripped level and the topsoil thickness, for example 99.5 + 0.3 = 99.8.
        /// </summary>
        public double OGL => StrippedGL + TopSoil;

        /// <summary>
        /// The first level is StrippedGL under the default soil mark, and each extra layer lowers
        /// the running level by its depth. StrippedGL 100 with layers (A,2) and (B,3) yields
        /// (default,100), (A,98), (B,95).
        /// </summary>
        public IEnumerable<(string mark, double z)> ZLevels 
        {
            get
            {
                var currZ = StrippedGL;
                yield return (SoilType.Default.Mark, currZ);
                foreach (var depth in this.ExtraLayerDepths)
                {
                    currZ -= depth.depth;
                    yield return (depth.mark, currZ);
                }
            }
        }

        public List<(string mark, double depth)> ExtraLayerDepths {get; private set;}

        /// <summary>
        /// Each layer runs from its own level down to the next level, with that bottom raised to
        /// PlZ if it lies lower, and the result is floored at 0. The last layer runs down to PlZ.
        /// With PlZ 97 and the levels above this gives default 2, A 1, and B 0, since B's top of 95
        /// already lies below 97.
        /// </summary>
        public IEnumerable<(string mark, double depth)> DepthPerLayer
        {
            get 
            {
                var zLevelList = this.ZLevels.ToList();

                for (int i = 0; i < zLevelList.Count-1; i++)
                {
                    var currDepth = zLevelList[i];
                    var nextZlevel = zLevelList[i + 1];

                    yield return (currDepth.mark, System.Math.Max(0, currDepth.z - System.Math.Max(nextZlevel.z, this.PlZ)));
                }

                yield return (zLevelList.Last().mark, System.Math.Max(0, zLevelList.Last().z-this.PlZ));
            }
        }

        /// <summary>
        /// Starts with an empty layer list, so ZLevels yields only the stripped level.
        /// </summary>
        public PointOglplEx(): this(PointD.Empty, default, default, new(), default)
        {}

        public PointOglplEx(PointD pt, double strippedGL, double topSoil, List<(string mark, double depth)> depths, double plz)
            : this(pt.X, pt.Y, strippedGL, topSoil, depths, plz)
        {}

        public PointOglplEx(double x, double y, double strippedGL, double topSoil, List<(string mark, double depth)> extraLayerDepths, double plz)
        {
            this.X = x;
            this.Y = y;
            
            this.StrippedGL = strippedGL;
            this.ExtraLayerDepths = extraLayerDepths;
            
            this.PlZ = plz;
            this.TopSoil = topSoil;
        }

        public uint Version=>2;

        public void Serialize(IMESSerializer writer)
        {
            // Field order must match Deserialize. TopSoil comes last because version 1 streams end
            // after PlZ.
            writer.Write(this.X);
            writer.Write(this.Y);
            writer.Write(this.StrippedGL);
            
            var extralayerDepths = this.ExtraLayerDepths.Select(dd=>new ValueTupleWrapper(dd)).ToList();
            writer.Write(extralayerDepths);

            writer.Write(this.PlZ);
            writer.Write(this.TopSoil);
        }
        public void Deserialize(IMESDeserializer reader, uint version)
        {
            this.X = reader.ReadDouble();
            this.Y = reader.ReadDouble();
            this.StrippedGL = reader.ReadDouble();
            
            var ea = reader.ReadList<ValueTupleWrapper>();
            this.ExtraLayerDepths = ea?.Select(rr=>rr.MyValueTuple).ToList();

            this.PlZ = reader.ReadDouble();
            // Version 1 streams lack TopSoil, so it keeps its current value.
            if (version == 1) return;

            this.TopSoil = reader.ReadDouble();
        }

        /// <summary>
        /// Carries one (mark, depth) pair so the layer list can pass through the reader's and
        /// writer's list methods. Its parameterless constructor starts from a default pair.
        /// </summary>
        private class ValueTupleWrapper : IMESSerializable
        {
            public (string mark, double depth) MyValueTuple {get; private set;}

            public ValueTupleWrapper() : this(default)
            { }

            public ValueTupleWrapper((string mark, double depth) valueTuple)
            {
                this.MyValueTuple = valueTuple;
            }

            public uint Version => 1;
            public void Serialize(IMESSerializer writer)
            {
                writer.Write(this.MyValueTuple.mark);
                writer.Write(this.MyValueTuple.depth);
            }

            public void Deserialize(IMESDeserializer reader, uint version)
            {
                var mark = reader.ReadString();
                var depth = reader.ReadDouble();
                
                this.MyValueTuple = (mark, depth);
            }
        }
    }
}
