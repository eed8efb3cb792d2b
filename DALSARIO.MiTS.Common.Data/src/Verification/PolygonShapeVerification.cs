/*
 * Checks one polygon-shaped entity for two errors: fewer than three points, and repeated points.
 * Each check is a property computed from the entity's shape. When that property's change
 * notification arrives, UpdateOutput receives the current condition and a factory for the matching
 * error output.
 */
using System.ComponentModel;
using System.Linq;
using DALSARIO.MiTS.Common.Data.Entities;

namespace DALSARIO.MiTS.Common.Data.Verification
{
    public class PolygonShapeVerification<T> : VerificationEntityBase<T> where T : IPolygonShape, IMarkedEntity
    {
        private T Data { get; }

        private string ShapeName { get; }

        public PolygonShapeVerification(T data, string shapeName, IEntityDisplayFactory<T> displayFac) : base(data, displayFac)
        {
            Data = data;
            ShapeName = shapeName;
            // Data is get-only, so this notification is its only change signal.
            RaisePropertyChanged(nameof(Data));
        }

        [Delegator(nameof(Data), nameof(Data.Shape))]
        public bool IsShapeComplete => Data.Shape.PCount > 2;

        [Delegator(nameof(Data), nameof(Data.Shape))]
        public bool HasDuplicatedPoints => !(Data.Shape.PointList.Count == Data.Shape.PointList.Distinct().Count());

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            switch (args.PropertyName)
            {
					case nameof(IsShapeComplete):
						UpdateOutput(!IsShapeComplete, () => new VerificationOutput(ShapeName + " is incomplete.", VerificationOutput.Level.Error, null, $"define at least 3 points for {ShapeName}"));
						break;
					case nameof(HasDuplicatedPoints):
						UpdateOutput(HasDuplicatedPoints, () => new VerificationOutput(ShapeName + " has duplicate points.", VerificationOutput.Level.Error, null, $"Remove the duplicated points, or redraw the {ShapeName}"));
						break;
            }
        }
    }
}
