/*
 * Exposes a vdViewport entity as a VGeometry subclass, with every property reading or writing the
 * matching vdViewport member through Me on each access. Points are converted between gPoint and
 * Point3D with FromValue and ToGPoint. Matrices, colors, collections, actions and render objects
 * come back as the VectorDraw types themselves. Members with no setter here can only be read
 * through this class.
 */
using System.Collections.Generic;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Geometry;
using DALSARIO.Geometry;
using DALSARIO.VectorDrawUtilities.Convertor;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Render;
using VectorDraw.Actions;
using System.Collections;
using System.Drawing;

namespace DALSARIO.VectorDrawUtilities.Entity
{
    public sealed class VViewport : VGeometry
    {
        /// <summary>
        /// The cast uses as, so this is null when primary is not a vdViewport, and every member
        /// below then has nothing to read or write.
        /// </summary>
        public vdViewport Me
        {
            get
            {
                return (primary as vdViewport);
            }
        }

        /// <summary>
        /// The viewport's actions come back as an untyped Stack, not as a wrapped list.
        /// </summary>
        public Stack Actions
        {
            get
            {
                return Me.Actions;
            }
        }
        /// <summary>
        /// ActiveAction and ActiveActionRender are returned as VectorDraw objects without wrapping.
        /// </summary>
        public BaseAction ActiveAction
        {
            get
            {
                return Me.ActiveAction;
            }
        }
        public ActionWrapperRender ActiveActionRender
        {
            get
            {
                return Me.ActiveActionRender;
            }
        }
        public System.Drawing.Color BackColorEx
        {
            get
            {
                return Me.BkColorEx;
            }
        }
        /// <summary>
        /// Display sizes are whole numbers and read-only here, unlike the double Height and Width
        /// further down.
        /// </summary>
        public int DisplayHeight
        {
            get
            {
                return Me.DisplayHeight;
            }
        }
        public int DisplayWidth
        {
            get
            {
                return Me.DisplayWidth;
            }
        }
        public vdDocument Document
        {
            get
            {
                return Me.Document;
            }
        }
        public double FocalLength
        {
            get
            {
                return Me.FocalLength;
            }
            set
            {
                Me.FocalLength = value;
            }
        }
        public double LensAngle
        {
            get
            {
                return Me.LensAngle;
            }
            set
            {
                Me.LensAngle = value;
            }
        }
        public vdRender.VdConstPerspectiveMod PerspectiveMode
        {
            get
            {
                return Me.PerspectiveMod;
            }
            set
            {
                Me.PerspectiveMod = value;
            }
        }
        public vdRender Render
        {
            get
            {
                return Me.Render;
            }
        }
        public vdRender.Mode RenderMode
        {
            get
            {
                return Me.RenderMode;
            }
            set
            {
                Me.RenderMode = value;
            }
        }
        public vdSectionClips Sections
        {
            get
            {
                return Me.Sections;
            }
        }
        public bool ShowHidenEdges
        {
            get
            {
                return Me.ShowHidenEdges;
            }
            set
            {
                Me.ShowHidenEdges = value;
            }
        }
        public bool ShowUCSAxis
        {
            get
            {
                return Me.ShowUCSAxis;
            }
            set
            {
                Me.ShowUCSAxis = value;
            }
        }
        public double TwistAngle
        {
            get
            {
                return Me.TwistAngle;
            }
        }
        public Matrix View2WorldMatrix
        {
            get
            {
                return Me.View2WorldMatrix;
            }
        }
        /// <summary>
        /// ViewCenter and Center are separate properties: ViewCenter maps to the viewport's
        /// ViewCenter and Center to its Center, and both convert between gPoint and Point3D.
        /// </summary>
        public Point3D ViewCenter
        {
            get
            {
                return Me.ViewCenter.FromValue();
            }
            set
            {
                Me.ViewCenter = value.ToGPoint();
            }
        }
        /// <summary>
        /// Read-only here, and the direction comes back as a Point3D rather than as a vector type.
        /// </summary>
        public Point3D ViewDir
        {
            get
            {
                return Me.ViewDir.FromValue();

            }
        }
        public double ViewSize
        {
            get
            {
                return Me.ViewSize;
            }
            set
            {
                Me.ViewSize = value;
            }
        }
        /// <summary>
        /// Matrices pass through as VectorDraw Matrix objects, with no conversion to a local type.
        /// </summary>
        public Matrix World2UserMatrix
        {
            get
            {
                return Me.World2UserMatrix;
            }
            set
            {
                Me.World2UserMatrix = value;
            }
        }
        public Matrix World2ViewMatrix
        {
            get
            {
                return Me.World2ViewMatrix;
            }
            set
            {
                Me.World2ViewMatrix = value;
            }
        }


        /// <summary>
        /// Overrides the base Center so that it goes to the viewport's own Center.
        /// </summary>
        public override Point3D Center 
        {
            get
            {
                return Me.Center.FromValue();
            }

            set
            {
                Me.Center = value.ToGPoint();
            }
        }

        /// <summary>
        /// The clipping curve is exposed as a raw vdCurve, not wrapped in a VGeometry.
        /// </summary>
        public vdCurve ClipObj 
        { 
            get
            {
                return Me.ClipObj;
            }
            set
            {
                Me.ClipObj = value;
            }
        }
        /// <summary>
        /// No setter, and the list is returned as a StringArray without being copied here.
        /// </summary>
        public StringArray FrozenLayerList
        {
            get
            {
                return Me.FrozenLayerList;
            }
        }
        public double Height
        {
            get
            {
                return Me.Height;
            }
            set
            {
                Me.Height = value;
            }
        }
        public double Width
        {
            get
            {
                return Me.Width;
            }
            set
            {
                Me.Width = value;
            }
        }

        /// <summary>
        /// Nothing is checked here, so a null vport reaches the base constructor unchanged.
        /// </summary>
        public VViewport(vdViewport vport) :base(vport)
        {

        }
    }
}
