/*
 * Lets enum fields be tagged with a LayerProperties value and queried through an extension method
 * that reads that tag by reflection.
 */
using System;
using System.Linq;
using System.Reflection;

namespace DALSARIO.Parameters
{
	[AttributeUsageAttribute(AttributeTargets.Field, AllowMultiple = false)]
	public class LayerPropertiesAttribute : Attribute
	{
		public LayerPropertiesAttribute(LayerProperties properties)
		{
			Properties = properties;
		}

		public LayerProperties Properties { get; private set; }
	}

	public static class ParameterEnumExtensions
	{
		/// <summary>
		/// Finds the enum field named by the value and checks its single LayerPropertiesAttribute
		/// with HasFlag; a field without the attribute yields false.
		/// </summary>
		public static bool HasLayerProperty(this Enum value, LayerProperties property)
		{
			Type type = value.GetType();
			string name = Enum.GetName(type, value);
			LayerPropertiesAttribute attribute = type.GetField(name).GetCustomAttributes(false).OfType<LayerPropertiesAttribute>().SingleOrDefault();

			if (attribute == null) return false;

			return attribute.Properties.HasFlag(property);
		}

	}
}
