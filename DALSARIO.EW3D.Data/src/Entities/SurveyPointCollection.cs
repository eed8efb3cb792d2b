/*
 * Wraps an observable list of survey points together with display settings and a GPS reference,
 * and raises its own events when point positions change. All list operations forward to an inner
 * ObservableCollectionEx, whose CollectionChanged is raised again with this object as sender. From
 * outside the assembly, points move only through SetPosition or BatchMove, which record each old
 * position and report them in one PointsChanged; moving the whole set also raises GPSRefChanged.
 * Serialization writes the points as a nested byte array followed by the settings, and reads older
 * versions field by field until their layout ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Media;
using DALSARIO.EW3D.Data.GMaps;
using DALSARIO.EW3D.Data.Parameters.Design;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Serialization;
using DALSARIO.Utilities.Extension;
using SerializedColor = DALSARIO.MiTS.Common.Data.Serialization.SerializedColor;

namespace DALSARIO.EW3D.Data.Entities
{
    /// <summary>
    /// Lists the moved points, each paired with the position it had before the move.
    /// </summary>
    public class PointsChangedEventArgs : EventArgs
    {
        public struct ChangedPoint
        {
            public SurveyPoint Point { get; }
            public Point3D OldPosition { get; }

            public ChangedPoint(SurveyPoint point, Point3D oldPosition)
            {
                Point = point;
                OldPosition = oldPosition;
            }
        }

        public IEnumerable<ChangedPoint> Points { get; }

        public PointsChangedEventArgs(IEnumerable<ChangedPoint> points)
        {
            Points = points;
        }
    }


    public class SurveyPointCollection : ObservableObject, IMESSerializable, IObservableList<SurveyPoint>, IBatchUpdateCollection<SurveyPoint>
    {
        public event EventHandler<PointsChangedEventArgs> PointsChanged;
        public event EventHandler<GPSRefChangedEventArgs> GPSRefChanged;

        /// <summary>
        /// Holds the actual points; every list member below forwards to it.
        /// </summary>
        private readonly ObservableCollectionEx<SurveyPoint> _collection = new ObservableCollectionEx<SurveyPoint>();

        public SurveyPointCollection()
        {
            // Only membership changes arrive here; moving a point does not change the list, so
            // only PointsChanged reports moves.
            _collection.CollectionChanged += (o, e) => CollectionChanged?.Invoke(this, e);

            AlphaValue = double.NaN;
            AlphaLevel = int.MaxValue;
            IsVisible = true;
            PointSize = 8;
            MeshingMethod = MeshingMethod.TIN;
            TextDisplay = new SurveyPointTextDisplay();
            // TextDisplay is a get-only property that is not stored through Set, so its change is
            // announced by hand.
            RaisePropertyChanged("TextDisplay");
        }

        public SurveyPointCollection(IEnumerable<SurveyPoint> surveyPointCollection) : this()
        {
            _collection.AddRange(surveyPointCollection);
        }

        /// <summary>
        /// Raises PointsChanged with a single entry but no CollectionChanged; p is not checked for
        /// membership in this collection.
        /// </summary>
        public void SetPosition(SurveyPoint p, Point3D position)
        {
            var old = p.Position;
            p.Position = position;
            PointsChanged?.Invoke(this, new PointsChangedEventArgs(new PointsChangedEventArgs.ChangedPoint(p, old).Yield()));
        }

        public GpsReference GpsRef
        {
            get { return Get<GpsReference>("GpsRef"); }
            set { Set(value, "GpsRef"); }
        }

        /// <summary>
        /// Builds a fresh list with a new Point3D for each point, in list order, so editing the
        /// list moves no points.
        /// </summary>
        public List<Point3D> ToPoint3D => this.Select(sp => new Point3D(sp.X, sp.Y, sp.Z)).ToList();
        public RectangleD BoundaryBox
        {
            get
            {
                // Starting from the extreme double values lets the first point set all four
                // bounds; for example, points (1,2) and (4,7) give origin (1,2), width 3 and
                // height 5, and Z is ignored. With no points the origin is (MaxValue, MaxValue)
                // and the width and height are negative infinity.
                var XMin = double.MaxValue;
                var YMin = double.MaxValue;
                var XMax = double.MinValue;
                var YMax = double.MinValue;
                foreach (var item in this)
                {
                    XMin = Math.Min(XMin, item.Position.X);
                    YMin = Math.Min(YMin, item.Position.Y);
                    XMax = Math.Max(XMax, item.Position.X);
                    YMax = Math.Max(YMax, item.Position.Y);
                }

                return new RectangleD(XMin, YMin, XMax - XMin, YMax - YMin);
            }
        }

        /// <summary>
        /// Shifts only Z; for example, an offset of -0.5 lowers each given point by 0.5. This goes
        /// through the subset path, so GPSRefChanged does not fire even if the sequence holds every
        /// point.
        /// </summary>
        public void ChangeElevation(IEnumerable<SurveyPoint> surveyPoints, double offset )
        {
            BatchMove(surveyPoints, new Point3D(0, 0, offset));
        }

        public void BatchMove(Point3D singleOffset)
        {
            // Passes the inner list itself, which is the instance the private BatchMove recognises
            // as a whole-collection move.
            BatchMove(_collection, singleOffset);
        }

        /// <summary>
        /// Both events fire once after all points move. GPSRefChanged fires only when the whole
        /// collection is moved, not for a subset as in ChangeElevation.
        /// </summary>
        private void BatchMove(IEnumerable<SurveyPoint> surveyPoints, Point3D singleOffset)
        {
            var changedSurveyPoint = new List<PointsChangedEventArgs.ChangedPoint>();

            foreach (var sp in surveyPoints)
            {
                var oldPoint = sp.Position;
                sp.Position += singleOffset;
                changedSurveyPoint.Add(new PointsChangedEventArgs.ChangedPoint(sp, oldPoint));
            }

            // Fires even for an empty sequence, with an empty list of changes.
            PointsChanged?.Invoke(this, new PointsChangedEventArgs(changedSurveyPoint));
            // Checks identity rather than content: only the exact _collection instance counts as
            // moving everything.
            if (ReferenceEquals(surveyPoints, _collection))
            {
                GPSRefChanged?.Invoke(this, new GPSRefChangedEventArgs(singleOffset));
            }
        }

        public Color Color
        {
            get { return Get<Color>("Color"); }
            set { Set(value, "Color"); }
        }

        public int AlphaLevel
        {
            get { return Get<int>("AlphaLevel"); }
            // Assigning AlphaLevel clears AlphaValue to NaN, so code setting both must set
            // AlphaLevel first; Deserialize keeps that order.
            set { Set(value, "AlphaLevel"); AlphaValue = double.NaN; }
        }

        public double AlphaValue
        {
            get { return Get<double>("AlphaValue"); }
            set { Set(value, "AlphaValue"); }
        }

        public bool IsVisible
        {
            get { return Get<bool>("IsVisible"); }
            set { Set(value, "IsVisible"); }
        }

        public int PointSize
        {
            get { return Get<int>("PointSize"); }
            set { Set(value, "PointSize"); }
        }

        public MeshingMethod MeshingMethod
        {
            get { return Get<MeshingMethod>("MeshingMethod"); }
            set { Set(value, "MeshingMethod"); }
        }

        public SurveyPointTextDisplay TextDisplay { get; }

        uint IMESSerializable.Version => 9;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            // The points are written as a byte array from a separate CompactSerializer run over
            // SerializerHelper, then the settings follow in the order Deserialize reads them. A
            // new field goes at the end here, together with a higher Version and a matching
            // version check at the end of Deserialize.
            var ser = new CompactSerializer();

            writer.Write(ser.Write(new SerializerHelper() { Collection = _collection }));

            writer.Write(new SerializedColor(Color));
            writer.Write(AlphaLevel);
            writer.Write(AlphaValue);
            writer.Write(IsVisible);
            writer.Write(PointSize);
            writer.Write(GpsRef);
            writer.Write(TextDisplay);
            writer.Write(MeshingMethod);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            // Clearing first makes loading into a used instance replace the points instead of
            // appending to them.
            _collection.Clear();
            var ser = new CompactSerializer();
            var helper = ser.Read<SerializerHelper>(reader.ReadByteArray());
            IEnumerable<SurveyPoint> col = helper.Collection;
            _collection.AddRange(col);

            // Sets the value for layouts that lack it, which also resets AlphaValue to NaN;
            // versions 3 and up overwrite it.
            AlphaLevel = int.MaxValue;

            // Each check returns where that version's layout ended, and later fields keep their
            // existing values; for example, version 5 data sets colour, alpha level, alpha value
            // and visibility, while point size, GPS reference, text display and meshing method
            // keep what they had.
            if (version == 1)
            {
                return;
            }

            Color = reader.ReadObject<SerializedColor>().Color;

            if (version == 2)
            {
                return;
            }

            AlphaLevel = reader.ReadInt32();

            if (version == 3)
            {
                return;
            }

            AlphaValue = reader.ReadDouble();
            
            if (version == 4)
            {
                return;
            }

            IsVisible = reader.ReadBoolean();

            if (version == 5)
            {
                return;
            }
            
            PointSize = reader.ReadInt32();
            
            if (version == 6)
            {
                return;
            }

            GpsRef = reader.ReadObject<GpsReference>();

            if (version == 7)
            {
                return;
            }
            
            // Reads into the existing TextDisplay instance, since the property has no setter.
            reader.ReadObject(TextDisplay);
            
            if (version == 8)
            {
                return;
            }

            MeshingMethod = reader.ReadEnum<MeshingMethod>();
        }

        /// <summary>
        /// Wraps the points so they can be written and read back as one versioned list inside the
        /// nested byte array.
        /// </summary>
        private class 
            SerializerHelper : IMESSerializable
        {
            public IEnumerable<SurveyPoint> Collection { get; set; }
            uint IMESSerializable.Version => 1;

            void IMESSerializable.Serialize(IMESSerializer writer)
            {
                writer.Write(Collection.ToList());
            }

            void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
            {
                Collection = reader.ReadList<SurveyPoint>();
            }
        }
        /// <summary>
        /// Raised only by the forwarding handler attached in the constructor.
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public int Count => _collection.Count;

        public bool IsReadOnly => _collection.IsReadOnly;

        /// <summary>
        /// Replacing an item here reports only through CollectionChanged, not PointsChanged.
        /// </summary>
        public SurveyPoint this[int index]
        {
            get { return _collection[index]; }
            set { _collection[index] = value; }
        }

        public int IndexOf(SurveyPoint item) => _collection.IndexOf(item);

        public void Insert(int index, SurveyPoint item)
        {
            _collection.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            _collection.RemoveAt(index);
        }

        public void Add(SurveyPoint item)
        {
            _collection.Add(item);
        }

        public void AddRange(IEnumerable<SurveyPoint> items)
        {
            _collection.AddRange(items);
        }

        public void InsertRange(IEnumerable<ItemPosition<SurveyPoint>> items)
        {
            _collection.InsertRange(items);
        }

        public void RemoveRange(int start, int count)
        {
            _collection.RemoveRange(start, count);
        }

        public IEnumerable<ItemPosition<SurveyPoint>> RemoveRange(IEnumerable<SurveyPoint> items) => _collection.RemoveRange(items);

        public void Clear()
        {
            _collection.Clear();
        }

        public bool Contains(SurveyPoint item) => _collection.Contains(item);

        public void CopyTo(SurveyPoint[] array, int arrayIndex)
        {
            _collection.CopyTo(array, arrayIndex);
        }

        public bool Remove(SurveyPoint item) => _collection.Remove(item);

        public IEnumerator<SurveyPoint> GetEnumerator() => _collection.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => _collection.GetEnumerator();
    }
}
