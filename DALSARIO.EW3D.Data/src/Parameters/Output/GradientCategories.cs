/*
 * Keeps an ordered list of gradient classes, each an angle range with a name and a colour, plus
 * layout settings. The constructor fills four default classes spanning 0 to 90 degrees. Any change
 * to the list is reported as a change of the Profiles property. FindProfile classifies an angle by
 * the first class whose upper bound it does not exceed. Serialization stores the list and then the
 * layout settings, which are read only from version 2.
 */
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.Data.Serialization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Media;

namespace DALSARIO.EW3D.Data.Parameters.Output
{
    public class GradientCategories : ObservableObject, IMESSerializable
    {
        public GradientCategories() 
        {
            Profiles = new ObservableCollection<GradientCategory>
            {
                new GradientCategory(0, 15)
                {
                    Color = Colors.Blue,
                    Name = "Class I"
                },
                new GradientCategory(15, 25)
                {
                    Color = Colors.Green,
                    Name = "Class II"
                },
                new GradientCategory(25, 35)
                {
                    Color = Colors.Yellow,
                    Name = "Class III"
                },
                new GradientCategory(35, 90)
                {
                    Color = Colors.Red,
                    Name = "Class IV"
                },
                
            };

            LayoutSettings = new LayoutSettings();

            // Subscribed once here; because Profiles is getter-only, the handler stays attached to
            // this one collection.
            Profiles.CollectionChanged += OnProfileCollectionChanged;
        }

        void OnProfileCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(Profiles));
        }

        public LayoutSettings LayoutSettings
        {
            get;
        }
          
      
        public ObservableCollection<GradientCategory> Profiles
        {
            get;
        }

        public GradientCategory FindProfile(double angle)
        {
            foreach (var item in Profiles)
            {
                if (angle - Epsilon.Value < item.ToGradient)
                    return item;
            }

            return null;
        }

        public bool IsUpdating
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public void Clear()
        {
            Profiles.Clear();
        }

        public bool Remove(GradientCategory item)
        {
            return Profiles.Remove(item);
        }

        public void Add(GradientCategory profile)
        {
            Profiles.Add(profile);
        }

        uint IMESSerializable.Version
        {
            get { return 2; }
        }

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write<GradientCategory>(Profiles);
            writer.Write(LayoutSettings);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            // Reads into the existing collection; version 1 data keeps the default layout
            // settings.
            reader.ReadListIntoCollection(Profiles);

            if (version == 1)
                return;

            reader.ReadObject(LayoutSettings);
        }
    }
}
