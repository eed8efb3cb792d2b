/*
 * Extends the Eyeshot Model control with the MiTS 3D view behaviour: hover tooltips, click
 * reporting for meshes and point clouds, Escape and Delete keys, zooming to a clash pair with
 * blinking clones, and preparing the scene for export. A ThreeDVMBase DataContext drives it
 * through five events that OnPropertyChanged hooks and Dispose unhooks. The before-export and
 * after-export handlers transform the scene and then undo it in reverse order. Results go out
 * through the MouseHover, MouseLeftClick and MouseRightClick events. The _isUnderSelection flag is
 * set by SelectionChanged and consumed by the next mouse-up, so a selection gesture is not also
 * handled as a click.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using devDept.Eyeshot;
using devDept.Eyeshot.Control;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using devDept.Graphics;
using DALSARIO.CGAPINet;
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.UI.SF.Exporting;
using DALSARIO.MiTS.Common.UI.SF.Extensions;
using DALSARIO.MiTS.Common.VM.ThreeDView;
using DALSARIO.Utilities.Extension;
using DALSARIO.Utilities.Measurements;
using Point3D = devDept.Geometry.Point3D;
using MouseButton = System.Windows.Input.MouseButton;

namespace DALSARIO.MiTS.Common.UI.SF.ThreeDView
{
    public partial class ThreeDViewportLayout : Model
    {
        bool _alreadyDispose;
        EntityMarker _selectedEntity1;
        EntityMarker _selectedEntity2;
        /// <summary>
        /// Set by gotoAction and used only to pick the colour of the blinking clones.
        /// </summary>
        GeneralClashStatus _clashStatus;
        /// <summary>
        /// Camera saved before export. AfterExportingAction restores it only when it is non-null.
        /// </summary>
        Camera _currCamera;
        Point3D _boxMax;
        Point3D _boxMin;
        Size3D _size3D;
        /// <summary>
        /// Set on every SelectionChanged. NoNeedHandleMouseOn reads it and clears it once, so
        /// exactly one following mouse-up is ignored.
        /// </summary>
        private bool _isUnderSelection = false;

        public ThreeDViewportLayout()
        {
            CameraMoveBegin += viewportLayout1_CameraMoveBegin;
            CameraMoveEnd += viewportLayout1_CameraMoveEnd;

            Loaded += ThreeDViewportLayout_Loaded;
            Unloaded += ThreeDViewportLayout_Unloaded;
            SelectionChanged += OnSelectionChanged;
            IsKeyboardFocusWithinChanged += OnIsKeyboardFocusWithinChanged;
            
            
            // One tooltip is shared by every hover target. OnMouseMove swaps its content and opens
            // or closes it.
            tip = new ToolTip();
            ToolTipService.SetToolTip(this, tip);
            tip.IsOpen = false;

            CustomizedLegends = new List<ICustomLegend>();

        }

        private void OnIsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            
        }

        private void OnSelectionChanged(object sender, devDept.Eyeshot.Control.SelectionChangedEventArgs e)
        {
            // Only the first fast point cloud in the scene is considered. If there is none,
            // FlipPointCloudColor returns at once.
            var fastPtCloud = Entities.OfType<EntityFastPointCloud>().FirstOrDefault();
            this.FlipPointCloudColor(fastPtCloud, fastPtCloud?.WindowSelectedPointIndex);
            _isUnderSelection = true;
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // Handlers move from the old ThreeDVMBase DataContext to the new one; other types are
            // ignored. Dispose unhooks the same five handlers.
            if (e.Property.Name == nameof(DataContext))
            {
                if (e.OldValue is ThreeDVMBase oldContext)
                {
                    oldContext.GotoFunc -= gotoAction;
                    oldContext.BeforeExportingEvent -= BeforeExportingAction;
                    oldContext.AfterExportingEvent -= AfterExportingAction;
                    oldContext.WindowSelectionEvent -= OnWindowSelectionAction;
                    oldContext.PolygonalWindowSelectionEvent -= OnPolygonalWindowSelectionAction;
                }
                ThreeDVMBase dataContext = DataContext as ThreeDVMBase;
                if (dataContext != null)
                {
                    dataContext.GotoFunc += gotoAction;
                    dataContext.BeforeExportingEvent += BeforeExportingAction;
                    dataContext.AfterExportingEvent += AfterExportingAction;
                    dataContext.WindowSelectionEvent += OnWindowSelectionAction;
                    dataContext.PolygonalWindowSelectionEvent += OnPolygonalWindowSelectionAction;
                }
            }
        }

        /// <summary>
        /// Toggles box selection on and off. If pick selection is active, this switches straight to
        /// box selection instead of to None.
        /// </summary>
        private void OnPolygonalWindowSelectionAction(object sender, EventArgs e)
        {
            //Only change to the Window selection when it is not in selection mode, otherwise, swith back to normal.
            this.ActionMode = this.ActionMode == actionType.SelectVisibleByBox ? actionType.None : actionType.SelectVisibleByBox;
        }

        /// <summary>
        /// Toggles pick selection. From SelectVisibleByBox, it moves to SelectVisibleByPick rather
        /// than to None.
        /// </summary>
        private void OnWindowSelectionAction(object sender, EventArgs e)
        {
            //Only change to the Window selection when it is not in selection mode, otherwise, swith back to normal.
            this.ActionMode = this.ActionMode == actionType.SelectVisibleByPick ? actionType.None : actionType.SelectVisibleByPick;
        }

        public List<ICustomLegend> CustomizedLegends { get; }
        bool cameraIsMoving;
        ToolTip tip;
        
        #region Mouse press
        /// <summary>
        /// It is the base of DrawText; without this some issu of baloon tip and text will appear in render window.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="myFont"></param>
        /// <param name="color"></param>
        /// <param name="contentAlignment"></param>
        public void DrawText(int x, int y, string txt, Font myFont, System.Drawing.Color color, ContentAlignment contentAlignment)
        {
            base.DrawText(x, y, txt, myFont, color, contentAlignment);
        }
        protected override void DrawOverlay(DrawSceneParams myParams)
        {           
            // After Dispose has set the flag, neither the custom legends nor the base overlay are
            // drawn.
            if (_alreadyDispose)
                return;

            // Custom legends are drawn in list order, before the base overlay.
            foreach (var legend in CustomizedLegends)
            {
                legend.DrawOverlay(this, myParams);               
            }
            base.DrawOverlay(myParams);
        }

        /// <summary>
        /// Hard gives red, Soft gives yellow, and Comfortable or any other status gives white.
        /// </summary>
        private static System.Drawing.Color SetColor(GeneralClashStatus clashStatus)
        {
            switch (clashStatus)
            {
                case GeneralClashStatus.Hard:
                    return System.Drawing.Color.Red;
                case GeneralClashStatus.Soft:
                    return System.Drawing.Color.Yellow;
                case GeneralClashStatus.Comfortable:
                default:
                    return System.Drawing.Color.White;
            }
        }
        /// <summary>
        /// Period in milliseconds of the blink timer started by ZoomToSelectedEntity.
        /// </summary>
        private static int intervalMs = 500;
        private static int blinkedDuration = 5000;
        /// <summary>
        /// One block name is shared by the export add and remove steps, so AfterExportingAction
        /// removes the same legend block that BeforeExportingAction added.
        /// </summary>
        private static string LegendBlockName = BlockNameEnum.Legend.ToString();
        /// <summary>
        /// Recoloured clones of the selected pair. The list is passed to the timer as its state
        /// object.
        /// </summary>
        private List<Entity> blinkEntity = new List<Entity>();
        System.Threading.Timer blinkTimer = null;
        public void ZoomToSelectedEntity()
        {
            var entMarkerOne = _selectedEntity1;
            var entMarkerTwo = _selectedEntity2;

            // Does nothing unless rendering is on and at least the first marker is set. The second
            // marker may be null.
            if (!this.doRender || entMarkerOne == null) return;

            // Every entity is deselected first, so only the matched pair stays selected for
            // ZoomFitSelectedLeaves.
            foreach (var entity in Entities)
                entity.Selected = false;
            blinkEntity.Clear();
            foreach (var entity in Entities)
            {
                var entityMarker = entity.EntityData as EntityMarker;

                // An entity matches when its EntityData is an EntityMarker equal to either stored
                // marker.
                if (entityMarker != null && (entityMarker.Equals(entMarkerOne) || entityMarker.Equals(entMarkerTwo)))
                {
                    entity.Selected = true;
                    // This local shadows the field of the same name, so the field is reached
                    // through this.blinkEntity. The clone gets the clash colour and the scene
                    // entity keeps its own.
                    Entity blinkEntity = (Entity)entity.Clone();
                    blinkEntity.Color = SetColor(_clashStatus);
                    this.blinkEntity.Add(blinkEntity);
                }              
            }

            // The elapsed count is reset before the new timer starts.
            timerElapsed = 0;
            // With a due time of 0, System.Threading.Timer calls Blink once right away and then
            // every intervalMs on a thread-pool thread.
            blinkTimer = new System.Threading.Timer(this.Blink, this.blinkEntity, 0, intervalMs);
            this.ZoomFitSelectedLeaves();            
        }

        private bool showEntity = false;
        private int timerElapsed = 0;

        private void BeforeExportingAction(object sender, Tuple<object, ViewHelper, Unit> e)
        {
            // Image exports use the scene as it is displayed, so the translate, legend and scale
            // steps are skipped. Item1 must be a string for this cast.
            if (EyeshortExporterHelper.IsImage((string)e.Item1)) return;// image no need to handle these actions

            #region scale
            
            // The block units are set to the target unit taken from Item3.
            CurrentBlock.Units = e.Item3.ToLinearUnitsType();
            // The bounding box is captured before any translation or scaling.
            _boxMax = new Point3D(Entities.BoxMax.X, Entities.BoxMax.Y, Entities.BoxMax.Z);
            _boxMin = new Point3D(Entities.BoxMin.X, Entities.BoxMin.Y, Entities.BoxMin.Z);
            _size3D = new Size3D(Entities.BoxSize.X, Entities.BoxSize.Y, Entities.BoxSize.Z);
            #endregion
            #region translate
            // Every entity is moved by the datum of the ViewHelper. AfterExportingAction moves
            // them back by the negated vector.
            foreach (var ent in Entities)
            {
                //Note: It may impact the display position after reopen the displayed content due to the mathematic computation.
                ent.Translate(e.Item2.Datum.ToDev3D().AsVector);
            }

            Entities.Regen();
            Entities.UpdateBoundingBox();   

            // The current camera is saved before switching to the top view, so
            // AfterExportingAction can restore it.
            this.SaveView(out _currCamera);
            this.SetView(viewType.Top);
              
            #endregion
            #region Add Legend

            ThreeDVMBase dataContext = this.DataContext as ThreeDVMBase;
            // The layer name falls back to "0" when there is no view model or it has no default
            // layer name.
            string curLayerName = dataContext?.DefaultLayerName??"0";

            // The legend bounds come from the translated scene, because Regen and
            // UpdateBoundingBox ran just before.
            var boudingBoxInfo = new BoundingBoxInfo(Entities.BoxMax, Entities.BoxMin, Entities.BoxSize);
            
            // Only the first standard legend of the active viewport is exported as a block.
            if (this.ActiveViewport.Legends.Count > 0)
            {
                ExportFeatureHelper.AddLegendBlock(this, boudingBoxInfo,
                    this.ActiveViewport.Legends[0], LegendBlockName, curLayerName);
            }

            foreach (var legend in CustomizedLegends)
            {
                legend.AddCustomLegendBlock(this, boudingBoxInfo, curLayerName);
            }

            #endregion
            // Scaling runs last. The factor is one metre in the target unit, so for millimetres
            // every entity grows by 1000.
            foreach (var ent in Entities)
            {
                // The same factor is recomputed on every pass of the loop.
                var scale = Measurement.Convert(1d, DALSARIO.Utilities.Measurements.Unit.Meter, e.Item3);
                ent.Scale(scale, scale, scale);
            }
            Entities.Regen();
            Entities.UpdateBoundingBox();
        }
     
        private void AfterExportingAction(object sender, Tuple<object, ViewHelper, Unit> e)
        {
            if (EyeshortExporterHelper.IsImage((string)e.Item1)) return;// image no need to handle these actions

            #region scale
            // This reverses the export scaling first. The factor is one target unit in metres, so
            // millimetres give 0.001 and undo the 1000 applied before.
            foreach (var ent in Entities)
            {
                var scale = Measurement.Convert(1d, e.Item3, DALSARIO.Utilities.Measurements.Unit.Meter);
                ent.Scale(scale, scale, scale);
            }
            Entities.Regen();
            Entities.UpdateBoundingBox();
            #endregion
            #region Remove Legend

            // This uses the same Legends.Count test as the add step, so the removal mirrors the
            // addition.
            if (this.ActiveViewport.Legends.Count > 0)
            {
                ExportFeatureHelper.RemoveBlockEntity(this, LegendBlockName);
            }

            foreach (var legend in CustomizedLegends)
            {
                legend.RemoveCustomLegendBlock(this);
            }

            #endregion
            #region translate 
            // The camera is restored before the entities are translated back. The undo runs in the
            // reverse order of BeforeExportingAction.
            if (_currCamera != null)
            {
                this.RestoreView(_currCamera);
                this.Invalidate();
            }
            foreach (var ent in Entities)
            {
                ent.Translate(-1 * e.Item2.Datum.ToDev3D().AsVector);
            }
            Entities.Regen();
            Entities.UpdateBoundingBox();
            #endregion
        }

        /// <summary>
        /// Item1 and Item2 are the clashing pair and Item3 is their status. Storing them first is
        /// required, because ZoomToSelectedEntity reads the fields.
        /// </summary>
        private void gotoAction(object sender, Tuple<EntityMarker, EntityMarker, GeneralClashStatus> e)
        {
            _selectedEntity1 = e.Item1;
            _selectedEntity2 = e.Item2;
            _clashStatus = e.Item3;

            ZoomToSelectedEntity();
            this.Invalidate();
        }

        #endregion
        /// <summary>
        /// Auto refresh runs only while the control is loaded.
        /// </summary>
        private void ThreeDViewportLayout_Unloaded(object sender, RoutedEventArgs e)
        {
            AutoRefresh = false;
        }

        private void ThreeDViewportLayout_Loaded(object sender, RoutedEventArgs e)
        {
            AutoRefresh = true;
        }
        private void viewportLayout1_CameraMoveBegin(object sender, CameraMoveEventArgs e)
        {
            // While the camera moves, OnMouseMove skips hover hit-testing.
            cameraIsMoving = true;
        }
        private void viewportLayout1_CameraMoveEnd(object sender, CameraMoveEventArgs e)
        {
            cameraIsMoving = false;
        }
        /// <summary>
        /// The view-model handlers are unhooked and the blink timer is released here. The flag makes DrawOverlay skip drawing
        /// afterwards.
        /// </summary>
        public override void Dispose()
        {
            ThreeDVMBase dataContext = DataContext as ThreeDVMBase;
            if (dataContext != null)
            {
                dataContext.GotoFunc -= gotoAction;
                dataContext.BeforeExportingEvent -= BeforeExportingAction;
                dataContext.AfterExportingEvent -= AfterExportingAction;
                dataContext.WindowSelectionEvent -= OnWindowSelectionAction;
                dataContext.PolygonalWindowSelectionEvent -= OnPolygonalWindowSelectionAction;
            }
            blinkTimer?.Dispose();
            _alreadyDispose = true;
            base.Dispose();
        }

        #region Entities MouseHover

        public event EventHandler<MouseHoverEventArgs> MouseHover;
        public event EventHandler<MouseLeftClickEventArgs> MouseLeftClick;
        public event EventHandler<MouseRightClickEventArgs> MouseRightClick;

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Hover is handled only when no camera move or interactive action mode is active.
            if (cameraIsMoving || ActionMode != actionType.None) return;

            var location = GetMousePosition(e).ConvertPoint();
            var entityIndex = GetEntityUnderMouseCursor(location, true);

            // The index is checked against Entities.Count as well as -1 before it is used to index
            // the list.
            if (entityIndex != -1 && entityIndex< Entities.Count && Entities[entityIndex] is EntityMesh)
            {
                var ent = Entities[entityIndex];

                // ShowIfMesh can raise MouseLeftClick with triangle details during a plain hover.
                bool showSelected = ShowIfMesh(ent, location);

                Cursor = CursorTypes[cursorType.Help];
                string message = ((EntityMesh) ent).DisplayString;
                MouseHover?.Invoke(this, new MouseHoverEventArgs(message));
                tip.Content = message;
                tip.IsOpen = true;                
            }
            else
            {
                var fastPtCloud = this.Entities.OfType<EntityFastPointCloud>().FirstOrDefault();
                var hitPointCloudIndex = fastPtCloud?.GetPtInFastPointClouds(this, location);
                // With no point cloud, the index is a null int?, and the comparison with 0 is
                // false, so the else branch runs.
                if (hitPointCloudIndex >= 0)
                {
                    //point cloud         
                    this.Cursor = CursorTypes[cursorType.Help];

                    // The message shows a 1-based index. Point 0 is shown as "Point index 1".
                    string message = $"Point index {hitPointCloudIndex+1}";
                    MouseHover?.Invoke(this, new MouseHoverEventArgs(message));
                    tip.Content = message;
                    tip.IsOpen = true;

                }
                else
                {
                    SetCursor();
                    tip.IsOpen = false;

                    //show the current coordinate
                    var location1 = (DataContext as ThreeDVMBase)?.Features.FirstOrDefault()?.ViewHelper.Datum ??
                                    PointD.Empty;
                    MouseHover?.Invoke(this, new MouseHoverEventArgs(location1.ToString()));
                }
            }
        }

        /// <summary>
        /// The cursor is picked from the current ActionMode.
        /// </summary>
        private void SetCursor()
        {
            //Change Cursor to default type
            switch (ActionMode)
            {
                case actionType.None:
                    Cursor = CursorTypes[cursorType.Default];
                    break;
                case actionType.Pan:
                    Cursor = CursorTypes[cursorType.Pan];
                    break;
                case actionType.Zoom:
                    Cursor = CursorTypes[cursorType.Zoom];
                    break;
                case actionType.ZoomWindow:
                    Cursor = CursorTypes[cursorType.ZoomWindow];
                    break;
                case actionType.Rotate:
                    Cursor = CursorTypes[cursorType.Rotate];
                    break;
                default:
                    // Any mode without a matching cursor, such as the selection modes, hides the
                    // cursor.
                    Cursor = Cursors.None;
                    break;
            }

        }

        /// <summary>
        /// Returns true only when the entity is a Mesh and FindClosestTriangle finds at least one
        /// hit. Only the first hit is reported.
        /// </summary>
        private bool ShowIfMesh(Entity ent, System.Drawing.Point location)
        {
            if (ent is Mesh)
            {
                var mesh = ent as Mesh;

                var hits = FindClosestTriangle(mesh, location);
                if (hits.Count > 0)
                {
                    var hit = hits[0];

                    // Example: hitting triangle 5 with vertex indices 2, 7 and 9 gives "Triangle
                    // Index: 5. Pts:{(2),(7),(9)}; Intersected Points: (…)".
                    var message = "Triangle Index: " +
                      hit.TriangleIndex +
                      ". Pts:" +
                      PointString(mesh.Triangles[hit.TriangleIndex].V1, mesh.Triangles[hit.TriangleIndex].V2,
                              mesh.Triangles[hit.TriangleIndex].V3)
                      + "; Intersected Points: (" + hit.IntersectionPoint + ")";
                    MouseLeftClick?.Invoke(this, new MouseLeftClickEventArgs(message));                    
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region Keyboard operation
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Auto refresh is off while the base class handles the key, and it is switched back on
            // after the custom handling.
            AutoRefresh = false;
            base.OnKeyDown(e);      
            if (e.Key == Key.Escape)
            {
                CancelAction();
            }
            else if (e.Key == Key.Delete)
            {
                var dataContext = DataContext as ThreeDVMBase;
                // Delete runs only when the view model's Delete command exists and CanExecute
                // returns true.
                if (dataContext.Delete?.CanExecute(dataContext)??false)
                {
                    dataContext.Delete.Execute(dataContext);
                }
            }
             AutoRefresh = true;
        }

        /// <summary>
        /// ActionMode is reset before SetCursor, so SetCursor picks the default cursor. Selection,
        /// point-cloud highlight and pushed toolbar buttons are then cleared.
        /// </summary>
        private void CancelAction()
        {
            ActionMode = actionType.None;
            //Change Cursor to default type
            this.SetCursor();

            ClearSelection();
            ResetPointCloudColor();

            ClearPushProperty();
        }

        private void ClearPushProperty()
        {
            foreach(var button in ActiveViewport.ToolBar.Buttons)
            {
                button.Pushed = false;
            }
        }

        private void ClearSelection()
        {
            Entities.ForEach(ent => ent.Selected = false);            
        }        

        /// <summary>
        /// Switches the cloud back to a single entity colour and drops the per-point colour array.
        /// </summary>
        private void ResetPointCloudColor()
        {
            var fastPtCloud = this.Entities.OfType<EntityFastPointCloud>().FirstOrDefault();
            if (fastPtCloud is null) return;

            fastPtCloud.ColorMethod = colorMethodType.byEntity;
            fastPtCloud.ColorArray = null;
            fastPtCloud.RegenMode = regenType.RegenAndCompile;
            fastPtCloud.Regen(0.1);
            this.Invalidate();
        }

        /// <summary>
        /// Paints every point in its layer colour, and then paints the listed indices in the
        /// inverted colour.
        /// </summary>
        private void FlipPointCloudColor(EntityFastPointCloud fastPtCloud, List<int> ptColorIndex)
        {
            if (fastPtCloud is null) return;

            var entColor = Layers[fastPtCloud.LayerName].Color;
            // XOR with 0xffffff flips the RGB bits and keeps alpha. For example, red (255,0,0)
            // becomes cyan (0,255,255).
            var inverseColor = Color.FromArgb(entColor.ToArgb() ^ 0xffffff);

            fastPtCloud.ColorMethod = colorMethodType.byLayer;
            // The loop below and the 3*index writes treat the array as three bytes (R, G, B) per
            // point, so point i uses bytes 3i to 3i+2.
            fastPtCloud.ColorArray = new byte[fastPtCloud.PointArray.Length];
            for (int i = 0; i < fastPtCloud.ColorArray.Length; i += 3)
            {
                fastPtCloud.ColorArray[i] = entColor.R;
                fastPtCloud.ColorArray[i + 1] = entColor.G;
                fastPtCloud.ColorArray[i + 2] = entColor.B;
            }
            foreach (var color in ptColorIndex)
            {
                fastPtCloud.ColorArray[3 * color] = inverseColor.R;
                fastPtCloud.ColorArray[3 * color + 1] = inverseColor.G;
                fastPtCloud.ColorArray[3 * color + 2] = inverseColor.B;
            }

            fastPtCloud.RegenMode = regenType.RegenAndCompile;
            Entities.Regen();
            this.Invalidate();
            // ToList hands listeners a separate list instead of the caller's list.
            MouseLeftClick?.Invoke(this, new MouseLeftClickEventArgs(fastPtCloud.Display, ptColorIndex.ToList()));
        }
        /// <summary>
        /// Only entities that implement IContextMenuEntity raise MouseRightClick.
        /// </summary>
        private void RightClickMouseOnAction(MouseButtonEventArgs e)
        {
            var point = GetMousePosition(e);
            var location = point.ConvertPoint();

            var entityIndex = GetEntityUnderMouseCursor(location, true);
            if (entityIndex!=-1 && entityIndex< Entities.Count)
            {
                var ent = Entities[entityIndex];
                if (ent is IContextMenuEntity contextMenuEntity)
                {
                    MouseRightClick?.Invoke(this, new MouseRightClickEventArgs(contextMenuEntity));  
                }
            }
        }
        private void LeftClickMouseOnAction(MouseButtonEventArgs e)
        {
            // Any earlier point highlight is cleared before the new hit test.
            ResetPointCloudColor();

            var location = GetMousePosition(e).ConvertPoint();
            var entityIndex = GetEntityUnderMouseCursor(location, true);
            if (entityIndex != -1 && entityIndex < Entities.Count)
            {
                var ent = Entities[entityIndex];

                if (ent is EntityMesh entityMesh)
                {
                    MouseLeftClick?.Invoke(this, new MouseLeftClickEventArgs(entityMesh.Display, null));
                }
                else
                {
                    // The point-cloud test runs only when the cursor is over a valid entity that
                    // is not an EntityMesh.
                    var fastPtCloud = this.Entities.OfType<EntityFastPointCloud>().FirstOrDefault();
                    var hitPointCloudIndex = fastPtCloud?.GetPtInFastPointClouds(this, location) ?? -1;
                    if (hitPointCloudIndex != -1)
                    {
                        FlipPointCloudColor(fastPtCloud, hitPointCloudIndex.Yield().ToList());
                    }
                }
            }
            // MouseLeftClick with an empty message is raised after every handled left click, and
            // so follows any mesh or point-cloud event above.
            MouseLeftClick?.Invoke(this, new MouseLeftClickEventArgs(""));
        }

        private bool NoNeedHandleMouseOn(MouseButtonEventArgs e)
        {
            // Clicks on the viewport toolbar are left to the base class.
            if (ActiveViewport.ToolBar.Contains(GetMousePosition(e).ConvertPoint())) return true;
            if (_isUnderSelection)
            {
                _isUnderSelection = false;
                return true;
            }
            return false;
        }
        /// <summary>
        /// The base mouse-up runs with auto refresh off. The custom handling runs after it, unless
        /// NoNeedHandleMouseOn filters the click out.
        /// </summary>
        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            AutoRefresh = false;
            base.OnMouseUp(e);
            AutoRefresh = true;

            if (NoNeedHandleMouseOn(e)) return;

            if (e.ChangedButton == MouseButton.Left)
            {
                LeftClickMouseOnAction(e);               
            }
            if (e.ChangedButton == MouseButton.Right)
            {
                // A right click reports the context-menu entity and then cancels any active action
                // and selection.
                RightClickMouseOnAction(e);
                CancelAction();
            }

        }
        #endregion

        #region Tools

        /// <summary>
        /// Vertex indices 4, 7 and 9 give "{(4),(7),(9)}".
        /// </summary>
        private static string PointString(int pt1, int pt2, int pt3)
        {
            return "{(" + pt1 + "),(" + pt2 + "),(" + pt3 + ")}";
        }
        #endregion

    }
}
