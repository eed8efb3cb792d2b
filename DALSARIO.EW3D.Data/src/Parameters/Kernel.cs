/*
 * Keeps the kernel settings as observable properties, with defaults set in the constructor, and
 * stores them as one flat sequence of values in which each newer format version adds fields at the
 * end. Deserialize reads fields in the same order that Serialize writes them. For older versions
 * it stops early, so any field the stream lacks keeps whatever value the instance already holds,
 * such as the constructor default.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.EW3D.Data.Parameters
{
    public class Kernel : ObservableObject, IMESSerializable
    {
        public Kernel()
        {
            TranslateToCenter = true;
            CutFillMinRatio = 0.001;
            PlatformEdgeCountWarning = 100;
            InsufficientVertexWarningFraction = 0.25;
            UseDerivativeMesh = true;
        }

        public bool TranslateToCenter
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public bool UseDerivativeMesh
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public double CutFillMinRatio
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        public int PlatformEdgeCountWarning
        {
            get { return Get<int>(); }
            set { Set(value); }
        }

        public double InsufficientVertexWarningFraction
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets the percent which is <see cref="InsufficientVertexWarningFraction"/> x 100. Read-only
        /// </summary>
        public double InsufficientVertexWarningPercentage
        {
            // This value is derived on every read rather than stored; for example, a fraction of
            // 0.25 gives 25.
            get { return this.InsufficientVertexWarningFraction * 100; }
        }

        #region Serialization

        public uint Version 
        { 
            // This number matches the five fields that Serialize writes, and Deserialize branches
            // on it when reading older streams.
            get { return 4; } 
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            this.TranslateToCenter = reader.ReadBoolean();
            // Version 1 streams hold only TranslateToCenter.
            if (version == 1) return;
            this.CutFillMinRatio = reader.ReadDouble();
            this.PlatformEdgeCountWarning = reader.ReadInt32();
            // Version 2 added the ratio and the edge count, so a version 2 stream ends here.
            if (version == 2) return;
            this.InsufficientVertexWarningFraction = reader.ReadDouble();
            // Version 3 added the vertex warning fraction, and version 4 added UseDerivativeMesh
            // after it.
            if (version == 3) return;
            this.UseDerivativeMesh = reader.ReadBoolean();
        }

        public void Serialize(IMESSerializer writer)
        {
            // The write order must stay in step with the read order in Deserialize, because fields
            // are matched by position and not by name.
            writer.Write(this.TranslateToCenter);
            writer.Write(this.CutFillMinRatio);
            writer.Write(this.PlatformEdgeCountWarning);
            writer.Write(this.InsufficientVertexWarningFraction);
            writer.Write(this.UseDerivativeMesh);
        }

        #endregion
    }
}
