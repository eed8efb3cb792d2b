/*
 * Reports geometry warnings for one curve of an alignment. It warns when the first curve's tangent
 * runs back past the start, when the last curve's tangent runs past the end, and when this curve's
 * incoming tangent overlaps the previous curve's outgoing one. The flags reach neighbouring curves
 * through LineIn and LineOut. OnMyPropertyChanged turns each flag change into an output. While
 * MainRoad is updating, all change handling is skipped; afterwards NotifyEveryone re-raises the
 * three flags so each is evaluated once against the settled data.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.Library.Mvvm;
using DALSARIO.Road.Data.Entities;
using DALSARIO.Road.Data.RoadStandards;
using DALSARIO.Road.Engine.EntityEngines;
using ObservableObject = DALSARIO.Library.Mvvm.ObservableObject;

namespace DALSARIO.Road.Engine.Verification
{
	public class CurveVerification<T,PE,LE> : VerificationBase
		where T : ICurveEngine<PE,LE,T>
		where PE : Point
		where LE : ILineEngine<PE, T>
	{
		/// <summary>
		/// The caller chooses this level, and both the beyond-start and beyond-end outputs use it.
		/// </summary>
		private readonly VerificationOutput.Level _beyondEndLevel;
		protected readonly IEntityDisplayFactory<IEnumerable<T>> _curvesDisplayFactory;
		protected readonly IEntityDisplayFactory<T> _curveDisplayFactory;

		protected RoadStringEngine MainRoad { get; }

		public CurveVerification(RoadStringEngine mainRoad, T c, VerificationOutput.Level beyondEndLevel, IEntityDisplayFactory<IEnumerable<T>> curvesDisplayFactory, IEntityDisplayFactory<T> curveDisplayFactory)
		{
			MainRoad = mainRoad;
			RaisePropertyChanged("MainRoad");

			_curvesDisplayFactory = curvesDisplayFactory;
			_curveDisplayFactory = curveDisplayFactory;
			_beyondEndLevel = beyondEndLevel;
			Curve = c;
			RaisePropertyChanged("Curve");
			
		}

		protected T Curve { get; private set; }

		[Delegator("Curve", "LineIn", "CurveIn")]
		private T PrevCurve
		{
			// Yields default(T) when the curve or its incoming line is missing;
			// OverlapsWithPrevious then treats the curve as having no predecessor.
			get { return Curve == null || Curve.LineIn == null ? default(T) : Curve.LineIn.CurveIn; }
		}

		[Delegator("Curve", "LineOut", "CurveOut")]
		private ICurveEngine NextCurve
		{
			get
			{
				return (Curve == null || Curve.LineOut == null) ? null : Curve.LineOut.CurveOut;
			}
		}

		[Delegator("Curve", "TangentLengthIn")]
		[Delegator("Curve", "LineIn", "Length")]
		[Delegator("PrevCurve")]
		private bool IsBeyondStart
		{
			get
			{
				// A missing curve or incoming line counts as beyond start. A curve with a
				// predecessor is never flagged, so only the first curve can raise this. Example:
				// with no previous curve, TangentLengthIn 60 on a LineIn of length 50 gives true.
				if (Curve == null || Curve.LineIn == null) return true;
				if (PrevCurve != null) return false;
				return Curve.TangentLengthIn > Curve.LineIn.Length;
			}
		}

		[Delegator("Curve", "TangentLengthOut")]
		[Delegator("Curve", "LineOut", "Length")]
		[Delegator("NextCurve")]
		private bool IsBeyondEnd
		{
			get
			{
				// Mirrors IsBeyondStart on the outgoing side, so only the last curve can raise
				// this.
				if (Curve == null || Curve.LineOut == null) return true;
				if (NextCurve != null) return false;
				return Curve.TangentLengthOut > Curve.LineOut.Length;
			}
		}

		[Delegator("Curve", "TangentLengthIn")]
		[Delegator("Curve", "LineIn", "Length")]
		[Delegator("PrevCurve", "TangentLengthOut")]
		private bool OverlapsWithPrevious //overlap means bad alignment interpolation
		{
			get
			{
				if (Curve == null || Curve.LineIn == null || PrevCurve == null) return false;

				// Both tangents lie on the single line between the two curves. For example, 40 +
				// 30 = 70 on a line of length 60 is an overlap.
				return (Curve.TangentLengthIn + PrevCurve.TangentLengthOut) > Curve.LineIn.Length;
			}
		}

		[Delegator("MainRoad", "IsUpdating")]
		protected bool IsDataUpdating { get { return MainRoad.IsUpdating; } }

		private void NotifyEveryone()
		{
			RaisePropertyChanged("IsBeyondStart");
			RaisePropertyChanged("IsBeyondEnd");
			RaisePropertyChanged("OverlapsWithPrevious");
		}

		protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
		{
			base.OnMyPropertyChanged(sender, args);
			// Notifications raised during an update are dropped here; the IsDataUpdating branch
			// below replays the flags once the update ends.
			if (MainRoad.IsUpdating) return;

			if (args.PropertyName == "IsDataUpdating" && !MainRoad.IsUpdating && Curve != null)
			{
				NotifyEveryone();
			}

			if (args.PropertyName == "IsBeyondStart")
			{
				var output = new VerificationOutput("The first curve in tangent occurs beyond the starting IP point.", _beyondEndLevel, _curveDisplayFactory.Create(Curve), "Move the first curve to after starting IP point");
				UpdateOutput(IsBeyondStart, output);
			}
			else
				if (args.PropertyName == "IsBeyondEnd")
				{
					var output = new VerificationOutput("The last curve out tangent occurs beyond the last IP point.", _beyondEndLevel, _curveDisplayFactory.Create(Curve), "Move the last curve to before last IP point");
					UpdateOutput(IsBeyondEnd, output);
				}
				else
					if (args.PropertyName == "OverlapsWithPrevious")
					{	
						var output = new OverlappingCurvesOutput(Curve, PrevCurve,_curvesDisplayFactory.Create(new[] {Curve,PrevCurve}));
						UpdateUniqueOutput(OverlapsWithPrevious, output);
					}
		}

		protected class CurveSpecificVerification : VerificationOutput
		{
			private T Curve { get; }

			public CurveSpecificVerification(T curve, string message, Level type, IEntityDisplay display = null,
			                                 string suggestion = "") : base(message, type, display, suggestion)
			{
				Curve = curve;
			}

			/// <summary>
			/// The hash depends only on the curve, so outputs for the same curve hash alike
			/// whatever their message or level.
			/// </summary>
			public override int GetHashCode()
			{
				return Curve.GetHashCode();
			}
		}

		/// <summary>
		/// Overlap output with a fixed Warning level. Its message is rebuilt from both curves' Mark
		/// values each time it is read, and Display shows the display built for the pair.
		/// </summary>
		private class OverlappingCurvesOutput : ObservableObject, IVerificationOutput
		{
			private readonly IEntityDisplay _display;

			public OverlappingCurvesOutput(ICurveEngine curve, ICurveEngine prevCurve, IEntityDisplay display)
			{
				_display = display;
				Curve = curve;
				RaisePropertyChanged("Curve");

				PrevCurve = prevCurve;
				RaisePropertyChanged("PrevCurve");
			}

			protected ICurveEngine Curve { get; private set; }
			protected ICurveEngine PrevCurve { get; private set; }

			public VerificationOutput.Level Type
			{
				get { return VerificationOutput.Level.Warning; }
			}

			[Delegator("Curve", "Mark")]
			[Delegator("PrevCurve", "Mark")]
			public string Message
			{
				get
				{
					return "Curve [" + PrevCurve.Mark + "] overlaps with curve [" + Curve.Mark + "]; this might result in inaccuracies when computing the alignment levels because there are multiple valid alignment interpolation values at overlapped segments";
				}
			}

			public string Suggestion
			{
				get
				{ 
					return "Make sure that the curves doesn't overlap";
				}
			}
			
			public void Display()
			{
				_display.Display(null);
			}
		}
	}
}
