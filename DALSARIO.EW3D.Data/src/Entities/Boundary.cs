/*
 * Models a polygon area with a mark and per-area earthwork values: desired cut/fill, topsoil
 * depth, and soil shrink and swell factors. Each value is stored through the observable base's
 * Get/Set, so assignments raise change notifications. Any polygon assigned through Shape is
 * reoriented counter-clockwise. The point-editing methods either rebuild a copy and assign it
 * through Shape, or edit in place and raise the change by hand. Serialization writes fields in a
 * fixed order and puts the two soil factors last, so version 1 data, which ends after the shape,
 * can still be read.
 */
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Entities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.EW3D.Data.Entities
{
    public class Boundary : ObservableObject, IMarkedEntity, IMESSerializable, IPolygonShape
    {
        protected Boundary()
        {
        }

        public Boundary(IEnumerable<PointD> points)
        {
            // The points are copied into an array before building the polygon, so a lazy or
            // one-shot sequence is enumerated only once.
            Shape = new PolygonD(points.ToArray());
        }

        public string Mark
        {
            get => Get<string>();
            set => Set(value);
        }

        public double DesiredCutFill
        {
            get => Get<double>();
            set => Set(value);
        }

        public double TopSoilDepth
        {
            get => Get<double>();
            set => Set(value);
        }

        /// <summary>
        /// 土壤緊縮係數.
        /// </summary>
        public double SoilShrinkFactor
        {
            get => Get<double>();
            set => Set(value);
        }

        /// <summary>
        /// 土壤膨脹係數.
        /// </summary>
        public double SoilSwellFactor
        {
            get => Get<double>();
            set => Set(value);
        }

        public PolygonD Shape
        {
            get => Get<PolygonD>();
            // The setter normalizes orientation, so code that reads Shape can rely on
            // counter-clockwise order for any polygon that came in through this property.
            set => Set(value.ReturnCounterClockWise());
        }

        /// <summary>
        /// Version 2 added the two soil factors at the end of the stream, and Deserialize uses the
        /// version to decide whether to read them.
        /// </summary>
        public uint Version => 2;

        /// <summary>
        /// The write order must match Deserialize exactly, because fields are read back by position
        /// with no names.
        /// </summary>
        public void Serialize(IMESSerializer writer)
        {
            writer.Write(Mark);
            writer.Write(DesiredCutFill);
            writer.Write(TopSoilDepth);
            GeometrySerialization.Serialize(writer, Shape);
            writer.Write(SoilShrinkFactor);
            writer.Write(SoilSwellFactor);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            Mark = reader.ReadString();
            DesiredCutFill = reader.ReadDouble();
            TopSoilDepth = reader.ReadDouble();
            Shape = GeometrySerialization.DeserializePolygonD(reader);

            //v1 前面已經正確，後面是多出來的
            if (version == 1)
                return;

            // Reached only for version 2 or later; version 1 data leaves both factors at whatever
            // value they held before.
            SoilShrinkFactor = reader.ReadDouble();
            SoilSwellFactor = reader.ReadDouble();
        }

        public void InsertPoint(int index, PointD position)
        {
            // Editing a copy and then assigning it makes the change pass through the Shape setter,
            // which reorients the points and raises the change notification.
            var tmp = new PolygonD(Shape.PointList);
            tmp.PointList.Insert(index, position);
            Shape = tmp;
        }

        public void RemovePoint(int index)
        {
            var tmp = new PolygonD(Shape.PointList);
            tmp.PointList.RemoveAt(index);
            Shape = tmp;
        }

        public void MovePoint(int index, PointD to)
        {
            // The point is written in place through the indexer, which skips the setter's
            // reorientation, so the notification has to be raised here explicitly.
            Shape[index] = to;
            RaisePropertyChanged(nameof(Shape));
        }
    }
}
