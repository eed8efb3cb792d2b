/*
 * Builds IFC geometry for LoopWin pipes. The shared EntityElementCreator does the general element
 * creation for the project and IfcStore model, and this class supplies only the pipe
 * cross-section.
 */
using DALSARIO.MiTS.Common.Data.BIM;
using DALSARIO.LoopWin.Data.Entities;
using DALSARIO.Networks.Data.BIM;
using Xbim.Ifc;
using Xbim.Ifc4.Interfaces;
using Xbim.Ifc4.MaterialResource;
using Xbim.Ifc4.ProductExtension;
using Xbim.Ifc4.ProfileResource;
using Xbim.Ifc4.PropertyResource;
using Xbim.Ifc4.RepresentationResource;
using Xbim.Ifc4.SharedBldgElements;
using Xbim.Ifc4.SharedBldgServiceElements;
using Xbim.Ifc4.Kernel;

namespace DALSARIO.LoopWin.Data.BIM
{
	public class LoopWinEntityCreator : EntityElementCreator<Pipe, INode, Project>
	{
		public LoopWinEntityCreator(Project proj, IfcStore model) : base(proj, model)
		{
		}

		protected override IfcProfileDef CreateCrossSectionProfile(Pipe pipe)
		{
			// The profile helper takes a radius, so the outer diameter is halved. For example, an
			// outer diameter of 200 with thickness 10 gives a hollow circle of radius 100 with a
			// wall of 10.
			return InfrastructureElementCreatorBase.CreateCircularHollowProfile(Model, pipe.Diameter.OuterDiameter / 2.0, pipe.Diameter.Thickness);
		}
	}
}
