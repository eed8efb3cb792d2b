/*
 * Builds IFC elements for a sewer project on top of the shared entity creator, which receives the
 * project and IFC store; this class only supplies each sewer's cross-section profile.
 */
using DALSARIO.MiTS.Common.Data.BIM;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.Networks.Data.BIM;
using DALSARIO.SewNet.Data.Entities;
using DALSARIO.SewNet.Data.Parameters;
using DALSARIO.SewNet.Data.SewerTypes;
using DALSARIO.Utilities.Extension;
using Xbim.Ifc;
using Xbim.Ifc4.ProductExtension;

namespace DALSARIO.SewNet.Data.BIM
{
    public class SewerageEntityCreator : EntityElementCreator<Sewer, Node, Project>
    {
        public SewerageEntityCreator(Project proj, IfcStore model) : base(proj, model)
        {
        }

        protected override Xbim.Ifc4.ProfileResource.IfcProfileDef CreateCrossSectionProfile(Sewer pipe)
        {
            // The outer radius is half the inner diameter plus the wall thickness, e.g. inner 300
            // and thickness 20 give radius 170 with a 20-thick hollow wall.
            return CreateCircularHollowProfile(Model, pipe.Diameter.InnerDiameter / 2 + pipe.Diameter.Thickness, pipe.Diameter.Thickness);
        }
    }
}
