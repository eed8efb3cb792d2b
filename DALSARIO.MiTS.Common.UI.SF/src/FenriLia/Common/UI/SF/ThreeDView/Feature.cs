/*
 * Keeps an Eyeshot Model in step with a feature view model. A Feature listens weakly for property
 * changes on the view model, its Scale, its ViewHelper and each layer with its line properties,
 * and strongly for center changes. It turns each change into calls on its EntityCreator, followed
 * by a regen or an invalidate of the viewport, or it queues the creator on WorkUnitsParent for a
 * full rebuild. The creator's DoWork runs the subclass Process when the view model is active.
 * WorkCompleted then replaces the workspace entities and applies the edge style, the Z scale, the
 * datum shift and hidden layers. BaseEntityHelper builds meshes by sweeping a cross-section along
 * a segment.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using devDept;
using devDept.Eyeshot;
using devDept.Eyeshot.Control;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using DALSARIO.EW3D.EWReport.Presenter;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.UI.SF.WpfUtilities;
using DALSARIO.MiTS.Common.VM.ThreeDView;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Logs;
using Color = System.Windows.Media.Color;
using EdgeStyleType = DALSARIO.Parameters.EdgeStyleType;
using WorkUnit = devDept.WorkUnit;

namespace DALSARIO.MiTS.Common.UI.SF.ThreeDView
{
    /// <summary>
    /// Viewport must be set before change notifications arrive, because every handler below
    /// dereferences it.
    /// </summary>
    public abstract class Feature : IDisposable, IWeakEventListener
    {
        private Model _viewport;

        public Model Viewport
        {
            get => _viewport;
            // Assigning a non-null model queues a build through Init; assigning null, as Dispose
            // does, only detaches.
            set
            {
                _viewport = value;
                if(_viewport is not null)
                    Init();
            }
        }
        
        /// <summary>
        /// Exposes the creator to the assembly as a plain WorkUnit so it can be handed to a queue.
        /// </summary>
        internal WorkUnit WorkUnit => _workUnit;

        protected readonly FeatureVM _vm;
        protected readonly EntityCreator _workUnit;

        protected Feature(FeatureVM vm, EntityCreator workUnit)
        {
            _vm = vm;
            _workUnit = workUnit;

            // An empty property name subscribes to every property of the source. The weak manager
            // lets the view models outlive the Feature without keeping it alive.
            PropertyChangedEventManager.AddListener(vm, this, "");
            PropertyChangedEventManager.AddListener(vm.Scale, this, "");
            PropertyChangedEventManager.AddListener(vm.ViewHelper, this, "");
            
            // This is an ordinary strong subscription, so Dispose must remove it.
            vm.ViewHelper.CenterChanged += OnCenterChanged;

            // Only the layers present at construction are subscribed; null entries are skipped
            // here and in every later loop.
            foreach(var item in vm.Layers.Where(l => l is not null))
            {
                PropertyChangedEventManager.AddListener(item, this, "");
                
                if(item.LineProperties is not null)
                {
                    PropertyChangedEventManager.AddListener(item.LineProperties, this, "");
                }
            }
        }

        private void OnCenterChanged(object sender, CenterChangedEventArgs e)
        {
            // The creator shifts its entities from the old center to the new one before the scene
            // is regenerated and redrawn.
            _workUnit.TranslateEntities(e);
            Viewport.Dispatcher?.Invoker(() => Viewport.Entities.Regen());
            Viewport.Invalidate();
        }

        private void Init()
        {
            // A feature that is not rendered is not built when the viewport is attached; a later
            // IsRendered change queues it instead.
            if (_vm.IsRendered)
                WorkUnitsParent.Enqueue(_workUnit);
        }
        
        /// <summary>
        /// Every path returns true, so each notification counts as handled. While IsParamUpdating
        /// is true, all notifications are dropped.
        /// </summary>
        public virtual bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (e is not PropertyChangedEventArgs param || _vm.IsParamUpdating)
                return true;

            // This branch is reached only when IsParamUpdating has just turned false, because the
            // guard above drops the notification for it turning true. Visibility, color and edge
            // style changes missed during the update are reapplied here in one pass.
            if (sender is FeatureVM && param.PropertyName == "IsParamUpdating")
            {
                // The cast to MultiColorLayer assumes every entry is one. Like the constructor,
                // this loop skips null entries.
                foreach (MultiColorLayer layer in _vm.Layers.Where(l => l is not null))
                {
                    // Layers not yet created in the viewport, for example before the first
                    // WorkCompleted, are skipped.
                    if(Viewport.Layers.Any(l => l.Name == layer.Name))
                    {
                        Viewport.Layers[layer.Name].Visible = layer.IsVisible;
                        _workUnit.OnLayerVisibilityChanged(Viewport, layer);
                        UpdateLayerColor(layer);
                        _workUnit.SetEdgeStyle(layer.Name, layer.EdgeStyle);
                        Viewport.Invalidate();
                    }
                }
                // The creator scales relative to the scale it last applied, so reapplying an
                // unchanged ZScale gives a factor of 1.
                _workUnit.SetScale(_vm.Scale.ZScale);
                Viewport.Entities.Regen();
                Viewport.Invalidate();
                return true;
            }

            if(param.PropertyName == "ZScale")
            {
                // Scaling changes the existing entities in place instead of queuing a rebuild.
                _workUnit.SetScale(_vm.Scale.ZScale);
                Viewport.Entities.Regen();
                Viewport.Invalidate();
                return true;
            }
            
            if(sender is MultiColorLayer layer1)
            {
                OnLayerChanged(layer1, param);
                return true;
            }
            
            if(sender is LineProperties linePropertiesLayer)
            {
                OnLinePropertiesChanged(linePropertiesLayer, param);
                return true;
            }

            // The checks below only queue work, so they need a parent queue.
            if (WorkUnitsParent is null)
                return true;

            // The creator is queued on either change of IsRendered. When rendering turns off,
            // WorkCompleted clears the entities and returns without building.
            if (param.PropertyName == "IsRendered")
            {
                if(_vm.IsAvailable)
                {
                    WorkUnitsParent.Enqueue(_workUnit);
                }
            }
            
            return true;
        }
        
        private void UpdateLayerColor(MultiColorLayer layer)
        {
            // Only a single color can become the Eyeshot layer color. For a gradient the layer
            // color is kept, and the creator's UpdateColors handles the vertices.
            if (layer.Color is SingleColor color)
            {
                Viewport.Layers[layer.Name].Color = color.Color.ToSystemColor() ;
            }
            _workUnit.UpdateColors(Viewport);
        }
        
        private void OnLinePropertiesChanged(LineProperties line, PropertyChangedEventArgs args)
        {
            // Line property changes are passed to the creator for the whole viewport, whichever
            // layer changed.
            _workUnit.OnLineLayerChanged(Viewport);
            Viewport.Entities.Regen();
            Viewport.Invalidate();
        }
        
        private void OnLayerChanged(MultiColorLayer layer, PropertyChangedEventArgs args)
        {
            // Visibility, edge style and color are patched in place. Any other layer property
            // falls to the last branch and rebuilds the feature through the queue.
            if (args.PropertyName == "IsVisible")
            {
                if(Viewport.Layers.Any(l => l.Name == layer.Name))
                {
                    if (layer.IsVisible) Viewport.Layers.TurnOn(layer.Name);
                    else Viewport.Layers.TurnOff(layer.Name);
                    _workUnit.OnLayerVisibilityChanged(Viewport, layer);
                    Viewport.Invalidate();
                }
            }
            else if(args.PropertyName == "EdgeStyle")
            {
                _workUnit.SetEdgeStyle(layer.Name, layer.EdgeStyle);
                Viewport.Invalidate();
            }
            else if(args.PropertyName == "Color")
            {
                UpdateLayerColor(layer);
                Viewport.Invalidate();
            }
            else if(_vm.IsRendered && WorkUnitsParent is not null)
            {
                WorkUnitsParent.Enqueue(_workUnit);
            }

            // This runs after every branch, so the extents follow both in-place changes and a
            // queued rebuild request.
            Viewport.UpdateBoundingBox();
        }

        /// <summary>
        /// The queue that runs the creator. The later branches of ReceiveWeakEvent and
        /// OnLayerChanged skip queuing while it is null.
        /// </summary>
        public CompositeWorkUnit WorkUnitsParent { get; set; }
        
        /// <summary>
        /// Mirrors the constructor's subscriptions one for one. Clearing Viewport goes through the
        /// setter, which does not call Init for null.
        /// </summary>
        public virtual void Dispose()
        {
            PropertyChangedEventManager.RemoveListener(_vm, this, "");
            PropertyChangedEventManager.RemoveListener(_vm.Scale, this, "");
            PropertyChangedEventManager.RemoveListener(_vm.ViewHelper, this, "");
            _vm.ViewHelper.CenterChanged -= OnCenterChanged;

            foreach (MultiColorLayer layer in _vm.Layers.Where(l => l is not null))
            {
                PropertyChangedEventManager.RemoveListener(layer, this, "");
                if (layer.LineProperties is not null)
                {
                    PropertyChangedEventManager.RemoveListener(layer.LineProperties, this, "");
                }
            }
            Viewport = null;
        }

        /// <summary>
        /// The geometry side of a Feature. It is queued as a WorkUnit to build entities and is then
        /// called by the Feature to adjust them in place.
        /// </summary>
        protected abstract class EntityCreator : WorkUnit
        {
            public abstract List<Entity> GeneratedEntities { get; }
            
            public abstract void Clear(Workspace viewport);
            public abstract void SetScale(double p);
            public abstract void SetEdgeStyle(string layerName, EdgeStyleType style);
            public abstract void UpdateColors(Workspace viewport);
            public abstract void OnLayerVisibilityChanged(Workspace viewport, MultiColorLayer layer);
            public abstract void OnLineLayerChanged(Workspace viewport);
            /// <summary>
            /// The net move is OldValue minus NewValue. For an old center (10,0,0) and a new center
            /// (12,0,0), each entity moves by (-2,0,0). This matches WorkCompleted, which places
            /// entities at minus the datum.
            /// </summary>
            public virtual void TranslateEntities (CenterChangedEventArgs e)
            {
                if (GeneratedEntities == null)
                    return;

                foreach (var entity in GeneratedEntities)
                    entity.Translate(e.OldValue.ToDev3D().AsVector);

                foreach (var entity in GeneratedEntities)
                    entity.Translate(-1 * e.NewValue.ToDev3D().AsVector);
            }
        }
        
        public static class BaseEntityHelper
        {
            /// <summary>
            /// Returns a plane through pt1 whose normal follows the segment. A near-vertical
            /// segment, whose horizontal projection is shorter than 1e-12, gets the XY plane.
            /// </summary>
            public static Plane FindOrthonormalPlane(Point3D pt1, Point3D pt2)
            {
                Vector3D direction = (pt2 - pt1).AsVector;
                Vector3D xyVec = new Vector3D(direction.X, direction.Y, 0);

                if(xyVec.Length < 1e-12)
                {
                    Plane xyOrthonormalPln = Plane.XY;
                    xyOrthonormalPln.Translate(pt1.AsVector);
                    return xyOrthonormalPln;
                }

                // The YZ plane, whose normal is the X axis, is turned about Z by the horizontal
                // angle. It is then tilted about the horizontal axis perpendicular to the
                // direction by the elevation.
                Plane yzPln = Plane.YZ;
                yzPln.Rotate(direction.AngleInXY, Vector3D.AxisZ);
                yzPln.Rotate(direction.AngleFromXY, Vector3D.Cross(xyVec, Vector3D.AxisZ));
            
                yzPln.Translate(pt1.AsVector);
            
                return yzPln;
            }

            /// <summary>
            /// outerPts and each non-empty array in innerPts are laid out as 2D profiles on the
            /// plane at the start point. The resulting region is swept to the end point.
            /// </summary>
            public static Mesh CreatePolygonal(Point3D startPt, Point3D endPt, Point2D[] outerPts, List<Point2D[]> innerPts)
            {
               return CreateObject(startPt, endPt, (pt1, pt2) => {
                 
                   Plane pln = FindOrthonormalPlane(pt1, pt2);
                   
                List<ICurve> regionIcurves = new List<ICurve>();
                LinearPath lp = new LinearPath(pln, outerPts);
                regionIcurves.Add(lp);
               
                foreach (var ipt in innerPts)
                {
                    if(ipt.Count() == 0) continue;
                    
                    LinearPath lp2 = new LinearPath(pln, ipt);
                    
                    regionIcurves.Add(lp2);
                }

                Region reg = new Region(regionIcurves);

                return CreateMeshObject(reg, pt1, pt2);
                });
            }

            /// <summary>
            /// The generator sees endpoints centered on the origin, and the mesh is then moved
            /// back. For (10,0,0) and (10,0,4), the center is (10,0,2) and the generator gets
            /// (0,0,-2) and (0,0,2).
            /// </summary>
            public static Mesh CreateObject(Point3D startPt, Point3D endPt, Func<Point3D, Point3D, Mesh> meshGenerator)
            {
                var center = (startPt + endPt) / 2;

                startPt = startPt - center;
                endPt = endPt - center;

                var m = meshGenerator(startPt, endPt);

                m.Translate(center.AsVector);

                return m;
            }
            
            // 원형파이프
            public static Mesh CreateHollowCircle(Point3D startPt, Point3D endPt, double outerRad, double innerRad)
            {
                return CreateObject(startPt, endPt, (pt1, pt2) => {
                
                    Plane pln = FindOrthonormalPlane(pt1, pt2);

                    // Equal radii give a solid disc extruded along the segment.
                    if( outerRad == innerRad)
                    {
                        Circle circle = new Circle(pln, outerRad);

                        return circle.ExtrudeAsMesh((pt2 - pt1).AsVector, 0.1, Mesh.natureType.Plain);
                    }
                    else{
            
                        List<ICurve> regionIcurves = new List<ICurve>();
                        Circle c2 = new Circle(pln, outerRad);
                        regionIcurves.Add(c2);
                        // An inner radius that is zero, negative or not smaller than the outer
                        // radius adds no hole, so the outer circle is swept solid.
                        if(outerRad >innerRad && innerRad > 0)
                        {
                            Circle c1 = new Circle(pln, innerRad);
                            // The inner circle is reversed so that it runs opposite to the outer
                            // one within the region.
                            c1.Reverse();
                            regionIcurves.Add(c1);
                        }

                        Region reg = new Region(regionIcurves);

                        return CreateMeshObject(reg, pt1, pt2);

                    }


                });
            }
            
           public static Mesh CreateMeshObject(Region reg, Point3D startPt, Point3D endPt)
           {
               // The sweep path is the single straight line from startPt to endPt.
               Line line = new Line(startPt, endPt);
               CompositeCurve cc = new CompositeCurve(line);
               Mesh m = reg.SweepAsMesh(cc, 0.25, sweepMethodType.CorrectSelfIntersections, Mesh.natureType.Smooth);

               return m;
           }
        }

        /// <summary>
        /// Holds the entities from the last build, the Z scale applied to them and the Z range used
        /// for gradient coloring. Derived classes supply Process and CreateEntities.
        /// </summary>
        protected abstract class BaseEntityCreator<T> : EntityCreator where T : FeatureVM
        {
            private List<Entity> _allEntities;

            public override List<Entity> GeneratedEntities => _allEntities;

            /// <summary>
            /// Set by derived creators. The gradient overload of UpdateVerticesRGB maps each vertex
            /// Z between them.
            /// </summary>
            protected double MinZ;
            protected double MaxZ;

            protected T ViewModel { get; }
            /// <summary>
            /// The Z scale currently applied to _allEntities. It is reset to 1 whenever the
            /// entities are recreated.
            /// </summary>
            private double _scale = 1;
            
            protected BaseEntityCreator(T vm)
            {
                ViewModel = vm;
            }

            /// <summary>
            /// These hooks do nothing by default; creators that react to these changes override
            /// them.
            /// </summary>
            public override void OnLayerVisibilityChanged(Workspace viewport, MultiColorLayer layer){}
            public override void OnLineLayerChanged(Workspace viewport){}

            protected void AddAssignLayer(Workspace environment, MultiColorLayer layer, IEnumerable<Entity> entities)
            {
                // A layer is created once per name. It takes the layer's single color, or the
                // default Eyeshot layer color for a gradient. The entities are assigned in every
                // case.
                if(environment.Layers.All(l => l.Name != layer.Name))
                {
                    if (layer.Color is SingleColor color)
                    {
                        environment.Layers.Add(new devDept.Eyeshot.Layer(layer.Name, color.Color.ToSystemColor()));
                    }
                    else
                    {
                        environment.Layers.Add(new devDept.Eyeshot.Layer(layer.Name));
                    }
                }
                foreach(Entity entity in entities)
                    entity.LayerName = layer.Name;
            }

            protected abstract void Process(BackgroundWorker worker, DoWorkEventArgs doWorkEventArgs);

            /// <summary>
            /// The exception filter logs the error and returns true, so any exception from Process
            /// is caught and not rethrown. An inactive view model skips Process entirely.
            /// </summary>
            public sealed override void DoWork(BackgroundWorker worker, DoWorkEventArgs doWorkEventArgs)
            {
                try
                {
                    if (!ViewModel.IsActive)
                        return;
                    
                    Process(worker, doWorkEventArgs);
                }
                catch (Exception e) when (Log(e))
                {
                }
            }

            public override void UpdateColors(Workspace viewport) { }

            protected void UpdateVerticesRGB(Workspace environment, Entity entity, System.Drawing.Color color)
            {
                foreach (var point in entity.Vertices)
                {
                    if(point is PointRGB pointRgb)
                    {
                        pointRgb.R = color.R; 
                        pointRgb.G = color.G; 
                        pointRgb.B = color.B;
                    }
                }
                // The entity is recompiled against the workspace so the changed vertex colors are
                // used.
                entity.Compile(new CompileParams(environment));
            }

            protected void UpdateVerticesRGB(Workspace viewport, Entity entity, System.Drawing.Color minColor, System.Drawing.Color maxColor)
            {
                foreach (var point in entity.Vertices)
                {
                    // Each vertex is placed on the Z range. With MinZ 0 and MaxZ 10, a vertex at Z
                    // 2.5 gives 0.25. A flat range gives 0 for every vertex and avoids dividing by
                    // zero.
                    var len = MaxZ == MinZ? 0 : (point.Z - MinZ) / (MaxZ -MinZ);
                    var avgColor = RGBHSL.GetColorInterpolate(minColor, maxColor, len);

                    if(point is PointRGB pointRgb)
                    {
                        pointRgb.R = avgColor.R; 
                        pointRgb.G = avgColor.G; 
                        pointRgb.B = avgColor.B;
                    }
                }
                entity.Compile(new CompileParams(viewport));
            }

            private bool Log(Exception e)
            {
                ViewModel.Logger.Error("3D View", e);
                return true;
            }

            private void PreprocessingEntities(Workspace environment)
            {
                // Fast point clouds need a reference to the workspace they are added to.
                foreach (var pointcloud in _allEntities.OfType<EntityFastPointCloud>())
                {
                    pointcloud.Environment = environment;
                }
            }
            
            public override void WorkCompleted(object env)
            {
                // The lock makes the whole replace sequence run as one step for callers that also
                // lock on this creator.
                var environment = env as Workspace;

                lock (this)
                {
                    // The old entities are removed first, so a view model that is no longer
                    // rendered leaves the view empty.
                    Clear(environment);
                    if (!ViewModel.IsRendered)
                        return;

                    _allEntities = CreateEntities(environment).ToList();
                    // Freshly created entities are unscaled, so _scale must be 1 before SetScale
                    // applies the current ZScale as a ratio.
                    _scale = 1;

                    SetEdgeStyle();

                    PreprocessingEntities(environment);

                    SetScale(ViewModel.Scale.ZScale);

                    foreach (var entity in _allEntities)
                    {
                        // The datum is subtracted so coordinates sit near the origin;
                        // TranslateEntities later keeps them relative to the current center.
                        entity.Translate(-1 * ViewModel.ViewHelper.Datum.ToDev3D().AsVector);
                        environment.Entities.Add(entity);
                    }
                    
                    // New entities land on their layers visible, so hidden layers are turned off
                    // again after each rebuild.
                    foreach (var layer in ViewModel.Layers.Where(l => l is not null && !l.IsVisible ))
                    {
                        if (environment.Layers.Any(l => l.Name == layer.Name))
                            environment.Layers.TurnOff(layer.Name);
                    }
                }
            }

            private void SetEdgeStyle()
            {
                foreach (var layer in ViewModel.Layers.Where(l => l is not null))
                {
                    SetEdgeStyle(layer.Name, layer.EdgeStyle);
                }
            }

            public override void Clear(Workspace viewport)
            {
                // Before the first build _allEntities is null and nothing is removed.
                foreach (var entity in _allEntities??new List<Entity>())
                    viewport.Entities.Remove(entity);
            }

            protected abstract IEnumerable<Entity> CreateEntities(Workspace viewportLayout);

            public override void SetScale(double p)
            {
                // Z is scaled by the ratio to the applied scale. Going from 2 to 3 scales each
                // entity's Z by 1.5, and going back to 2 scales it by 2/3.
                double sf = p / _scale;
                var entities = _allEntities;
                foreach (var entity in entities??Enumerable.Empty<Entity>())
                {
                    entity.Scale(1, 1, sf);
                }
                // _scale is updated even when there are no entities yet; WorkCompleted resets it
                // to 1 anyway.
                _scale = p;
            }

            public override void SetEdgeStyle(string layerName, EdgeStyleType style)
            {
                // Before the first WorkCompleted, _allEntities is still null and nothing is
                // changed.
                foreach (Mesh entity in (_allEntities ?? new List<Entity>()).Where(e => e.LayerName == layerName).OfType<Mesh>())
                    entity.EdgeStyle = EdgeStyleConverter.Convert(style);
            }

            protected static System.Drawing.Color Convert(Color color)
            {
                return color.ToSystemColor();
            }
            
            protected static System.Collections.ObjectModel.ObservableCollection<System.Windows.Media.Brush> GenerateLegendColors(MultiColorLayer colorLayer)
            {
               
                ColorRange range = CreateColorRange(colorLayer, 0, 8);
                var brushes = new System.Collections.ObjectModel.ObservableCollection<System.Windows.Media.Brush>();

                // Nine brushes are sampled at fractions 0, 1/8, …, 1 of the range, so both end
                // colors are included.
                for(int i = 0; i < 9; ++i)
                {
                    var color = RGBHSL.GetColorInterpolate(range.MinColor, range.MaxColor, i / 8.0);
                    brushes.Add(new System.Windows.Media.SolidColorBrush(color.ToMediaColor()));
                }

                return brushes;
            }

            protected static ColorRange CreateColorRange(MultiColorLayer layer, double min, double max)
            {
                // The visitor double-dispatches on the layer's color kind, so each definition type
                // produces its own range.
                var visitor = new ColorRangeCreator(min, max);
                layer.Color.Accept(visitor);
                return visitor.Range;
            }

            private class ColorRangeCreator : IColorDefinitionVisitor
            {
                private readonly double _min;
                private readonly double _max;
                public ColorRange Range { get; private set; }

                public ColorRangeCreator (double min, double max)
                {
                    _min = min;
                    _max = max;
                    Range = new ColorRange();
                }

                public void Visit (SingleColor color)
                {
                    var range = new ColorRange();
                    // A single color gives the same color at both ends of the range. The bounds
                    // are passed max first.
                    range.GenerateRange(_max, _min, Convert(color.Color), Convert(color.Color));
                    Range = range;
                }

                public void Visit (ColorGradient color)
                {
                    var range = new ColorRange();
                    // High is paired with the first, maximum, argument and Low with the second.
                    range.GenerateRange(_max, _min, Convert(color.High), Convert(color.Low));
                    Range = range;
                }
            }
        }
    }
}
