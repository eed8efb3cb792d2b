/*
 * A VectorDraw figure that draws a set of slope layers, each a filled polygon with arc-shaped
 * areas cut out of it. The layers are kept in SlopeLayers, and one wrapper per layer goes into a
 * quad tree; drawing walks every object in that tree. An accumulated scale factor multiplies the
 * coordinates used for drawing, the bounding box and Explode. Serialize writes the layers as a
 * binary stream stored as Base64 under the field "SlopeLayers". DeSerialize reads that stream back
 * in the same order and rebuilds the tree through Init.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using VectorDraw.Geometry;
using VectorDraw.Geometry.GpcWrapper;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;
using VectorDraw.Serialize;

using grArc = VectorDraw.DrawElements.grArc;
using grElement = VectorDraw.DrawElements.grElement;
using grHatch = VectorDraw.DrawElements.grHatch;
using grPLine = VectorDraw.DrawElements.grPLine;

using DrawStatus = VectorDraw.Render.vdRender.DrawStatus;

using DALSARIO.VectorDrawUtilities.CustomObjects;
using DALSARIO.Geometry.DataStructure.Trees.Quad;

using DALSARIO.VectorDrawUtilities.Convertor;

namespace DALSARIO.EW3D.EWReport.VDrawCompositeObject
{
	/// <summary>
	/// Represents an array of ArchHatch custom objects.
	/// </summary>
	public class ArcHatchCustomObjects : vdFigure, IvdProxyFigure, IScaleObject
    {
        // Element/Object x,y scale factor. Ideally the fine drawing is drawn using the raw x,y values total
        // bounding box so that precision is not lost, but for some reason there are still LOD. Currently
        // the lod detection is taking into account raw x,y values, not the scaled values, hence scaling
        // is done to the coords to exaggerate the detection so that better detail is depicted. The track bar
        // zooming will vary this scaling so that detail is depicted or not according to view.
        private double _scaleFactor = 1;

		/// <summary>
		/// Holds one ArcHatchQuadObject per slope layer. Init builds it, and the drawing methods
		/// take the objects of every node rather than querying a region.
		/// </summary>
		private QuadTree<ArcHatchQuadObject> _elementTree;
		public List<ArcSingleLayerObject> SlopeLayers { get; private set; }

		/// <summary>
		/// Leaves SlopeLayers and the tree null. DeSerialize or MatchProperties fill them later
		/// through Init.
		/// </summary>
		public ArcHatchCustomObjects()
		{
		}

		/// <summary>
		/// The layers and the tree are set up before the figure is bound to doc and given the
		/// document's default properties.
		/// </summary>
		public ArcHatchCustomObjects(List<ArcSingleLayerObject> slopeLayers, vdDocument doc)
		{
			Init(slopeLayers);

			this.SetUnRegisterDocument(doc);
			this.setDocumentDefaults();
		}

		/// <summary>
		/// Keeps the caller's list by reference and builds a fresh tree. Each call discards the
		/// previous tree, so Init must run again whenever SlopeLayers is replaced.
		/// </summary>
		private void Init(List<ArcSingleLayerObject> slopeLayers)
		{
			SlopeLayers = slopeLayers;

            _elementTree = new QuadTree<ArcHatchQuadObject>(new System.Tuple<double, double>(1,1), 10);

			foreach (ArcSingleLayerObject layer in this.SlopeLayers)
			{
				_elementTree.Insert(new ArcHatchQuadObject(layer));
			}
		}

		/// <summary>
		/// The factor compounds across calls: Scale(2) followed by Scale(1.5) leaves _scaleFactor
		/// at 3.
		/// </summary>
		public void Scale(double scaleFactor)
		{
            // The scaled factor is multiplied by the last (since multiplication is associative).
            _scaleFactor *= scaleFactor;
		}

        #region Element Drawing
		/// <summary>
		/// The hatch keeps two lists that must stay in step: Elements and operationFlag. Index 0 is
		/// the outer polyline paired with Union, and each arc that follows is paired with
		/// Difference.
		/// </summary>
		private void FineDrawing(vdRender render)
		{
            var allElements = _elementTree.GetAllNodes().SelectMany(n => n.Objects);

			foreach (ArcHatchQuadObject arcHatch in allElements)
			{
                // This version clips arc holes out from the arch field to give the illusion of having
                // cylindrical/arc holes. First need outer most polygon field.
                var hatch = new grHatch();

                var element = new gPoints();

                // Each vertex is multiplied by _scaleFactor, so the drawn geometry lines up with
                // the scaled BoundingBox.
                foreach (DALSARIO.Geometry.Point3D pt in arcHatch.SingleLayer.SlopeArea)
                {
                    element.Add((pt * _scaleFactor).ToGPoint());
                }

                var pline = new grPLine(element); // defaults to closed

                hatch.Elements.AddItem(pline as grElement);

                // Add hatch clipper operation
                hatch.operationFlag.AddItem(ClippingOperation.Union);

                // Add arcs as "holes"/subtractions from polyhatch.
                foreach (var arc in arcHatch.SingleLayer.Arcs)
				{
					// Only the centre and the radius are scaled. The start and end angles stay
					// unchanged, because a uniform scale does not alter angles.
					var grArc = new grArc((arc.CenterPoint * _scaleFactor).ToGPoint(), 
						                arc.Radius * _scaleFactor, 
						                arc.RadStart, 
                                        arc.RadEnd
                                    );

                    hatch.Elements.AddItem(grArc);

                    hatch.operationFlag.AddItem(ClippingOperation.Difference);
                }                

                hatch.Draw(render);          
            }
		}

		/// <summary>
		/// Draws only each layer's outline as a polygon, with no arc holes and no scaling applied
		/// to the points.
		/// </summary>
		private void CoarseDrawing(vdRender render)
		{
            // using simple algorithm if doesn't pass the metrics in the currrent zoom
            // factor.
            var allElements = _elementTree.GetAllNodes().SelectMany(n => n.Objects);

			foreach (ArcHatchQuadObject arcHatch in allElements)
			{
                var drawArea = new gPoints();

                foreach (DALSARIO.Geometry.Point3D pt in arcHatch.SingleLayer.SlopeArea)
                {
                    drawArea.Add(pt.ToGPoint());
                }
                
                render.DrawPolygon(this, drawArea, new Vector(), false);
            }
		}

		/// <summary>
		/// If ListStart returns true, the method returns at once with the render status. On
		/// success, it pushes this figure and a pen, fine-draws, and then pops both in reverse
		/// order. AfterDraw runs whether or not the draw succeeded, and ListEnd can override the
		/// returned status.
		/// </summary>
		public override DrawStatus Draw(vdRender render)
		{
            if (ListStart(render)) 
                return render.StatusDraw;

            DrawStatus result = base.Draw(render);
            
            if (result == DrawStatus.Successed)
			{
                render.PushDrawFigureList(this);

                // The current pen is copied so that only its colour changes to the layer's pen
                // colour. PopPenstyle then restores the previous pen.
                var pen = new vdGdiPenStyle();

                pen.CopyFrom(render.PenStyle);

                pen.color = Layer.PenColor.SystemColor;

                render.PushPenstyle(pen);
                
                FineDrawing(render);

                render.PopPenstyle();

                render.PopDrawFigureList();
            }

			base.AfterDraw(render);

            if (ListEnd(render)) 
                result = render.StatusDraw;

            return result;
		}

		/// <summary>
		/// The box is built only while mBoundBox is null or empty. After that, the stored box is
		/// returned as it is.
		/// </summary>
		public override Box BoundingBox
		{
			get
			{
				if (this.mBoundBox == null || this.mBoundBox.IsEmpty)
				{
					this.mBoundBox = new Box();

					foreach (ArcSingleLayerObject layer in this.SlopeLayers)
					{
						// Box is scaled by _scaleFactor, as FineDrawing draws scaled
						// coordinates.
						this.mBoundBox.AddBox(new Box((layer.BoundingBoxRect.BotLeft * _scaleFactor).ToGPoint(), 
                            (layer.BoundingBoxRect.TopRight * _scaleFactor).ToGPoint()));
					}
				}

				return this.mBoundBox;
			}
		}
		#endregion

		/// <summary>
		/// Creates a T through its parameterless constructor, attached to this figure's document
		/// and given its defaults. Explode uses it for each entity it builds.
		/// </summary>
		private T GetEntity<T>() where T : vdFigure
		{
			T entity = Activator.CreateInstance<T>();

			entity.SetUnRegisterDocument(this.Document);
			entity.setDocumentDefaults();

			return entity;
		}

		/// <summary>
		/// Builds one vdPolyhatch per layer, made of two curve groups: the closed scaled polygon
		/// with Union, and one full circle per arc with Difference. RadStart and RadEnd are not
		/// used here, so every cut becomes a whole circle.
		/// </summary>
		public override VectorDraw.Professional.vdCollections.vdEntities Explode()
		{
			vdEntities ents = new vdEntities();

			// Undo recording is switched off while entities are built and restored by PopEnable.
			// When Document is null, both calls are skipped.
			this.Document?.UndoHistory.PushEnable(false);

            // Use a polyhatch and its clip operation/hatch holes to output same sort of polyhatch in entity model
            // kind of in the same fashhion done with the grHatch Elements and operationFlag adding
			foreach (ArcSingleLayerObject layer in this.SlopeLayers)
			{
                var outerHatch = GetEntity<vdPolyhatch>();

                var vlpOuter = GetEntity<vdPolyline>();

                foreach (DALSARIO.Geometry.Point3D pt in layer.SlopeArea)
                {
                    vlpOuter.VertexList.Add((pt * _scaleFactor).ToGPoint());
                }

                vlpOuter.Flag = VdConstPlineFlag.PlFlagCLOSE;
                vlpOuter.Layer = Layer;

                var outerArcCurve = new vdCurves();

                outerArcCurve.AddItem(vlpOuter.Clone(this.Document) as vdCurve);

                outerArcCurve.Operation = ClippingOperation.Union;

                outerHatch.PolyCurves.AddItem(outerArcCurve);

                var innerArcCurves = new vdCurves();
                
                foreach (DALSARIO.Geometry.Arc3D arc in layer.Arcs)
				{
					var cir = GetEntity<vdCircle>();

					cir.Radius = arc.Radius * _scaleFactor;
					cir.Center = (arc.CenterPoint * _scaleFactor).ToGPoint();
					cir.Layer = Layer;

					innerArcCurves.AddItem(cir.Clone(this.Document) as vdCurve);
				}

                innerArcCurves.Operation = ClippingOperation.Difference;

                outerHatch.PolyCurves.AddItem(innerArcCurves);
                
                outerHatch.Layer = Layer;
                // The fill is solid. It uses PenColor for both the fill and the background colour,
                // and takes its transparency from that colour's alpha.
                outerHatch.HatchProperties = new vdHatchProperties(VdConstFill.VdFillModeSolid);
                outerHatch.HatchProperties.DrawBoundary = false; // since arcs are boundaries
                outerHatch.HatchProperties.HatchScale = 0.5 * _scaleFactor; // 0.5 Scaling for solid AutoCAD hatch... for some reason the scale is off for this... so compensate
                outerHatch.HatchProperties.FillColor = PenColor;
                outerHatch.HatchProperties.FillBkColor = PenColor;
                outerHatch.HatchProperties.Solid2dTransparency = PenColor.AlphaBlending;

                ents.AddItem(outerHatch);
            }

			this.Document?.UndoHistory.PopEnable();

			return ents;
		}

		/// <summary>
		/// Reports no snap points for this figure.
		/// </summary>
		public override bool getOsnapPoints(Matrix object2viewcs, OsnapMode mode, gPoint pickPoi, gPoint LastPoi, int SegCount, OsnapPoints osnaps)
		{
			return false;
		}

		/// <summary>
		/// If the source is also an ArcHatchCustomObjects, this figure shares that source's layer
		/// list and rebuilds its own tree from it.
		/// </summary>
		public override void MatchProperties(vdPrimary _from, vdDocument thisdocument)
		{
			base.MatchProperties(_from, thisdocument);

			var entity = _from as ArcHatchCustomObjects;

			if (entity != null)
			{
				Init(entity.SlopeLayers);
			}
		}

        #region Serialization
		private void SerializeHelper()
		{
			using (System.IO.FileStream fs = new System.IO.FileStream(@"D:\.net Samples project\October2018\AddEntities_renderdrawing3\AddEntities_renderdrawing2\sloperender.abc", System.IO.FileMode.Create))
			using (System.IO.BinaryWriter bw = new System.IO.BinaryWriter(fs))
			{
				bw.Write(this.SlopeLayers.Count);

				foreach (ArcSingleLayerObject layer in this.SlopeLayers)
				{
					bw.Write(layer.SlopeArea.Count());

					foreach (DALSARIO.Geometry.Point3D pt3d in layer.SlopeArea.PtList)
					{
						bw.Write(pt3d.X);
						bw.Write(pt3d.Y);
						bw.Write(pt3d.Z);
					}

					bw.Write(layer.Arcs.Count);

					foreach (DALSARIO.Geometry.Arc3D arc3d in layer.Arcs)
					{
						bw.Write(arc3d.CenterPoint.X);
						bw.Write(arc3d.CenterPoint.Y);
						bw.Write(arc3d.CenterPoint.Z);
						bw.Write(arc3d.RadEnd);
						bw.Write(arc3d.Radius);
						bw.Write(arc3d.RadStart);
					}
				}
			}
		}

		/// <summary>
		/// Stream layout: an int layer count; then for each layer an int point count, the X, Y and
		/// Z doubles of each point, an int arc count, and for each arc its centre X, Y, Z followed
		/// by RadEnd, Radius and RadStart. DeSerialize must read in exactly this order.
		/// </summary>
		public override void Serialize(Serializer serializer)
		{
			base.Serialize(serializer);

			using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
			using (System.IO.BinaryWriter bw = new System.IO.BinaryWriter(ms))
			{
				bw.Write(this.SlopeLayers.Count);

				foreach (ArcSingleLayerObject layer in this.SlopeLayers)
				{
					bw.Write(layer.SlopeArea.Count());

					foreach (DALSARIO.Geometry.Point3D pt3d in layer.SlopeArea.PtList)
					{
						bw.Write(pt3d.X);
						bw.Write(pt3d.Y);
						bw.Write(pt3d.Z);
					}

					bw.Write(layer.Arcs.Count);

					foreach (DALSARIO.Geometry.Arc3D arc3d in layer.Arcs)
					{
						bw.Write(arc3d.CenterPoint.X);
						bw.Write(arc3d.CenterPoint.Y);
						bw.Write(arc3d.CenterPoint.Z);
						bw.Write(arc3d.RadEnd);
						bw.Write(arc3d.Radius);
						bw.Write(arc3d.RadStart);
					}
				}
				
				// The Base64 text is stored under "SlopeLayers", which is the exact name
				// DeSerialize matches.
				serializer.Serialize(System.Convert.ToBase64String(ms.GetBuffer()), "SlopeLayers");
			}
		}

		/// <summary>
		/// The base class handles a field first. A field it rejects that is not "SlopeLayers"
		/// returns false.
		/// </summary>
		public override bool DeSerialize(DeSerializer deserializer, string fieldname, object value)
		{
			if (base.DeSerialize(deserializer, fieldname, value))
			{
				return true;
			}

			if (fieldname == "SlopeLayers")
			{
				byte[] bytes = System.Convert.FromBase64String((string)value);

				SlopeLayers = new List<ArcSingleLayerObject>();

				using (System.IO.MemoryStream ms = new System.IO.MemoryStream(bytes))
				using (System.IO.BinaryReader br = new System.IO.BinaryReader(ms))
				{
					int layerCount = br.ReadInt32();

					for (int i = 0; i < layerCount; i++)
					{
						ArcSingleLayerObject layer = new ArcSingleLayerObject();
						
						var slopeCount = br.ReadInt32();

						var slopeArea = new DALSARIO.Geometry.Polygon3D();

						for (int j = 0; j < slopeCount; j++)
						{						
							// C# evaluates arguments left to right, so the three reads map to X, Y
							// and Z in the order they were written.
							slopeArea.PtList.Add(new DALSARIO.Geometry.Point3D(br.ReadDouble(), br.ReadDouble(), br.ReadDouble()));
						}

						layer.SlopeArea = slopeArea;

						var arcCount = br.ReadInt32();

						layer.Arcs = new List<DALSARIO.Geometry.Arc3D>();

						for (int k = 0; k < arcCount; k++)
						{
							var x = br.ReadDouble();
							var y = br.ReadDouble();
							var z = br.ReadDouble();

							var radEnd = br.ReadDouble();

							var radius = br.ReadDouble();

							var radStart = br.ReadDouble();

							// The values were read back in written order (RadEnd, Radius,
							// RadStart), and here they are passed to the Arc3D constructor in a
							// different arrangement.
							layer.Arcs.Add(new DALSARIO.Geometry.Arc3D(radStart,
													 0,
													 radEnd,
													 0,
													 new DALSARIO.Geometry.Point3D(x, y, z),
													 radius));
						}

						this.SlopeLayers.Add(layer);
					}
				}

				// SlopeLayers is replaced, so the quad tree is rebuilt here.
				Init(this.SlopeLayers);
				return true;
			}
			return false;
		}

		#endregion

		/// <summary>
		/// Represents the ArcObject that is wrapped by the QuadObject.
		/// </summary>
		private class ArcHatchQuadObject : IQuadObject
		{
			public ArcSingleLayerObject SingleLayer { get; }

			public ArcHatchQuadObject(ArcSingleLayerObject singleLayer)
			{
				this.SingleLayer = singleLayer;
                Bounds = SingleLayer.BoundingBoxRect;
            }

			#region IQuadObject Implementation
			public DALSARIO.Geometry.RectangleD Bounds { get; }
			
			public event EventHandler BoundsChanged
			{
				add { }
				remove { }
			}
			#endregion
		}
	}
}
