/*
 * Draws warning-triangle markers at given drawing positions and reacts when the pointer hovers
 * over or clicks one. The constructor creates a layer and a block holding a filled triangle with
 * an exclamation mark. It also hooks the document's after-draw event to insert that block at each
 * position, and registers with a coordinator that is told of mouse moves and mouse ups. The public
 * Handle methods report whether the pointer is on a sign and set the tooltip and cursor or call
 * the click callback. Dispose undoes the registration, block, layer and event hooks.
 */
using DALSARIO.MiTS.Common.VM.Renderers;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.MiTS.Common.UI.SF.Tabs;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.Control;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;

namespace DALSARIO.MiTS.Common.UI.SF.Rendering
{
    public class WarningSigns : IWarningSigns
    {
        /// <summary>
        /// Per-instance settings: layer and block names that this instance creates and later
        /// removes, the fill colour, the cursor shown over a sign, and an optional click callback
        /// given the sign's Data and the button.
        /// </summary>
        public struct Config
        {
            public string LayerName { get; }
            public string BlockName { get; }
            public vdColor Color { get; }
            public CursorEnum HoverCursor { get; }
            public Action<object, MouseClickButton> OnClick { get; } // sender object data and mouse button
            
            public Config(string layer, string block, vdColor color, CursorEnum hover = CursorEnum.DEFAULT, Action<object, MouseClickButton> onClick = null)
            {
                LayerName = layer;
                BlockName = block;
                Color = color;
                HoverCursor = hover;
                OnClick = onClick;
            }
        }

        /// <summary>
        /// One marker: its drawing position, optional tooltip text and the object passed to the
        /// click callback.
        /// </summary>
        public class Definition
        {
            public gPoint Position { get; }
            public string ToolTip { get; }
            public object Data { get; }
            
            public Definition(gPoint pos, string toolTip = null, object data = null)
            {
                Position = pos;
                ToolTip = toolTip;
                Data = data;
            }
        }

        private readonly vdDocument _document;
        private readonly Config _config;
        private readonly IEnumerable<Definition> _positions;
        private readonly vdMouseLocationProvider _locationProvider;
        private readonly vdInputProvider _inputProvider;
        private readonly WarningSignsCoordination _coordinator;
        private readonly IContextMenuHandler _parentRenderer;

        
        public WarningSigns(vdDocument doc, IContextMenuHandler parentRenderer, Config config, IEnumerable<Definition> positions, WarningSignsCoordination coordinator)
        {
            _document = doc;
            _parentRenderer = parentRenderer;
            _config = config;
            // A null list is treated as empty, so drawing and hit tests find nothing.
            _positions = positions ?? Enumerable.Empty<Definition>();
            AddBlock();
            _document.OnDrawAfter += OnDrawAfter;

            // Shifts tooltips up by one font height.
            _document.ToolTipDispProps.ToolTipOffset = new Point(0, -_document.ToolTipDispProps.FontStyle.Height);

            // Mouse tracking is set up only when the document has an action control; the mouse-up
            // hook is added only with a click callback, matching the check in Dispose.
            if (_document.ActionControl is var c && c != null)
            {
                _locationProvider = new vdMouseLocationProvider((VectorDrawBaseControl) c, _document);
                _locationProvider.PropertyChanged += OnMouseMove;

                _inputProvider = new vdInputProvider(_document);

                if (_config.OnClick != null)
                {
                    ((VectorDrawBaseControl) c).vdMouseUp += OnMouseUp;
                }
            }
            
            coordinator.Register(this);
            _coordinator = coordinator;
        }

        public void Dispose()
        {
            _coordinator.Unregister(this);
            RemoveBlock();

            if (_config.OnClick != null)
            {
                var c = (VectorDrawBaseControl) _document.ActionControl;
                if (c != null)
                {
                    c.vdMouseUp -= OnMouseUp;
                }
            }
            
            _document.OnDrawAfter -= OnDrawAfter;
            _locationProvider?.Dispose();
        }


        private void OnDrawAfter(object sender, vdRender render)
        {
            // The block is looked up on every draw, so once it is removed nothing is drawn.
            var b = _document.Blocks.FindName(_config.BlockName);
            if (b == null) return;
            
            foreach (var item in _positions)
            {
                // Inserts are built on each draw and only rendered, not added to the document.
                vdInsert ins = new vdInsert(_document);
                ins.Block = b;
                ins.Layer = _document.Layers.FindName(_config.LayerName);
                ins.InsertionPoint = item.Position;
                // Scaling by pixel size keeps a fixed screen size: the triangle is 2000 units
                // wide, so at 0.01 per pixel it spans 20 pixels at any zoom.
                ins.Xscale = ins.Yscale = _document.ActionLayout.PixelSize * 0.01;
                ins.Draw(render);
            }
        }


