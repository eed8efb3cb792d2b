/*
 * Support types for property views: a pass-through converter, a category attribute carrying a sort
 * index, and the non-generic base that typed property views derive from.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.VM.InputModes;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace DALSARIO.MiTS.Common.VM.PropertyGrid
{
	public interface IPropertiesConverter
	{
		event System.EventHandler Invalidated;
		object Convert(object value);
	}

	public class DefaultPropertiesConverter : IPropertiesConverter
	{
		/// <summary>
		/// Handlers are accepted and discarded, so Invalidated never fires for this converter.
		/// </summary>
		public event System.EventHandler Invalidated
		{
			add
			{
			}

			remove
			{
			}
		}

		public object Convert(object value)
		{
			return value;
		}
	}

	public class CategoryExAttribute : CategoryAttribute
	{
		public int OrderIndex { get; }

		public CategoryExAttribute(string categoryName, int orderIndex) :
			base(categoryName)
		{
			OrderIndex = orderIndex;
		}
	}

	public class PropertiesBase : ObservableObject
	{
		public PropertiesBase()
		{ }

		protected class PropertyDelegator : Delegator
		{
			public PropertyDelegator(params string[] properties) : base(ExpandList(properties))
			{
			}

			/// <summary>
			/// Puts "Entities" and "**items**" ahead of the caller's names, so every
			/// PropertyDelegator lists the entity collection first.
			/// </summary>
			private static string[] ExpandList(string[] properties)
			{
				var list = new System.Collections.Generic.List<string>()
				{
					"Entities",
					"**items**"
				};
				
				list.AddRange(properties);
				return list.ToArray();
			}
		}
	}
}
