/*
 * Base for the IDF calculators. Create picks MSMA1 or MSMA2 by the runtime type of the data and
 * throws NotSupportedException for any other IDFData. Each curve's Calculate maps every ARI it
 * holds to an output for one storm duration.
 */
using GMap.NET;
using DALSARIO.Parameters.PondCAD;
using DALSARIO.PondCAD.Engine;
using System;
using System.Collections.Generic;

namespace DALSARIO.DraNet.Data.IDF
{
    public abstract class IDFCurve
    {
        protected IDFData Data { get; }
        public ParaIDF ParaIDF { get; }

        protected IDFCurve(IDFData data, ParaIDF paraIDF)
        {
            this.Data = data;
            ParaIDF = paraIDF;
        }

        public static IDFCurve Create(IDFData data, ParaIDF paraIDF)
        {
            if (data is IDFDataMSMA1 msma1) return new IDFCurveMSMA1(msma1, paraIDF);
            if (data is IDFDataMSMA2 msma2) return new IDFCurveMSMA2(msma2, paraIDF);
            throw new NotSupportedException();
        }

        public abstract Dictionary<ARIValues, IDFOutput> Calculate(double stormDuration);
    }

    /// <summary>
    /// Only narrows the constructor's data type; Data itself stays typed as IDFData, so subclasses
    /// cast it.
    /// </summary>
    public abstract class IDFCurve<U> : IDFCurve where U : IDFData
    {
        protected IDFCurve(U data, ParaIDF paraIDF) : base(data, paraIDF) { }
    }
}
