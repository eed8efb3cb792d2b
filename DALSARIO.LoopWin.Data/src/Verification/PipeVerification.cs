/*
 * Combines six checks for one pipe into a CompositeVerification: category, length against input
 * limits, coefficient against the analysis settings, duplicated points, and two checks against the
 * project's pipe types. Every output is wrapped by a factory bound to this pipe, and IsComputing
 * and OutputsChanged are forwarded to the composite.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DALSARIO.Library.Mvvm;
using DALSARIO.LoopWin.Data.Entities;
using DALSARIO.LoopWin.Data.Parameters;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.Verification;
using INode = DALSARIO.LoopWin.Data.Entities.INode;

namespace DALSARIO.LoopWin.Data.Verification
{
    using Analysis = DALSARIO.LoopWin.Data.Parameters.Analysis;

    public class PipeVerification : ObservableObject, IVerification
    {
        private readonly EntityVerificationOutputFactory<Pipe> _factory;

        public PipeCategoryVerification PipeCategoryVerification { get; }
        public LengthVerification<Pipe> PipeLengthVerification { get; }
        public DuplicatedPointsVerification<Pipe, INode> DuplicatedPointsVerification { get; }
        public CoefficientVerification CoefficientVerification { get; }
        public PipeTypeVerification PipeTypeVerification { get;}
        public PipeTypeVerification_CorruptedType PipeTypeVerification_CorruptedType { get; }

        private CompositeVerification Verifications { get; }

        public PipeVerification(Pipe pipe, InputLimit param, Analysis analysis, IEntityDisplayFactory<Pipe> displayFac, ObservableCollection<PipeType> pipeTypes)
        {
            _factory = new EntityVerificationOutputFactory<Pipe>(pipe, displayFac) { Format = "Pipe [{0}]" };
            PipeCategoryVerification = new PipeCategoryVerification(pipe, displayFac);
            // "Pipe" is the label this shared length check uses for its entity.
            PipeLengthVerification = new LengthVerification<Pipe>(pipe, param, displayFac, "Pipe");
            CoefficientVerification = new CoefficientVerification(pipe, analysis, displayFac);
            DuplicatedPointsVerification = new DuplicatedPointsVerification<Pipe, INode>(displayFac, pipe);
            PipeTypeVerification = new PipeTypeVerification(pipe, pipeTypes);
            PipeTypeVerification_CorruptedType = new PipeTypeVerification_CorruptedType(pipe, pipeTypes);
            // PipeCategoryVerification is part of the composite, so the regular pipe and pump
            // outputs also pass through this pipe's wrapping factory.
            Verifications = new CompositeVerification(PipeCategoryVerification, PipeLengthVerification, CoefficientVerification, DuplicatedPointsVerification, PipeTypeVerification, PipeTypeVerification_CorruptedType);
            RaisePropertyChanged(nameof(Verifications));
        }

        public IEnumerable<IVerificationOutput> Outputs => Verifications.Outputs.Select(_factory.Wrap);

        /// <summary>
        /// IsComputing's change notification follows the composite's IsComputing.
        /// </summary>
        [Delegator(nameof(Verifications), nameof(CompositeVerification.IsComputing))]
        public bool IsComputing => Verifications.IsComputing;

        /// <summary>
        /// Handlers go straight to the composite's event. This class keeps no invocation list of
        /// its own.
        /// </summary>
        public event EventHandler OutputsChanged
        {
            add => Verifications.OutputsChanged += value;
            remove => Verifications.OutputsChanged -= value;
        }

        /// <summary>
        /// Only the composite is disposed here. The child properties are not disposed one by one.
        /// </summary>
        public void Dispose()
        {
            Verifications.Dispose();
        }
    }
}
