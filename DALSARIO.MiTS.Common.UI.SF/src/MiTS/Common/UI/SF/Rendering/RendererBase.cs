/*
 * Binds a view model's layers and figures to a VectorDraw document. Assigning Document hooks the
 * draw event and a weak OrderIndex listener, creates a document layer, text style and line type
 * for each ILayer, and then calls the subclass's Regen. Figures passed to AddEntities are tagged
 * with the view model in an XProperty, tracked in Entities and inserted at the front or end of the
 * model list, and the blocks of inserts are registered. LayerChangedMonitor events push layer
 * edits onto the document's layers, text styles and referencing figures, then request a redraw.
 * Work on the document is marshalled to the ActionControl thread when that control requires it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.VM.Renderers;
using DALSARIO.Parameters;
using DALSARIO.Utilities.Extension;
using DALSARIO.VectorDrawUtilities;
using DALSARIO.VectorDrawUtilities.CustomObjects;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Professional.Constants;

#pragma warning disable 1591

namespace DALSARIO.MiTS.Common.UI.SF.Rendering
{
    /// <summary>
    /// Subclasses implement Regen to draw their figures and may override OnDrawAfter, Rearrange and
    /// GetTextHeight; construction needs a view model whose Layers are captured once.
    /// </summary>
    public abstract class RendererBase<T> : IDocumentExtension, IWeakEventListener, ICreateFactory
        where T : RendererVMBase
    {
        /// <summary>
        /// Backing field for Document; null while the renderer is detached.
        /// </summary>
        private vdDocument _document;

        /// <summary>
        /// One monitor per layer, built in the constructor, kept here so the monitors stay
        /// referenced for the renderer's lifetime.
        /// </summary>
        private readonly List<LayerChangedMonitor> _layerMonitors = new List<LayerChangedMonitor>();
        /// <summary>
        /// Figures added through AddEntities and not yet removed; as a set, a figure added twice is
        /// tracked once.
        /// </summary>
        protected readonly HashSet<vdFigure> Entities = new HashSet<vdFigure>();
        /// <summary>
        /// Captured at construction and initialized again into every document assigned later.
        /// </summary>
        private readonly IEnumerable<ILayer> _layers;

        protected abstract void Regen();

        public virtual vdDocument Document
        {
            get => _document;
            set
            {
                // The old document is unhooked first so it no longer calls OnDrawAfter and
                // OrderIndex changes no longer rearrange it.
                if (_document is not null)
                {
                    _document.OnActionDraw -= OnDrawAfter;
                    PropertyChangedEventManager.RemoveListener(ViewModel, this, nameof(RendererVMBase.OrderIndex));
                }

                _document = value;

                if (_document != null)
                {
                    _document.OnActionDraw += OnDrawAfter;
                    PropertyChangedEventManager.AddListener(ViewModel, this, nameof(RendererVMBase.OrderIndex));

                    // Layers and text styles must exist before Regen, because InitFigure and the
                    // layer handlers look them up by layer name.
                    foreach (var l in _layers)
                        InitLayer(l);

                    Regen();
                }
            }
        }

        /// <summary>
        /// With the default true, figures carrying the tracing XProperty are skipped and the box is
        /// taken over a temporary collection of the rest.
        /// </summary>
        protected Box GetBoundingBox(bool excludeTracingObjects = true)
        {
            if (!excludeTracingObjects) return Document.Model.Entities.GetBoundingBox(true, true);
            var vdFigures = Document.Model.Entities.Where(vd =>
                vd.XProperties.FindName(Data.Rendering.TracingConstants.TracingEntity) == null);
            var e = new vdEntities(vdFigures.ToArray());
            return e.GetBoundingBox(true, true);
        }

        /// <summary>
        /// Called on every OnActionDraw of the attached document; the base does nothing.
        /// </summary>
        protected virtual void OnDrawAfter(object sender, object action, bool isHideMode, ref bool cancel) { }

        /// <summary>
        /// Lets code that appends straight to the model list still go through AddEntities: the tail
        /// appended by action (indices count to count2-1) is taken out and re-added, so it gets
        /// tagged, tracked and placed by the insertion rule. Example: 10 figures before and 3
        /// appended gives indices 10, 11, 12. Precondition: action may only append.
        /// </summary>
        protected void RegenLegacy(Action action)
        {
            var count = Document.Model.Entities.Count;
            action();
            var count2 = Document.Model.Entities.Count;
            var list = new List<vdFigure>();

            for (var i = count; i < count2; i++)
            {
                list.Add(Document.Model.Entities[i]);
            }

            // The tail is copied first, because removing while indexing would shift the remaining
            // indices.
            foreach (var item in list)
            {
                Document.Model.Entities.RemoveItem(item);
            }


            AddEntities(list);
        }

        /// <summary>
        /// XProperty key that tags each figure with its owning view model; read by the comparer and
        /// FirstTurningIndex.
        /// </summary>
        private static string RenderBaseString => "Render Base";

        /// <summary>
        /// Runs synchronously on the control's thread when needed; otherwise on the calling thread.
        /// </summary>
        protected void InvokeIfRequired(Action action)
        {
            InvokeIfRequired(action, ctrl => ctrl.Invoke(action));
        }

        private void InvokeIfRequired(Action action, Action<System.Windows.Forms.Control> invokeAction)
        {
            // With no document or no action control, the action runs inline.
            var ctrl = Document?.ActionControl;
            if (ctrl != null && ctrl.InvokeRequired)
                invokeAction(ctrl);
            else action();
        }

        /// <summary>
        /// Asynchronous variant: when marshalled it returns without waiting; otherwise it runs
        /// inline.
        /// </summary>
        protected void BeginInvokeIfRequired(Action action)
        {
            InvokeIfRequired(action, ctrl => ctrl.BeginInvoke(action));
        }
        
        /// <summary>
        /// The Document setter with null unhooks the events; Regen is not called.
        /// </summary>
        public virtual void Detach()
        {
            Document = null;
        }

        /// <summary>
        /// Assigned only after the chained private constructor runs, so it is null while the
        /// monitors are being created.
        /// </summary>
        protected T ViewModel { get; }

        /// <summary>
        /// The chain to the private constructor builds the layer monitors before ViewModel is set;
        /// a null vm throws when vm.Layers is read.
        /// </summary>
        protected RendererBase(T vm) : this(vm.Layers)
        {
            ViewModel = vm;
        }

        #region Weak Events

        /// <summary>
        /// Always reports the event as handled; only an OrderIndex change from a RendererVMBase
        /// triggers Rearrange.
        /// </summary>
        public virtual bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (sender is not RendererVMBase || (e as PropertyChangedEventArgs)?.PropertyName !=
                nameof(RendererVMBase.OrderIndex)) return true;
            Rearrange();
            return true;
        }

        /// <summary>
        /// Sorts the whole model list, figures of all renderers included, with untagged figures
        /// first and tagged ones by ascending OrderIndex, then updates the list and redraws.
        /// </summary>
        protected virtual void Rearrange()
        {
            Document.Model.Entities.Sort(new OrderIndexComparer());
            Document.Model.Entities.Update();
            Document.RequestRedraw();
        }


        /// <summary>
        /// Walks adjacent pairs and skips any pair with an untagged figure. Returns the index of
        /// the first figure whose OrderIndex differs from its predecessor, or -1 if there is none
        /// or fewer than two figures. Example: indexes 2, 2, 5 give 2.
        /// </summary>
        private int FirstTurningIndex()
        {
            var i = 0;
            while (i < Document.Model.Entities.Count - 1)
            {
                if (Document.Model.Entities[i].XProperties.GetXProperty(RenderBaseString) is null ||
                    Document.Model.Entities[i + 1].XProperties.GetXProperty(RenderBaseString) is null)
                {
                    i++;
                    continue;
                }

                var v1 = (RendererVMBase)Document.Model.Entities[i].XProperties[RenderBaseString]?.PropValue;
                var v2 = (RendererVMBase)Document.Model.Entities[i + 1].XProperties[RenderBaseString]?.PropValue;
                if (v1.OrderIndex != v2.OrderIndex)
                    return i + 1;
                i++;
            }

            return -1;
        }

        /// <summary>
        /// Moves the leading run of figures before the first OrderIndex change to the end of the
        /// list, keeping their order. Example: A(2), B(2), C(5) becomes C, A, B.
        /// </summary>
        private void ManualSort()
        {
            var first = FirstTurningIndex();
            if (first == -1)
                return;
            var leadingFigures = new List<vdFigure>();
            for (var j = 0; j < first; j++)
            {
                leadingFigures.Add(Document.Model.Entities[j]);
            }

            // The leading figures were copied before this loop, so removing index 0 repeatedly
            // takes exactly the first run.
            for (var j = 0; j < first; j++)
            {
                Document.Model.Entities.RemoveAt(0);
            }

            foreach (var vdFigure in leadingFigures)
            {
                Document.Model.Entities.Add(vdFigure);
            }
        }

        #endregion

        #region a l

        #region Weak Event

        private RendererBase(IEnumerable<ILayer> layers)
        {
            // Materialized once so the layer sequence is enumerated only once and the same array
            // is stored.
            var iLayers = layers as ILayer[] ?? layers.ToArray();
            _layers = iLayers;
            _layerMonitors.Clear();
            foreach (var layer in iLayers)
            {
                // Each monitor reports four kinds of change, each routed to its own handler below.
                var lcm = new LayerChangedMonitor(layer);
                lcm.LayerChanged += OnLayerChanged;
                lcm.TextChanged += OnTextChanged;
                lcm.LineChanged += OnLineChanged;
                lcm.HatchChanged += OnHatchChanged;
                _layerMonitors.Add(lcm);
            }
        }

        #endregion

        #region Figure Control Methods

        /// <summary>
        /// Wraps a single figure so it follows the same path as a batch.
        /// </summary>
        public void AddEntity(vdFigure figure) => AddEntities(figure.Yield());

        /// <summary>
        ///     Execute matter thread-safe.
        /// </summary>
        /// <param name="action"></param>
        protected void FuncThreadSafe(Action action)
        {
            // Document가 null 인 경우는 렌더러가 추가된 시점에는 본 프로그램에서 도면의 문서를 관리하지 않는 경우에만 해당
            if (Document == null) return;
            // Invoke blocks the caller until the action has finished on the control thread.
            if (Document.ActionControl != null && Document.ActionControl.InvokeRequired)
                // InvokeRequired 로 BeginInvoke 및 Invoke 할 필요가 있는지 체크
                // 나중에 생성되는 스레드의 경우 폼(MainWindow) 핸들을 가져오지 못해 체크 누락 및 처리 오류가 생길 가능성을 방지
                Document.ActionControl.Invoke(new System.Windows.Forms.MethodInvoker(action));
            else
                action();
        }

        /// <summary>
        /// Order matters: block definitions of inserts are registered before any figure is placed,
        /// then each figure is tagged and tracked, and the batch is inserted as one contiguous run.
        /// </summary>
        public void AddEntities(IEnumerable<vdFigure> figures)
        {
            FuncThreadSafe(() =>
            {
                // Materialized once because the figures are enumerated three times below.
                var array = figures as vdFigure[] ?? figures.ToArray();

                if (!array.Any()) return;
                foreach (var figure in array)
                    AddBlock(figure);
                foreach (var figure in array)
                {
                    figure.XProperties.SetXProperty(RenderBaseString, ViewModel);
                    Entities.Add(figure);
                }

                // ViewModel의 _SHOULD_INSERT_AT_FRONT 에 따라 entity 보관 방식을 달리한다.
                var insertionIndex = GetInsertionIndex();
                // The index advances so the batch keeps its own order: [a, b] inserted at the
                // front gives a, b, then the old figures, not b, a.
                foreach (var figure in array) {
                    Document.Model.Entities.InsertAt(insertionIndex++, figure);
                }
            });
        }

        /// <summary>
        /// Base 에서 _SHOULD_INSERT_AT_FRONT 에 따라 entity 보관 방식을 달리한다. 이를 위해 위치를 돌려주는 역할을 한다.
        /// </summary>
        /// <returns></returns>
        private int GetInsertionIndex()
        {
            // Front insertion uses index 0; otherwise Count, which appends.
            return ViewModel.ShouldInsertAtFront()
                ? 0
                : Document.Model.Entities.Count;
        }

        /// <summary>
        /// An insert refers to a block definition, which is added to the document's Blocks; other
        /// figures are ignored.
        /// </summary>
        private void AddBlock(vdFigure entity)
        {
            if (entity is vdInsert ins)
            {
                var block = ins.Block;
                Document.Blocks.Add(block);
            }
        }

        /// <summary>
        /// != renderer.Entities.Remove
        /// </summary>
        /// <param name="figure"></param>
        protected void RemoveEntity(vdFigure figure) => RemoveEntities(figure.Yield().ToList());

        /// <summary>
        /// A null or empty list is a no-op. Block definitions go first, model removal is skipped
        /// when the model list is empty, and the tracked set is updated last.
        /// </summary>
        public void RemoveEntities(IReadOnlyList<vdFigure> figures)
        {
            FuncThreadSafe(() =>
            {
                if (figures == null || figures.Count == 0) return;

                var figureList = figures.ToList();
                foreach (var item in figureList)
                    RemoveBlock(item);

                if (Document.Model.Entities.Count != 0)
                    foreach (var item in figureList)
                        Document.Model.Entities.RemoveItem(item);

                foreach (var item in figureList)
                    Entities.Remove(item);
            });
        }
        
        // ATTENTION: 각 renderer마다 layer가 기준이 아닌, 각 renderer의 RemoveAll 함수의 호출로 인한 제거여야 한다.
        // NEVER USE THIS FOR SPECIFIC RENDERER. BUT CALLED MULTIPLE TIMES OVERLAPPING OTHER RENDERERS.
        protected void RemoveAllEntities()
        {
            // Passes a snapshot, because RemoveEntities changes Entities while it walks the list.
            RemoveEntities(Entities.ToList());
        }

        /// <summary>
        /// Counterpart of AddBlock: drops the insert's block definition from the document.
        /// </summary>
        private void RemoveBlock(vdFigure entity)
        {
            if (entity is vdInsert ins)
            {
                var block = ins.Block;
                Document.Blocks.RemoveItem(block);
            }
        }

        #endregion

        #region Layer Event Handler Method

        /// <summary>
        /// The text style is created under the layer's own name; InitFigure, OnTextChanged and the
        /// layer lookups all rely on this shared name.
        /// </summary>
        private void InitLayer(Data.Layers.ILayer def)
        {
            var l = Document.Layers.Add(def.Name);

            l.PenColor.FromRGB(def.Color.R, def.Color.G, def.Color.B);
            l.On = def.IsVisible;

            if (def.TextProperties != null)
            {
                var textStyleName = def.Name;
                var t1 = Document.TextStyles.Add(textStyleName);
                // A null figure asks for the layer-level height, so overrides of GetTextHeight
                // must accept null.
                t1.Height = GetTextHeight(null, def.TextProperties);
                t1.Bold = def.TextProperties.Bold;
                t1.IsItalic = def.TextProperties.Italic;
                t1.FontFile = def.TextProperties.Font;
                // Converted by numeric value, so both enums must use the same numbers.
                t1.Flag = (vdTextstyle.TextOrientationFlag)def.TextProperties.Style;
                t1.WidthFactor = def.TextProperties.WidthFactor;
                t1.IsOverLine = def.TextProperties.LineFlags
                    .HasFlag(TextEnum.TextLineFlags.OverLine);
                // The CenterLine flag is mapped to strike-out.
                t1.IsStrikeOut = def.TextProperties.LineFlags
                    .HasFlag(TextEnum.TextLineFlags.CenterLine);
                t1.IsUnderLine = def.TextProperties.LineFlags
                    .HasFlag(TextEnum.TextLineFlags.UnderLine);
            }

            if (def.LineProperties != null)
            {
                // The line type is looked up or added by the name the pen style maps to.
                l.LineType = Document.LineTypes.Add(
                    VDHelper.GetPenStyleName((DALSARIO.VectorDrawUtilities.Constants.PenStyleConstant)def.LineProperties.PenStyle));
                l.LineWeight = (VdConstLineWeight)def.LineProperties.Weight;
            }
        }

        /// <summary>
        ///     Color 와 보일지 결정 업데이트
        /// </summary>
        private void OnLayerChanged(object sender, PropertyChangedEventArgs e)
        {
            // Events are ignored while detached or when the document has no layer of that name.
            if (!(sender is LayerChangedMonitor lcm) || Document == null)
                return;

            vdLayer layer = Document.Layers.FindName(lcm.Layer.Name);
            if (layer == null)
                return;

            // Only Color and IsVisible change the layer itself, but the loop below runs for any
            // property and reapplies the layer colour to hatch fills and text cloud borders.
            if (e.PropertyName == nameof(lcm.Layer.Color))
                layer.PenColor.FromRGB(lcm.Layer.Color.R, lcm.Layer.Color.G, lcm.Layer.Color.B);
            else if (e.PropertyName == nameof(lcm.Layer.IsVisible))
                layer.On = lcm.Layer.IsVisible;

            foreach (var entity in layer.GetReferenceObjects())
            {
                if (entity is IvdHatchFigure hatched && hatched.HatchProperties != null)
                {
                    hatched.HatchProperties.FillColor.FromRGB
                    (
                        lcm.Layer.Color.R,
                        lcm.Layer.Color.G,
                        lcm.Layer.Color.B
                    );
                }

                if (entity is TextCloud cloud)
                {
                    cloud.BackGroundMaskBorderColor.FromRGB(lcm.Layer.Color.R, lcm.Layer.Color.G, lcm.Layer.Color.B);
                    // The border width follows the line weight only when the layer defines line
                    // properties.
                    if (lcm.Layer.LineProperties != null)
                        cloud.BackGroundMaskBorderPenWidth = (VdConstLineWeight)(lcm.Layer.LineProperties?.Weight ?? default);
                }

                entity.Update();
            }

            // One redraw after the whole batch of updates.
            Document.RequestRedraw();
        }

        /// <summary>
        ///     Bold, Font, Height, Italic, LineFlags, Style, WidthFactor 업데이트
        /// </summary>
        private void OnTextChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!(sender is LayerChangedMonitor lcm) || Document == null)
                return;

            // Found under the layer's name, as InitLayer created it.
            vdTextstyle tstyle = Document.TextStyles.FindName(lcm.Layer.Name);
            if (tstyle == null)
                return;

            var tprop = lcm.Layer.TextProperties;
            if (e.PropertyName == nameof(tprop.Bold))
                tstyle.Bold = tprop.Bold;
            else if (e.PropertyName == nameof(tprop.Font))
                tstyle.FontFile = tprop.Font;
            else if (e.PropertyName == nameof(tprop.Height))
                tstyle.Height = GetTextHeight(null, tprop);
            else if (e.PropertyName == nameof(tprop.Italic))
                tstyle.IsItalic = tprop.Italic;
            else if (e.PropertyName == nameof(tprop.LineFlags))
            {
                tstyle.IsOverLine = tprop.LineFlags.HasFlag(TextEnum.TextLineFlags.OverLine);
                tstyle.IsStrikeOut = tprop.LineFlags.HasFlag(TextEnum.TextLineFlags.CenterLine);
                tstyle.IsUnderLine = tprop.LineFlags.HasFlag(TextEnum.TextLineFlags.UnderLine);
            }
            else if (e.PropertyName == nameof(tprop.Style))
                tstyle.Flag = (vdTextstyle.TextOrientationFlag)tprop.Style;
            else if (e.PropertyName == nameof(tprop.WidthFactor))
                tstyle.WidthFactor = tprop.WidthFactor;

            tstyle.Update();

            // Every figure on the layer gets its dimension text height or text cloud height and
            // justification refreshed, whichever text property changed.
            vdLayer layer = Document.Layers.FindName(lcm.Layer.Name);

            foreach (var entity in layer.GetReferenceObjects())
            {
                if (entity is IvdDimension ivd)
                {
                    ivd.TextHeight = GetTextHeight(entity, tprop);
                }

                if (entity is TextCloud cloud)
                {
                    cloud.Height = GetTextHeight(cloud, tprop);
                    cloud.WidthFactor = tprop.WidthFactor;
                    cloud.HorJustify = (VdConstHorJust)tprop.HorizontalJustification;
                    cloud.VerJustify = (VdConstVerJust)tprop.VerticalJustification;
                }

                entity.Update();
            }

            Document.RequestRedraw();
        }

        /// <summary>
        ///     PenStyle, Weight, Scale, ArrowSize 업데이트
        /// </summary>
        private void OnLineChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!(sender is LayerChangedMonitor lcm) || Document == null)
                return;

            var lprop = lcm.Layer.LineProperties;
            vdLayer layer = Document.Layers.FindName(lcm.Layer.Name);
            if (layer == null)
                return;

            // PenStyle and Weight are stored on the layer first so the loop can copy
            // layer.LineType and layer.LineWeight onto each figure.
            if (e.PropertyName == nameof(lprop.PenStyle))
                layer.LineType = Document.LineTypes.Add(VDHelper.GetPenStyleName((DALSARIO.VectorDrawUtilities.Constants.PenStyleConstant)lprop.PenStyle));
            else if (e.PropertyName == nameof(lprop.Weight)) layer.LineWeight = (VdConstLineWeight)lprop.Weight;

            foreach (var entity in layer.GetReferenceObjects())
            {
                // Scale and ArrowSize are not kept on the layer, only pushed to figures; ArrowSize
                // affects leaders only.
                if (e.PropertyName == nameof(lprop.Scale)) entity.LineTypeScale = lprop.Scale;
                else if (e.PropertyName == nameof(lprop.PenStyle)) entity.LineType = layer.LineType;
                else if (e.PropertyName == nameof(lprop.Weight))
                {
                    entity.LineWeight = layer.LineWeight;

                    if (entity is TextCloud cloud)
                    {
                        cloud.BackGroundMaskBorderPenWidth = (VdConstLineWeight)lprop.Weight;
                    }
                }
                else if (e.PropertyName == nameof(lprop.ArrowSize) && 
                         entity is vdLeader leader)
                {
                    leader.ArrowSize = lprop.ArrowSize;
                }

                // Every figure on the layer is updated, even one the property did not touch.
                entity.Update();
                
            }

            Document.RequestRedraw();
        }

        /// <summary>
        ///     Pattern, Scale 업데이트
        /// </summary>
        private void OnHatchChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!(sender is LayerChangedMonitor lcm) || Document == null)
                return;

            var hprop = lcm.Layer.HatchProperties;

            var layer = Document.Layers.FindName(lcm.Layer.Name);
            if (layer == null)
                return;

            // Only hatch figures that have hatch properties are touched.
            foreach (var entity in layer.GetReferenceObjects()
                .Where(x => x is IvdHatchFigure && ((IvdHatchFigure)x).HatchProperties != null))
            {
                var h = entity as IvdHatchFigure;

                if (e.PropertyName == nameof(hprop.Pattern))
                {
                    // Enum names cannot contain a hyphen, so "__dash__" in the member name stands
                    // for one: "A__dash__B" is looked up as "A-B".
                    h.HatchProperties.HatchPattern =
                        Document.HatchPatterns.FindName(hprop.Pattern.ToString().Replace("__dash__", "-"));
                }
                else if (e.PropertyName == nameof(hprop.Scale))
                    h.HatchProperties.HatchScale = hprop.Scale;

                entity.Update();
            }

            Document.RequestRedraw();
        }

        #endregion

        /// <summary>
        /// Public factory: creates a U and initializes it from the layer's settings.
        /// </summary>
        public U Create<U>(ILayer layer) where U : vdFigure, new()
        {
            return Create(layer, new U());
        }

        protected U Create<U>(ILayer layer, U figure) where U : vdFigure
        {
            // Read once into a local so a Detach on another thread between the check and the use
            // cannot pass null; when detached, the figure is returned uninitialized.
            var document = Document;
            if (document is not null)
                // dwg 파일을 여는 과정은 Create<Layer>를 여러 개의 스레드로 시도.
                // 이 때 Background Thread의 HatchProperties를 건드는 부분을 수정함.
                // base.Document의 부재를 background thread에서 알지 못함. 따라서 callback의 유입없이 모두 검사하고 invoke call.
                InvokeIfRequired(() => InitFigure(layer, figure, document));

            return figure;
        }

        /// <summary>
        /// The document's active layer, line type, text style and justification are set before
        /// setDocumentDefaults, which takes the document's active settings into the figure. The
        /// layer is then assigned directly, so a figure on a frozen layer still gets l.
        /// </summary>
        private void InitFigure<U>(ILayer layer, U figure, vdDocument document) where U : vdFigure
        {
            string lName = layer.Name;
            vdLayer l = document.Layers.FindName(lName);
            if (!l.Frozen)
                document.ActiveLayer = l;
            // ByLayer makes figures follow the layer's line type, which OnLineChanged updates.
            document.ActiveLineType = document.LineTypes.ByLayer;
            document.ActiveTextStyle = document.TextStyles.FindName(lName);

            var tProps = layer.TextProperties;
            if (tProps != null)
            {
                document.ActiveTextHorJustify = (VdConstHorJust)tProps.HorizontalJustification;
                document.ActiveTextVerJustify = (VdConstVerJust)tProps.VerticalJustification;
            }

            // The figure is not added to the model here; AddEntities does that.
            figure.SetUnRegisterDocument(document);
            figure.setDocumentDefaults();
            figure.Layer = l;

            HatchProperties hProps = layer.HatchProperties;

            // Only the first matching case runs, and the hatch case applies only when the layer
            // defines hatch properties.
            switch (figure)
            {
                case IvdHatchFigure hatched when hProps != null:
                    hatched.HatchProperties = new vdHatchProperties();
                    hatched.HatchProperties.HatchScale = hProps.Scale;
                    hatched.HatchProperties.HatchPattern =
                        document.HatchPatterns.FindName(hProps.Pattern.ToString().Replace("__dash__", "-"));
                    break;
                // This case reads layer.TextProperties without a null check, so a text cloud's
                // layer must define text properties.
                case TextCloud cloud:
                    cloud.Style = document.TextStyles.FindName(layer.Name);
                    cloud.Height = GetTextHeight(figure, layer.TextProperties);
                    if (layer.LineProperties != null)
                    {
                        cloud.BackGroundMaskBorderPenWidth = (VdConstLineWeight)layer.LineProperties.Weight;
                    }
                    cloud.BackGroundMaskBorderColor.FromRGB(layer.Color.R, layer.Color.G, layer.Color.B);
                    cloud.WidthFactor = layer.TextProperties.WidthFactor;
                    cloud.HorJustify = (VdConstHorJust)layer.TextProperties.HorizontalJustification;
                    cloud.VerJustify = (VdConstVerJust)layer.TextProperties.VerticalJustification;
                    break;
                case vdMText vdMText:
                    vdMText.Style = document.TextStyles.FindName(layer.Name);
                    // Unlike TextCloud, an MText gets the layer's style with its height set to 0
                    // instead of GetTextHeight.
                    vdMText.Height = 0;
                    break;
            }
            
        }

        /// <summary>
        /// The base returns the layer's height for every figure; overrides may vary it per figure,
        /// and figure is null for layer-level styles.
        /// </summary>
        protected virtual double GetTextHeight(vdFigure vdFigure, TextProperties layer)
        {
            return layer.Height;
        }

        /// <summary>
        /// Orders untagged figures before tagged ones, and tagged ones by ascending owner
        /// OrderIndex; two untagged figures compare equal.
        /// </summary>
        private class OrderIndexComparer : IComparer<vdFigure>
        {
            public int Compare(vdFigure x, vdFigure y)
            {
                if (ReferenceEquals(x, y)) return 0;
                // The null checks must stay in this order. When both figures are untagged, they
                // compare equal.
                if (x.XProperties.GetXProperty(RenderBaseString) is null &&
                    y.XProperties.GetXProperty(RenderBaseString) is null) return 0;
                if (y.XProperties.GetXProperty(RenderBaseString) is null) return 1;
                if (x.XProperties.GetXProperty(RenderBaseString) is null) return -1;
                // Both figures are tagged here, so the casts read each owning view model.
                var v1 = (RendererVMBase)x.XProperties[RenderBaseString]?.PropValue;
                var v2 = (RendererVMBase)y.XProperties[RenderBaseString]?.PropValue;
                return v1.OrderIndex.CompareTo(v2.OrderIndex);
            }
        }

        #endregion
    }
}
