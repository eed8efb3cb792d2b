/*
 * Exposes a VectorDraw circle through the curve wrapper hierarchy, converting its center between
 * the library point type and Point3D and surfacing its hatch fill settings as plain values.
 * Getters for the fill settings return fallbacks when the circle has no hatch properties, while
 * the setters write straight into them.
 */
using DALSARIO.Geometry;
using DALSARIO.VectorDrawUtilities.Constants;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;

namespace DALSARIO.VectorDrawUtilities.Entity
{

    public class VCircle : VCurve
    {
        /// <summary>
        /// Hides the base Me with the wrapped primary cast to vdCircle; the cast yields null if the
        /// primary is some other type.
        /// </summary>
        public new VectorDraw.Professional.vdFigures.vdCircle Me
        {
            get
            {
                return primary as vdCircle;
            }
        }

        public override Point3D Center
        {
            get
            {
                return Convertor.GeometryConvert.FromValue(Me.Center);
            }
            set
            {
               Me.Center = Convertor.GeometryConvert.ToGPoint(value);
            }
        }
        public FillModeConstant FillMode
        {
            get
            {
                // Without hatch properties the mode reads as None; the setter needs them to be
                // present, since it dereferences them directly.
                if (Me.HatchProperties == null)
                  return FillModeConstant.None;
                else
                    return (FillModeConstant )Me.HatchProperties.FillMode;
            }
            set
            {
                Me.HatchProperties.FillMode =(VectorDraw.Professional.Constants.VdConstFill) value;
            }
        }
        public int FillColorIndex
        {
            get
            {
                if (Me.HatchProperties == null)
                    return 0;
                else
                    return Me.HatchProperties.FillColor.OldColorIndex;
            }
            set
            {
                // The value is cast to short, so it must fit that range.
                Me.HatchProperties.FillColor.OldColorIndex = (short)value;
            }
        }
        
        /// <summary>
        /// Without hatch properties this returns a new detached color, so changes made to it do not
        /// reach the circle.
        /// </summary>
        public vdColor FillColor => Me.HatchProperties?.FillColor ?? new vdColor();

        public int SolidFillTransparency
        {
            get
            {
                if (Me.HatchProperties == null)
                    return 0;
                else
                    return Me.HatchProperties.Solid2dTransparency;
            }
            set
            {
                // Cast to byte, so the value must fit 0 to 255.
                Me.HatchProperties.Solid2dTransparency =(byte) value;
            }
        }
        public VCircle(vdCircle m) : base(m) { }
        public VHatchProperties HatchProperties
        {
            get
            {
                // Wraps whatever the circle holds, including null, in a new wrapper on each read.
                return new VHatchProperties(Me.HatchProperties);
              
            }
        }
        public int BackColorIndex
        {
            get
            {
                if (Me.HatchProperties == null)
                    return 0;
                else
                    return Me.HatchProperties.FillBkColor.OldColorIndex;
            }
            set
            {
                Me.HatchProperties.FillBkColor.OldColorIndex = (short)value;
            }
        }
        /// <summary>
        /// Same value as Center, read and written through the same property of the circle.
        /// </summary>
        public Point3D CentrePoint
        {
            get
            {
                    return Convertor.GeometryConvert.FromValue( Me.Center);
            }
            set
            {
                Me.Center = Convertor.GeometryConvert.ToGPoint(value);
            }
        }
        public double Radius
        {
            get
            {
                return Me.Radius;
            }
            set
            {
                Me.Radius = value;
            }
        }
        public double Diameter
        {
            get
            {
                return Radius * 2;
            }
            // Halves the value into Radius, so setting 10 gives a radius of 5; the getter doubles
            // it back.
            set
            {
                Radius = value / 2.0;
            }
        }
        /// <summary>
        /// Both conversions wrap a new figure that the library builds from this circle.
        /// </summary>
        public VEllipse ToEllipse()
        {
            return new VEllipse(Me.AsEllipse());
        }
        public VPolyline ToPolyline()
        {
            return new VPolyline(Me.AsPolyline());
        }

    }


}
