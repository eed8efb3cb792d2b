/*
 * Checks the marks of roads and junctions together. One check flags roads with no mark, one flags
 * junctions with no mark, and one flags marks shared across both lists. The two collections are
 * mapped to IMarkedEntity and joined into one composite collection, so the duplicate check sees
 * them as a single list and a road and a junction with the same mark clash. The three checks run
 * inside a CompositeVerification, whose outputs, computing state, change event and disposal this
 * class passes straight through.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.Delegating;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.Road.Data.Entities;
using DALSARIO.Road.Data.Entities.Junctions;

namespace DALSARIO.Road.Engine.Verification
{
    /// <summary>
    /// A verification that warns the user when <see cref="RoadString"/>s and <see cref="JunctionT"/>s are marked
    /// badly. Specifically, a warning is triggered when either:
    /// - a <see cref="RoadString"/> or <see cref="JunctionT"/> has no <see cref="IMarkedEntity.Mark"/> entered.
    /// - there are multiple <see cref="ChainagedRoadModel"/> with the same entered mark.
    /// </summary>
    public class RoadsJunctionsMarkVerification : ObservableObject, IVerification
    {
        /// <summary>
        /// Mappings that expose each source collection as IMarkedEntity; held in fields for as long
        /// as this verification lives.
        /// </summary>
        private readonly IReadOnlyObservableCollectionMapping<IMarkedEntity> _roads;
        private readonly IReadOnlyObservableCollectionMapping<IMarkedEntity> _junctions;

        private EmptyMarkVerification<RoadString> RoadMarks { get;  }
        
        private EmptyMarkVerification<JunctionT> JunctionMarks { get; }
        
        private DuplicateMarkVerification<IMarkedEntity> DuplicateMarks { get; }
        
        private CompositeVerification Verifications { get; }

        public RoadsJunctionsMarkVerification(ObservableCollection<RoadString> roads, ReadOnlyObservableCollection<JunctionT> junctions,
            IEntityDisplayFactory<IEnumerable<IMarkedEntity>> displayFac)
        {
            // The identity mapping r => r only changes the element type to IMarkedEntity.
            _roads = ObservableCollectionMapping.Create<RoadString, IMarkedEntity>(ObservableCollectionWrapper.Wrap(roads), r => r);
            _junctions = ObservableCollectionMapping.Create<JunctionT, IMarkedEntity>(ObservableCollectionWrapper.Wrap(junctions), r => r);
            // Roads are added before junctions, so the combined list holds all roads first, then
            // all junctions.
            var composite = new CompositeObservableCollection<IMarkedEntity>();
            composite.Add(_roads.Collection);
            composite.Add(_junctions.Collection);
            var allMarks = composite;
            // we need to hack the display factory so that the click navigation works in this context
            var displayWrapper = new DisplayFacWrapper<IMarkedEntity>(displayFac);
            // The empty-mark checks take the wrapped display factory, while the duplicate check
            // below takes the original factory.
            RoadMarks = new EmptyMarkVerification<RoadString>(ObservableCollectionWrapper.Wrap(roads), "road", displayWrapper);
            RaisePropertyChanged(nameof(RoadMarks));
            JunctionMarks= new EmptyMarkVerification<JunctionT>(ObservableCollectionWrapper.Wrap(junctions), "junction", displayWrapper);
            RaisePropertyChanged(nameof(JunctionMarks));
            DuplicateMarks = new DuplicateMarkVerification<IMarkedEntity>(allMarks, "roads/junctions", displayFac);
            RaisePropertyChanged(nameof(DuplicateMarks));
            Verifications = new CompositeVerification(new IVerification[]
                {RoadMarks, JunctionMarks, DuplicateMarks});
            RaisePropertyChanged(nameof(Verifications));
        }

        /// <summary>
        /// Outputs, IsComputing and OutputsChanged all read from or attach to the composite, so
        /// this class holds no output state of its own.
        /// </summary>
        public IEnumerable<IVerificationOutput> Outputs => Verifications.Outputs;

        [Delegator(nameof(Verifications), nameof(IVerification.IsComputing))]
        public bool IsComputing => Verifications.IsComputing;

        public event EventHandler OutputsChanged
        {
            add => Verifications.OutputsChanged += value;
            remove => Verifications.OutputsChanged -= value;
        }

        public void Dispose()
        {
            Verifications.Dispose();
        }
 
    }
}
