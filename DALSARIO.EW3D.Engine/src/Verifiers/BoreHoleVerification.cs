/*
 * Checks the bore holes of a soil model, and the soil layers of a single bore hole, and keeps
 * their verification outputs in step with the data. BoreHolesVerification watches the whole set of
 * bore holes. It flags one or two bore holes as an error, adds a note about cut and fill whenever
 * any bore hole exists, and flags bore holes whose position gives no height on the terrain mesh.
 * BoreHoleVerification watches one bore hole and flags a layer count other than one and any
 * negative layer depth. Both rebuild their outputs in OnMyPropertyChanged, which the Delegator
 * attributes tie to changes in the watched data.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.Data.Verification;

namespace DALSARIO.EW3D.Engine.Verifiers
{
    public class BoreHolesVerification : VerificationBase
    {
        private readonly IEntityDisplayFactory<IEnumerable<BoreHoleInfo>> _display;


        /// <summary>
        /// The notifications raised after the assignments announce the injected soils and mesh
        /// container, since both properties are get-only and never change afterwards.
        /// </summary>
        public BoreHolesVerification(CurrentTerrainMeshContainer meshContainer, Soils soils, IEntityDisplayFactory<IEnumerable<BoreHoleInfo>> display)
        {
            MeshContainer = meshContainer;
            _display = display;
            Soil = soils;
            RaisePropertyChanged(nameof(Soil));
            RaisePropertyChanged(nameof(MeshContainer));
        }


        private Soils Soil { get; }
        private CurrentTerrainMeshContainer MeshContainer { get; }

        /// <summary>
        /// Valid when there are no bore holes or at least three: 0 or 4 bore holes pass, while 1 or
        /// 2 fail. The Delegator path through the bore hole items ties this property's notification
        /// to changes in the list.
        /// </summary>
        [Delegator(nameof(Soil), nameof(Soils.BoreHoleInfos), "**items**")]        
        private bool SoilLayerValid
        {
            get
            {
                return Soil.BoreHoleInfos.Count >= 3 || Soil.BoreHoleInfos.Count == 0;
            }
        }        
        
        /// <summary>
        /// Lists the bore holes whose position gives NaN from the mesh height lookup, which is
        /// taken to mean they lie outside the mesh. While ZValueFinder is null the fallback of 0.0
        /// is not NaN, so no bore hole is listed. The three Delegator paths cover a new finder, new
        /// mesh data and a moved bore hole.
        /// </summary>
        [Delegator(nameof(MeshContainer), nameof(CurrentTerrainMeshContainer.ZValueFinder))]
        [Delegator(nameof(MeshContainer), nameof(CurrentTerrainMeshContainer.MeshData))]
        [Delegator(nameof(Soil), nameof(Soils.BoreHoleInfos), "**items**", nameof(BoreHoleInfo.Position))]
        private IEnumerable<BoreHoleInfo> BoreHoleOutsideMesh
        {
            get
            {
                return Soil.BoreHoleInfos.Where(bh =>
                    double.IsNaN(MeshContainer.ZValueFinder?.FindZ(bh.Position) ?? 0.0));
            }
        }


        /// <summary>
        /// The base handler runs first. Each branch then rebuilds one output type through
        /// UpdateUniqueOutput, whose boolean argument says whether that output applies.
        /// </summary>
        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            if (args.PropertyName == nameof(SoilLayerValid))
            {
                UpdateUniqueOutput<BoreHoleLayerCountVerification>(
                    !SoilLayerValid, 
                    new BoreHoleLayerCountVerification(
                        Soil.BoreHoleInfos,
                        _display.Create(Soil.BoreHoleInfos)));
            }

            // The information note applies whenever at least one bore hole exists, and it is
            // refreshed on the same notification as the layer count check.
            if (args.PropertyName == nameof(SoilLayerValid))
            {
                UpdateUniqueOutput<BoreHoleCutFillResultInformation>(
                    Soil.BoreHoleInfos.Count > 0, 
                    new BoreHoleCutFillResultInformation(
                        _display.Create(Soil.BoreHoleInfos)));
            }
            if (args.PropertyName == nameof(BoreHoleOutsideMesh))
            {
                // The boundary check is only judged against a mesh whose value exists; until then
                // the previous boundary output is left as it was.
                if (MeshContainer.Mesh?.IsValueAvailable ?? false)
                {
                    // The list is built once, so the same bore holes both decide the error and
                    // feed the display of the offending entries.
                    var outside = BoreHoleOutsideMesh.ToList();
                    UpdateUniqueOutput<BoreHoleBoundaryVerification>(
                        outside.Any(), 
                        new BoreHoleBoundaryVerification(
                            _display.Create(outside)));
                }
            }
        }

        private class BoreHoleLayerCountVerification : VerificationOutput
        {
            public BoreHoleLayerCountVerification(
                ObservableCollectionEx<BoreHoleInfo> boreHole, 
                IEntityDisplay display) : 
                
                base(
                    $"At least 3 borehole position is needed, but only {boreHole.Count} is " +
                    "defined",
                    Level.Error,
                    display, 
                    "Either ensure no borehole, or at least 3 boreholes") { }
        }

        private class BoreHoleBoundaryVerification : VerificationOutput
        {
            public BoreHoleBoundaryVerification(IEntityDisplay display) :
                base("All the boreholes must be contained within the surveyor point boundary",
                    Level.Error, 
                    display,
                    "Either enlarge the surveyor point boundary, or move the borehole into the " +
                    "surveyor point boundary") { }
        }
        private class BoreHoleCutFillResultInformation : VerificationOutput
        {
            public BoreHoleCutFillResultInformation(IEntityDisplay display) :
                base("Only Grid Method considers extra defined soil profile in cut and fill " +
                     "results, DTM and End Area behaves as if the soil is only consisting of one " +
                     "layer throughout the soils",
                    Level.Info,
                    display,
                    "") { }
        }
    }

    /// <summary>
    /// Checks one bore hole's soil composition. The display factory is optional, and when it is
    /// absent the outputs carry a null display.
    /// </summary>
    public class BoreHoleVerification : VerificationBase
    {
        private readonly IEntityDisplayFactory<BoreHoleInfo> _display;

        private BoreHoleInfo BoreHoleInfo { get; }

        public BoreHoleVerification(
            BoreHoleInfo boreHoleInfo, 
            IEntityDisplayFactory<BoreHoleInfo> display = null)
        {
            _display = display;
            BoreHoleInfo = boreHoleInfo;
            // Raising this name starts the first run of the checks in OnMyPropertyChanged; the
            // get-only property never changes again after this.
            RaisePropertyChanged(nameof(BoreHoleInfo));
        }

        /// <summary>
        /// Always null. It exists only so that its Delegator, bound to the soil composition items,
        /// can raise a notification under this name when the layers change.
        /// </summary>
        [Delegator(nameof(BoreHoleInfo), nameof(BoreHoleInfo.SoilComposition), "**items**", "")]
        private object BoreHoleSoil => null;
        

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            
            if (args.PropertyName == nameof(BoreHoleInfo) ||
                args.PropertyName == nameof(BoreHoleSoil))
            {
                // Error unless exactly one soil layer is defined: 0 or 2 layers both fail, and 1
                // passes.
                UpdateUniqueOutput<SoilLayerCountVerification>(
                    BoreHoleInfo.SoilComposition.Count != 1,
                    new SoilLayerCountVerification(
                        BoreHoleInfo.SoilComposition, 
                        _display?.Create(BoreHoleInfo)));
                
                // Error as soon as any layer has a negative depth; a depth of exactly 0 passes.
                UpdateUniqueOutput<SoilDepthSignVerification>(
                    BoreHoleInfo.SoilComposition.Any(so => so.Depth < 0),
                    new SoilDepthSignVerification(
                        _display?.Create(BoreHoleInfo)));
            }
        }
        
        
        private class SoilLayerCountVerification : VerificationOutput
        {
            public SoilLayerCountVerification(
                IObservableList<SoilInfo> soilCompositions, 
                IEntityDisplay display) :
                
                base(
                    $"Currently only one extra soil layer is supported, but there are " +
                    $"{soilCompositions.Count} extra layers " +
                    $"in addition to the normal layers",
                    Level.Error, 
                    display, 
                    "You can only define one extra layers" ) { }

        }
        
        private class SoilDepthSignVerification : VerificationOutput
        {
            public SoilDepthSignVerification(IEntityDisplay display) :
                base("Depth should always be positive ( the deeper the layer, the deeper the " +
                     "Depth",
                    Level.Error,
                    display, 
                    "Change the depth sign to +ve") { }
        }
    }
}
