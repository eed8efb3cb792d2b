/*
 * Holds a list of validation rules and reports which ones an object currently breaks. Rules are
 * kept in the order they were added. GetBrokenValidation runs the rules that match a property
 * name, or all of them for an empty or null name. The indexer and Error turn the broken rules into
 * newline-separated descriptions, or null when none are broken.
 */
namespace DALSARIO.BrivoVik.Validation
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.ComponentModel;

	public class ValidatingObject
	{
		#region Error Reporting Methods
		[System.ComponentModel.Browsable(false)]
		public virtual string Error
		{
			get
			{
				// An empty name selects every rule, so Error reports all the broken rules of the
				// object.
				string validationResult = this[string.Empty];
				if (validationResult != null && validationResult.Trim().Length == 0)
					validationResult = null;
				return validationResult;
			}
		}

		public virtual string this[string propertyName]
		{
			get
			{
				string result = string.Empty;
				// A null or padded name is trimmed before matching; the rules' own names are
				// compared as stored.
				propertyName = CleanString(propertyName);
				foreach (IValidator brokenRule in this.GetBrokenValidation(propertyName))
					if (propertyName == string.Empty || brokenRule.PropertyName == propertyName)
					{
						result += brokenRule.Description;
						result += System.Environment.NewLine;
					}
				// Trim removes the trailing newline after the last description.
				result = result.Trim();
				if (result.Length == 0) result = null;
				return result;
			}
		}

		public virtual ReadOnlyCollection<IValidator> GetBrokenValidation()
		{
			return this.GetBrokenValidation(string.Empty);
		}

		public virtual ReadOnlyCollection<IValidator> GetBrokenValidation(string property)
		{
			property = CleanString(property);
			List<IValidator> result = new List<IValidator>();
			foreach (IValidator rule in rules)
				if (rule.PropertyName == property || property == string.Empty)
					if (rule.Validate(this))
						result.Add(rule);
			return result.AsReadOnly();
		}

		public virtual ReadOnlyCollection<IValidator> GetBrokenValidation(string property, object newValue)
		{
			property = CleanString(property);
			List<IValidator> result = new List<IValidator>();
			foreach (IValidator rule in rules)
				if (rule.PropertyName == property || property == string.Empty)
					if (rule.Validate(this, newValue))
						result.Add(rule);
			return result.AsReadOnly();
		}
		#endregion

		#region Public Methods
		public void AddValidator(IValidator newRule)
		{
			rules.Add(newRule);
		}
		#endregion

		#region Public Properties
		[System.ComponentModel.Browsable(false)]
		public virtual Project ProjWeakRef => null;
		#endregion

		#region Protected Methods
		protected string CleanString(string s)
		{
			return (s == null ? string.Empty : s).Trim();
		}
		#endregion

		#region Declarations
		private List<IValidator> rules = new List<IValidator>();
		#endregion
	}
}
