/*
 * Builds the layers of the 3D view, each a MultiColorLayer named after a LayerNames member and
 * coloured by a single colour or a two-colour gradient, with several hidden by default. Layers
 * enumerates the layers in a display order that differs from the serialization order. Serialize
 * writes the layers in a fixed stream order. Deserialize reads them back by version into the
 * constructed instances, then applies DataCorrection and completes each layer's properties against
 * a freshly constructed default set.
 */
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.Data.Parameters;
using System.Collections.Generic;
using System.Windows.Media;

namespace DALSARIO.EW3D.Data.Parameters.Layers
{
    /// <summary>
    ///3Dクラスのレイヤクラス
    /// </summary>
    public class ThreeDLayers : IMESSerializable, IThreeDLayers
    {
        /// <summary>
        ///地形レイヤ
        /// </summary>
        public MultiColorLayer Terrain { get; }

        /// <summary>
        /// 地形（元データ）レイヤ
        /// </summary>
        public MultiColorLayer OriginalTerrain { get; }

        /// <summary>
        ///曲線レイヤ
        /// </summary>
        public MultiColorLayer Contours { get; }

        /// <summary>
        ///点群
        /// </summary>
        public MultiColorLayer PointCloud { get; }

        /// <summary>
        ///道路レイヤ
        /// </summary>
        public MultiColorLayer Road { get; }

        /// <summary>
        ///住宅レイヤ
        /// </summary>
        public MultiColorLayer Residential { get; }

        /// <summary>
        ///調整池レイヤ
        /// </summary>
        public MultiColorLayer Pond { get; }

        /// <summary>
        /// 境界
        /// </summary>
        public MultiColorLayer Boundary { get; }

        /// <summary>
        ///切土
        /// </summary>
        public MultiColorLayer CutLine { get; }

        /// <summary>
        /// ボーリング
        /// </summary>
        public MultiColorLayer BoreHole { get; }

        /// <summary>
        ///その他
        /// </summary>
        public MultiColorLayer Others { get; }

        /// <summary>
        ///法面レイヤ
        /// </summary>
        public MultiColorLayer Slope { get; }

        /// <summary>
        ///壁レイヤ
        /// </summary>
        public MultiColorLayer Wall { get; }

        /// <summary>
        /// 土砂層レイヤ
        /// </summary>
        public MultiColorLayer NormalSoilLayer { get; }

        /// <summary>
        /// 岩盤層レイヤ
        /// </summary>
        public MultiColorLayer RockSoilLayer { get; }

        /// <summary>
        ///水位レイヤ
        /// </summary>
        public MultiColorLayer WaterLevel { get; }

        /// <summary>
        /// 斜面機械区分用レイヤ
        /// </summary>
        public MultiColorLayer SlopeClassification { get; }

        /// <summary>
        /// 水流線系地物
        /// </summary>
        public MultiColorLayer StreamLine { get; }

        /// <summary>
        /// 汚濁流域系地物
        /// </summary>
        public MultiColorLayer Catchment { get; }

        uint IMESSerializable.Version => 11u;

