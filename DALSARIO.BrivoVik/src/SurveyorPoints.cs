/*
 * SurveyorPoint is a 3D coordinate that raises PropertyChanged whenever its value changes and
 * reads and writes itself as a versioned binary record. SurveyorPoints owns an observable
 * collection of these points and subscribes to each point's PropertyChanged as points join or
 * leave. Any edit, addition or removal resets the project's analysis result and road editing data,
 * may record an undo point, and raises GroundLevelUpdated. Loading a stored list goes through
 * ImportSurveyorPoints with overwrite, so the whole collection and its subscriptions are replaced
 * at once.
 */
using DALSARIO.Framework.Messaging;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace DALSARIO.BrivoVik
{
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public class SurveyorPoint :
        IMESSerialize,
        IMESCopy<SurveyorPoint>,
        INotifyPropertyChanged
    {
        private Point3D _point3D;
        [Browsable(false)]
        public Point3D Point3D
        {
            get => _point3D;
            private set
            {
                // The comparison is made before assigning so that writing an equal value raises no
                // notification. Without it, SurveyorPoints would reset analysis data and add an
                // undo point for every no-op write.
                var modified = _point3D != value;
                _point3D = value;
                if (modified)
                {
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(Point3DProperty));
                }
            }
        }
        public const string Point3DProperty = "Point3D";
        public event PropertyChangedEventHandler? PropertyChanged;

        public SurveyorPoint() { }
        public SurveyorPoint(double x, double y, double z)
        {
            Point3D = new Point3D(x, y, z);
        }

        #region Serialization Members
        /// <summary>
        /// The X, Y and Z setters build a new Point3D instead of changing one component, so the
        /// change goes through the Point3D setter and raises its notification. A write of the
        /// current value is skipped.
        /// </summary>
        public const string XProperty = "X";
        [Category("Surveyor Point")]
        [DisplayName("X (mm)")]
        [PropertyOrder(1)]
        [Description("X value of a 3D coordinate.")]
        public double X
        {
            get
            {
                return Point3D.X;
            }
            set
            {
                if (Point3D.X != value)
                    Point3D = new Point3D(value, Y, Z);
            }
        }
        public const string YProperty = "Y";
        [Category("Surveyor Point")]
        [DisplayName("Y (mm)")]
        [PropertyOrder(1)]
        [Description("Y value of a 3D coordinate.")]
        public double Y
        {
            get
            {
                return Point3D.Y;
            }
            set
            {
                if (Point3D.Y != value)
                    Point3D = new Point3D(X, value, Z);
            }
        }
        public const string ZProperty = "Z";
        [Category("Surveyor Point")]
        [DisplayName("Z (mm)")]
        [PropertyOrder(1)]
        [Description("Z value of a 3D coordinate.")]
        public double Z
        {
            get
            {
                return Point3D.Z;
            }
            set
            {
                if(Point3D.Z != value)
                {
                    Point3D = new Point3D(X, Y, value);
                    // Only a Z change also broadcasts "Project_UpdateZValue" through the Mediator.
                    // X and Y changes raise PropertyChanged alone.
                    Mediator.Instance.NotifyColleagues("Project_UpdateZValue", false);
                }
            }
        }

        [Browsable(false)]
        public PointD PointD { get { return Point3D.ToPointD(); } }

        /// <summary>
        /// Changes X and Y in a single assignment while keeping Z. Only one PropertyChanged is
        /// raised, so only one undo point is recorded rather than two.
        /// </summary>
        public void UpdateLocation(double x, double y)
        {
            Point3D = new Point3D(x, y, Z);
        }

        public void Serialize(BinaryWriter writer)
        {
            // Record layout: an int32 version, then X, Y and Z as doubles. Deserialize reads the
            // version first to choose the reader.
            int version = 1;
            writer.Write(version);
            writer.Write(X);
            writer.Write(Y);
            writer.Write(Z);
        }

        public void Deserialize(BinaryReader reader)
        {
            // For any version other than 1, only the int is read and the point keeps its current
            // value.
            var version = reader.ReadInt32();
            // Matching ReadWriteVersion Control
            if (version == 1)
                Deserialize1(reader);
        }
        /// <summary>
        /// provide data reading for 3 doubles
        /// of surveyor point
        /// </summary>
        /// <param name="reader"></param>
        void Deserialize1(BinaryReader reader)
        {
            var x = reader.ReadDouble();
            var y = reader.ReadDouble();
            var z = reader.ReadDouble();
            // Assigning through the property raises PropertyChanged when the read value differs
            // from the current one.
            Point3D = new Point3D(x, y, z);
        }

        public void CopyTo(SurveyorPoint target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(SurveyorPoint source)
        {
            Copy.CopyObject(source, this);
        }
        #endregion
    }

    public class SurveyorPoints :
        ObservableObject,
        IMESSerialize,
        IMESCopy<SurveyorPoints>
    {
        public static readonly double Radius = 1;

        /// <summary>
        /// May be null. Every project reset and undo call below checks for null first, so the
        /// collection still works without a project.
        /// </summary>
        Project proj;

        public const string ListProperty = "List";
        public ObservableCollection<SurveyorPoint> List
        {
            get => Get<ObservableCollection<SurveyorPoint>>(ListProperty);
            // Handlers are removed from the old collection and its points before the swap, then
            // attached to the new ones. This way only points in the current collection trigger
            // project resets. The getter is read before Set, which is what makes the unsubscribe
            // reach the old instance.
            set
            {
                if(List != null)
                {
                    List.CollectionChanged -= OnListChanged;
                    foreach (var point in List)
                        point.PropertyChanged -= OnPointUpdated;
                }

                Set(ListProperty, value);

                if (List != null)
                {
                    List.CollectionChanged += OnListChanged;
                    foreach (var point in List)
                        point.PropertyChanged += OnPointUpdated;
                }
            }
        }

        // construct
        public SurveyorPoints(Project proj)
        {
            this.proj = proj;

            List = new ObservableCollection<SurveyorPoint>();
        }

        // reload all points
        public void ImportSurveyorPoints(IEnumerable<Point3D> sPoints, bool overwrite, bool setUndoPoint = false, bool resetData = true)
        {
            // With overwrite, points go into a fresh collection that is swapped in once at the
            // end, so handlers are attached in one pass. Without overwrite, each Add to the live
            // List raises CollectionChanged, and GroundLevelUpdated then fires once per imported
            // point.
            ObservableCollection<SurveyorPoint> list = overwrite ? new ObservableCollection<SurveyorPoint>() : List;

            foreach (var sPoint in sPoints)
                list.Add(new SurveyorPoint(sPoint.X, sPoint.Y, sPoint.Z));

            if (overwrite)
                List = list;

            if (proj != null)
            {
                // Deserialize1 passes true here and false for setUndoPoint. The reset happens
                // without recording an undo step.
                if (resetData)
                {
                    // invalidate analysis result
                    proj.ResetAnalysisResult();
                    // invalidate road editing data
                    proj.CurrentRoadString?.ResetIntermediateData(false, false);
                }

                if (setUndoPoint)
                {
                    /* Undo/Redo point */
                    proj.SetUndoPoint("Update surveyor points", true);
                }
            }
        }
        
        public void Remove(List<SurveyorPoint> sPoints)
        {
            bool someChanged = false;
            // Each removal result is OR-ed into the flag, so the project reset and undo point
            // happen once for the whole batch. They happen only if at least one point was actually
            // in the list. Each successful Remove still raises CollectionChanged and
            // GroundLevelUpdated on its own.
            for(int i = sPoints.Count - 1; i >= 0; i--)
            {
                someChanged |= List.Remove(sPoints[i]);
            }

            if (someChanged)
            {
                if (proj != null)
                {
                    // invalidate analysis result
                    proj.ResetAnalysisResult();
                    // invalidate road editing data
                    proj.CurrentRoadString?.ResetIntermediateData(false, false);
                    /* Undo/Redo point */
                    proj.SetUndoPoint("Remove surveyor points", true);
                }
            }
        }

        public void Remove(SurveyorPoint sPt)
        {
            // The membership check keeps a point that is not in the list from triggering a reset
            // or an undo point.
            if (List.Contains(sPt))
            {
                List.Remove(sPt);

                if (proj != null)
                {
                    // invalidate analysis result
                    proj.ResetAnalysisResult();
                    // invalidate road editing data
                    proj.CurrentRoadString?.ResetIntermediateData(false, false);
                    /* Undo/Redo point */
                    proj.SetUndoPoint("Remove surveyor point", true);
                }
            }
        }

        #region Triggers
        /// <summary>
        /// Raised after every collection change handled by OnListChanged and after every point
        /// property change.
        /// </summary>
        public event EventHandler? GroundLevelUpdated;
        
        /// <summary>
        /// Event Handler for EntityList updated, update communication with proj
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnListChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            // A Reset notification carries no item lists, so handlers are attached to whatever
            // List holds now.
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                foreach (SurveyorPoint point in List)
                {
                    point.PropertyChanged += OnPointUpdated;
                }
            }

            if (e.NewItems != null)
            {
                // Added points are subscribed and removed points are unsubscribed. A Replace
                // action supplies both lists, so both loops run.
                foreach (SurveyorPoint point in e.NewItems.Cast<SurveyorPoint>())
                {
                    point.PropertyChanged += OnPointUpdated;
                }
            }
            if (e.OldItems != null)
            {
                foreach (SurveyorPoint point in e.OldItems.Cast<SurveyorPoint>())
                {
                    point.PropertyChanged -= OnPointUpdated;
                }
            }

            RaiseGroundLevelUpdated();
        }

        /// <summary>
        /// Runs for any PropertyChanged from a subscribed point. A single X, Y or Z edit therefore
        /// resets analysis data and records one undo point.
        /// </summary>
        private void OnPointUpdated(object? sender, EventArgs e)
        {
            if (proj != null)
            {
                // invalidate analysis result
                proj.ResetAnalysisResult();
                // invalidate road editing data
                proj.CurrentRoadString?.ResetIntermediateData(false, false);
                /* Undo/Redo point */
                proj.SetUndoPoint("Update surveyor point", true);
            }

            RaiseGroundLevelUpdated();
        }

        private void RaiseGroundLevelUpdated()
        {
            GroundLevelUpdated?.Invoke(this, EventArgs.Empty);
        }
        #endregion

        #region IReadOnlyList implementation
        public SurveyorPoint this[int index] 
        { 
            get => List[index]; 
            set 
            {
                // Assigning into the ObservableCollection raises a Replace change. OnListChanged
                // then moves the handler from the old point to the new one before the project is
                // reset here.
                List[index] = value;

                if (proj != null)
                {
                    // invalidate analysis result
                    proj.ResetAnalysisResult();
                    // invalidate road editing data
                    proj.CurrentRoadString?.ResetIntermediateData(false, false);
                    /* Undo/Redo point */
                    proj.SetUndoPoint("Update surveyor point", true);
                }
            }
        }
        public int Count => List.Count;
        #endregion

        #region Serialization Members
        /// <summary>
        /// Layout: an int32 version, an int32 count, then each point's own versioned record in list
        /// order.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            int version = 1;
            writer.Write(version);
            writer.Write(Count);
            for (int i = 0; i < Count; i++)
                this.List[i].Serialize(writer);
        }

        public void Deserialize(BinaryReader reader)
        {
            var version = reader.ReadInt32();
            // Matching ReadWriteVersion Control
            if (version == 1)
                Deserialize1(reader);
        }
        /// <summary>
        /// provide data reading for the point count
        /// followed by each surveyor point
        /// </summary>
        /// <param name="reader"></param>
        void Deserialize1(BinaryReader reader)
        {
            // Each record is read into a temporary SurveyorPoint and only its coordinates are
            // kept. New points are then built by ImportSurveyorPoints, which replaces the list.
            int count = reader.ReadInt32();

            var points = new List<Point3D>();
            for (int i = 0; i < count; i++)
            {
                SurveyorPoint point = new SurveyorPoint();
                point.Deserialize(reader);
                points.Add(point.Point3D);
            }
            // never setUndoPoint, will overwrite all actions used prior to this
            ImportSurveyorPoints(points, true, false, true);
        }

        public void CopyTo(SurveyorPoints target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(SurveyorPoints source)
        {
            Copy.CopyObject(source, this);
        }
        #endregion
    }
}
