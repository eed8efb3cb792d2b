/*
 * Holds a catalogue of pump definitions grouped by shape into axial, centrifugal and screw
 * collections. The constructor creates the collections and then calls LoadDefault, which adds one
 * sample pump to each collection. All three samples share the same pipe values and a copy of a
 * built-in performance curve. Deserialize clears the collections and then reads the stored lists
 * into the same instances, so loaded data replaces those samples.
 */
using DALSARIO.DataSharing.InfraDesign.Pump;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Library.Serialization;
using DALSARIO.Library.Serialization.SerializationMethods;
using DALSARIO.MiTS.Common.Data.Serialization;
using DALSARIO.PondCAD.Data.Entities.Pump;
using System;
using System.Collections.Generic;

namespace DALSARIO.PondCAD.Data.Parameters.Pump
{
    public class PumpTypes : ObservableObject, IMESSerializable
    {
        #region Properties

        public ObservableCollectionEx<PumpType> AxialPumps { get; }
        public ObservableCollectionEx<PumpType> CentrifugalPumps { get; }
        public ObservableCollectionEx<PumpType> ScrewPumps { get; }

        #endregion

        #region  Serialization

        public uint Version => 1;

        /// <summary>
        /// Returns a new list on every call, so each default pump gets its own curve points. The
        /// first coordinate is multiplied by mCubeMinToLiterPerSecond. For example, 32.7497 ×
        /// 16.6667 gives about 545.8.
        /// </summary>
        private static List<PointD> PumpCurvePointsDefault()
        {
            return new List<PointD>
            {
                new PointD(mCubeMinToLiterPerSecond * 32.7497, 8.54989),
                new PointD(mCubeMinToLiterPerSecond * 40.6645, 8.09763),
                new PointD(mCubeMinToLiterPerSecond * 44.2386, 7.93970),
                new PointD(mCubeMinToLiterPerSecond * 53.2085, 7.55922),
                new PointD(mCubeMinToLiterPerSecond * 61.3362, 7.23618),
                new PointD(mCubeMinToLiterPerSecond * 81.3359, 6.73367),
                new PointD(mCubeMinToLiterPerSecond * 101.1840, 6.07322),
                new PointD(mCubeMinToLiterPerSecond * 102.9390, 6.00144),
                new PointD(mCubeMinToLiterPerSecond * 120.8150, 4.75233),
                new PointD(mCubeMinToLiterPerSecond * 128.8220, 4.00574),
                new PointD(mCubeMinToLiterPerSecond * 145.4280, 2.03877),
                new PointD(mCubeMinToLiterPerSecond * 148.6450, 1.65111)
            };
        }


        /// <summary>
        /// Appends one pump to each collection and does not clear first. Every sample has Capacity
        /// 2, Diameter 1, FrictionFactor 100 and Length 4, and differs only in PumpShape.
        /// </summary>
        public void LoadDefault()
        {
            var axial = new PumpType();
            axial.Capacity = 2;
            axial.Diameter = 1;
            axial.FrictionFactor = 100;
            axial.Length = 4;
            axial.PumpShape = PumpShape.Axial;
            axial.PerfCurve = new PumpCurve(PumpCurvePointsDefault());
            this.AxialPumps.Add(axial);

            var centrifugal = new PumpType();
            centrifugal.Capacity = 2;
            centrifugal.Diameter = 1;
            centrifugal.FrictionFactor = 100;
            centrifugal.Length = 4;
            centrifugal.PumpShape = PumpShape.Centrifugal;
            centrifugal.PerfCurve = new PumpCurve(PumpCurvePointsDefault());
            this.CentrifugalPumps.Add(centrifugal);

            var screw = new PumpType();
            screw.Capacity = 2;
            screw.Diameter = 1;
            screw.FrictionFactor = 100;
            screw.Length = 4;
            screw.PumpShape = PumpShape.Screw;
            screw.PerfCurve = new PumpCurve(PumpCurvePointsDefault());
            this.ScrewPumps.Add(screw);
        }

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(AxialPumps);
            writer.Write(CentrifugalPumps);
            writer.Write(ScrewPumps);
        }

        /// <summary>
        /// Clearing first removes the samples added by the constructor, so only the stored pumps
        /// remain. The lists are read in the order Serialize wrote them.
        /// </summary>
        public void Deserialize(IMESDeserializer reader, uint version)
        {
            this.AxialPumps.Clear();
            this.CentrifugalPumps.Clear();
            this.ScrewPumps.Clear();

            reader.ReadListIntoCollection(this.AxialPumps);
            reader.ReadListIntoCollection(this.CentrifugalPumps);
            reader.ReadListIntoCollection(this.ScrewPumps);
        }

        #endregion
        #region Constructors

        /// <summary>
        /// The collections must be created before LoadDefault adds to them.
        /// </summary>
        public PumpTypes()
        {
            this.AxialPumps = new ObservableCollectionEx<PumpType>();
            this.CentrifugalPumps = new ObservableCollectionEx<PumpType>();
            this.ScrewPumps = new ObservableCollectionEx<PumpType>();
            RaisePropertyChanged(nameof(AxialPumps));
            RaisePropertyChanged(nameof(CentrifugalPumps));
            RaisePropertyChanged(nameof(ScrewPumps));
            LoadDefault();
        }

        /// <summary>
        /// A static field initializer runs before any static member of the type is first used. This
        /// means PumpCurvePointsDefault sees this value even though the field is declared further
        /// down. The value equals 1000 / 60, the number of litres per second in one cubic metre per
        /// minute.
        /// </summary>
        static double mCubeMinToLiterPerSecond = 16.6667;

        #endregion
    }
}
