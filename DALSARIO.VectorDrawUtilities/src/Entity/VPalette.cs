using System.Drawing;

namespace DALSARIO.VectorDrawUtilities.Entity
{
    /// <summary>
    /// color
    /// </summary>
    public sealed class VPalette
    {
        // constructor
        public VPalette(VectorDraw.Professional.vdObjects.vdPalette palette)
        {
            // The palette is kept by reference, so changes made through this wrapper act on the
            // engine palette itself.
            Me = palette;
        }


        // internal Pallet
        public VectorDraw.Professional.vdObjects.vdPalette Me { get; }

        /// <summary>
        /// color dialog
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        public VectorDraw.Professional.vdObjects.vdColor GetColorDialog(VectorDraw.Professional.vdObjects.vdColor color)
        {
            // A new dialog set is created on every call and bound to the palette's document before
            // the colour dialog is shown.
            VectorDraw.Professional.Dialogs.VdrawDialogs dlgs = new VectorDraw.Professional.Dialogs.VdrawDialogs();
            dlgs.InitializeVdrawDialogs(Me.Document);
            return dlgs.GetColorDlg(color);
        }

        // Background color
        public Color Background { get { return Me.Background; } set { Me.Background = value; } }

        // foreground color
        public Color Forground { get { return Me.Forground; } set { Me.Forground = value; } }

        // Remove all the colors from Color list array of this palette.
        public void RemoveAll()
        {
            Me.RemoveAll();
        }

        // Set the background color and fix the foreground color accordingly.
        public void SetBkColorFixForground(Color color)
        {
            Me.SetBkColorFixForground(color);
        }

        // This method will reset the Palette colors to default setting.
        public void SetDefault()
        {
            Me.SetDefault();
        }
        
        // Add the System.Drawing.Color parameter to the Colors List of this Palette.
        public void AddSystemColorItem(System.Drawing.Color color)
        {
            Me.AddSystemColorItem(color);
        }
        //  return a systempalette containing all colors of this palette.
        public VectorDraw.Render.vdGdiPenStyles ToSystemPalette()
        {
            return Me.AsSystemPalette();
        }

        // the length of color list in Pallet
        public int Count
        {
            get
            {
                return Me.Count;
            }
        }

        // return the color info of a certain index
        public VectorDraw.Professional.vdObjects.vdColor this[int index]
        {
            get
            {
                return Me[index];
            }
        }

        /// <summary>
        /// Get the ID of the color which is closet to this parameter
        /// </summary>
        /// <param name="Color"></param>
        /// <returns>closet color's id</returns>
        public int GetNearestColorID(VColor Color)
        {
            // A temporary ByColor colour tied to this palette: once its RGB is set, its
            // OldColorIndex gives the index chosen from this palette.
            VectorDraw.Professional.vdObjects.vdColor col = new VectorDraw.Professional.vdObjects.vdColor(VectorDraw.Professional.vdObjects.vdColor.ColorType.ByColor);
            col.Palette = this.Me;

            // Only red, green and blue are used; any alpha value is ignored.
            col.FromRGB(Color.Red, Color.Green, Color.Blue);

            return col.OldColorIndex;
        }
        /// <summary>
        /// Get the ID of the color which is closet to this parameter
        /// </summary>
        /// <param name="Color"></param>
        /// <returns>closet color's id</returns>
        public int GetNearestColorID(System.Drawing.Color Color)
        {
            // Same lookup as the VColor overload above, taking the bytes from a
            // System.Drawing.Color.
            VectorDraw.Professional.vdObjects.vdColor col = new VectorDraw.Professional.vdObjects.vdColor(VectorDraw.Professional.vdObjects.vdColor.ColorType.ByColor);
            col.Palette = this.Me;

            col.FromRGB(Color.R, Color.G, Color.B);

            return col.OldColorIndex;
        }
    }
}
