/*
 * Sizes and levels one sewer within a network: it picks a diameter and gradient from the design
 * constraints for the sewer's Mark, sets the start and end invert levels, and records errors and
 * warnings on the sewer and its nodes. Analyse first settles the start level, which it does
 * differently for gravity sewers and force mains. FindAvailableGradients then yields the
 * hydraulically valid gradient range for each candidate diameter. SelectGradient intersects those
 * ranges with what depth and cover allow, AdjustSewer applies the choice, and CheckValidity checks
 * the result. Hard failures add an error and throw SewerAnalysisException, and the start node's
 * Iterate flag, which is cleared to freeze the start level, is restored afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.SewNet.SewNetEngine.AnalysisStates;
using DALSARIO.SewNet.SewNetEngine.ForceMain;
using DALSARIO.SewNet.SewNetEngine.RevisedIteration;

namespace DALSARIO.SewNet.SewNetEngine
{
	internal class SingleSewerAnalyser
	{
		/// <summary>
		/// Design limits keyed by sewer Mark; every helper below indexes it directly, so a sewer
		/// whose Mark is absent throws KeyNotFoundException.
		/// </summary>
		private readonly Dictionary<string, SewerDesignConstraint> _constraint;
		/// <summary>
		/// Optional; Analyse skips validation when it is null.
		/// </summary>
		private readonly SewerValidator _validator;
		/// <summary>
		/// Preset start invert levels keyed by node Mark, applied only to gravity sewers whose
		/// start level is still iterating.
		/// </summary>
		private readonly Dictionary<string, double> _nodeILs;

		private double MinCover(ISewer sw)
		{
			return _constraint[sw.Mark].MinCoverValue;
		}
		
		private double MinMHDepth(ISewer sw)
		{
			return _constraint[sw.Mark].MinDepth;
		}
		
		private double MaxMHDepth(ISewer sw)
		{
			return _constraint[sw.Mark].MaxDepth;
		}
		
		private double MinSewerDepth(ISewer sw)
		{
			return _constraint[sw.Mark].MinSewerDepth;
		}
		
		private double MaxSewerDepth(ISewer sw)
		{
			return _constraint[sw.Mark].MaxSewerDepth;
		}
		
		private double MinVelocity(ISewer sw)
		{
			return _constraint[sw.Mark].MinVelocity;
		}
		
		private double MaxVelocity(ISewer sw)
		{
			return _constraint[sw.Mark].MaxVelocity;
		}
		
		private double MinGradient(ISewer sw)
		{
			return _constraint[sw.Mark].MinGradientValue;
		}
		
		private double MaxGradient(ISewer sw)
		{
			return _constraint[sw.Mark].MaxGradientValue;
		}

		/// <summary>
		/// Scaled by 1000 so it can be added to invert levels and DiameterInMM, as AdjustSewer and
		/// FindTargetGradients do.
		/// </summary>
		private double H2(ISewer sw)
		{
			return _constraint[sw.Mark].H2 * 1000;
		}

		private Dictionary<string, List<double>> Diameters(ISewer sw)
		{
			return _constraint[sw.Mark].Diameters;
		}

		public SingleSewerAnalyser(Dictionary<string, SewerDesignConstraint> constraint, SewerValidator validator, Dictionary<string, double> nodeILs)
		{
			_constraint = constraint;
			_validator = validator;
			_nodeILs = nodeILs;
		}

		/// <summary>
		/// With both end levels fixed the gradient cannot be chosen, so it is taken from
		/// GradientReal before the search.
		/// </summary>
		private void AdjustGradient(ISewer s)
		{
			if (!s.StartNodeIL.Iterate && !s.EndNodeIL.Iterate)
				s.Gradient = s.GradientReal;
		}

		/// <summary>
		/// Decimal places velocities are rounded to before the limit check in CheckValidity.
		/// </summary>
		private static int NDigit = 3;
		public void Analyse(ISewer s, IEnumerable<ISewer> incoming, ISewer outgoing, SewerAnalyser.GradientInclusion gradientInclusion)
		{
			if(_validator != null)
				_validator.Validate(s, incoming);

			AdjustGradient(s);
			// Saved so the finally block can restore the flag after the branches below clear it to
			// freeze the start level for this analysis only.
			var oldState = s.StartNodeIL.Iterate;
			if (s.IsGravitySewer)
			{
				// The start is frozen when the lowest incoming force main end plus H2 is still
				// below the lowest incoming gravity end, e.g. 97000 + 500 = 97500 < 98000; with no
				// incoming force main the sum stays infinite and the test fails.
				if (s.StartNodeIL.Iterate && H2(s) != 0)
				{
					var minOutgoingGravity = double.PositiveInfinity;
					var minOutgoingFM = double.PositiveInfinity;
					foreach (var item in incoming)
					{
						if (item.IsGravitySewer && item.EndNodeIL.InvertLevel < minOutgoingGravity)
						{
							minOutgoingGravity = item.EndNodeIL.InvertLevel;
						}
						else if (!item.IsGravitySewer && item.EndNodeIL.InvertLevel < minOutgoingFM)
						{
							minOutgoingFM = item.EndNodeIL.InvertLevel;
						}
					}
					
					if (minOutgoingFM + H2(s) < minOutgoingGravity)
					{
						s.StartNodeIL.Iterate = false;
					}
				}

				if (s.StartNodeIL.Iterate && _nodeILs.ContainsKey(s.StartNode.Mark))
				{
					s.StartNodeIL.InvertLevel = _nodeILs[s.StartNode.Mark];
				}
			}
			else
			{
				// The force main start drops to the lowest incoming end level; with no incoming
				// sewer it is left unchanged here.
				if (incoming.Any() && s.StartNodeIL.Iterate)
					s.StartNodeIL.InvertLevel = 
						System.Math.Min(s.StartNodeIL.InvertLevel, 
							incoming.Min(i => i.EndNodeIL.InvertLevel));
				
				// A non-gravity sewer whose SewerType is not ForceMainSewerType makes this cast
				// null and the next access throw.
				var prop = (s.SewerType as ForceMainSewerType).Properties;
				if (s.StartNodeIL.Iterate && prop.UseStorageWell)
				{
					// Lowers the start by the total storage well depth, scaled like H2;
					// FindTargetGradients adds the same total back to the upstream sewer's lowest
					// allowed end.
					s.StartNodeIL.InvertLevel -= 
						(prop.StorageWellExtraDepthForAlarm +
						prop.StorageWellExtraDepthForPump +
						prop.StorageWellOperatingVolumeDepth) * 1000;
				}
			
				if (!incoming.Any() && s.StartNodeIL.Iterate)
				{
				    var depthILAbove = s.StartNodeIL.InvertLevel + MinSewerDepth(s);
					s.StartNodeIL.InvertLevel = System.Math.Min(depthILAbove,
						s.StartNode.GroundLevel - MinSewerDepth(s));
				}
				
				// Without a storage well the start level is frozen for the gradient search.
				if(!prop.UseStorageWell)
					s.StartNodeIL.Iterate = false;
			}

			try
			{
				// FindAvailableGradients is a lazy iterator, and SelectGradient and
				// GetGentlestGradients enumerate it several times, so each pass reruns the
				// diameter search with its changes to DiameterInMM.
				var gradientMap = FindAvailableGradients(s);
				var fit = SelectGradient(s, gradientInclusion == SewerAnalyser.GradientInclusion.GentlestOnly ? GetGentlestGradients(gradientMap) : gradientMap, outgoing);
				AdjustSewer(s, fit, outgoing);
				CheckValidity(incoming, s);
			}
			finally
			{
				s.StartNodeIL.Iterate = oldState;
			}
		}

		private IEnumerable<KeyValuePair<double, DoubleRange>> GetGentlestGradients(IEnumerable<KeyValuePair<double, DoubleRange>> gradientMap)
		{
			// Min throws InvalidOperationException on an empty map; all entries tying on From are
			// kept.
			var smallestGradient = gradientMap.Min(item => item.Value.From);
			return gradientMap.Where(item => item.Value.From == smallestGradient);
		}

		/// <summary>
		/// An outgoing start above a gravity incoming end, or a crown above ground, adds an error
		/// and throws; depth, cover and manhole problems only warn; out-of-range velocity adds an
		/// error without throwing. Each comparison allows 0.0001 slack.
		/// </summary>
		private void CheckValidity(IEnumerable<ISewer> incoming, ISewer s)
		{
			var epsilon = 0.0001;
			foreach (var item in incoming)
			{
				if (item.IsGravitySewer
					&& s.StartNodeIL.InvertLevel > item.EndNodeIL.InvertLevel + epsilon)
				{
					s.AddError(ErrorItem.OutgoingILHigher);
					throw new SewerAnalysisException();
				}
			}

			if (s.EndNodeIL.InvertLevel + s.DiameterInMM > s.EndNode.GroundLevel + epsilon)
			{
				s.AddError(ErrorItem.AboveGround);
				throw new SewerAnalysisException();
			}

			// Warns when crown plus thickness leaves less than MinCover below ground at the end;
			// the next check does the same at the start.
			if (s.EndNode.GroundLevel - MinCover(s) - s.DiameterInMM - s.Thickness < s.EndNodeIL.InvertLevel - epsilon)
			{
				s.AddWarning(WarningItem.MinCover);
			}
			
			if (s.StartNode.GroundLevel - MinCover(s) - s.DiameterInMM - s.Thickness < s.StartNodeIL.InvertLevel - epsilon)
			{
				s.AddWarning(WarningItem.MinCover);
			}

			// A too-deep start manhole warns only the start node, while the end case warns both
			// the sewer and the end node.
			if (s.StartNodeIL.InvertLevel < s.StartNode.GroundLevel - MaxMHDepth(s) - epsilon)
			{
				s.StartNode.AddWarning(WarningItem.Manhole);
			}
			
			if (s.EndNodeIL.InvertLevel < s.EndNode.GroundLevel - MaxMHDepth(s) - epsilon)
			{
				s.AddWarning(WarningItem.Manhole);
				s.EndNode.AddWarning(WarningItem.Manhole);
			}
			
			if (s.StartNodeIL.InvertLevel < s.StartNode.GroundLevel - MaxSewerDepth(s) - epsilon)
			{
				s.AddWarning(WarningItem.SewerStartILMoreThanMax);
			}
			
			if (s.StartNodeIL.InvertLevel > s.StartNode.GroundLevel - MinSewerDepth(s) + epsilon)
			{
				s.AddWarning(WarningItem.SewerStartILLessThanMin);
			}
			
			if (s.EndNodeIL.InvertLevel < s.EndNode.GroundLevel - MaxSewerDepth(s) - epsilon)
			{
				s.AddWarning(WarningItem.SewerEndILMoreThanMax);
			}
			
			if (s.EndNodeIL.InvertLevel > s.EndNode.GroundLevel - MinSewerDepth(s) + epsilon)
			{
				s.AddWarning(WarningItem.SewerEndILLessThanMin);
			}

			// Velocities are rounded to NDigit places first, so 0.5996 becomes 0.6 and passes a
			// 0.6 minimum.
			if (System.Math.Round(s.MinVelocity(), NDigit) < _constraint[s.Mark].MinVelocity - epsilon 
				|| System.Math.Round(s.MaxVelocity(), NDigit) > _constraint[s.Mark].MaxVelocity + epsilon)
			{
				s.AddError(ErrorItem.Velocity);
			}

			s.AnalysisCompleted();
		}


		private void AdjustSewer(ISewer s, KeyValuePair<double, double> fit, ISewer outgoing)
		{
			s.DiameterInMM = fit.Key;
			s.Gradient = fit.Value;

			if (s.EndNodeIL.Iterate)
			{
				// The end follows from start and gradient; when only the start may move and the
				// gradient is fixed, the start is derived from the end instead.
				s.EndNodeIL.InvertLevel = s.StartNodeIL.InvertLevel - s.Length * s.Gradient;
			}
			else if (!s.EndNodeIL.Iterate && s.StartNodeIL.Iterate && s.FixGradient)
			{
				s.StartNodeIL.InvertLevel = s.EndNodeIL.InvertLevel + s.Length * s.Gradient;
			}

			// Adjust start and end node IL to satisfy the minimum depth
			var gradDepth = s.EndNode.GroundLevel - s.EndNodeIL.InvertLevel;
			// Shortfall of end depth against the larger of cover plus pipe and MinSewerDepth, e.g.
			// ground 99000, IL 97800, MinCover 1000, diameter 300, thickness 50, MinSewerDepth
			// 1500 gives 1500 - 1200 = 300.
			var diffMaxCover = ActualMinDepth(s, s.DiameterInMM, s.Thickness) - gradDepth;
			if (diffMaxCover > 0)
			{
				var diffCoverExceedIL =
					!s.StartNodeIL.Iterate ? 0 : System.Math.Max(diffMaxCover, s.EndNodeIL.InvertLevel + s.DiameterInMM + MinCover(s) - s.EndNode.GroundLevel);
				var diffSwDepthExceedIL =
					!s.StartNodeIL.Iterate ? 0 : s.StartNodeIL.InvertLevel - (s.StartNode.GroundLevel - MaxSewerDepth(s));

				// With an iterating end both branches give diffCoverExceedIL, since the larger
				// wins or the min equals it; a frozen end gives 0. In the example, an iterating
				// start drops 300 and the end is re-derived 300 lower.
				var adjustment = !s.EndNodeIL.Iterate ? 0 :
					diffCoverExceedIL > diffSwDepthExceedIL ? diffCoverExceedIL : System.Math.Min(diffCoverExceedIL, diffSwDepthExceedIL);
				s.StartNodeIL.InvertLevel -= adjustment;
				s.EndNodeIL.InvertLevel = s.StartNodeIL.InvertLevel - s.Length * s.Gradient;
			}

			if (outgoing != null && outgoing.StartNodeIL.Iterate)
			{
				// A force main with H2 passes end level plus diameter plus H2 to
				// SetIncomingILAction when the downstream start still iterates.
				if (!s.IsGravitySewer && H2(s) != 0)
				{
					s.SetIncomingILAction((s.EndNodeIL.InvertLevel + s.DiameterInMM + H2(s)));
				}
			}
			else if(outgoing != null && 
					!outgoing.StartNodeIL.Iterate && s.EndNodeIL.Iterate &&
					s.IsGravitySewer && !s.FixGradient && 
					s.EndNodeIL.InvertLevel < outgoing.StartNodeIL.InvertLevel)
			{
				// A gravity sewer with a free gradient ending below a fixed downstream start is
				// raised to meet it.
				s.EndNodeIL.InvertLevel = outgoing.StartNodeIL.InvertLevel;
			}

			// Unless FixGradient, Gradient is replaced by GradientReal after the levels have
			// moved.
			if (!s.FixGradient)
				s.Gradient = s.GradientReal;
		}

		private double ActualMinDepth(ISewer s, double diameter, double thickness)
		{
			// Required ground-to-invert depth: cover plus diameter plus thickness, never less than
			// MinSewerDepth.
			return System.Math.Max(MinCover(s) + diameter + thickness, MinSewerDepth(s));
		}

		private KeyValuePair<double, double> SelectGradient(ISewer s, IEnumerable<KeyValuePair<double, DoubleRange>> gradientMap, ISewer outgoing)
		{
			// The first pass honours min cover; the second drops it, along with the max-depth
			// floor in FindTargetGradients, and runs only if the first found nothing.
			foreach (var ignoreMinCover in new []{false, true})
			{
				foreach (var item in gradientMap)
				{
					var range = FindTargetGradients(s, item.Key, ignoreMinCover, outgoing);
					if (range != null && range.From <= range.To)
					{
						var range2 = item.Value.Intersect(range);
						if (range2 != null)
						{
							// Hydraulic and geometric ranges overlap, so the gentlest gradient of
							// the overlap is taken.
							return new KeyValuePair<double, double>(item.Key, range2.From);
						}
						
						// Every valid gradient is gentler than the levels require, so the steepest
						// valid one is used.
						if(item.Value.To < range.From)
							return new KeyValuePair<double, double>(item.Key, item.Value.To);

						// Otherwise the geometric range is extended down to FindMinGradient and
						// the steepest overlapping gradient is taken.
						range = new DoubleRange(FindMinGradient(s, item.Key, ignoreMinCover), range.From);

						range2 = item.Value.Intersect(range);
						if (range2 != null)
						{
							return new KeyValuePair<double, double>(item.Key, range2.To);
						}
					}
				}
			}

			// Nothing fit in either pass, so the last map entry is used with its From for gravity
			// or To for force main; Last throws on an empty map.
			var actualGradient = s.IsGravitySewer
				? gradientMap.Last().Value.From
				: gradientMap.Last().Value.To;

			var minAchievableGradient = double.PositiveInfinity;
			// A fixed end caps the gradient at the level drop over length, e.g. 98000 to 97000
			// over 50000 gives 0.02; otherwise the bound stays infinite.
			if (!s.EndNodeIL.Iterate)
			{
				minAchievableGradient = System.Math.Min(actualGradient, (s.StartNodeIL.InvertLevel - s.EndNodeIL.InvertLevel) / s.Length);
				if(minAchievableGradient < MinGradient(s))
					s.AddError(ErrorItem.Gradient);
			}

			DetectFailureReason(s, actualGradient, minAchievableGradient);
			return new KeyValuePair<double, double>(gradientMap.Last().Key, actualGradient);
		}

		/// <summary>
		/// From uses the highest allowed end and To the lowest, both against the highest allowed
		/// start, e.g. start 98000, ends 97500 and 95000, Length 50000 give 0.01 to 0.06. Returns
		/// null when the end window is empty.
		/// </summary>
		private DoubleRange FindTargetGradients(ISewer s, double diameter, bool softConstraints, ISewer outgoing)
		{
			var minStartILAllowed =
				System.Math.Min(
					s.StartNodeIL.InvertLevel,
					softConstraints ? double.PositiveInfinity : s.StartNode.GroundLevel - MinCover(s) - diameter);
			
			// An iterating start may also not rise above ground minus MinMHDepth.
			if(s.StartNodeIL.Iterate)
				minStartILAllowed = System.Math.Min(minStartILAllowed, s.StartNode.GroundLevel - MinMHDepth(s));


			var maxEndILAllowed =
				System.Math.Min(
					s.EndNode.GroundLevel - MinSewerDepth(s),
					softConstraints ? double.PositiveInfinity : s.EndNode.GroundLevel - MinCover(s) - diameter);

			var minEndILAllowed = s.EndNodeIL.InvertLevel;

			if (s.EndNodeIL.Iterate)
			{
				minEndILAllowed = softConstraints ? double.NegativeInfinity : s.EndNode.GroundLevel - MaxSewerDepth(s);

				// This bound uses the sewer's current DiameterInMM, not the candidate diameter.
				if (!s.IsGravitySewer && H2(s) != 0 && outgoing != null && outgoing.IsGravitySewer)
				{
					//keep the designed velocity in the FMain max
					maxEndILAllowed = System.Math.Min(maxEndILAllowed, s.EndNodeIL.InvertLevel - H2(s) - s.DiameterInMM);
				}
			}
			else if (outgoing != null && outgoing.SewerType is ForceMainSewerType)
			{
				var p = (outgoing.SewerType as ForceMainSewerType).Properties;
				if (p.UseStorageWell)
				{
					// A fixed end feeding a force main with a storage well raises its lowest
					// allowed end by the depths Analyse removes from that force main's start.
					minEndILAllowed += (p.StorageWellOperatingVolumeDepth + p.StorageWellExtraDepthForPump + 
					                           p.StorageWellExtraDepthForAlarm) * 1000;
				}
			}
			var invertedMinGrad = (maxEndILAllowed - minStartILAllowed) / s.Length;
			var invertedMaxGrad = (minEndILAllowed - minStartILAllowed) / s.Length;

			if (minEndILAllowed > maxEndILAllowed)
				return null;

			return new DoubleRange(-invertedMinGrad, -invertedMaxGrad);
		}

		private double FindMinGradient(ISewer s, double diameter, bool ignoreMinCover)
		{
			// End as high as allowed, start as deep as MaxSewerDepth permits when it iterates; the
			// result can be negative.
			var maxEndILAllowed = System.Math.Min(s.EndNode.GroundLevel - MinSewerDepth(s), ignoreMinCover ?
				double.PositiveInfinity : s.EndNode.GroundLevel - MinCover(s) - diameter);
			var minStartILAllowed = s.StartNodeIL.InvertLevel;

			if(s.StartNodeIL.Iterate)
				minStartILAllowed = s.StartNode.GroundLevel - MaxSewerDepth(s);

			var invertedMinAbsoluteGrad = (maxEndILAllowed - minStartILAllowed) / s.Length;
			return -invertedMinAbsoluteGrad;
		}

		private IEnumerable<KeyValuePair<double, DoubleRange>> FindAvailableGradients(ISewer s)
		{
			// The insert position counts smaller entries, so an ascending list stays ascending,
			// e.g. 200 into 150, 225, 300 lands at index 1.
			var diameters = new List<double>(Diameters(s)[s.PipeType]);
			if (!diameters.Contains(s.DiameterInMM))
				diameters.Insert(diameters.Count(d => d < s.DiameterInMM), s.DiameterInMM);
			
			// The search starts at the current diameter and only goes larger; with FixBranchSize
			// only that size is tried. An unlisted diameter is inserted in order first.
			var currDiameterIndex = diameters.IndexOf(s.DiameterInMM);

			var endIdx = s.FixBranchSize ? currDiameterIndex + 1 : diameters.Count;
			var found = false;
			for (var i = currDiameterIndex; i < endIdx; i++)
			{
				s.DiameterInMM = diameters[i];
				// The trial size is set on the sewer for this call and set back to the current
				// size before each yield.
				var gradientRange = s.GetValidGradientRange(new DoubleRange(MinGradient(s), MaxGradient(s)), new DoubleRange(MinVelocity(s), MaxVelocity(s)));
				
				if (gradientRange != null)
				{
					s.DiameterInMM = diameters[currDiameterIndex];
					yield return new KeyValuePair<double, DoubleRange>(diameters[i], gradientRange);
					found = true;
				}

				// Only when no size worked does DetectFailureReason run, once, with the last tried
				// diameter still set; it can throw.
				if (!found && i == endIdx - 1)
				{
					DetectFailureReason(s, s.MinGradientGiven(MinGradient(s), MinVelocity(s)),
						s.MaxGradientGiven(MaxGradient(s), MaxVelocity(s)));
				}
			}

			if (found)
				s.DiameterInMM = diameters[currDiameterIndex];
		}

		private bool IsInvalidVelocity(ISewer s)
		{
			return s.IsGravitySewer && 
			       (
					   s.MinVelocity() < MinVelocity(s) || s.MaxVelocity() > MaxVelocity(s)
				   );
		}

		/// <summary>
		/// Checks velocity at min(min, max) and then at max, moving the gradient and iterating end
		/// level unless FixGradient, then checks capacity against PeakFlow. It throws on ErrorState
		/// or min &gt; max, first adding a velocity error if none is present.
		/// </summary>
		private void DetectFailureReason(ISewer s, double min, double max)
		{
			if (!s.FixGradient)
			{
				s.Gradient = System.Math.Min(min, max);
				if (s.EndNodeIL.Iterate)
					s.EndNodeIL.InvertLevel = s.StartNodeIL.InvertLevel - s.Length * s.Gradient;
			}

			if (IsInvalidVelocity(s))
			{
				s.AddError(ErrorItem.Velocity);
			}

			if(!s.FixGradient)
				s.Gradient = max;

			if (s.EndNodeIL.Iterate)
			{
				s.EndNodeIL.InvertLevel = s.StartNodeIL.InvertLevel - s.Length * s.Gradient;
			}

			if (IsInvalidVelocity(s))
			{
				s.AddError(ErrorItem.Velocity);
			}

			if (s.Capacity() < s.PeakFlow)
			{
				s.AddError(ErrorItem.Capacity);
			}

			if (s.AnalysisState is ErrorState || min > max)
			{
				if(!(s.AnalysisState is ErrorState))
					s.AddError(ErrorItem.Velocity);

				throw new SewerAnalysisException();
			}
		}

	}
}
