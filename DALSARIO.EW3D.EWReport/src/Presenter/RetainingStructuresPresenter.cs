/*
 * Places retaining walls around design platforms and draws them into a VectorDraw document. The
 * constructor builds a wall-insertion engine from the terrain mesh, platforms, sub-platforms, zone
 * boundaries and analysis pixel size, and binds a feature drawer to the document. Generate
 * computes wall definitions once. Draw with structure parameters applies those parameters to every
 * definition and hands the resulting wall polygons to the drawer. Generate must run before the
 * parameterised Draw, since wallDefinitions is null until then. Show toggles the walls on the "RW"
 * code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.Data;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWReport.Interface;
using DALSARIO.EW3D.EWReport.RetainingWall;
using DALSARIO.EW3D.EWReport.View;
using DALSARIO.Geometry;
using DALSARIO.Parameters.EW3D;
using VectorDraw.Professional.vdObjects;

namespace DALSARIO.EW3D.EWReport.Presenter
{
    using Platform = DALSARIO.EW3D.EWData.Platform;
    public class RetainingStructuresPresenter : ICutFillContourPresenter
    {
        private readonly RetainingStructureFeatureDrawing drawer;
        private readonly RetainingWallInsertion retainingWallInsertion;
        /// <summary>
        /// Each entry pairs a wall outline with the structure settings it was built from. The list
        /// is rebuilt on every parameterised Draw.
        /// </summary>
        private readonly List<Tuple<Polygon3D, RetainingStructure>> walls;
        private List<WallDefinition> wallDefinitions;
        public RetainingStructuresPresenter(ElementCoordinate3D terrainMesh, Data.Platforms inputPlatforms, 
            Dictionary<Platform, List<SubPlatform2>> platformWithSubplatforms, List<PolygonD> boundaries, Analysis analysisParameter, vdDocument document)
        {
            this.walls = new List<Tuple<Polygon3D, RetainingStructure>>();
            this.retainingWallInsertion = new RetainingWallInsertion(terrainMesh, inputPlatforms.List, 
                platformWithSubplatforms, boundaries, analysisParameter.PixelSize);
            this.drawer = new RetainingStructureFeatureDrawing(document);
        }

        public void Generate(CancellationToken token = default)
        {
            this.wallDefinitions = this.retainingWallInsertion.Generate(token);
        }

        public void Show(IEnumerable<string> items)
        {
            var isRW = items.Contains("RW");
            drawer.ShowFeature(isRW);
        }

        public void Remove()
        {
            drawer.RemoveFeature();
        }

        public void Update(string item)
        {
        }

        /// <summary>
        /// The parameterless interface Draw does nothing; walls are drawn only through the overload
        /// that takes structure parameters.
        /// </summary>
        public void Draw()
        {
        }

        public void Draw(RetainingStructures retainingStructures, CancellationToken token = default)
        {
            // Cleared first so redrawing with new parameters replaces walls rather than appending
            // to them.
            this.walls.Clear();
            foreach (var wallDefinition in wallDefinitions)
            {
                var w = wallDefinition.Apply(retainingStructures);
                this.walls.AddRange(w);
                // Cancellation is checked after each definition. A cancel leaves walls partly
                // filled and the drawer unchanged.
                token.ThrowIfCancellationRequested();
            }
            
            this.drawer.Walls = this.walls;
            this.drawer.Parameter = retainingStructures;
            this.drawer.Draw();
            // Reapplies the drawer's current visibility so a redraw does not change whether walls
            // are shown.
            drawer.ShowFeature(drawer.IsShown);
        }
    }
}
