/*
 * Keeps the 3D view graphics options for the program settings and stores them under a "Graphic"
 * XML element. LoadDefaults turns all three options off. DoSerialize writes each option as a child
 * element, and DoDeserialize reads them back by the same names.
 */
using System.ComponentModel;
using System.Xml.Linq;

namespace DALSARIO.Parameters.EW3D
{
    public class ProgramSettings : ProgramSettingsBase
    {
        public ProgramSettings(string path, string identifier)
            : base(path, identifier) { }
        public ProgramSettings(string identifier)
             : base(identifier) { }

        [Category("3D View")]
        [DisplayName("Use Hardware Acceleration")]
        [Description("Use hardware acceleration when possible")]
        public bool AskForHardwareAcceleration { get; set; }

        [Category("3D View")]
        [DisplayName("Use Shaders")]
        [Description("Use Shaders")]
        public bool UseShaders { get; set; }

        /// <summary>
        /// Hidden from the property grid but still saved and loaded with the other two options.
        /// </summary>
        [Category("3D View")]
        [DisplayName("Force Hardware Acceleration")]
        [Description("Force hardware acceleration")]
        [Browsable(false)]
        public bool ForceHardwareAcceleration { get; set; }

        public override void LoadDefaults()
        {
            AskForHardwareAcceleration = false;
            ForceHardwareAcceleration = false;
            UseShaders = false;
        }

        protected override XElement DoSerialize()
        {
            // These element names must match the ones DoDeserialize looks up.
            return new XElement("Graphic",
                new XElement("AskForHardwareAcceleration", AskForHardwareAcceleration),
                new XElement("ForceHardwareAcceleration", ForceHardwareAcceleration),
                new XElement("UseShaders", UseShaders)
                );
        }

        /// <summary>
        /// If "Graphic" is missing, the current values stay, and a missing child element reads as
        /// false. Convert.ToBoolean accepts "true" or "false" in any letter case, as XElement
        /// writes them, and throws FormatException on any other text.
        /// </summary>
        protected override void DoDeserialize(XElement settings)
        {
            var graphicElement = settings.Element("Graphic");
            if (graphicElement != null)
            {
                var askHardwareElement = graphicElement.Element("AskForHardwareAcceleration");
                AskForHardwareAcceleration = askHardwareElement != null && System.Convert.ToBoolean(askHardwareElement.Value);
                var forceHardwareElement = graphicElement.Element("ForceHardwareAcceleration");
                ForceHardwareAcceleration = forceHardwareElement != null && System.Convert.ToBoolean(forceHardwareElement.Value);
                var shaderElement = graphicElement.Element("UseShaders");
                UseShaders = shaderElement != null && System.Convert.ToBoolean(shaderElement.Value);
            }
        }

    }
}
