/*
 * Supplies the minimum and maximum vertical grades for a road string. The minimum always comes
 * from the vertical alignment parameters. The maximum comes from them too unless it is NaN; then
 * it falls back to the strictest grade the standards provider allows over the horizontal lines and
 * curves.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using DALSARIO.Library.Mvvm;
using DALSARIO.Road.Data.Entities;
using DALSARIO.Road.Data.Entities.Horizontal;
using DALSARIO.Road.Data.Entities.Vertical;
using DALSARIO.Road.Data.RoadStandards;
using DALSARIO.RenviTra.Engine.Standards;

namespace DALSARIO.Road.Engine.Verification
{
	public class GradeLimits : ObservableObject
	{
		private readonly IVertRoadGrade _provider = new DALSARIO.RenviTra.Engine.Standards.V1.VertRoadGrade();
		private readonly RoadString _road;
		private VerticalAlignmentParams Params { get;  set; }

		public GradeLimits(VerticalAlignmentParams param, RoadString rs)
		{
			Params = param;
			RaisePropertyChanged("Params");

			_road = rs;
			_road.HorizontalAlignment.Curves.CollectionChanged += OnRSUpdated;
			_road.HorizontalAlignment.Lines.CollectionChanged += OnRSUpdated;
			// This call runs once with null arguments so RoadMaxGrade is set before any collection
			// change; the handler reads neither argument.
			OnRSUpdated(null, null);
		}

		/// <summary>
		/// This runs only when lines or curves are added, removed or replaced. A change to a design
		/// value of an existing element raises no CollectionChanged.
		/// </summary>
		private void OnRSUpdated(object sender, NotifyCollectionChangedEventArgs e)
		{
			var cond1 = double.PositiveInfinity;
			var cond2 = double.PositiveInfinity;
			if (_road.HorizontalAlignment.Lines.Any()) 
				cond1 =_road.HorizontalAlignment.Lines.Min(l => _provider.GetMaxGrade(l.RoadStandardValues.Design,l.DesignSpeed));
			if (_road.HorizontalAlignment.Curves.Any()) 
				cond2 = _road.HorizontalAlignment.Curves.Min(l => _provider.GetMaxGrade(l.CurveStandardValues.Design,l.DesignSpeed));
			// The smallest limit wins: lines at 6 and curves at 5 give 5. An empty collection
			// stays at infinity, so with neither lines nor curves the result is NaN.
			var min = Math.Min(cond1, cond2);
			if (double.IsInfinity(min))
				RoadMaxGrade = double.NaN;
			else
				RoadMaxGrade = min;
		}

		[Delegator("Params", "MinGradient")]
		public double MinGrade
		{
			get { return Params.MinGradient; }
		}

		[Delegator("Params", "MaxGradient")]
		private double MaxGradeParam
		{
			get { return Params.MaxGradient; }
		}

		public double RoadMaxGrade
		{
			get { return Get<double>(); }
			set
			{
				Set(value);
				// MaxGrade reads this value but has no Delegator for it, so its change is raised
				// here.
				RaisePropertyChanged("MaxGrade");
			}
		}


		[Delegator("MaxGradeParam")]
		public double MaxGrade
		{
			get { return double.IsNaN(MaxGradeParam) ? RoadMaxGrade : MaxGradeParam; }
		}
	}
}
