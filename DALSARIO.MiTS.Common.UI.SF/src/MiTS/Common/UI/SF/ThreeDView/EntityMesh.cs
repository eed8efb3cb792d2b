/*
 * Wraps an Eyeshot mesh together with the marked data entity it depicts, a display object and an
 * optional context-menu view model, so a mesh picked in the 3D view can lead back to its data.
 * Constructors copy these links from another EntityMesh, take only geometry from a plain Mesh and
 * leave the links null, or build geometry from vertex and triangle lists. Drawing handles the two
 * multicolor natures itself, passing the alpha of the entity colour that SetTransparency sets.
 */
using devDept.Eyeshot.Entities;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.MiTS.Common.VM.ThreeDView;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.MiTS.Common.UI.SF.ThreeDView
{
    public class EntityMesh : Mesh, IContextMenuEntity
    {

        /// <summary>
        /// Null whenever no data entity is attached, as for a mesh built from a plain Mesh.
        /// </summary>
        public string DisplayString => DataEntity?.Mark;
        public IEntityDisplay Display { get; }
        public ContextMenuVM ContextMenu { get; }
        public IMarkedEntity DataEntity { get; }

        public EntityMesh(EntityMesh msh) : base(msh)
        {
            DataEntity = msh.DataEntity;
            Display = msh.Display;
            ContextMenu = msh.ContextMenu;
        }
        /// <summary>
        /// DataEntity, Display and ContextMenu stay null here, so DisplayString is null too.
        /// </summary>
        public EntityMesh(Mesh mesh) : base(mesh) { }
        public EntityMesh(natureType meshNature, IList<devDept.Geometry.Point3D> vertices, IList<devDept.Geometry.IndexTriangle> triangles, IMarkedEntity dataEntity, IEntityDisplay display, ContextMenuVM contextMenu = null) : base(meshNature)
        {
            // ToArray copies the lists, so later changes to the caller's lists do not reach this
            // mesh.
            this.Vertices = vertices.ToArray();
            this.Triangles = triangles.ToArray();
            DataEntity = dataEntity;
            Display = display;
            ContextMenu = contextMenu;
        }
        public EntityMesh(IList<devDept.Geometry.Point3D> vertices, IList<devDept.Geometry.IndexTriangle> triangles, IMarkedEntity dataEntity, IEntityDisplay display, ContextMenuVM contextMenu = null) : base(vertices, triangles)
        {
            DataEntity = dataEntity;
            Display = display;
            ContextMenu = contextMenu;
        }

        public void SetTransparency(byte transparency)
        {
            this.NormalAveragingMode = normalAveragingType.AveragedByAngle;
            this.ColorMethod = devDept.Eyeshot.colorMethodType.byEntity;

            this.EdgeStyle = edgeStyleType.None;
            // Alpha comes from the argument and RGB is black; with byEntity colouring the whole
            // mesh takes this colour, e.g. 128 gives black at about half opacity.
            this.Color = System.Drawing.Color.FromArgb(transparency, System.Drawing.Color.Black);
        }

        protected override void DrawEntity(devDept.Graphics.RenderContextBase context, object myParams)
        {
            // Only the alpha channel of Color reaches the two multicolor draw calls below; every
            // other nature falls back to the base drawing.
            var alpha = Color.A;
            switch (this.MeshNature)
            {
                case natureType.MulticolorPlain:
                    context.DrawMulticolorPlainTriangles(Triangles, Vertices, Normals, alpha);
                    break;
                case natureType.MulticolorSmooth:
                    context.DrawMulticolorSmoothTriangles(Triangles, Vertices, Normals, alpha);
                    break;
                default:
                    base.DrawEntity(context, myParams);
                    break;
            }
        }
    }
}
