/*
 * Lists the ConstLineWeight members whose underlying value is not negative, computed lazily on
 * each read.
 */
using static DALSARIO.Parameters.LineEnum;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.Layers
{
	public class LineWeights
	{
		public static IEnumerable<ConstLineWeight> Available
		{
			get
			{
				foreach (var lineWeight in Enum.GetValues(typeof(ConstLineWeight)).Cast<ConstLineWeight>())
				{
					if (lineWeight < 0)
						continue;
					yield return lineWeight;
				}
			}
		}
	}
}
