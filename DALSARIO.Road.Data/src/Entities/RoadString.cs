/*
 * Models one road string: it creates and owns the horizontal and vertical alignments, left and
 * right offsets, cross sections, curve widening and superelevation settings, vertical tracing
 * data, plotting viewports and cross-section plotter settings, all as get-only references set once
 * in the constructor. Changes inside some of them are passed on: a change to an offset list is
 * raised as a RoadOffsetCollectionChangedMonitor notification, and any horizontal alignment
 * property change copies IsClosed onto the vertical alignment. Optional start and end T junctions
 * are checked on assignment against the end of the minor road they describe. Serialization writes
 * version 4 and still reads versions 1 to 3.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using DALSARIO.EW3D.Data.Plotter;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Library.Serialization;
using DALSARIO.RenviTra.Engine;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Plotter;
using DALSARIO.Road.Data.Entities.CrossSections;
using DALSARIO.Road.Data.Entities.CurveWidening;
using DALSARIO.Road.Data.Entities.Horizontal;
using DALSARIO.Road.Data.Entities.Junctions;
using DALSARIO.Road.Data.Entities.RoadWidth;
using DALSARIO.Road.Data.Entities.Superelevation;
using DALSARIO.Road.Data.Entities.Vertical;
using DALSARIO.Utilities;

namespace DALSARIO.Road.Data.Entities
{
    public class RoadString : ObservableObject, IMarkedEntity, IMESSerializable
    {
        /// <summary>
        /// Order matters here: TracingFile must exist before TracingData is built from it, and
        /// RoadOffsets must exist before handlers are attached to its Left and Right lists.
        /// </summary>
        public RoadString()
        {
            HorizontalAlignment = new HorizontalAlignment();
            RaisePropertyChanged("HorizontalAlignment");

            VerticalAlignment = new VerticalAlignment();
            RaisePropertyChanged("VerticalAlignment");

            RoadOffsets = new RoadWidth.RoadOffsets();
            RaisePropertyChanged("RoadOffsets");

            RoadOffsets.Left.CollectionChanged += OnOffsetsChanged;
            RoadOffsets.Right.CollectionChanged += OnOffsetsChanged;

            CrossSections = new Entities.CrossSections.CrossSections();
            RaisePropertyChanged("CrossSections");

            CurveWideningProperties = new CurveWideningProperties();
            RaisePropertyChanged("CurveWideningProperties");

            SuperelevationProperties = new SuperelevationProperties();
            RaisePropertyChanged("SuperelevationProperties");

            // Fires on every horizontal alignment property change, not only on IsClosed, and keeps
            // the vertical alignment's closed flag in step with the horizontal one.
            HorizontalAlignment.PropertyChanged += (o, e) => VerticalAlignment.IsClosed = HorizontalAlignment.IsClosed;

            TracingFile = new VerticalTracingFile();
            RaisePropertyChanged("TracingFile");

            VerticalTracingData = new TracingData(TracingFile);
            RaisePropertyChanged("VerticalTracingData");
            
            Viewports = new ObservableCollectionEx<ViewportBox>();

            CrossSectPlotterSettings = new CutSectPlotterSettings();
            RaisePropertyChanged("CrossSectPlotterSettings");
        }

        public VerticalTracingFile TracingFile
        {
            get;
        }

        public TracingData VerticalTracingData
        {
            get;
        }


        /// <summary>
        /// Handles both offset lists, so an add, remove or reset on either side produces the same
        /// single notification.
        /// </summary>
        void OnOffsetsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RaisePropertyChanged("RoadOffsetCollectionChangedMonitor");
        }

        /// <summary>
        /// Always null; only its PropertyChanged notification carries meaning, telling listeners
        /// that an offset list changed.
        /// </summary>
        public object RoadOffsetCollectionChangedMonitor => null;

        public HorizontalAlignment HorizontalAlignment
        {
            get;
        }

        public CurveWideningProperties CurveWideningProperties
        {
            get;
        }

        public SuperelevationProperties SuperelevationProperties
        {
            get;
        }

        public VerticalAlignment VerticalAlignment
        {
            get;
        }

        public RoadWidth.RoadOffsets RoadOffsets
        {
            get;
        }

        public Entities.CrossSections.CrossSections CrossSections
        {
            get;
        }

        public ObservableCollectionEx<ViewportBox> Viewports
        {
            get;
        }


        public CutSectPlotterSettings CrossSectPlotterSettings
        {
            get;
        }


        /// <summary>
        /// Reports for each side whether any offset entry exists; both come back false when
        /// RoadOffsets is null.
        /// </summary>
        public void HasRoadOffsets(out bool hasLtOffset, out bool hasRtOffset)
        {
            if (RoadOffsets == null)
            {
                hasLtOffset = hasRtOffset = false;
                return;
            }

            hasLtOffset = RoadOffsets.Left.Any();
            hasRtOffset = RoadOffsets.Right.Any();
        }


        public JunctionT JunctionStart
        {
            get => Get<JunctionT>();
            set
            {
                // Null is accepted and clears the start junction. A non-null junction must
                // describe the start of its minor road, and if it already names a minor road, that
                // road must be this one; otherwise ArgumentException is thrown and the old value
                // stays.
                if(value != null)
                {
                    if(!value.AtStartOfMinor)
                        throw new ArgumentException("Junction does not belong here");

                    if(value.MinorRoad != null && value.MinorRoad != this)
                        throw new ArgumentException("Junction does not belong here");
                }
                Set(value);
            }
        }

        public JunctionT JunctionEnd
        {
            get => Get<JunctionT>();
            set
            {

                // Mirror of JunctionStart: the junction must lie at the end of its minor road,
                // with AtStartOfMinor false, and must name this road or no road.
                if (value != null)
                {
                    if (value.AtStartOfMinor)
                        throw new ArgumentException("Junction does not belong here");

                    if (value.MinorRoad != null && value.MinorRoad != this)
                        throw new ArgumentException("Junction does not belong here");
                }

                Set(value);
            }
        }

        public double ChainageOffset
        {
            get => Get<double>();
            set => Set(value);
        }

        /// <summary>
        /// Example: with ChainageOffset 1000, a base chainage of 250 gives 1250, and
        /// GetBaseChainage(1250) gives back 250.
        /// </summary>
        public double GetOffsetChainage( double baseChainage )
        {
            // Offset chainage is the set chainage plus the offset adjustment
            return baseChainage + ChainageOffset;
        }

        public double GetBaseChainage(double offsetChainage)
        {
            // Base chainage the offset chainage less the offset adjustment
            return offsetChainage - ChainageOffset;
        }

        public double GeneralizedWidth
        {
            get => Get<double>();
            set => Set(value);
        }

        /// <summary>
        /// Counts only Carriageway entries across both sides; for example, a left side with one
        /// Carriageway and one other offset plus a right side with one Carriageway gives 2. The
        /// attribute ties this value's notification to the RoadOffsets items.
        /// </summary>
        [Delegator("RoadOffsets", "**items**")]
        public int NrOfLanes => RoadOffsets.Left.Concat(RoadOffsets.Right).Count(o => o is Carriageway);

        public SpiralWideningType SpiralWideningType
        {
            get => Get<SpiralWideningType>();
            set => Set(value);
        }

        public string Mark
        {
            get => Get<string>();
            set => Set(value);
        }

        public override string ToString() => Mark;

        uint IMESSerializable.Version => 4;

        /// <summary>
        /// Always writes the version 4 layout, and the order must match Deserialize field for
        /// field.
        /// </summary>
        void IMESSerializable.Serialize( IMESSerializer writer )
        {
            writer.Write( Mark );

            writer.Write( HorizontalAlignment );
            writer.Write( RoadOffsets );
            writer.Write( VerticalAlignment );
            writer.Write(CrossSections);
            writer.Write(JunctionStart);
            writer.Write(JunctionEnd);
            writer.Write(ChainageOffset);

            writer.Write( GeneralizedWidth );
            writer.Write( SpiralWideningType );
            writer.Write( CurveWideningProperties );
            writer.Write( SuperelevationProperties );

            writer.Write(TracingFile);
            writer.Write(VerticalTracingData);

            writer.Write(Viewports);
            writer.Write(CrossSectPlotterSettings);
        }

        void IMESSerializable.Deserialize( IMESDeserializer reader, uint version )
        {
            Mark = reader.ReadString();

            // The get-only sub-objects are filled in place rather than replaced, so the handlers
            // attached in the constructor stay attached to the loaded data.
            reader.ReadObject( HorizontalAlignment );
            reader.ReadObject( RoadOffsets );
            reader.ReadObject( VerticalAlignment );
            // Copies the closed flag once both alignments are read, so they match even if reading
            // raised no change on the horizontal alignment.
            VerticalAlignment.IsClosed = HorizontalAlignment.IsClosed;
            reader.ReadListIntoCollection( CrossSections );
            // Junctions go through the property setters, so a stored junction that fails the start
            // or end checks makes loading throw ArgumentException.
            JunctionStart = reader.ReadObject<JunctionT>();
            JunctionEnd = reader.ReadObject<JunctionT>();
            ChainageOffset = reader.ReadDouble();

            GeneralizedWidth = reader.ReadDouble();
            SpiralWideningType = reader.ReadEnum<SpiralWideningType>();
            reader.ReadObject( CurveWideningProperties );
            reader.ReadObject( SuperelevationProperties );

            // Each older version stops where its data ended: version 1 has no tracing data,
            // version 2 no viewports and version 3 no plotter settings, and the missing parts keep
            // their constructor defaults.
            if(version == 1)
                return;

            reader.ReadObject(TracingFile);
            reader.ReadObject(VerticalTracingData);

            if (version == 2)
                return;

            reader.ReadListIntoCollection(Viewports);

            if (version == 3)
                return;

            reader.ReadObject<CutSectPlotterSettings>(CrossSectPlotterSettings);
        }
    }
}
