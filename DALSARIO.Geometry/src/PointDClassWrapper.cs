using System.IO;

using DALSARIO.Utilities.Interface;

namespace DALSARIO.Geometry
{
    /// <summary>
    /// <see cref="PointD"/> Class Wrapper; Use For XML Serialization in place for IXMLSerialiable
    /// </summary>
    public class PointDClassWrapper : IMESSerialize
    {
        /// <summary>
        /// A struct field, so X and Y can be set in place. Point returns a copy.
        /// </summary>
        private PointD _pt;

        /// <summary>
        /// Create a PointD With 0.0,0.0 Default Value.
        /// </summary>
        public PointDClassWrapper()
        {

        }
        /// <summary>
        /// Create a PointD With Given Value For the X and Y coordinates.
        /// </summary>
        /// <param name="x">X-coordinate of the new PointD.</param>
        /// <param name="y">Y-coordinate of the new PointD.</param>
        public PointDClassWrapper(double x, double y)
            : this(new PointD(x, y))
        {
        }

        /// <summary>
        /// Wrap a bare <see cref="PointD"/> into a mutable PointDClassWrapper
        /// </summary>
        /// <param name="pt">PointD to wrap</param>
        public PointDClassWrapper(PointD pt)
        {
            _pt = pt;
        }
        /// <summary>
        /// Unwrap a <see cref="PointDClassWrapper"/> to get the bare PointD at any mutation
        /// </summary>
        public PointD Point
        {
            // Returns a copy. Changing it does not affect the wrapper.
            get { return _pt; }
        }
        /// <summary>
        /// X Cordinate of Current PointD
        /// </summary>
        public double X
        {
            get { return _pt.X; }
            set { _pt.X = value; }
        }
        /// <summary>
        /// Y Cordinate of Current PointD
        /// </summary>
        public double Y
        {
            get { return _pt.Y; }
            set { _pt.Y = value; }
        }

        #region IMESSerialize Members

        public void Serialize(BinaryWriter writer)
        {
            _pt.Serialize(writer);
        }

        public void Deserialize(BinaryReader reader)
        {
            _pt.Deserialize(reader);
        }

        #endregion
    }
}
