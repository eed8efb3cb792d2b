/*
 * Holds the fixed set of layers for the input drawing. Each layer is built by a property
 * initializer with a name, a colour, a true flag and, for some layers, text, line or hatch
 * settings. Each layer is exposed as a concrete Layer and, through explicit interface members, as
 * ILayer. Serialization writes the shared CommonLayers, each layer property and LayoutSettings in
 * one fixed order. Deserialization reads them back into the same instances in that order and stops
 * early for older stream versions, so items added later keep their initializer values. After
 * reading, the loaded layers are passed together with a freshly built default set to a helper that
 * completes their properties.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.Parameters;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace DALSARIO.EW3D.Data.Parameters.Layers
{
    /// <summary>
    /// 入力図用のレイヤクラス
    /// </summary>
    public class InputLayers : ObservableObject, IInputLayers, IMESSerializable
    {
        /// <summary>
        /// 共通レイヤ
        /// </summary>
        public CommonLayers CommonLayers { get; } = new CommonLayers();

        /// <summary>
        /// 選択
        /// </summary>
        public Layer Selection { get => CommonLayers.Selection; }

        /// <summary>
        /// Explicit ILayer members like this one hand IInputLayers callers the same instance as the
        /// public property. Selection has no backing field of its own: it is reached through
        /// CommonLayers and has no separate entry in Serialize, so it is written and read only as
        /// part of CommonLayers.
        /// </summary>
        ILayer DALSARIO.MiTS.Common.Data.Parameters.IInputLayers.Selection => Selection;

        /// <summary>
        /// 外周線
        /// </summary>
        public Layer Platform { get; } = new Layer("Platform", Colors.Green, true)
        {
            TextProperties = new TextProperties() { Height = 1000 },
            LineProperties = new LineProperties(),
        };

        /// <summary>
        /// Each explicit member returns the concrete Layer, so a change to a property's initializer
        /// affects both the Layer and the ILayer view of that layer.
        /// </summary>
        ILayer IInputLayers.Platform => Platform;

        /// <summary>
        /// 【高さ指定計画】高さ調整時に途中平場が見えるように追加
        /// </summary>
        public Layer IntermediatePlatform { get; } = new Layer("Intermediate Platform", Colors.White, true)
        {
            TextProperties = new TextProperties() { Height = 1000 },
            LineProperties = new LineProperties(),
        };

        ILayer IInputLayers.IntermediatePlatform => IntermediatePlatform;

        /// <summary>
        /// 有効平場
        /// </summary>
        public Layer EffectivePlatform { get; } = new Layer("Effective Platform", Colors.RosyBrown, true)
        {
            TextProperties = new TextProperties() { Height = 1000 },
            LineProperties = new LineProperties(),
            HatchProperties = new HatchProperties() { Pattern = SolidEnum.HatchPattern.ANSI33 },
        };

        ILayer IInputLayers.EffectivePlatform => EffectivePlatform;

        /// <summary>
        /// 平場
        /// </summary>
        public Layer PlatformFill { get; } = new Layer("Platform Fill", Colors.Green, true);

        ILayer IInputLayers.PlatformFill => PlatformFill;

        /// <summary>
        /// 調整池平場
        /// </summary>
        public Layer PondPlatform { get; } = new Layer("Pond Platform", Colors.Blue, true);

        ILayer IInputLayers.PondPlatform => PondPlatform;

        /// <summary>
        /// 固定高
        /// </summary>
        public Layer FixHeight { get; } = new Layer("Fix Height Platform", Colors.Blue, true)
        {
            TextProperties = new TextProperties() { Height = 1000 },
        };

        ILayer IInputLayers.FixHeight => FixHeight;

        /// <summary>
        /// 固定高平場
        /// </summary>
        public Layer FixHeightFill { get; } = new Layer("Fix Height Platform Fill", Colors.Blue, true);

        ILayer IInputLayers.FixHeightFill => FixHeightFill;

        /// <summary>
        /// 境界
        /// </summary>
        public Layer Boundary { get; } = new Layer("Boundary", Colors.Yellow, true)
        {
            LineProperties = new LineProperties(),
        };

        ILayer IInputLayers.Boundary => Boundary;

        /// <summary>
        /// 主曲線
        /// </summary>
        public Layer MajorContour { get; } = new Layer("Major Contour", Colors.Yellow, true)
        {
            LineProperties = new LineProperties(),
        };

        ILayer IInputLayers.MajorContour => MajorContour;

        /// <summary>
        /// 副曲線
        /// </summary>
        public Layer MinorContour { get; } = new Layer("Minor Contour", Colors.Orange, true)
        {
            LineProperties = new LineProperties(),
        };

        ILayer IInputLayers.MinorContour => MinorContour;

        /// <summary>
        /// 曲線テキスト
        /// </summary>
        public Layer ContourText { get; } = new Layer("Contourtext", Colors.Blue, true)
        {
            TextProperties = new TextProperties() { Height = 4000 }
        };

        ILayer IInputLayers.ContourText => ContourText;

        /// <summary>
        /// 線分
        /// </summary>
        public Layer StringLine { get; } = new Layer("String Line", Colors.White, true)
        {
            LineProperties = new LineProperties(),
            TextProperties = new TextProperties() { Height = 300 },
        };

        ILayer IInputLayers.StringLine => StringLine;

        /// <summary>
        /// 測量点
        /// </summary>
        public Layer SurveyorPoint { get; } = new Layer("Surveyor Point", Colors.Cyan, true)
        {
            TextProperties = new TextProperties() { Height = 200 },
        };

        ILayer IInputLayers.SurveyorPoint => SurveyorPoint;

        /// <summary>
        /// 断面線
        /// </summary>
        public Layer CutSection { get; } = new Layer("Cut Section", Colors.Red, true)
        {
            TextProperties = new TextProperties() { Height = 1000 },
            LineProperties = new LineProperties()
            {
                IsArrowSizeAvailable = true,
            },
        };

        ILayer IInputLayers.CutSection => CutSection;

        /// <summary>
        /// 断面線の基準となる線分(Master String)
        /// </summary>
        public Layer CutSectionMasterString { get; } = new Layer("Cut Section Master String", Colors.Purple, true)
        {
            TextProperties = new TextProperties() { Height = 1000 },
            LineProperties = new LineProperties()
            {
                IsArrowSizeAvailable = true,
            },
        };

        ILayer IInputLayers.CutSectionMasterString => CutSectionMasterString;

        /// <summary>
        /// グリッド
        /// </summary>
        public Layer Grid { get; } = new Layer("Grid", Colors.Gray, true);

        ILayer IInputLayers.Grid => Grid;

        /// <summary>
        /// 区画線
        /// </summary>
        public Layer AreaElement { get; } = new Layer("Area Element", Colors.Purple, true)
        {
            TextProperties = new TextProperties() { Height = 1000 },
        };

        ILayer IInputLayers.AreaElement => AreaElement;

        /// <summary>
        /// 工区界
        /// </summary>
        public Layer EndArea { get; } = new Layer("End Area", Colors.CadetBlue, true)
        {
            TextProperties = new TextProperties() { Height = 10000 },
        };

        ILayer IInputLayers.EndArea => EndArea;

        /// <summary>
        /// GPS軸線
        /// </summary>
        public Layer GPS { get; } = new Layer("GPS Axis", Colors.Gray, true)
        {
            LineProperties = new LineProperties()
            {
                ArrowSize = 200000,
                IsArrowSizeAvailable = true,
            },
        };

        ILayer IInputLayers.GPS => GPS;

        /// <summary>
        /// ボーリング孔箇所
        /// </summary>
        public Layer BoreHole { get; } = new Layer("Bore Hole", Colors.Brown, true)
        {
            LineProperties = new LineProperties()
            {
            },
            TextProperties = new TextProperties() { Height = 1000 },
        };

        ILayer IInputLayers.BoreHole => BoreHole;

        /// <summary> レイアウト設定 </summary>
        public LayoutSettings LayoutSettings { get; } = new LayoutSettings()
        {
            Color = Colors.Black,
        };

        /// <summary>
        /// レイヤを全て取得する
        /// </summary>
        /// <returns>
        /// レイヤのシーケンス
        /// </returns>
        public IEnumerable<ILayer> GetAllLayers()
            => ((IInputLayers)this).GetAllLayers();

        #region Serialization

        /// <summary>
        /// The version is written with each stream and handed back to Deserialize as its version
        /// argument. Raising it goes with appending the new item to the end of Serialize and adding
        /// a matching version-guarded read at the end of Deserialize.
        /// </summary>
        uint IMESSerializable.Version => 11u;

        /// <summary>
        /// すべてのレイヤ
        /// </summary>
        public IEnumerable<Layer> Layers
        {
            get
            {
                // Cast, not OfType, is used here, so every element from GetAllLayers must be a
                // Layer or enumeration throws InvalidCastException. Deserialize relies on this
                // sequence lining up, position for position, with the same sequence taken from a
                // new default instance.
                return GetAllLayers().Cast<Layer>();
            }
        }

        /// <summary>
        /// The write order is the stream format, and Deserialize reads in exactly this order. Items
        /// can therefore only be appended at the end; reordering or removing one would shift every
        /// later read onto the wrong layer.
        /// </summary>
        void IMESSerializable.Serialize(DALSARIO.Library.Serialization.IMESSerializer writer)
        {
            writer.Write(CommonLayers);
            writer.Write(Platform);
            writer.Write(Boundary);
            writer.Write(MajorContour);
            writer.Write(MinorContour);
            writer.Write(ContourText);
            writer.Write(StringLine);
            writer.Write(SurveyorPoint);
            writer.Write(CutSection);
            writer.Write(Grid);
            writer.Write(AreaElement);
            writer.Write(EndArea);
            // PlatformFill, FixHeight and FixHeightFill come straight after EndArea. Streams of
            // version 2 and 3 held one other layer at this position, which Deserialize reads and
            // discards before these three.
            writer.Write(PlatformFill);
            writer.Write(FixHeight);
            writer.Write(FixHeightFill);
            writer.Write(PondPlatform);
            writer.Write(IntermediatePlatform); //Ver.6から追加
            writer.Write(LayoutSettings); //Ver.7から追加
            writer.Write(CutSectionMasterString); //Ver.8から追加
            writer.Write(EffectivePlatform); //Ver.9から追加
            writer.Write(GPS); //Ver.10から追加
            writer.Write(BoreHole); //Ver.11から追加
        }

        /// <summary>
        /// Reads into the existing instances rather than creating new ones, so anything a given
        /// version lacks keeps its initializer value. Example: for version 7 it reads CommonLayers
        /// through EndArea, then the three fill and fixed-height layers, PondPlatform,
        /// IntermediatePlatform and LayoutSettings. It then returns, leaving
        /// CutSectionMasterString, EffectivePlatform, GPS and BoreHole at their defaults.
        /// </summary>
        void IMESSerializable.Deserialize(DALSARIO.Library.Serialization.IMESDeserializer reader, uint version)
        {
            // The try/finally runs the default-completion step on every exit: the normal end, each
            // early return for an older version, and an exception while reading, which still
            // propagates afterwards. The throwaway new InputLayers supplies initializer defaults
            // in the same order as Layers.
            try
            {
                reader.ReadObject(CommonLayers);
                reader.ReadObject(Platform);
                reader.ReadObject(Boundary);
                reader.ReadObject(MajorContour);
                reader.ReadObject(MinorContour);
                reader.ReadObject(ContourText);
                reader.ReadObject(StringLine);
                reader.ReadObject(SurveyorPoint);
                reader.ReadObject(CutSection);
                reader.ReadObject(Grid);
                reader.ReadObject(AreaElement);
                reader.ReadObject(EndArea);
                // Traced by version: version 1 skips both blocks and returns at the
                // version-below-5 check. Version 2 discards one layer and returns without reading
                // the fill layers. Version 3 discards one layer, then reads the three fill layers.
                // Version 4 reads the three fill layers without discarding.
                if (version > 1 && version < 4)
                {
                    //Version 3から削除されたため、Versionが2もしくは3のときは読み飛ばす
                    reader.ReadObject<Layer>();
                }
                if (version > 2)
                {
                    reader.ReadObject(PlatformFill);
                    reader.ReadObject(FixHeight);
                    reader.ReadObject(FixHeightFill);
                }
                // Versions 1 to 4 end here. Each later check admits exactly one more item,
                // mirroring the tail of Serialize, so a version-n stream stops right after the
                // last item it contains.
                if (version < 5) return;
                reader.ReadObject(PondPlatform);//Ver.5から追加
                if (version < 6) return;
                reader.ReadObject(IntermediatePlatform);//Ver.6から追加
                if (version < 7) return;
                reader.ReadObject(LayoutSettings);//Ver.7から追加
                if (version < 8) return;
                reader.ReadObject(CutSectionMasterString);//Ver.8から追加
                if (version < 9) return;
                reader.ReadObject(EffectivePlatform);//Ver.9から追加
                if (version < 10) return;
                reader.ReadObject(GPS);//Ver.10から追加
                if (version < 11) return;
                reader.ReadObject(BoreHole);//Ver.11から追加
            }
            finally
            {
                //保存されていたほうの各レイヤのプロパティを初期化する
                DALSARIO.MiTS.Common.Data.Layers.SerializationHelper.EnsureProperties(Layers, new InputLayers().Layers);
            }
        }
        #endregion Serialization
    }
}
