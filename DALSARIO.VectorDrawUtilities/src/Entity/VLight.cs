using System.Drawing;
using VectorDraw.Professional.vdFigures;
using DALSARIO.VectorDrawUtilities.Convertor;
using DALSARIO.Geometry;

namespace DALSARIO.VectorDrawUtilities.Entity
{
    /// <summary>
    /// Light wrapper. _light and Me are the same cast of the primary. Center is an alias for
    /// Position.
    /// </summary>
    public sealed class VLight : VGeometry
    {
        vdLight _light => primary as vdLight;
        public vdLight Me => primary as vdLight;
        public override Point3D Center { get => Position; set => Position = value; }

        public VLight(vdLight light) : base(light) { }

        /// <summary>
        /// Gets or sets color
        /// </summary>
        public Color Color { get => _light.color; set => _light.color = value; }

        /// <summary>
        /// Gets or sets direction
        /// </summary>
        public Point3D Direction { get => GeometryConvert.FromValue(_light.Direction); set => _light.Direction = GeometryConvert.ToVector(value); }

        /// <summary>
        /// Gets or sets enable/disable light
        /// </summary>
        public bool Enable { get => _light.Enable; set => _light.Enable = value; }

        /// <summary>
        /// Gets global light true or false
        /// </summary>
        public bool GlobalLight { get => _light.GlobalLight; }

        /// <summary>
        /// Gets or sets Intensity
        /// </summary>
        public vdLight.LightIntensity Intensity { get => _light.Intensity; set => _light.Intensity = value; }

        /// <summary>
        /// Gets or sets name
        /// </summary>
        public string Name { get => _light.Name; set => _light.Name = value; }

        /// <summary>
        /// Gets or sets Position
        /// </summary>
        public Point3D Position { get => GeometryConvert.FromValue(_light.Position); set => _light.Position = GeometryConvert.ToGPoint(value); }

        /// <summary>
        /// Gets or sets spot angle
        /// </summary>
        public double SpotAngle { get => _light.SpotAngle; set => _light.SpotAngle = value; }

        /// <summary>
        /// Gets or sets spot direction
        /// </summary>
        public Point3D SpotDirection { get => GeometryConvert.FromValue(_light.SpotDirection); set => _light.SpotDirection = GeometryConvert.ToVector(value); }

        /// <summary>
        /// Gets or sets type of light
        /// </summary>
        public LightType TypeOfLight { get => _light.TypeOfLight; set => _light.TypeOfLight = value; }

        /// <summary>
        /// Gets or sets visible in 2d
        /// </summary>
        public bool VisibleIn2D { get => _light.VisibleIn2d; set => _light.VisibleIn2d = value; }

        /// <summary>
        /// Both Ambient and Diffuse come from the single light colour, and their setters discard
        /// the value. Example: R=255, G=128, B=0 gives {1, 0.502, 0, 1}, because the byte is
        /// widened to float before the division by 255.
        /// </summary>
        public double[] Ambient { get => ToRGB(_light.color.R, _light.color.G, _light.color.B); set { } }
        public double[] Diffuse { get => ToRGB(_light.color.R, _light.color.G, _light.color.B); set { } }
        private double[] ToRGB(float r, float g, float b)
        {
            return new double[4] { r / 255, g / 255, b / 255, 1.0 };
        }
        /// <summary>
        /// A second name for Enable, backed by the same engine flag.
        /// </summary>
        public bool Enabled { get=>_light.Enable; set=> _light.Enable = value; }
        public override string ToString() => _light.ToString();

        public void SetDirectionalLight(Point3D direction, vdLight.LightIntensity intensity, Color _color)
        {
            _light.SetDirectionalLight(GeometryConvert.ToVector(direction), intensity, _color);
        }
        public void SetPositionlLight(Point3D position, vdLight.LightIntensity intensity, Color _color)
        {
            _light.SetPositionlLight(GeometryConvert.ToGPoint(position), intensity, _color);
        }
        public void SetSpotLight(Point3D position, Point3D direction, double spotAngle, vdLight.LightIntensity intensity, Color _color)
        {
            _light.SetSpotLight(GeometryConvert.ToGPoint(position), GeometryConvert.ToVector(direction), spotAngle, intensity, _color);
        }
    }
}
