/*
 * Checks that an alignment's lines and curves match its points, and reports an error output for
 * each gap. The constructor subscribes to IsUpdating through the weak-event
 * PropertyChangedEventManager and runs one check straight away. Later checks run only when
 * IsUpdating turns false, so each batch of edits is checked once. Update clears earlier outputs,
 * then walks pairs of points against Lines and single points against Curves.
 */
using System.ComponentModel;
using DALSARIO.Road.Data.Entities;
using DALSARIO.MiTS.Common.Data.Verification;

namespace DALSARIO.Road.Engine.Verification
{
	public class AlignmentSanityVerification<P,L,C> : VerificationBase
		where P : Point
		where C : Curve<P,L,C>
		where L : Line<P,L,C>
	{
		private readonly Alignment<P,L,C> _alignment;

		public AlignmentSanityVerification(Alignment<P, L, C> alignment)
		{
			_alignment = alignment;
			PropertyChangedEventManager.AddHandler(_alignment, OnAlignmentChanged, "IsUpdating");
			Update();
		}

		private void OnAlignmentChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "IsUpdating" && !_alignment.IsUpdating)
				Update();
		}

		private void Update()
		{
			ClearOutputs();
			// Line i must run from point i to point i+1. The last point connects back to point 0
			// only on a closed alignment, so an open alignment with n points expects n-1 lines.
			for (var i = 0; i < _alignment.Points.Count; ++i)
			{
				if (i == _alignment.Points.Count - 1)
				{
					if (_alignment.IsClosed)
					{
						if (i < _alignment.Lines.Count)
							CheckLine(_alignment.Points[i], _alignment.Points[0], _alignment.Lines[i]);
						else
							CheckLine(_alignment.Points[i], _alignment.Points[0]);
					}

				}
				else
				{
					if (i < _alignment.Lines.Count)
						CheckLine(_alignment.Points[i], _alignment.Points[i + 1], _alignment.Lines[i]);
					else
						CheckLine(_alignment.Points[i], _alignment.Points[i + 1]);
				}
			}

			if (_alignment.Points.Count > 1)
			{
				for (int i = 0; i < _alignment.Points.Count; ++i)
				{
					// On an open alignment, point i uses curve i-1, and both end points are
					// skipped below. On a closed alignment with ClosingCurveAtFront, point i uses
					// curve i. Otherwise it uses the previous index, wrapped: with 4 points, point
					// 0 uses curve 3 and point 2 uses curve 1.
					var curveIndex = _alignment.IsClosed ? _alignment.ClosingCurveAtFront ? i : (i+_alignment.Points.Count-1) % _alignment.Points.Count : i-1;

					if ((i == _alignment.Points.Count - 1 || i == 0) && !_alignment.IsClosed)
					{
					}
					else
					{
						// An index past the end of Curves is reported as a missing curve at that
						// point.
						if (curveIndex < _alignment.Curves.Count)
							CheckCurve(_alignment.Points[i], _alignment.Curves[curveIndex]);
						else
							CheckCurve(_alignment.Points[i]);
					}
				}
			}
		}

		private void CheckCurve(P p, C c)
		{
			// A curve whose CurvePoint differs from the expected point gets the same error as a
			// missing one.
			if (c.CurvePoint != p)
				CheckCurve(p);
		}

		private void CheckCurve(P p)
		{
			AddOutput(new VerificationOutput(
				          "Invalid alignment: Missing curve at " + p.Mark,
				          VerificationOutput.Level.Error, null,
				          "delete the "+p.Mark+" and reinput again"), true);
		}

		private void CheckLine(P p1, P p2)
		{
			AddOutput(new VerificationOutput(
				          "Invalid alignment: Missing lines between " + p1.Mark + " and " + p2.Mark,
				          VerificationOutput.Level.Error, null,
				          "delete " + p1.Mark + " and " + p2.Mark+" and reinput again"), true);
		}

		private void CheckLine(P p1, P p2, L l)
		{
			// A line with either end on the wrong point gets the same error as a missing line.
			if (l.FromPoint != p1 || l.ToPoint != p2)
				CheckLine(p1, p2);
		}
	}
}
