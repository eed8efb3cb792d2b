/*
 * Overlays a tracing drawing, opened from CurrentVM.File, onto the renderer's VectorDraw document
 * and keeps it in step with a TracingRendererVM. Assigning Document unhooks and clears the old
 * document, snapshots the new document's blocks, and subscribes to view-model changes; if a
 * tracing is already loaded, loading waits for the first draw. Loading runs on a new STA thread
 * serialized by an AutoResetEvent. The file is opened, its layers are mirrored as LayerVMs, and
 * when IsUnitFUL is set its layers, blocks and entities are cloned into the live document.
 * Monochrome, visibility, font, scale and origin are then applied, and ClearTracingData removes
 * what was inserted.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Media;
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.Data.Rendering;
using DALSARIO.MiTS.Common.VM;
using DALSARIO.MiTS.Common.VM.Renderers;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Measurements;
using DALSARIO.VectorDrawUtilities;
using DALSARIO.VectorDrawUtilities.Convertor;
using VectorDraw.Geometry;
using VectorDraw.Professional.Components;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Professional.Utilities;
using VectorDraw.Render;

namespace DALSARIO.MiTS.Common.UI.SF.Rendering
{
    /// <summary>
    /// Base for renderers that show a tracing drawing; a subclass supplies the CurrentVM storage,
    /// and entity add/remove and thread marshalling come from RendererBase.
    /// </summary>
    public abstract class TracingRenderBase<T> : RendererBase<T> where T : RendererVMBase
    {
        /// <summary>
        /// True only while the constructor assigns CurrentVM, so the subclass setter can tell that
        /// assignment apart from later ones.
        /// </summary>
        protected bool _isInitializing;
        /// <summary>
        /// Origin already applied to the tracing entities; UpdateOrigin moves them by the
        /// difference between this and the new origin, then stores the new one.
        /// </summary>
        private PointD _previousOrigin;
        /// <summary>
        /// Starts signaled so the first load proceeds at once; each load waits on it and sets it in
        /// a finally block, so loads run one at a time.
        /// </summary>
        private readonly AutoResetEvent _evt = new AutoResetEvent(true);
        /// <summary>
        /// Blocks that existed in the document before any tracing was inserted; RemoveTracingBlock
        /// never deletes a cloned block whose name matches one of these.
        /// </summary>
        private readonly List<vdBlock> _builtinBlocks = new List<vdBlock>();
        /// <summary>
        /// Blocks cloned into Document by InsertObjectsToDrawing; emptied at the start of each
        /// insertion and consulted when clearing.
        /// </summary>
        private readonly List<vdBlock> _tracingDrawingBlocks = new List<vdBlock>();
        /// <summary>
        /// Original pen and hatch fill colors, keyed by figure or by hatch properties, saved the
        /// first time monochrome is applied so they can be restored; replaced with an empty map on
        /// clear.
        /// </summary>
        private Dictionary<vdBaseObject, vdColor> _realColors = new Dictionary<vdBaseObject, vdColor>();

        protected TracingRenderBase(T vm, TracingRendererVM current)
            : base(vm)
        {
            _isInitializing = true;
            this.CurrentVM = current;
            _isInitializing = false;
        }

        protected abstract TracingRendererVM CurrentVM { get; set; }
        
        private string LayerPrefix
        {
            get { return "TracingLayer"; }
        }

        /// <summary>
        /// The setter's order matters: the old document is unhooked and cleared while it is still
        /// current, the block snapshot is taken after the new document is stored, and listeners are
        /// attached last.
        /// </summary>
        public override vdDocument Document
        {
            get
            {
                return base.Document;
            }
            set
            {
                if (this.Document != null)
                {
                    this.Document.OnDraw -= this.OnDocumentLoaded;
                    // An empty property name registers or removes the listener for every property
                    // of CurrentVM.
                    PropertyChangedEventManager.RemoveListener(CurrentVM, this, String.Empty);
                    ClearTracingData();
                }
                base.Document = value;
                ResetInitialBlockNames();
                if (this.Document != null)
                {
                    PropertyChangedEventManager.AddListener(CurrentVM, this, String.Empty);
                    if (CurrentVM.IsTracingLoaded)
                    {
                        // Loading is deferred to the first draw of the new document; Redraw(false)
                        // forces that draw to happen.
                        this.Document.OnDraw += this.OnDocumentLoaded;
                        this.Document.Redraw(false);
                    }
                }
            }
        }

        /// <summary>
        /// Unsubscribes before loading so the tracing is loaded only once per document assignment,
        /// not on every later draw.
        /// </summary>
        private void OnDocumentLoaded(object sender, vdRender render, ref bool cancel)
        {
            this.Document.OnDraw -= this.OnDocumentLoaded;
            LoadTracingFile(null);
        }

        /// <summary>
        /// Central handler for CurrentVM property changes; each property name is checked by its own
        /// if, and a name that matches none does nothing.
        /// </summary>
        protected void OnTracingRenderChanged(object sender, PropertyChangedEventArgs e)
        {
            var ctrl = Document?.ActionControl;
            // When the document's action control belongs to another thread, the call is re-posted
            // to it with BeginInvoke and this invocation ends; with no document or control it runs
            // on the calling thread.
            if (ctrl?.InvokeRequired == true)
            {
                ctrl.BeginInvoke(new Action(() => OnTracingRenderChanged(sender, e)));
                return;
            }
            if (e.PropertyName == nameof(CurrentVM.CheckAll))
            { Document?.Update(); Document?.RequestRedraw(); }
            if (e.PropertyName == nameof(CurrentVM.File))
            {
                // The document already opened in the dialog is read from the sender before
                // clearing, then passed to the load so the FUL path can reuse it instead of
                // reopening the file.
                var origDoc = ((TracingRendererVM)sender).Data.LoadedDoc;
                ClearTracingData();
                LoadTracingFile(origDoc);
            }
            if (e.PropertyName == nameof(CurrentVM.CurrentLayers))
            {
                UpdateLayerVMs(CurrentVM.CurrentLayers);
            }
            // Because && binds tighter than ||, a Monochrome change always recolors, while a
            // MonochromeColor change recolors only when Monochrome is on.
            if (e.PropertyName == nameof(CurrentVM.Monochrome) ||
                e.PropertyName == nameof(CurrentVM.MonochromeColor) && CurrentVM.Monochrome)
            {
                UpdateMonochromeColor(); Document?.RequestRedraw();
            }
            if (e.PropertyName == nameof(CurrentVM.UseNativeFont))
            { UpdateFont(); Document?.RequestRedraw(); }
            if (e.PropertyName == nameof(CurrentVM.ShowTracing))
            { UpdateVisibility(); Document?.RequestRedraw(); }
            if (e.PropertyName == nameof(CurrentVM.Origin))
            {
                // The origin shift is applied to the entities first, so the zoom that follows sees
                // their new positions.
                UpdateOrigin();
                Zoom();
            }
            if (e.PropertyName == nameof(CurrentVM.ShowOnTop))
            { Document?.RequestRedraw(); }
            if (e.PropertyName == nameof(CurrentVM.CheckAll))
            { Document?.Update(); Document?.RequestRedraw(); }
        }

        /// <summary>
        /// Zooms to CurrentVM.ZoomHelper only when its EntityRegion is null; the redraw request is
        /// made in either case.
        /// </summary>
        private void Zoom()
        {
            if (CurrentVM.ZoomHelper.EntityRegion == null)
            {
                Document?.Zoom(CurrentVM.ZoomHelper);
            }
            Document?.RequestRedraw();
        }

        /// <summary>
        /// Returns the first document layer that belongs to the given original name, or null. When
        /// IsUnitFUL is off, a plain name match wins; in every case a layer whose OriginalLayerName
        /// XProperty equals the name also matches, which finds FUL layers after they were renamed
        /// with the prefix.
        /// </summary>
        private vdLayer FindOriginalLayer(string layerName)
        {
            foreach (vdLayer layer in Document.Layers)
            {
                if (!CurrentVM.IsUnitFUL)
                {
                    if (layer.Name == layerName)
                        return layer;
                }

                var entry = layer.XProperties?.FindName(TracingConstants.OriginalLayerName);
                if (entry != null && (string)entry.PropValue == layerName)
                    return layer;
            }

            return null;
        }

        /// <summary>
        /// Pushes a LayerVM's Visible or Color change onto the drawing layer with that original
        /// name; other senders and unknown layers are ignored.
        /// </summary>
        private void OnLayerChanged(object sender, PropertyChangedEventArgs e)
        {
            var layerVM = sender as LayerVM;
            if (layerVM == null)
                return;

            var layer = FindOriginalLayer(layerVM.Name);
            if (layer == null)
                return;

            if (e.PropertyName == nameof(LayerVM.Visible))
            {
                layer.On = layerVM.Visible;
                // While the layer collection is updating in bulk, only the On flag is set, and
                // both the layer Update and the redraw are skipped.
                if (CurrentVM.Data.Layers.IsUpdating)
                    return;
                layer.Update();
            }
            else if (e.PropertyName == nameof(LayerVM.Color))
            {
                InvokeIfRequired(() =>
                {
                    layer.PenColor = ConvertColor(((ColorVM)layerVM.Color).Color);
                    layer.Update();
                });
            }
            Document?.RequestRedraw();
        }

        /// <summary>
        /// Translates each tracing entity by previous origin minus new origin; for example, going
        /// from (0,0) to (10,5) moves every entity by (-10,-5).
        /// </summary>
        private void UpdateOrigin()
        {
            InvokeIfRequired(() =>
            {
                foreach (vdFigure entity in Entities)
                {
                    var m = new VectorDraw.Geometry.Matrix();
                    m.TranslateMatrix((_previousOrigin - CurrentVM.Origin).ToGPoint());
                    entity.Transformby(m);
                    entity.Update();
                }

                _previousOrigin = CurrentVM.Origin;
            });
        }

        /// <summary>
        /// Scales each entity in x and y by the number of feet in one ScaleUnit, leaving z
        /// unchanged; with inches that factor is 1/12, so a 120-unit line becomes 10. Each call
        /// multiplies again, so LoadTracingFile calls it once per load.
        /// </summary>
        private void UpdateScale()
        {
            InvokeIfRequired(() =>
            {
                foreach (vdFigure entity in Entities)
                {
                    var m = new VectorDraw.Geometry.Matrix();
                    var s = Measurement.Convert(1, CurrentVM.ScaleUnit, Unit.Feet);
                    m.ScaleMatrix(s, s, 1);
                    entity.Transformby(m);
                    entity.Update();
                }
            });
        }

        /// <summary>
        /// Sets every tracing entity visible or invisible according to ShowTracing; the callers
        /// request the redraw.
        /// </summary>
        private void UpdateVisibility()
        {
            foreach (var figure in Entities)
            {
                figure.visibility = CurrentVM.ShowTracing ? vdFigure.VisibilityEnum.Visible : vdFigure.VisibilityEnum.Invisible;
            }
        }

        /// <summary>
        /// UseNativeFont selects SHX font outlines for 2D wire rendering; otherwise TrueType
        /// outlines are used.
        /// </summary>
        private void UpdateFont()
        {
            if (CurrentVM.UseNativeFont)
                Document.GlobalRenderProperties.Wire2dUseFontOutLines = vdRenderGlobalProperties.Wire2dUseFontOutLinesFlag.UseSHXFonts;
            else
                Document.GlobalRenderProperties.Wire2dUseFontOutLines = vdRenderGlobalProperties.Wire2dUseFontOutLinesFlag.UseTTFFonts;
        }

        /// <summary>
        /// Records the document's current blocks so those built-in blocks can be told apart from
        /// cloned tracing blocks.
        /// </summary>
        private void ResetInitialBlockNames()
        {
            _builtinBlocks.Clear();
            if (Document == null || Document.Blocks == null)
                return;

            foreach (vdBlock block in Document.Blocks)
            {
                _builtinBlocks.Add(block);
            }
        }

        /// <summary>
        /// Returns at once; the work runs on a new STA thread whose task is not awaited. It does
        /// nothing unless IsTracingLoaded is set.
        /// </summary>
        protected void LoadTracingFile(vdDocument doc = null)
        {
            if (!CurrentVM.IsTracingLoaded)
                return;

            StartSTATask<object>(() =>
            {
                _evt.WaitOne();
                try
                {
                    using (var progress = CurrentVM.GetProgressMonitor())
                    {
                        // With no file the lambda returns early, but the finally block still
                        // signals the event and calls FinishLoading; only the zoom is skipped.
                        if (CurrentVM.File == null) return null;
                        // The file's folder becomes the support path so referenced resources can
                        // be found next to the tracing file.
                        Document.SupportPath = Path.GetDirectoryName(CurrentVM.File);
                        Document.ActiveLayer = Document.Layers.Standard;
                        ExtractTracingEntities(progress, doc);
                        progress.Update("post-processing", 60);

                        UpdateMonochromeColor();
                        progress.Update("post-processing", 65);
                        UpdateVisibility();
                        UpdateFont();
                        progress.Update("post-processing", 80);
                        if (CurrentVM.IsUnitFUL)
                        {
                            UpdateScale();
                        }
                        progress.Update("post-processing", 90);
                        // Resetting the previous origin makes UpdateOrigin apply the full current
                        // origin to the freshly loaded entities, since none had been shifted yet.
                        _previousOrigin = PointD.Empty;
                        UpdateOrigin();
                        progress.Update("post-processing", 100);
                    }
                }
                finally
                {
                    _evt.Set();
                    CurrentVM.FinishLoading();
                }
                // Runs only when the load ended without an exception, because an exception
                // propagates out of the finally block into the task.
                Zoom();
                return null;
            });
        }

        /// <summary>
        /// Runs func on a newly created thread set to the single-threaded apartment; its result or
        /// any exception it throws completes the returned task.
        /// </summary>
        public static Task<Ta> StartSTATask<Ta>(Func<Ta> func)
        {
            var tcs = new TaskCompletionSource<Ta>();
            var thread = new Thread(() =>
            {
                try
                {
                    tcs.SetResult(func());
                }
                catch (Exception e)
                {
                    tcs.SetException(e);
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            return tcs.Task;
        }

        private void UpdateFrozenProperties(vdDocument doc)
        {
            //NOTE: We are forcing all the layers unfrozen
            for (int i = 0; i < doc.Layers.Count; i++)
            {
                doc.Layers[i].Frozen = false;
            }
        }

        /// <summary>
        /// Rebuilds TracingLayers from the given collection; old view models are unsubscribed first
        /// so no stale handler keeps writing to the drawing.
        /// </summary>
        private void UpdateLayerVMs(LayerCollection layers)
        {
            foreach (var layer in CurrentVM.TracingLayers)
            {
                layer.PropertyChanged -= OnLayerChanged;
            }
            CurrentVM.TracingLayers.Clear();
            foreach (var layer in layers)
            {
                var vm = new LayerVM(layer);
                vm.PropertyChanged += OnLayerChanged;
                CurrentVM.TracingLayers.Add(vm);
            }

            // Copies each layer's IsVisible to the matching drawing layer after the view models
            // exist, then refreshes the document once.
            foreach (var layer in layers)
            {
                var vdLayer = FindOriginalLayer(layer.Name);
                vdLayer.On = layer.IsVisible;
            }

            Document?.Update();
            Document?.RequestRedraw();
        }

        /// <summary>
        /// Reuses a LayerVM that already has this name, pushing its color and visibility onto the
        /// drawing layer so user choices survive a reload; otherwise creates one from the layer's
        /// current color and On state and adds it through FuncThreadSafe. SingleOrDefault throws if
        /// two view models share the name.
        /// </summary>
        private LayerVM CreateOrUpdate(vdLayer vdLayer, string layerVMName)
        {
            var existing = CurrentVM.TracingLayers.SingleOrDefault(layer => layer.Name == layerVMName);
            if (existing != null)
            {
                vdLayer.PenColor.SystemColor = existing.Layer.Color.ToSystemColor();
                vdLayer.On = existing.Visible;
                return existing;
            }


            var newLayerVM = new LayerVM(new Layer(layerVMName, ConvertColor(vdLayer.PenColor), vdLayer.On));
            FuncThreadSafe(() => CurrentVM.TracingLayers.Add(newLayerVM));
            return newLayerVM;
        }

        private static void CleanseVMLayers(vdLayers drawingLayers, TracingRendererVM vm)
        {
            // When the counts are equal, the list is left unchanged without comparing names.
            if (drawingLayers.Count == vm.TracingLayers.Count())
                return;

            // Removals are collected first because TracingLayers cannot be modified while it is
            // being enumerated.
            var removeLayerVM = new List<LayerVM>();
            foreach (var layerVM in vm.TracingLayers)
            {
                var drawLayer = drawingLayers.FindName(layerVM.Name);
                if ((drawLayer == null) || (drawLayer.Name != layerVM.Name))
                {
                    removeLayerVM.Add(layerVM);
                }
            }

            foreach (var layerVM in removeLayerVM)
            {
                vm.TracingLayers.Remove(layerVM);
            }
        }

        /// <summary>
        /// Shows one message listing every external reference whose file is absent. The current
        /// directory is switched to the drawing's folder so relative reference paths resolve there,
        /// and it is restored in finally; any exception is shown in a message box instead of
        /// propagating.
        /// </summary>
        private void ShowMissingExternalFiles(vdDocument doc)
        {
            var currentDir = Directory.GetCurrentDirectory();

            try
            {
                var docFilename = doc.FileName;
                var docDir = Path.GetDirectoryName(docFilename);
                if (!String.IsNullOrEmpty(docDir))
                {
                    Directory.SetCurrentDirectory(docDir);
                }

                var missingFiles = new List<string>();
                foreach (vdDocument xref in doc.ExternalReferences)
                {
                    var xrefPath = Path.GetFullPath(xref.FileName);
                    if (!File.Exists(xrefPath))
                    {
                        missingFiles.Add(xrefPath);
                    }
                }

                if (missingFiles.Count > 0)
                {
                    var msg = String.Join("\n\n", missingFiles);
                    CurrentVM.MsgBoxService.Show(
                        "There are external files that are not available on the disk, they are \n\n" + msg + " \n\n" +
                        " The layers on these external files won't be shown on MiTS and you will have to import them from the original drawing",
                        "Missing external files");
                }
            }
            catch (Exception ex)
            {
                CurrentVM.MsgBoxService.Show(ex.ToString(), "Exception generated");
            }
            finally
            {
                Directory.SetCurrentDirectory(currentDir);
            }
        }

        /// <summary>
        /// Builds the renamed form of a tracing layer, for example "Walls" becomes
        /// "TracingLayer_Walls".
        /// </summary>
        private string PrefixedLayerName(string name)
        {
            return LayerPrefix + "_" + name;
        }

        /// <summary>
        /// Appends "_0" while the name is taken; count is never changed, so a clash on "Door"
        /// yields "Door_0", then "Door_0_0".
        /// </summary>
        private string GetUniqueBlockName(vdBlocks blocks, string blockName)
        {
            string blockNameRes = blockName;
            int count = 0;
            while (blocks.FindName(blockNameRes) != null)
            {
                blockNameRes = blockNameRes + "_" + count;
            }

            return blockNameRes;
        }

        /// <summary>
        /// Starts from the prefixed name and appends "_0" while it is taken, so "Walls" gives
        /// "TracingLayer_Walls" or, if that exists, "TracingLayer_Walls_0".
        /// </summary>
        private string GetUniqueLayerName(vdLayers layers, string layerName)
        {
            string layerNameRes = PrefixedLayerName(layerName);
            int count = 0;
            while (layers.FindName(layerNameRes) != null)
            {
                layerNameRes = layerNameRes + "_" + count;
            }

            return layerNameRes;
        }

        /// <summary>
        /// Moves every entity on the standard layer to the replacement layer, descending into the
        /// block of each insert; a block inserted several times is walked once per insert.
        /// </summary>
        private void Replace0Layer(IvdDocument doc, vdEntities entities, vdLayer replacement)
        {
            foreach (vdFigure vdEntity in entities)
            {
                if (vdEntity.Layer == doc.Layers.Standard)
                    vdEntity.Layer = replacement;

                var ins = vdEntity as vdInsert;
                if (ins != null)
                    Replace0Layer(doc, ins.Block.Entities, replacement);
            }
        }

        /// <summary>
        /// Subscribes the view model and tags the drawing layer with its original name, which
        /// FindOriginalLayer relies on after the layer is renamed.
        /// </summary>
        private void CreateVMLayer(vdLayer layer, string layerOriginalName)
        {
            var layerVM = CreateOrUpdate(layer, layerOriginalName);
            layerVM.PropertyChanged += OnLayerChanged;
            layer.XProperties.SetXProperty(TracingConstants.OriginalLayerName, layerOriginalName);
        }

        /// <summary>
        /// Opens the tracing file and builds its layer view models, then inserts it into Document
        /// when IsUnitFUL is set. When IsUnitFUL is off, the file is opened directly into
        /// this.Document. When it is on, the dialog's already-open document is used, or a temporary
        /// component document if none was given.
        /// </summary>
        internal void ExtractTracingEntities(LoadTracingProgress progress, vdDocument docInDialog)
        {
            var filePath = CurrentVM.File;

            using (var docComponent = new vdDocumentComponent())
            {
                progress.Update("Create temporary control", 0);
                vdDocument tmpDoc = CurrentVM.IsUnitFUL ? docInDialog : this.Document;
                bool openToTmpDoc = false;

                if (CurrentVM.IsUnitFUL && docInDialog == null)
                {
                    tmpDoc = docComponent.Document;
                    openToTmpDoc = true;
                }
                tmpDoc.Openflags = vdDocument.OpenFlagsEnum.ShowProgress |
                                    vdDocument.OpenFlagsEnum.ShowMessage |
                                    vdDocument.OpenFlagsEnum.ShowChanges;
                // Progress, error and after-open handlers are attached before opening and detached
                // before the success check, so a failed open also leaves no handlers behind.
                ProgressEventHandler onProgress = (s, p, d) => progress.Update(d, (int)p);
                tmpDoc.OnProgress += onProgress;
                tmpDoc.GenericError += OnGenericError;
                tmpDoc.OnAfterOpenDocument += new vdDocument.AfterOpenDocument(OnAfterOpenVDDoc);

                InvokeIfRequired(() =>
                {
                    // When IsUnitFUL is set and a dialog document was given, success only means
                    // that document exists; opening happens only for this.Document or the
                    // temporary document.
                    bool success = CurrentVM.IsUnitFUL ? (docInDialog != null) : tmpDoc.Open(filePath);
                    if (openToTmpDoc)
                        success = tmpDoc.Open(filePath);

                    // The non-short-circuit | is a plain boolean OR here; scale and rotation are
                    // applied to documents opened in this method, while a dialog document is used
                    // as it is.
                    if (!CurrentVM.IsUnitFUL | openToTmpDoc)
                    {
                        tmpDoc.Model.Entities.TransformBy(CurrentVM.Data.Scale, CurrentVM.Data.RotationDegree);
                    }

                    if(CurrentVM.ShowMissingExternalFilesMessage)
                    {
                        ShowMissingExternalFiles(tmpDoc);
                    }
                    tmpDoc.OnProgress -= onProgress;
                    tmpDoc.GenericError -= OnGenericError;
                    tmpDoc.OnAfterOpenDocument -= new vdDocument.AfterOpenDocument(OnAfterOpenVDDoc);
                    if (!success)
                    {
                        // A failed open unloads the tracing and skips layers, region and
                        // insertion; the using block still disposes the component.
                        CurrentVM.Unload();
                        return;
                    }

                    UpdateFrozenProperties(tmpDoc);
                    tmpDoc.BasePoint = new gPoint(0, 0, 0);
                    // Handlers are detached here because CreateVMLayer reattaches one to every
                    // view model it returns, which would otherwise double up on reused ones.
                    foreach (var layer in CurrentVM.TracingLayers)
                    {
                        layer.PropertyChanged -= OnLayerChanged;
                    }

                    progress.Update("Create VM Layers", 20);

                    CleanseVMLayers(tmpDoc.Layers, CurrentVM);
                    if (CurrentVM.IsUnitFUL)
                    {
                        CreateVMReplacementName(tmpDoc);
                    }
                    else
                    {
                        foreach (vdLayer layer in tmpDoc.Layers)
                        {
                            CreateVMLayer(layer, layer.Name);
                        }
                    }

                    // The region is a zero-width vertical span through the view center; with
                    // center (10,20) and ViewSize 100 it runs from (10,-30) to (10,70).
                    var backToDrawing = tmpDoc.Model.View2WorldMatrix.Transform(tmpDoc.Model.ViewCenter);
                    CurrentVM.TracingRegion = new RectangleD(new PointD(backToDrawing.x, backToDrawing.y - tmpDoc.Model.ViewSize / 2),
                        new PointD(backToDrawing.x, backToDrawing.y + tmpDoc.Model.ViewSize / 2));

                    progress.Update("Insert Entities", 40);
                    if (Document != null)
                    {
                        // Only the FUL path copies content into Document; otherwise the file was
                        // already opened into it.
                        if (CurrentVM.IsUnitFUL)
                            InsertObjectsToDrawing(tmpDoc);
                    }
                });
            }
        }

        /// <summary>
        /// Moves standard-layer entities onto a prefixed replacement layer whose view model keeps
        /// the standard layer's name, then gives each other layer a view model under its original
        /// name before renaming it to a unique prefixed name.
        /// </summary>
        private void CreateVMReplacementName(vdDocument tmpDoc)
        {
            var replacementLayer = CreateReplacement0Layer(tmpDoc, tmpDoc.Layers.Standard);
            CreateVMLayer(replacementLayer, tmpDoc.Layers.Standard.Name);
            foreach (vdLayer tmpLayer in tmpDoc.Layers)
            {
                if (tmpLayer == tmpDoc.Layers.Standard || tmpLayer == replacementLayer)
                    continue;

                CreateVMLayer(tmpLayer, tmpLayer.Name);
                tmpLayer.Name = GetUniqueLayerName(tmpDoc.Layers, tmpLayer.Name);
            }
        }

        /// <summary>
        /// Adds a prefixed layer that copies the standard layer's frozen, on and pen color
        /// settings, then moves the model entities onto it.
        /// </summary>
        private vdLayer CreateReplacement0Layer(vdDocument tmpDoc, vdLayer layer)
        {
            var replacementLayer = tmpDoc.Layers.Add(PrefixedLayerName(layer.Name));
            replacementLayer.Frozen = tmpDoc.Layers.Standard.Frozen;
            replacementLayer.On = tmpDoc.Layers.Standard.On;
            replacementLayer.PenColor = tmpDoc.Layers.Standard.PenColor;
            Replace0Layer(tmpDoc, tmpDoc.Model.Entities, replacementLayer);
            return replacementLayer;
        }

        /// <summary>
        /// Copies the temporary document into Document: every layer except the standard one, every
        /// block under a name unique in Document, and every model entity tagged with the
        /// TracingEntity XProperty.
        /// </summary>
        private void InsertObjectsToDrawing(vdDocument tmpDoc)
        {
            //Clone all layers
            foreach (vdLayer layer in tmpDoc.Layers)
            {
                // The standard layer is skipped because its entities were already moved to the
                // replacement layer.
                if (layer == tmpDoc.Layers.Standard)
                    continue;

                var cloned = (vdLayer)layer.Clone(Document);
                Document.Layers.Add(cloned);
            }
            _tracingDrawingBlocks.Clear();
            //Clone all blocks
            foreach (vdBlock block in tmpDoc.Blocks)
            {
                var cloned = (vdBlock)block.Clone(Document);
                cloned.Name = GetUniqueBlockName(Document.Blocks, cloned.Name);
                Document.Blocks.Add(cloned);
                _tracingDrawingBlocks.Add(cloned);
            }

            //Clone all entities
            var entitiesToAdd = new List<vdFigure>();
            foreach (vdFigure vdFigure in tmpDoc.Model.Entities)
            {
                var cloned = (vdFigure)vdFigure.Clone(Document);
                cloned.XProperties.Add(TracingConstants.TracingEntity, TracingConstants.TracingEntity);
                entitiesToAdd.Add(cloned);
            }

            var pointClouds = new List<vdPointCloud>();
            // The exact-type check gathers only plain vdPoint figures, and each layer's points
            // become one point cloud on that layer; subclasses of vdPoint are added as they are.
            var points = entitiesToAdd.Where(p => p.GetType() == typeof(vdPoint)).ToList();
            var pointsByLayer = points.GroupBy(p => p.Layer);
            foreach (var p in pointsByLayer)
            {
                var insPoints = new gPoints(p.Select(ee => ((vdPoint)ee).InsertionPoint).ToArray());
                var pc = new vdPointCloud(Document, insPoints);
                pc.Layer = p.Key;
                pointClouds.Add(pc);
            }

            // Point clouds are added before all other entities.
            AddEntities(pointClouds);

            var notPoints = entitiesToAdd.Where(p => p.GetType() != typeof(vdPoint)).ToList();
            AddEntities(notPoints);
        }

        /// <summary>
        /// After a file opens, shows a scaling hint when its extension is .pdf, compared
        /// case-insensitively; other files produce nothing.
        /// </summary>
        private void OnAfterOpenVDDoc(object sender)
        {
            var vdDoc = sender as vdDocument;
            if (vdDoc == null)
                return;

            var ext = Path.GetExtension(vdDoc.FileName);
            if (ext.ToLower() != ".pdf")
                return;
            System.Windows.MessageBox.Show("PDF file detected, you might want to use the last button at the CAD toolbar to manually scale the file properly");
        }

        /// <summary>
        /// Forwards VectorDraw errors to VDHelper, which reports them through a WPF message box.
        /// </summary>
        private void OnGenericError(object sender, string Membername, string errormessage)
        {
            VDHelper.DocGenericError(Membername, errormessage, str => System.Windows.MessageBox.Show(str));
        }

        /// <summary>
        /// Copies only the red, green and blue channels; Color.FromRgb makes the result fully
        /// opaque.
        /// </summary>
        private Color ConvertColor(vdColor c)
        {
            return Color.FromRgb(c.Red, c.Green, c.Blue);
        }

        private vdColor ConvertColor(Color c)
        {
            var color = new vdColor();
            color.FromRGB(c.R, c.G, c.B);
            return color;
        }

        /// <summary>
        /// Uses a fresh set per pass so each block is recolored at most once, however many inserts
        /// reference it.
        /// </summary>
        private void UpdateMonochromeColor()
        {
            HashSet<vdBlock> handled = new HashSet<vdBlock>();
            UpdateMonochrome(Entities, handled);
        }

        /// <summary>
        /// Applies or removes the monochrome color on one figure and on its hatch fill. The
        /// original color is saved only the first time, so repeated passes keep the true original.
        /// Restoring assigns a clone, leaving the saved copy untouched, and a figure with nothing
        /// saved keeps its current color.
        /// </summary>
        private void UpdateMonochromeColor(vdFigure fig)
        {
            vdColor color = new vdColor();
            color.FromRGB(CurrentVM.MonochromeColor.R, CurrentVM.MonochromeColor.G, CurrentVM.MonochromeColor.B);
            if (CurrentVM.Monochrome)
            {
                if (!_realColors.ContainsKey(fig))
                    _realColors[fig] = fig.PenColor.Clone() as vdColor;
                fig.PenColor = color;
                var hp = GetHatchProperties(fig);
                if (hp != null)
                {
                    if (!_realColors.ContainsKey(hp))
                        _realColors[hp] = hp.FillColor.Clone() as vdColor;
                    hp.FillColor = color;
                    hp.Update();
                }
            }
            else
            {
                if (_realColors.ContainsKey(fig))
                    fig.PenColor = _realColors[fig].Clone() as vdColor;
                var hatch = GetHatchProperties(fig);
                if (hatch != null && _realColors.ContainsKey(hatch))
                {
                    hatch.FillColor = _realColors[hatch].Clone() as vdColor;
                    hatch.Update();
                }
            }

            fig.Update();
        }

        /// <summary>
        /// Skips null blocks and blocks already in the set, which also stops blocks that insert
        /// each other from recursing forever.
        /// </summary>
        private void UpdateMonochromeBlock(vdBlock block, ISet<vdBlock> handled)
        {
            if(block == null || handled.Contains(block))
                return;
            handled.Add(block);
            UpdateMonochrome(block.Entities.ToList<vdFigure>(), handled);
        }

        /// <summary>
        /// For an insert, its block's entities are recolored first, then the insert itself.
        /// </summary>
        private void UpdateMonochrome(IEnumerable<vdFigure> vdEntities, ISet<vdBlock> handled)
        {
            foreach (var vdFigure in vdEntities)
            {
                var insert = vdFigure as vdInsert;
                if (insert != null)
                {
                    UpdateMonochromeBlock(insert.Block, handled);
                }
                UpdateMonochromeColor(vdFigure);
            }
        }

        /// <summary>
        /// Returns the hatch properties when the figure supports hatching, otherwise null.
        /// </summary>
        private static vdHatchProperties GetHatchProperties(vdFigure figure)
        {
            var hatchFigure = figure as IvdHatchFigure;
            return hatchFigure?.HatchProperties;
        }

        /// <summary>
        /// Removes tracing entities, cloned blocks and the drawing layers belonging to each
        /// LayerVM, then empties TracingLayers and forgets saved colors. The document is captured
        /// before marshalling, so later layer removals and the redraw use that reference.
        /// </summary>
        protected void ClearTracingData()
        {
            var doc = Document;
            InvokeIfRequired(() =>
            {
                RemoveAllEntities();
                RemoveTracingBlock();
                // A null CurrentVM is replaced with an empty collection so the loop is skipped.
                foreach (var layer in CurrentVM?.TracingLayers ?? new System.Collections.ObjectModel.ObservableCollection<LayerVM>())
                {
                    layer.PropertyChanged -= OnLayerChanged;
                    var vdLayer = FindOriginalLayer(layer.Name);
                    if (vdLayer != null)
                    {
                        vdLayer realLayer = Document.Layers.FindName(vdLayer.Name);
                        doc.Layers.RemoveItem(realLayer);
                    }
                }
                CurrentVM?.TracingLayers?.Clear();

                doc.RequestRedraw();

                _realColors = new Dictionary<vdBaseObject, vdColor>();
            });
        }

        /// <summary>
        /// Deletes each cloned tracing block by name unless a pre-existing block had the same name,
        /// so built-in blocks stay in the document.
        /// </summary>
        private void RemoveTracingBlock()
        {
            BLockEqualityComparer comparer = new BLockEqualityComparer();
            foreach (var block in _tracingDrawingBlocks)
            {
                if (!_builtinBlocks.Contains(block, comparer))
                {
                    vdBlock realBlock = Document.Blocks.FindName(block.Name);
                    Document.Blocks.RemoveItem(realBlock);
                }
            }
        }

        /// <summary>
        /// Clears tracing content before the base detach, while Document is still set.
        /// </summary>
        public override void Detach()
        {
            if (Document != null)
            {
                ClearTracingData();
            }
            base.Detach();
        }

        /// <summary>
        /// Treats blocks as equal when their names are equal, matching how Document looks blocks up
        /// with FindName.
        /// </summary>
        private class BLockEqualityComparer : IEqualityComparer<vdBlock>
        {

            public bool Equals(vdBlock x, vdBlock y)
            {
                return x.Name == y.Name;
            }

            public int GetHashCode(vdBlock obj)
            {
                return obj.Name.GetHashCode();
            }
        }

        /// <summary>
        /// Does nothing; tracing content changes only through loading, clearing and the
        /// property-change handlers.
        /// </summary>
        protected override void Regen()
        {
        }
    }
}
