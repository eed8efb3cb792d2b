/*
 * Wraps the native EPANET toolkit library in calls that take element ids instead of indices. A
 * session is opened with Open, solved with SolveHydraulics, queried with the value getters, and
 * ended with Close. Every native call returns a status code, and Try converts any code above 100
 * into an EpaNetException.
 */
using System;
using System.Runtime.InteropServices;

namespace DALSARIO.LoopWin.Engine.EpaNet
{
    public class EpaNetFacade
    {
        [DllImport("epanet2.dll")]
        static extern int ENopen(string inputFile, string ReportFile, string OutputFile);

        [DllImport("epanet2.dll")]
        static extern int ENsolveH();

        [DllImport("epanet2.dll")]
        static extern int ENgetnodeindex(string id, out int index);

        [DllImport("epanet2.dll")]
        static extern int ENgetnodevalue(int index, int paramcode, out float value);

        [DllImport("epanet2.dll")]
        static extern int ENgetlinkindex(string id, out int index);

        [DllImport("epanet2.dll")]
        static extern int ENgetlinkvalue(int index, int paramcode, out float value);

        [DllImport("epanet2.dll")]
        static extern int ENclose();

        /// <summary>
        /// Return codes of 100 and below, including 0, pass without an exception.
        /// </summary>
        private void Try(Func<int> func)
        {
            int error = func();
            if (error > 100)
            {
                throw new EpaNetException(error);
            }
        }

        /// <summary>
        /// The numbers are the EPANET toolkit link parameter codes passed directly to
        /// ENgetlinkvalue.
        /// </summary>
        public enum PipeValues
        {
            Flow = 8,
            Velocity = 9,
            Headloss = 10,
            Status = 11,
            Setting = 12
        }

        /// <summary>
        /// The numbers are the EPANET toolkit node parameter codes passed directly to
        /// ENgetnodevalue.
        /// </summary>
        public enum NodeValues
        {
            Demand = 9,
            Head = 10,
            Pressure = 11
        }

        /// <summary>
        /// An empty output file name is passed on unchanged to ENopen.
        /// </summary>
        public void Open(string inputfile, string reportFile, string outputFile = "")
        {
            Try(() => ENopen(inputfile, reportFile, outputFile));
        }

        public void SolveHydraulics()
        {
            Try(ENsolveH);
        }

        public void Close()
        {
            Try(ENclose); 
        }

        /// <summary>
        /// Resolves the id to an index first; if that lookup fails, Try throws before any value is
        /// read.
        /// </summary>
        public float GetNodeValue(string mark, NodeValues type)
        {
            int index = -1;
            Try(() => ENgetnodeindex(mark, out index));
            
            float value = Single.NaN;
            Try(() => ENgetnodevalue(index, (int)type, out value));
            
            return value;
        }

        /// <summary>
        /// Looks up the link the same way as GetNodeValue does for nodes, using the link index and
        /// parameter functions instead.
        /// </summary>
        public float GetPipeValue(string mark, PipeValues type)
        {
            int index = -1;
            Try(() => ENgetlinkindex(mark, out index));
            float value = Single.NaN;
            Try(() => ENgetlinkvalue(index, (int)type, out value));
            return value;
        }
    }
}
