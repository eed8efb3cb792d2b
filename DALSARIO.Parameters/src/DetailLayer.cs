/*
 * Abstract base for the detail layers: it holds name, visibility, pen colour and an integer
 * DXFColour, and leaves the binary format to each subclass.
 */
using System.Drawing;
using System.IO;

namespace DALSARIO.Parameters
{
    public abstract class DetailLayer : DALSARIO.Utilities.Interface.IMESSerialize
    {
        #region Interface
        public abstract void Serialize(BinaryWriter writer);
        public abstract void Deserialize(BinaryReader reader);
        internal int VersionBase { get { return 1; } }
        /// <summary>
        /// The virtual LoadDefaults called here runs a subclass's override, so subclasses without a
        /// constructor still get their defaults. PenSystemColor is not set at this level.
        /// </summary>
        public DetailLayer()
        {
            LoadDefaults();
        }

        public virtual void LoadDefaults()
        {
            this.Name = string.Empty;
            this.IsVisible = true;
            this.DXFColour = 0;
        }
        #endregion
        #region properties
        public string Name { get; set; }

        public bool IsVisible { get; set; }

        public Color PenSystemColor { get; set; }
        protected internal int DXFColour { get; set; }
        #endregion
    }


}