        /// <summary>
        /// すべてのレイヤ
        /// </summary>
        public IEnumerable<MultiColorLayer> Layers
        {
            get
            {
                // The iterator reads the get-only properties on each enumeration and yields the
                // constructed layers in this order. EnsureProperties pairs this sequence with the
                // same sequence from a new instance, so the order only has to agree with itself,
                // not with Serialize.
                yield return Terrain;
                yield return OriginalTerrain;
                yield return SlopeClassification;
                yield return PointCloud;
                yield return Contours;
                yield return CutLine;
                yield return BoreHole;
                yield return Road;
                yield return Boundary;
                yield return Residential;
                yield return Pond;
                yield return Others;
                yield return Slope;
                yield return Wall;
                yield return WaterLevel;
                yield return StreamLine;
                yield return Catchment;
                yield return NormalSoilLayer;
                yield return RockSoilLayer;
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ThreeDLayers()
        {
            // Property and enum member names do not always match: Boundary uses Boundaries,
            // CutLine uses CutLines, BoreHole uses BoreHoles, NormalSoilLayer uses NormalSoil and
            // RockSoilLayer uses Rock.
            Terrain = new MultiColorLayer(LayerNames.Terrain.ToString(), new ColorGradient(Colors.Blue, Colors.Red));
            Contours = new MultiColorLayer(LayerNames.Contours.ToString(), new SingleColor(Colors.Blue));
            PointCloud = new MultiColorLayer(LayerNames.PointCloud.ToString(), new SingleColor(Colors.Blue));
            Road = new MultiColorLayer(LayerNames.Road.ToString(), new ColorGradient(Colors.LightGray, Colors.DarkGray));
            Residential = new MultiColorLayer(LayerNames.Residential.ToString(), new ColorGradient(Colors.OrangeRed, Colors.DarkRed));
            Pond = new MultiColorLayer(LayerNames.Pond.ToString(), new ColorGradient(Colors.LightGreen, Colors.DarkGreen));
            Others = new MultiColorLayer(LayerNames.Others.ToString(), new ColorGradient(Colors.LightGreen, Colors.DarkGreen));
            Slope = new MultiColorLayer(LayerNames.Slope.ToString(), new SingleColor(Colors.Chocolate));
            Wall = new MultiColorLayer(LayerNames.Wall.ToString(), new ColorGradient(Colors.Blue, Colors.Salmon));
            WaterLevel = new MultiColorLayer(LayerNames.WaterLevel.ToString(), new SingleColor(Colors.DeepSkyBlue));
            // The layers given IsVisible = false here start hidden: SlopeClassification, CutLine,
            // BoreHole, StreamLine, Catchment and OriginalTerrain. The rest keep the
            // MultiColorLayer default.
            SlopeClassification = new MultiColorLayer(LayerNames.SlopeClassification.ToString(), new SingleColor(Colors.DeepSkyBlue))
            {
                IsVisible = false,
            };
            Boundary = new MultiColorLayer(LayerNames.Boundaries.ToString(), new SingleColor(Colors.YellowGreen));
            CutLine = new MultiColorLayer(LayerNames.CutLines.ToString(), new SingleColor(Colors.Yellow))
            {
                IsVisible = false,
            };
            BoreHole = new MultiColorLayer(LayerNames.BoreHoles.ToString(), new SingleColor(Colors.Brown))
            {
                IsVisible = false,
            };
            // StreamLine is the only layer given explicit LineProperties here. Its Scale of 1 is
            // also what DataCorrection assigns for streams up to version 6.
            StreamLine = new MultiColorLayer(LayerNames.StreamLine.ToString(), new SingleColor(Colors.DeepSkyBlue))
            {
                IsVisible = false,
                LineProperties = new LineProperties() { Scale = 1 },
            };
            Catchment = new MultiColorLayer(LayerNames.Catchment.ToString(), new ColorGradient(Colors.Blue, Colors.Red))
            {
                IsVisible = false,
            };
            // NormalSoilLayer and RockSoilLayer appear in Layers but not in Serialize or
            // Deserialize, so after loading they keep the values set here, as completed by
            // EnsureProperties.
            NormalSoilLayer = new MultiColorLayer(LayerNames.NormalSoil.ToString(), new SingleColor(Colors.LawnGreen));
            RockSoilLayer = new MultiColorLayer(LayerNames.Rock.ToString(), new SingleColor(Colors.DarkGray));
            OriginalTerrain = new MultiColorLayer(LayerNames.OriginalTerrain.ToString(), new SingleColor(Colors.DarkGray))
            {
                IsVisible = false,
            };
        }

        #region Serialization

        /// <summary>
        /// The write order is the stream format that Deserialize reads back item by item, so new
        /// layers can only be appended at the end.
        /// </summary>
        void IMESSerializable.Serialize(DALSARIO.Library.Serialization.IMESSerializer writer)
        {
            writer.Write(Terrain);
            writer.Write(Contours);
            writer.Write(Road);
            writer.Write(Residential);
            writer.Write(Pond);
            writer.Write(Others);
            writer.Write(Slope);
            writer.Write(Wall);
            writer.Write(WaterLevel);
            writer.Write(SlopeClassification);
            writer.Write(PointCloud);
            writer.Write(StreamLine);

            //Ver.6
            writer.Write(Catchment);

            //Ver.8
            writer.Write(Boundary);

            //Ver.9
            writer.Write(CutLine);

            //Ver.10
            writer.Write(BoreHole);

            //Ver.11
            writer.Write(OriginalTerrain);
        }
        /// <summary>
        /// 検討図の各Layerのプロパティを初期化する
        /// 読み込みのみ実施
        /// </summary>
        /// <param name="version"></param>
        private void DataCorrection(uint version)
        {
            // For version 6, StreamLine has just been read, and its loaded Scale is replaced by 1.
            // For versions 5 and below, StreamLine is not in the stream, so this reassigns the
            // constructor's 1. From version 7 on, the loaded Scale is kept.
            if (version <= 6u)
            {
                StreamLine.LineProperties.Scale = 1;
            }
        }
        /// <summary>
        /// Items an older version lacks keep their constructor values. Example: for version 7 it
        /// reads the nine layers through WaterLevel, then SlopeClassification, PointCloud,
        /// StreamLine and Catchment, and returns before Boundary. CutLine, BoreHole and
        /// OriginalTerrain stay at their defaults.
        /// </summary>
        void IMESSerializable.Deserialize(DALSARIO.Library.Serialization.IMESDeserializer reader, uint version)
        {
            try
            {
                reader.ReadObject(Terrain);
                reader.ReadObject(Contours);
                reader.ReadObject(Road);
                reader.ReadObject(Residential);
                reader.ReadObject(Pond);
                reader.ReadObject(Others);
                reader.ReadObject(Slope);
                reader.ReadObject(Wall);
                reader.ReadObject(WaterLevel);
                // Besides the discard, versions 2 and 3 both return at the next check, so they end
                // after WaterLevel. Version 1 also reads nothing past WaterLevel here.
                if (version == 2u)
                {
                    //Ver.2から削除されたため、Versionが2のときは読み飛ばす
                    reader.ReadObject<MultiColorLayer>();
                    reader.ReadObject<MultiColorLayer>();
                }
                if (version <= 3u) return;
                reader.ReadObject(SlopeClassification);
                if (version <= 4u) return;
                reader.ReadObject(PointCloud);
                // StreamLine and Catchment are both read from version 6 on. Version 7 adds nothing
                // to this stream, which is why the next stop is at 7 and Boundary needs version 8.
                if (version <= 5u) return;
                reader.ReadObject(StreamLine);
                reader.ReadObject(Catchment);
                if (version <= 7u) return;
                reader.ReadObject(Boundary);
                if (version <= 8u) return;
                reader.ReadObject(CutLine);
                if (version <= 9u) return;
                reader.ReadObject(BoreHole);
                if (version <= 10u) return;
                reader.ReadObject(OriginalTerrain);
            }
            finally
            {
                // DataCorrection runs before EnsureProperties. Because both sit in finally, they
                // also run after an early return or a failed read. The new ThreeDLayers supplies
                // constructor defaults in the order of Layers.
                DataCorrection(version);
                //保存されていたほうの各レイヤのプロパティを初期化する
                DALSARIO.MiTS.Common.Data.Layers.SerializationHelper.EnsureProperties(Layers, new ThreeDLayers().Layers);
            }
        }

        #endregion

        /// <summary>
        /// レイヤ名
        /// 新規項目を追加する場合はこの列挙型の末尾に追加してください
        /// </summary>
        public enum LayerNames
        {
            /// <summary>
            /// Only the ToString names of these members are used in this class, so renaming a
            /// member renames its layer.
            /// </summary>
            Terrain,
            Contours,
            PointCloud,
            Road,
            Residential,
            Pond,
            Others,
            Slope,
            Wall,
            WaterLevel,
            SlopeClassification,
            Boundaries,
            CutLines,
            BoreHoles,
            StreamLine,
            Catchment,
            NormalSoil,
            Rock,
            OriginalTerrain,
        }
    }
}
