namespace DALSARIO.PondCAD.Engine.Properties
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// The part's resources (Resources.resx): the default data tables as XML text.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("DALSARIO.PondCAD.Engine.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        /// <summary>Outlet pipe sizes (pipes.xml).</summary>
        internal static string pipes => ResourceManager.GetString("pipes", Culture);

        /// <summary>Runoff coefficient curves (RCC.xml).</summary>
        internal static string RCC => ResourceManager.GetString("RCC", Culture);

        /// <summary>IDF coefficients of the urban centres (urbanlocation.xml).</summary>
        internal static string urbanlocation => ResourceManager.GetString("urbanlocation", Culture);

        /// <summary>IDF coefficients of the rain gauge stations (urbanlocationMSMA2.xml).</summary>
        internal static string urbanlocationMSMA2 => ResourceManager.GetString("urbanlocationMSMA2", Culture);
    }
}
