/*
 * Exposes a project's string line and contour display settings to the property grid, storing each
 * value on the Project itself rather than on this facade. Each setter that sees a real change
 * writes the value, marks the project dirty with SetDirty(false, false), and then raises this
 * class's own PropertyChanged event with the property name. Listeners are therefore notified only
 * after the project already holds the new value. The event and its argument type are declared here
 * rather than taken from INotifyPropertyChanged.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DALSARIO.RenviTra.Engine;
using DALSARIO.Geometry;
using DALSARIO.Utilities;
using DALSARIO.BrivoVik.UIEditor;
using System.Drawing.Design;

namespace DALSARIO.BrivoVik
{
    /// <summary>
    /// This class wraps the string line and contour display settings of a project and is used as a property-interface between UI and object definition.
    /// </summary>
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public class StringLineFacade
    {
        private WeakReference projRef;
        /// <summary>
        /// Handles a property changed event.
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="arg"></param>
        public delegate void PropertyChangedEventHandler(object owner, PropertyChangedEventArgs arg);

        /// <summary>
        /// Raised whenever the property of this instance has changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing when no handler is attached; otherwise it passes this instance and the
        /// property name to each handler.
        /// </summary>
        private void OnPropertyChanged(string propName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }

        /// <summary>
        /// This argument is passed with the PropertyChanged event.
        /// </summary>
        public sealed class PropertyChangedEventArgs : EventArgs
        {
            /// <summary>
            /// Gets the property name of the class that was changed or is to be changed.
            /// </summary>
            public string PropertyName { get; private set; }

            /// <summary>
            /// Creates a new instance of the class.
            /// </summary>
            /// <param name="propName"></param>
            public PropertyChangedEventArgs(string propName) { PropertyName = propName; }
        }

        /// <summary>
        /// Weak link to the project that holds every setting shown here.
        /// </summary>
        [Browsable(false)]
        public Project ProjWeakRef
        {
            get
            {
                if (projRef != null && projRef.IsAlive)
                {
                    return projRef.Target as Project;
                }
                else
                    return null;
            }
        }

        public StringLineFacade(Project proj)
        {
            projRef = new WeakReference(proj);
        }
        [Category("String Lines")]
        [DisplayName("Show String")]
        [PropertyOrder(1)]
        [TypeConverter(typeof(DALSARIO.Parameters.Converter.YesNoConverter))]
        public bool ShowString
        {
            get
            {
                return ProjWeakRef.ShowString;
            }
            set
            {
                // Equal values return early, so re-selecting the same option produces no dirty
                // flag and no event.
                if (ProjWeakRef.ShowString != value)
                {
                    ProjWeakRef.ShowString = value;
                    ProjWeakRef.SetDirty(false, false);
                    OnPropertyChanged("ShowString");
                }
            }
        }
        [Category("String Lines")]
        [DisplayName("Survey Point Used")]
        [PropertyOrder(2)]
        [Description("Number of survey points used in TIN triangulation")]
        [ReadOnly(true)]
        public int SurveyPtCount
        {
            // Read-only, taken from the project on each read.
            get { return ProjWeakRef.SurveyorPointsCount; }
        }
        /// <summary>
        /// Labelled in millimetres; the value is passed to the project as entered, with no
        /// conversion.
        /// </summary>
        [Category("Contour Lines")]
        [DisplayName("Minor (mm)")]
        [PropertyOrder(1)]
        public double Minor
        {
            get
            {
                return ProjWeakRef.Minor;
            }
            set
            {
                // Same pattern as ShowString: only a changed value is written, dirties the project
                // and raises the event.
                if (ProjWeakRef.Minor != value)
                {
                    ProjWeakRef.Minor = value;
                    ProjWeakRef.SetDirty(false, false);
                    OnPropertyChanged("Minor");
                }
            }
        }
        [Category("Contour Lines")]
        [DisplayName("Major (mm)")]
        [PropertyOrder(2)]
        public double Major
        {
            get
            {
                return ProjWeakRef.Major;
            }
            set
            {
                // Same pattern: an equal value is ignored.
                if (ProjWeakRef.Major != value)
                {
                    ProjWeakRef.Major = value;
                    ProjWeakRef.SetDirty(false, false);
                    OnPropertyChanged("Major");
                }
            }
        }
        [Category("Contour Lines")]
        [DisplayName("Show Contour")]
        [PropertyOrder(3)]
        [TypeConverter(typeof(DALSARIO.Parameters.Converter.YesNoConverter))]
        public bool ShowContour
        {
            get
            {
                return ProjWeakRef.ShowContour;
            }
            set
            {
                // Same pattern: the project is marked dirty before listeners hear of the change.
                if (ProjWeakRef.ShowContour != value)
                {
                    ProjWeakRef.ShowContour = value;
                    ProjWeakRef.SetDirty(false, false);
                    OnPropertyChanged("ShowContour");
                }
            }
        }
    }
}
