/*
 * Warns when a pipe's polylines contain a segment shorter than 1E-08, naming the pipe by mark and
 * attaching a display of it. The Delegator attribute names the pipe's Length as the source of
 * LengthZero. The override clears and re-evaluates the warning whenever LengthZero is reported as
 * changed.
 */
using System.ComponentModel;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.Networks.Data;

namespace DALSARIO.Networks.Verification
{
    public class DuplicatedPointsVerification<E, N> : VerificationBase where E : IEdge<N> where N : INode
    {
        private readonly IEntityDisplayFactory<E> _displayFac;

        private E Pipe { get; }

        public DuplicatedPointsVerification(IEntityDisplayFactory<E> displayFac, E pipe)
        {
            _displayFac = displayFac;
            Pipe = pipe;
            RaisePropertyChanged(nameof(Pipe));
        }

        [Delegator(nameof(Pipe), nameof(Pipe.Length))]
        private bool LengthZero
        {
            get
            {
                // A pipe with null Points is treated as valid and gets no warning; otherwise the
                // test runs over PolyLines, not Points.
                if (Pipe.Points == null)
                    return false;
                return Pipe.PolyLines.AnyLengthSmall(1E-08);
            }
        }
        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            if (args.PropertyName == nameof(LengthZero))
            {
                // Clearing first means a pipe whose short segments were removed loses its old
                // warning.
                ClearOutputs();
                if(LengthZero)
                    AddOutput(new VerificationOutput(Pipe.Mark + " contains invalid segment",
                        VerificationOutput.Level.Warning, _displayFac.Create(Pipe),
                        "Delete and reinput the entity"));
            }
        }
    }
}