        private void OnMouseMove(object sender, PropertyChangedEventArgs e)
        {
            _coordinator.OnMouseMove();
        }

        /// <summary>
        /// mouse move
        /// </summary>
        /// <returns>success</returns>
        public bool HandleMouseMove()
        {
            var item = GetCurrentItem();
            if (item != null)
            {
                // A sign without tooltip text leaves the current tooltip unchanged.
                if (item.ToolTip != null)
                    _document.ToolTipText = item.ToolTip;
                _inputProvider.SetCursor(_config.HoverCursor);
            }
            else
            {
                _inputProvider.SetCursor(CursorEnum.DEFAULT);
                _document.ToolTipText = "";
            }

            return (item != null);
        }

        private void OnMouseUp(MouseEventArgs e, ref bool cancel)
        {
            _coordinator.OnMouseUp(MouseButtonConvertor.Convert(e));
        }

        /// <summary>
        /// mouse up
        /// </summary>
        /// <param name="e">mouse button</param>
        /// <returns>success</returns>
        public bool HandleMouseUp(MouseClickButton e)
        {
            var item = GetCurrentItem();
            if (item != null) // click is on the warning sign
            {
                _config.OnClick.Invoke(item.Data, e);
            }
            
            return (item != null);
        }


        private Definition GetCurrentItem()
        {
            if (_locationProvider.Position.HasValue)
            {
                var p1 = _locationProvider.Position.Value;
                gPoint gp1 = new gPoint(p1.X, p1.Y);
                // The hit box reaches 10 pixels in each direction from the pointer, converted to
                // drawing units with the active render's pixel size.
                gPoint br = new gPoint(10.0 * _document.ActiveLayOut.ActiveRender.PixelSize, 10.0 * _document.ActiveLayOut.ActiveRender.PixelSize);
                Box box = new Box(gp1 - br, gp1 + br);
                
                // Searched in reverse so the last-defined sign, drawn on top, wins where markers
                // overlap.
                foreach (var item in _positions.Reverse())
                {
                    if (box.PointInBox(item.Position))
                    {
                        // On a hit, each context menu item is shown or hidden as the parent
                        // renderer decides.
                        if ((_document.ActionControl.ContextMenu != null) && (_document.ActionControl.ContextMenu.MenuItems != null))
                        {
                            foreach (MenuItem item2 in _document.ActionControl.ContextMenu.MenuItems)
                            {
                                item2.Visible = _parentRenderer.MenuItemVisible(item2);
                            }
                        }
                        return item;
                    }
                }
            }
            return null;
        }
        
        private void AddBlock()
        {
            _document.Layers.Add(_config.LayerName);
            var block = _document.Blocks.Add(_config.BlockName);
            
            // Triangle with corners at ±1000 around the block origin, filled in the configured
            // colour; the "!" text is 1600 high, centred just below the origin, and both parts sit
            // on the instance layer.
            vdPolyline polyline = new vdPolyline(_document);
            polyline.VertexList.Add(new gPoint(-1000.0, -1000.0));
            polyline.VertexList.Add(new gPoint(1000.0, -1000.0));
            polyline.VertexList.Add(new gPoint(0.0, 1000.0));
            polyline.PenColor = _config.Color;
            polyline.Flag = VdConstPlineFlag.PlFlagCLOSE;
            polyline.HatchProperties = new vdHatchProperties(VdConstFill.VdFillModeSolid);
            polyline.HatchProperties.FillColor = _config.Color;
            polyline.Layer = _document.Layers.FindName(_config.LayerName);
            block.Entities.AddItem(polyline);

            vdText newTxt = new vdText(_document);
            newTxt.HorJustify = VdConstHorJust.VdTextHorCenter;
            newTxt.VerJustify = VdConstVerJust.VdTextVerCen;
            newTxt.TextString = "!";
            newTxt.InsertionPoint = new gPoint(0.0, -100.0);
            newTxt.Height = 1600.0;
            newTxt.PenColor = new vdColor(Color.Black);
            newTxt.Layer = _document.Layers.FindName(_config.LayerName);
            block.Entities.AddItem(newTxt);
        }

        private void RemoveBlock()
        {
            // Removes the block and then the layer this instance created.
            _document.Blocks.RemoveItem(_document.Blocks.FindName(_config.BlockName));
            _document.Layers.RemoveItem(_document.Layers.FindName(_config.LayerName));
        }

        
        // convert mouse button enums
        private static class MouseButtonConvertor
        {
            /// <summary>
            /// Buttons other than left, middle and right map to None.
            /// </summary>
            public static MouseClickButton Convert(MouseEventArgs e)
            {
                switch (e.Button)
                {
                    case MouseButtons.Left: return MouseClickButton.Left;
                    case MouseButtons.Middle: return MouseClickButton.Middle;
                    case MouseButtons.Right: return MouseClickButton.Right;
                }

                return MouseClickButton.None;
            }
        }
    }
}
