/*
 * Runs the four checks on one junction (height, alignment, radius and attachment) as a single
 * CompositeVerification. It exposes the composite's outputs, computing state and change event as
 * its own. Outputs are wrapped through an EntityVerificationOutputFactory built from the
 * junction's data. Dispose passes through to the composite.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.MiTS.Common.Data.Async;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.Road.Data.Entities;
using DALSARIO.Road.Data.Entities.Junctions;
using DALSARIO.Road.Engine.EntityEngines;
using DALSARIO.Road.Engine.EntityEngines.Junctions;
using DALSARIO.Library.Mvvm;

namespace DALSARIO.Road.Engine.Verification
{
  public class IndividualJunctionVerification : ObservableObject, IVerification
  {
    /// <summary>
    /// Built from junction.Junction and used to wrap every output the composite yields.
    /// </summary>
    readonly EntityVerificationOutputFactory _factory;

    CompositeVerification Verifications { get; }

    /// <summary>
    /// Wrap is applied on each enumeration and nothing is stored, so the result follows the
    /// composite's current outputs.
    /// </summary>
    public IEnumerable<IVerificationOutput> Outputs => Verifications.Outputs.Select(_factory.Wrap);

    [Delegator(nameof(Verifications), nameof(Verifications.IsComputing))] public bool IsComputing => Verifications.IsComputing;

    /// <summary>
    /// Handlers are attached to the composite itself, and this class keeps no event of its own.
    /// </summary>
    public event System.EventHandler OutputsChanged
    {
      add { Verifications.OutputsChanged += value; }
      remove { Verifications.OutputsChanged -= value; }
    }

    public IndividualJunctionVerification(JunctionTEngine junction,
      ProjectEngine projEngine, 
      PotentialJunctionDetection junctionDetection,
      DisplayFactories factories,
      BackgroundTasksManager tasksManager)
    {
      // Each check receives only what it needs from DisplayFactories. Only the height check gets
      // the tasks manager, and only the attachment check gets the project engine.
      var defaultVerifications = new IVerification[]
      {
        new JunctionHeightVerification(junction, factories.RoadString, factories.VertPoint, tasksManager),
        new JunctionAlignmentVerification(junction, junctionDetection, factories.Junction),
        new JunctionRadiusVerification(junction, factories.Junction),
        new JunctionAttachmentVerification(junction, projEngine, factories.Junction),
      };
      _factory = new EntityVerificationOutputFactory(junction.Junction);
      Verifications = new CompositeVerification(defaultVerifications);
      RaisePropertyChanged(nameof(Verifications));
    }

    /// <summary>
    /// Disposes the composite that owns the four checks.
    /// </summary>
    public void Dispose()
    {
      Verifications.Dispose();
    }
  }
}
