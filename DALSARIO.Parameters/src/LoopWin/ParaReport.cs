using DALSARIO.Utilities.Interface;
using System.ComponentModel;

namespace DALSARIO.Parameters.LoopWin
{
    /// <summary>
    /// Report settings for the water distribution module; it keeps the base report settings (page
    /// margins, header, footer, text styles) and stores them as the base does.
    /// </summary>
    [TypeConverter(typeof(DALSARIO.Utilities.PropertiesDeluxeTypeConverter))]
    public class ParaReport : DALSARIO.Parameters.ParaReport, IMESCopy<ParaReport>
    {
        public void CopyTo(ParaReport target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(ParaReport source)
        {
            Copy.CopyObject(source, this);
        }
    }
}
