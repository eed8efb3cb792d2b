/*
 * Models a drainage catchment as an observable polygon. Its area, runoff coefficient and link to a
 * receiving drain feed a weighted runoff figure. Area follows the boundary unless a value has been
 * entered, and the hectare and CA values are derived from it. The drain link is kept on both
 * sides, because the setter moves the catchment between the drains' Catchments lists. Point edits
 * change the boundary in place and raise the Boundary notification by hand. Serialize writes the
 * fields in a fixed order that Deserialize reads back, with a version switch for the overland flow
 * data.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using DALSARIO.Dranet.DranetEngine;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Entities;
using DALSARIO.MiTS.Common.Data.Serialization;
using DALSARIO.Utilities.Extension;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.DraNet.Data
{
    public class Catchment : ObservableObject, IMarkedEntity, INotifyPropertyChanged, IPolygonShape, IMESSerializable
    {
        public Catchment()
        {
            // The overland flow object is created once here and never replaced; deserialization
            // fills this same instance.
            OverlandFlow = new OverlandFlow();
        }

        #region Boundary

        public PolygonD Boundary { get { return Get<PolygonD>(); } set { Set(value); } }

        #endregion Boundary

        #region OpenChannelFlow

        public OverlandFlow OverlandFlow { get; }

        /// <summary>
        /// Returns the position itself when it lies inside the polygon. Otherwise it takes the
        /// boundary edge at the smallest distance and projects the position onto that edge.
        /// </summary>
        public PointD GetNearestPointTo(PointD mousePosition)
        {
            if (Shape.Contains(mousePosition))
                return mousePosition;
            return Shape.GetPolyLines().MinBy(l => l.DistToLineSegment(mousePosition)).MapPointToLineSegment(mousePosition);
        }
        #endregion OpenChannelFlow

        #region Drain

        /// <summary>
        /// Elevation from the connected drain's invert levels. It is 0 without a drain, the start
        /// level when only From is set, the end level when only To is set, and the mean otherwise,
        /// e.g. 1200 and 1000 give 1100.
        /// </summary>
        public double GetZMM()
        {
            if (Drain == null)
            {
                return 0;
            }
            if (Drain.From != null && Drain.To == null)
            {
                return Drain.StartInvertLevelMM;
            }
            else if (Drain.From == null && Drain.To != null)
            {
                return Drain.EndInvertLevelMM;
            }
            else
            {
                return (Drain.StartInvertLevelMM + Drain.EndInvertLevelMM) / 2;
            }
        }

        /// <summary>
        /// Removing the catchment from the old drain before Set and adding it to the new drain
        /// after keeps each drain's Catchments list in step with this property; a null drain on
        /// either side is skipped.
        /// </summary>
        public Drain Drain { get { return Get<Drain>(); } set { Drain?.Catchments.Remove(this); Set(value); Drain?.Catchments.Add(this); } }

        #endregion Drain


        public string Mark
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        #region Area

        public bool UserDefinedArea { get { return Get<bool>(); } set { Set(value); } }

        [Delegator("UserDefinedArea")]
        [Delegator("Boundary")]
        public double Area
        {
            get
            {
                // A stored value is returned only while UserDefinedArea is set; otherwise the area
                // follows the current boundary.
                if (UserDefinedArea)
                {
                    return Get<double>();
                }
                return Boundary.Area;
            }
            set
            {
                // Any assignment, including one during deserialization, switches to the stored
                // value, so later boundary edits no longer change Area.
                Set(value);
                UserDefinedArea = true;
            }
        }

        [Delegator("Area")]
        public double AreaHectares
        {
            get
            {
                // The factor 1E-10 treats Area as square millimetres and gives hectares, e.g. 2E10
                // gives 2.
                return Area * 1E-10;
            }
            set
            {
                // This goes through the Area setter, so setting hectares also marks the area as
                // user defined.
                Area = value * 1E10;
            }
        }

        public double RunoffCoefficient { get { return Get<double>(); } set { Set(value); } }

        [Delegator("AreaHectares")]
        [Delegator("RunoffCoefficient")]
        public double CA { get { return AreaHectares * RunoffCoefficient; } }

        #endregion Area

        #region IPolygonShape Members

        public PolygonD Shape
        {
            get { return Boundary; }
        }

        public void InsertPoint(int index, PointD position)
        {
            Boundary.PointList.Insert(index, position);
            // PointList is changed in place, so Set never sees a new value; this explicit
            // notification lets Area and other Boundary dependents refresh. The same applies to
            // RemovePoint and MovePoint.
            RaisePropertyChanged("Boundary");
        }

        public void RemovePoint(int index)
        {
            Boundary.PointList.RemoveAt(index);
            RaisePropertyChanged("Boundary");
        }

        public void MovePoint(int index, PointD destination)
        {
            Boundary.PointList[index] = destination;
            RaisePropertyChanged("Boundary");
        }

        #endregion IPolygonShape Members

        #region IMESSerializable Members

        uint IMESSerializable.Version => 2;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Mark);
            writer.Write(Boundary);
            writer.Write(OverlandFlow);
            writer.Write(Drain);

            // Area is written only when it is user defined, and Deserialize reads the same
            // sequence, so changing the order on one side alone breaks stored data.
            writer.Write(UserDefinedArea);
            if (UserDefinedArea)
                writer.Write(Area);

            writer.Write(RunoffCoefficient);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            Mark = reader.ReadString();
            Boundary = reader.Read<PolygonD>();
            // Version 1 data holds only the overland flow line. Later versions store the full
            // object, which is read into the existing instance.
            if (version == 1)
            {
                OverlandFlow.Line = reader.Read<LineD>();
            }
            else
            {
                reader.ReadObject(OverlandFlow);
            }
            // Assigning through the Drain setter also registers this catchment in that drain's
            // Catchments list.
            Drain = reader.ReadObject<Drain>();
            UserDefinedArea = reader.ReadBoolean();
            if (UserDefinedArea)
                Area = reader.ReadDouble();
            RunoffCoefficient = reader.ReadDouble();
        }

        #endregion IMESSerializable Members
    }
}
