/*
 * Lists every PenStyleConstant member whose name does not start with "By", in Enum.GetValues
 * order, computed lazily on each read.
 */
using static DALSARIO.Parameters.LineEnum;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.Layers
{
	public class LineTypes
	{
		public static IEnumerable<PenStyleConstant> Available
		{
			get
			{
				foreach (PenStyleConstant lineType in Enum.GetValues(typeof(PenStyleConstant)).Cast<PenStyleConstant>())
				{
					if (lineType.ToString().StartsWith("By"))
						continue;
					yield return lineType;
				}
			}
		}
	}
}
