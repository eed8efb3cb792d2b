using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace DALSARIO.Parameters.EW3D
{
    /// <summary>
    /// Shows the values of enum T in the property grid by their display names and maps an edited
    /// name back to its value. Values without a display name are shown by their member name.
    /// </summary>
    public abstract class EnumDisplayNameConverter<T> : EnumConverter where T : struct, Enum
    {
        private readonly Dictionary<T, string> names;

        protected EnumDisplayNameConverter(Dictionary<T, string> names)
            : base(typeof(T))
        {
            this.names = names;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is T item)
            {
                // A value without a display name falls back to its member name, which the base
                // ConvertFrom can parse back.
                return names.TryGetValue(item, out var name) ? name : item.ToString();
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string text)
            {
                // The cast to nullable makes "no match" null rather than default(T), the zero
                // member, so a genuine match on the zero member stays distinguishable. Matching is
                // exact and case-sensitive, and culture is ignored.
                var match = names.Where(pair => pair.Value == text).Select(pair => (T?)pair.Key).FirstOrDefault();
                if (match.HasValue)
                {
                    return match.Value;
                }
            }
            // Text matching no display name goes to EnumConverter, which accepts member names.
            return base.ConvertFrom(context, culture, value);
        }
    }

    public class InterpolationTechniqueConverter : EnumDisplayNameConverter<InterpolationTechnique>
    {
        /// <summary>
        /// With no display names, every value shows and parses by its member name, as with a plain
        /// EnumConverter.
        /// </summary>
        public InterpolationTechniqueConverter()
            : base(new Dictionary<InterpolationTechnique, string>())
        {
        }
    }

    public class MeshingMethodTypeConverter : EnumDisplayNameConverter<MeshingMethod>
    {
        public MeshingMethodTypeConverter()
            : base(new Dictionary<MeshingMethod, string>
            {
                { MeshingMethod.ConstantStepPerPlatform, "Constant Step per Platform" },
                { MeshingMethod.ControlledBySize, "Controlled by Size" },
            })
        {
        }
    }

    public class PlatformGridSizeTypeConverter : EnumDisplayNameConverter<PlatformGridSizeEnum>
    {
        public PlatformGridSizeTypeConverter()
            : base(new Dictionary<PlatformGridSizeEnum, string> { { PlatformGridSizeEnum.UserDefined, "User Defined" } })
        {
        }
    }

    public class PlatformMarkEnumConverter : EnumDisplayNameConverter<PlatformMarkEnum>
    {
        public PlatformMarkEnumConverter()
            : base(new Dictionary<PlatformMarkEnum, string>
            {
                { PlatformMarkEnum.UserDefined, "User Defined" },
                { PlatformMarkEnum.FollowIndex, "Follow Index" },
            })
        {
        }
    }
}
