using vdControls;

namespace DALSARIO.MiTS.Common.UI.SF.WpfUtilities
{
    /// <summary>Hosts the drawing control in a WPF view.</summary>
    public class VectorDrawWrapper : WinFormHostEx
    {
        public VectorDrawWrapper()
        {
            vdMainControl = new vdFramedControl();
            Child = vdMainControl;
        }

        public vdFramedControl vdMainControl { get; }

        /// <summary>Shows or hides the property grid beside the drawing.</summary>
        public void SetPropertyGridLayout(bool show) => vdMainControl.SetLayoutStyle(vdFramedControl.LayoutStyle.PropertyGrid, show);

        /// <summary>Shows or hides the given parts of the frame around the drawing.</summary>
        public void SetLayoutStyles(vdFramedControl.LayoutStyle styles, bool show) => vdMainControl.SetLayoutStyle(styles, show);
    }
}
