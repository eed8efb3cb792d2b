/*
 * Wraps one VectorDraw vdDocument behind a facade whose members mostly forward straight to it.
 * Points cross the boundary through GeometryConvert, which turns the program's Point3D/PointD into
 * VectorDraw gPoint and back. Members returning styles, layers, blocks and similar collections
 * build a fresh wrapper object on each call around the document's collection. A few members add
 * behaviour of their own. Open drops some entity types after loading; SaveAs picks a file version,
 * purges, trims font paths and writes through ConversionUtilities; some setters map enum values to
 * named line types or clamp values.
 */
namespace DALSARIO.VectorDrawUtilities.Entity
{
    /// <summary>
    /// Sealed with a private constructor, so instances come only from Create, CreateFromSelection
    /// and GetExternalReferences.
    /// </summary>
    public sealed class VDocument
    {
        #region private functions
        #endregion

        #region constructors
        /// <summary>
        /// Stores the given document without checking it, so a null inst yields a wrapper whose
        /// members throw NullReferenceException when they reach into vddoc.
        /// </summary>
        private VDocument(VectorDraw.Professional.vdObjects.vdDocument inst)
            : base()
        {
            this.vddoc = inst;
        }
        #endregion

        #region public methods
        /// <summary>
        /// Each call builds a new wrapper. Two wrappers around the same vdDocument share all of its
        /// state but are different objects by reference.
        /// </summary>
        static public VDocument Create(VectorDraw.Professional.vdObjects.vdDocument inst)
        {
            return new VDocument(inst);
        }
        /// <summary>
        /// Same effect as setting SnapSpaceX and then SnapSpaceY.
        /// </summary>
        public void SetSnapSpace(double x, double y)
        {
            vddoc.SnapSpaceX = x;
            vddoc.SnapSpaceY = y;
        }
        public void ActionAdd(VectorDraw.Actions.BaseAction action)
        {
            vddoc.ActionAdd(action);
        }
        /// <summary>
        /// Passes the VGeometry's underlying m_figure rather than the wrapper itself.
        /// </summary>
        public void ActionDrawFigure(VGeometry fig)
        {
            vddoc.ActionDrawFigure(fig.m_figure);
        }
        /// <summary>
        /// The flag goes straight to the document's ActionRemoveAll and decides whether the base
        /// action survives the clear.
        /// </summary>
        public void ActionRemoveAll(bool keepBaseAction)
        {
            vddoc.ActionRemoveAll(keepBaseAction);
        }
        public void ActionRemoveLast(bool removeOnlyUserWaiting)
        {
            vddoc.ActionRemoveLast(removeOnlyUserWaiting);
        }
        public void ClearAll()
        {
            vddoc.ClearAll();
        }
        public void ClearEraseItems()
        {
            vddoc.ClearEraseItems();
        }
        /// <summary>
        /// Empties the document's UndoHistory collection directly; there is no separate undo call
        /// on the document here.
        /// </summary>
        public void ClearUndo()
        {
            vddoc.UndoHistory.Clear();
        }
        /// <summary>
        /// Unwraps the selection through its Me member, lets the document build a new document from
        /// it, and wraps the result in a new VDocument.
        /// </summary>
        public DALSARIO.VectorDrawUtilities.Entity.VDocument CreateFromSelection(DALSARIO.VectorDrawUtilities.Entity.VSelection set)
        {
            return new DALSARIO.VectorDrawUtilities.Entity.VDocument(vddoc.CreateFromSelection(set.Me));
        }
        /// <summary>
        /// Asks the document to map the GDI pixel location to a drawing point, then converts that
        /// gPoint to Point3D.
        /// </summary>
        public DALSARIO.Geometry.Point3D CursorPos(System.Drawing.Point GDILocation)
        {
            return DALSARIO.VectorDrawUtilities.Convertor.GeometryConvert.FromValue(vddoc.CursorPos(GDILocation));
        }
        /// <summary>
        /// Same as CursorPos, but uses the document's CCS variant of the pixel-to-point mapping.
        /// </summary>
        public DALSARIO.Geometry.Point3D CursorPosCCS(System.Drawing.Point GDILocation)
        {
            return DALSARIO.VectorDrawUtilities.Convertor.GeometryConvert.FromValue(vddoc.CursorPosCCS(GDILocation));
        }
        public void EnsureDefaults()
        {
            vddoc.EnsureDefaults();
        }
        /// <summary>
        /// retFiles is passed by ref so the document can fill or replace the caller's list of
        /// exported files.
        /// </summary>
        public void ExportDistributionFiles(ref VectorDraw.Professional.vdCollections.StringArray retFiles, string folderName, string fileExt, string cadVer, bool overwriteExisting)
        {
            vddoc.ExportDistributionFiles(ref retFiles, folderName, fileExt, cadVer, overwriteExisting);
        }
        public bool ExportToFile(string filename)
        {
            return vddoc.ExportToFile(filename);
        }
        /// <summary>
        /// retFileName is set through the out parameter by the document; the bool result comes back
        /// unchanged.
        /// </summary>
        public bool FindFile(string filename, out string retFileName)
        {
            return vddoc.FindFile(filename, out retFileName);
        }
        /// <summary>
        /// Maps to the document's GarbageCollector method; the name differs but nothing else is
        /// done.
        /// </summary>
        public void GarbageCollect()
        {
            vddoc.GarbageCollector();
        }
        /// <summary>
        /// Wraps the document's active section clips in a new VSectionClips on every call.
        /// </summary>
        public DALSARIO.VectorDrawUtilities.Entity.VSectionClips GetActiveSections()
        {
            return new DALSARIO.VectorDrawUtilities.Entity.VSectionClips(vddoc.GetActiveSections());
        }
        public VectorDraw.Professional.vdCollections.StringArray GetAllXpropertiesNames()
        {
            return vddoc.GetAllXpropertiesNames();
        }
        public VectorDraw.Professional.vdCollections.StringArray GetBigSHXFonts()
        {
            return vddoc.GetBigSHXFonts();
        }
        public VectorDraw.Professional.vdCollections.StringArray GetSHXFonts()
        {
            return vddoc.GetSHXFonts();
        }
        public VectorDraw.Professional.vdCollections.StringArray GetTTFFonts()
        {
            return vddoc.GetTTFFonts();
        }
        public string GetEnvironmentVariable(string var)
        {
            return vddoc.GetEnvironmentVariable(var);
        }
        /// <summary>
        /// Builds an array of the same length as the document's xref list and wraps each entry in
        /// order. The counter i advances in step with foreach, so arr[k] wraps the k-th reference.
        /// An empty list gives an empty array.
        /// </summary>
        public VDocument[] GetExternalReferences()
        {
            var orig = vddoc.GetExternalReferences();
            var arr = new VDocument[orig.Length];
            var i = 0;
            foreach (var a in orig)
            {
                arr[i++] = new VDocument(a);
            }
            return arr;
        }
        public System.Drawing.Image GetImageFromFile(string filename)
        {
            return vddoc.GetImageFromFile(filename);
        }
        /// <summary>
        /// The view-space point is converted to gPoint. index is passed by ref so the document can
        /// report which grip of the returned figure was hit.
        /// </summary>
        public VectorDraw.Professional.vdPrimaries.vdFigure GetGripFromPoint(DALSARIO.Geometry.Point3D ptViewCS, ref int index)
        {
            return vddoc.GetGripFromPoint(DALSARIO.VectorDrawUtilities.Convertor.GeometryConvert.ToGPoint(ptViewCS), ref index);
        }
        public System.Object GetOpenFileNameDlg(short defExt, string filename, short multiselect)
        {
            return vddoc.GetOpenFileNameDlg(defExt, filename, multiselect);
        }
        public string GetOpenImageFileDlg()
        {
            return vddoc.GetOpenImageFileDlg();
        }
        /// <summary>
        /// The chosen file version comes back through the out parameter alongside the returned file
        /// name.
        /// </summary>
        public string GetSaveFileNameDlg(string defaultFilename, out string version)
        {
            return vddoc.GetSaveFileNameDlg(defaultFilename, out version);
        }
        /// <summary>
        /// Each call wraps the document's used-dim-style collection in a new VDimStyles.
        /// </summary>
        public DALSARIO.VectorDrawUtilities.Entity.VDimStyles GetUsedDimStyles()
        {
            return new DALSARIO.VectorDrawUtilities.Entity.VDimStyles(vddoc.GetUsedDimStyles());
        }
        /// <summary>
        /// Each call wraps the document's used-layer collection in a new VLayers.
        /// </summary>
        public DALSARIO.VectorDrawUtilities.Entity.VLayers GetUsedLayers()
        {
            return new DALSARIO.VectorDrawUtilities.Entity.VLayers(vddoc.GetUsedLayers());
        }
        public bool ImportFromFile(string filename)
        {
            return vddoc.ImportFromFile(filename);
        }

        /// <summary>
        /// Each call wraps the document's used-text-style collection in a new VTextStyles.
        /// </summary>
        public DALSARIO.VectorDrawUtilities.Entity.VTextStyles GetUsedTextStyles()
        {
            return new DALSARIO.VectorDrawUtilities.Entity.VTextStyles(vddoc.GetUsedTextStyles());
        }

        public bool LoadFromMemory(System.IO.Stream stream)
        {
            return vddoc.LoadFromMemory(stream);
        }
        /// <summary>
        /// Same as the one-argument overload, but tells the document whether the stream holds
        /// compressed data.
        /// </summary>
        public bool LoadFromMemory(System.IO.Stream stream, bool iscompressed)
        {
            return vddoc.LoadFromMemory(stream, iscompressed);
        }
        /// <summary>
        /// Starts a new drawing and then turns auto-grip off, so it is off after every new drawing
        /// whatever it was before.
        /// </summary>
        public void NewDocument()
        {
            vddoc.New();
            EnableAutoGripOn = false;
        }

        /// <summary>
        /// Opens the file, then removes infinity lines, attribute definitions and leaders from the
        /// active layout's entities. The removal runs whether or not Open reported success.
        /// </summary>
        public bool Open(string fname)
        {
            var head = vddoc.Open(fname);
            // Walks backwards so RemoveAt never shifts an item that has not been checked yet. With
            // entities [line, leader, circle], i=2 checks the circle, i=1 removes the leader, i=0
            // checks the line. Walking forwards, removing index 1 would move the circle into slot
            // 1, and it would be skipped.
            for (var i = vddoc.Document.ActiveLayOut.Entities.Count - 1; i >= 0; i--)
            {
                // _TypeName is compared with exact, case-sensitive strings, so only these three
                // type names are removed.
                if (vddoc.Document.ActiveLayOut.Entities[i]._TypeName == "vdInfinityLine"
                    || vddoc.Document.ActiveLayOut.Entities[i]._TypeName == "vdAttribDef"
                    || vddoc.Document.ActiveLayOut.Entities[i]._TypeName == "vdLeader")
                {
                     vddoc.Document.ActiveLayOut.Entities.RemoveAt(i);
                }
            }
            // Returns the document's own Open result; the removals do not change it.
            return head;
        }
    /// <summary>
    /// Forwards straight to the document's TryOpen. It does not strip the entity types that Open
    /// removes.
    /// </summary>
    public bool TryOpen(string fname)
        {
            return vddoc.TryOpen(fname);
        }
        public void PostCommandActionString(System.Windows.Forms.Control control, string text)
        {
            vddoc.PostCommandActionString(control, text);
        }
        public void Prompt(string text)
        {
            vddoc.Prompt(text);
        }
        /// <summary>
        /// Returns the document's count from its full purge; SaveAs calls this overload too.
        /// </summary>
        public int Purge()
        {
            return vddoc.Purge();
        }

        /// <summary>
        /// Equivalent to Redraw(true).
        /// </summary>
        public void Redraw()
        {
            vddoc.Redraw(true);
        }

        public void Redraw(bool doitnow)
        {
            vddoc.Redraw(doitnow);
        }
        public void ReloadExternalReferences()
        {
            vddoc.ReloadExternalReferences();
        }
        public VectorDraw.Professional.vdCollections.vdEntities Select3d(System.Drawing.Point pt, int picksize)
        {
            return vddoc.Select3d(pt, picksize);
        }
        public bool SendCommandActionString(string text)
        {
            return vddoc.SendCommandActionString(text);
        }
        /// <summary>
        /// Sets Version from the constant, purges, reduces every text style's FontFile to a bare
        /// file name, and writes the file. Any constant other than the six listed leaves Version as
        /// it was.
        /// </summary>
        public bool SaveAs(string fname, DALSARIO.VectorDrawUtilities.Constants.FileVersionConstant f)
        {
            if (f == DALSARIO.VectorDrawUtilities.Constants.FileVersionConstant.CAD12)
                vddoc.Version = "DXF12";
            else if (f == DALSARIO.VectorDrawUtilities.Constants.FileVersionConstant.CAD14)
                vddoc.Version = "DXF14";
            else if (f == DALSARIO.VectorDrawUtilities.Constants.FileVersionConstant.CAD2000)
                vddoc.Version = "DXF2000";
            else if (f == DALSARIO.VectorDrawUtilities.Constants.FileVersionConstant.CAD2004)
                vddoc.Version = "DXF2004";
            else if (f == DALSARIO.VectorDrawUtilities.Constants.FileVersionConstant.CAD2007)
                vddoc.Version = "DXF2007";
            else if (f == DALSARIO.VectorDrawUtilities.Constants.FileVersionConstant.CAD2013)
                vddoc.Version = "DXF2013";
            // Runs the full document purge before writing, so unused items are gone from the
            // document as well as from the saved file.
            Purge();

            //fix: textstyle file
            for (var i = 0; i < vddoc.TextStyles.Count; i++)
            {
                // Keeps only the file-name part of each font path. A FontFile of
                // "fonts/romans.shx" becomes "romans.shx". The change stays in the open document
                // after the save.
                var sty = vddoc.TextStyles[i];
                var name = System.IO.Path.GetFileName(sty.FontFile);
                    vddoc.TextStyles[i].FontFile = name;
            }

            // succ stays false for a name that ends in neither .dxf nor .dwg, and then no file is
            // written. The extension test ignores case under the current culture, so ".DWG"
            // matches.
            bool succ = false;
            if (fname.EndsWith(".dxf", System.StringComparison.CurrentCultureIgnoreCase))
                succ = vdxFcnv.ConversionUtilities.SaveDwg(vddoc, fname);
            else
                if (fname.EndsWith(".dwg", System.StringComparison.CurrentCultureIgnoreCase))
                succ = vdxFcnv.ConversionUtilities.SaveDwg(vddoc, fname);

            // Turns auto-grip off after every save attempt, whether or not it succeeded.
            EnableAutoGripOn = false;
            return succ;
        }

        public void ToStream()
        {
            vddoc.ToStream();
        }
        public void ToStream(bool compress)
        {
            vddoc.ToStream(compress);
        }
        public void ZoomAll()
        {
            vddoc.ZoomAll();
        }
        public void ZoomExtent()
        {
            vddoc.ZoomExtents();
        }
        /// <summary>
        /// Runs the command-action window zoom, passing "W" with "USER" for both remaining
        /// arguments.
        /// </summary>
        public void ZoomRubber()
        {
            vddoc.CommandAction.Zoom("W", "USER", "USER");
        }
        public void ZoomPrevious()
        {
            vddoc.ZoomPrevious();
        }
        /// <summary>
        /// The factor is added to one: ZoomIn(0.25) calls ZoomScale(1.25).
        /// </summary>
        public void ZoomIn(double zf)
        {
            vddoc.ZoomScale(1 + zf);
        }
        /// <summary>
        /// The factor is subtracted from one: ZoomOut(0.25) calls ZoomScale(0.75), and ZoomOut(1)
        /// calls ZoomScale(0).
        /// </summary>
        public void ZoomOut(double zf)
        {
            vddoc.ZoomScale(1 - zf);
        }
        public void ZoomScale(double zf)
        {
            vddoc.ZoomScale(zf);
        }        
        /// <summary>
        /// Each Zoom overload converts its two corners to gPoint and calls ZoomWindow; they differ
        /// only in how the corners are given.
        /// </summary>
        public void Zoom(DALSARIO.Geometry.PointD lowerleft, DALSARIO.Geometry.PointD upperright)
        {
            vddoc.ZoomWindow(DALSARIO.VectorDrawUtilities.Convertor.GeometryConvert.ToGPoint(lowerleft), DALSARIO.VectorDrawUtilities.Convertor.GeometryConvert.ToGPoint(upperright));
        }
        public void Zoom(DALSARIO.Geometry.Point3D lowerleft, DALSARIO.Geometry.Point3D upperright)
        {
            vddoc.ZoomWindow(DALSARIO.VectorDrawUtilities.Convertor.GeometryConvert.ToGPoint(lowerleft), DALSARIO.VectorDrawUtilities.Convertor.GeometryConvert.ToGPoint(upperright));
        }
        /// <summary>
        /// Builds the two corners straight from raw coordinates, with no GeometryConvert step.
        /// </summary>
        public void Zoom(double lowerx, double lowery, double upperx, double uppery)
        {
            vddoc.ZoomWindow(new VectorDraw.Geometry.gPoint(lowerx, lowery), new VectorDraw.Geometry.gPoint(upperx, uppery));
        }
        /// <summary>
        /// Uses the rectangle's BotLeft and TopRight as the window corners.
        /// </summary>
        public void Zoom(DALSARIO.Geometry.RectangleD rect)
        {
            vddoc.ZoomWindow(DALSARIO.VectorDrawUtilities.Convertor.GeometryConvert.ToGPoint(rect.BotLeft), DALSARIO.VectorDrawUtilities.Convertor.GeometryConvert.ToGPoint(rect.TopRight));
        }

        /// <summary>
        /// Purges one table chosen by an exact, case-sensitive keyword. Any other string, such as
        /// "layers" in lower case, does nothing.
        /// </summary>
        public void Purge(string str)
        {
            if (str == "BLOCKS")
                this.vddoc.Blocks.Purge();
            else if (str == "LAYERS")
                this.vddoc.Layers.Purge();
            else if (str == "DIMSTYLES")
                this.vddoc.DimStyles.Purge();
            else if (str == "TEXTSTYLES")
                this.vddoc.TextStyles.Purge();
        }
        #endregion

        #region properties
        /// <summary>
        /// Reads and writes Height on the active text style object itself, so the change belongs to
        /// that style rather than to a separate document setting.
        /// </summary>
        [System.ComponentModel.Category("Default Runtime Attribute")]
        [System.ComponentModel.DefaultValue(1d)]
        [System.ComponentModel.Description("The default text height.")]
        public double ActiveTextHeight
        {
            get { return vddoc.ActiveTextStyle.Height; }
            set { vddoc.ActiveTextStyle.Height = value; }
        }
        /// <summary>
        /// The setter assigns a new Name to the current active dimension style; it does not switch
        /// to another style.
        /// </summary>
        public string ActiveDimStyle
        {
            get { return vddoc.ActiveDimStyle.Name; }
            set { vddoc.ActiveDimStyle.Name = value; }
        }
        public DALSARIO.VectorDrawUtilities.Entity.VDimStyle ActiveDimStyleObj
        {
            // Builds a new VDimStyle wrapper on every get.
            get { return new VDimStyle(vddoc.ActiveDimStyle); }
        }
        /// <summary>
        /// Like ActiveDimStyle, the setter renames the current active layer rather than selecting a
        /// different one.
        /// </summary>
        public string ActiveLayer
        {
            get { return vddoc.ActiveLayer.Name; }
            set { vddoc.ActiveLayer.Name = value; }
        }
        public DALSARIO.VectorDrawUtilities.Entity.VLayer ActiveLayerObj
        {
            get { return new VLayer(vddoc.ActiveLayer); }
        }

        /// <summary>
        /// The getter wraps the active layout anew each time. The setter unwraps value through Me,
        /// so a null value throws.
        /// </summary>
        public DALSARIO.VectorDrawUtilities.Entity.VLayout ActiveLayout
        {
            get { return new VLayout(vddoc.ActiveLayOut); }
            set { vddoc.ActiveLayOut = value.Me; }
        }

        public VectorDraw.Professional.vdPrimaries.vdLineType ActiveLineType
        {
            get { return vddoc.ActiveLineType; }
            set { vddoc.ActiveLineType = value; }
        }

        /// <summary>
        /// The setter looks up the line type by name with FindName; enum values other than these
        /// four leave the active line type unchanged. The getter compares the active line type's
        /// Name exactly and falls back to Solid, so a line type named "CENTER" reads back as Solid.
        /// </summary>
        public DALSARIO.VectorDrawUtilities.Constants.PenStyleConstant ActivePenStyle
        {
            set
            {
                if (value == DALSARIO.VectorDrawUtilities.Constants.PenStyleConstant.Solid)
                    vddoc.ActiveLineType = vddoc.LineTypes.FindName("Solid");
                else if (value == DALSARIO.VectorDrawUtilities.Constants.PenStyleConstant.DASHED)
                    vddoc.ActiveLineType = vddoc.LineTypes.FindName("DASHED");
                else if (value == DALSARIO.VectorDrawUtilities.Constants.PenStyleConstant.Dot)
                    vddoc.ActiveLineType = vddoc.LineTypes.FindName("Dot");
                else if (value == DALSARIO.VectorDrawUtilities.Constants.PenStyleConstant.DOT2)
                    vddoc.ActiveLineType = vddoc.LineTypes.FindName("DOT2");
            }
            get
            {
                if (vddoc.ActiveLineType.Name == "Solid")
                    return DALSARIO.VectorDrawUtilities.Constants.PenStyleConstant.Solid;
                else if (vddoc.ActiveLineType.Name == "DASHED")
                    return DALSARIO.VectorDrawUtilities.Constants.PenStyleConstant.DASHED;
                else if (vddoc.ActiveLineType.Name == "Dot")
                    return DALSARIO.VectorDrawUtilities.Constants.PenStyleConstant.Dot;
                else if (vddoc.ActiveLineType.Name == "DOT2")
                    return DALSARIO.VectorDrawUtilities.Constants.PenStyleConstant.DOT2;
                else
                    return DALSARIO.VectorDrawUtilities.Constants.PenStyleConstant.Solid;
            }
        }

        public VectorDraw.Professional.Constants.VdConstLineWeight ActiveLineWeight
        {
            get { return vddoc.ActiveLineWeight; }
            set { vddoc.ActiveLineWeight = value; }
        }

        /// <summary>
        /// The setter casts to short. In an unchecked context 32768 becomes -32768, so only values
        /// in short range keep their meaning.
        /// </summary>
        public int ActivePenColorIndex
        {
            get { return vddoc.ActivePenColor.ColorIndex; }
            set { vddoc.ActivePenColor.ColorIndex = (short)value; }
        }

        /// <summary>
        /// Read-only; each get wraps the active pen colour in a new VColor.
        /// </summary>
        public DALSARIO.VectorDrawUtilities.Entity.VColor ActivePenColor
        {
            get { return new VColor(vddoc.ActivePenColor); }
        }
        [System.ComponentModel.Category("Default Runtime Attribute")]
        [System.ComponentModel.DefaultValue(0d)]
        [System.ComponentModel.Description("The default width of pen for drawing outlines.")]
        public double ActivePenWidth
        {
            get { return vddoc.ActivePenWidth; }
            set { vddoc.ActivePenWidth = value; }
        }
        public VectorDraw.Professional.Constants.VdConstHorJust ActiveTextHorizontalJustify
        {
            get { return vddoc.ActiveTextHorJustify; }
            set { vddoc.ActiveTextHorJustify = value; }
        }
        /// <summary>
        /// The setter renames the active text style after replacing spaces with underscores. "My
        /// Style" is stored as "My_Style".
        /// </summary>
        public string ActiveTextStyle
        {
            get { return vddoc.ActiveTextStyle.Name; }
            set { vddoc.ActiveTextStyle.Name = value.Replace(" ", "_"); }
        }
        public DALSARIO.VectorDrawUtilities.Entity.VTextStyle ActiveTextStyleOj
        {
            get { return new VTextStyle(vddoc.ActiveTextStyle); }
        }
        public VectorDraw.Professional.Constants.VdConstVerJust ActiveTextVerticalJustify
        {
            get { return vddoc.ActiveTextVerJustify; }
            set { vddoc.ActiveTextVerJustify = value; }
        }

        public double ActiveThickness
        {
            get { return vddoc.ActiveThickness; }
            set { vddoc.ActiveThickness = value; }
        }
        public double AngleBase
        {
            get { return vddoc.AngBase; }
            set { vddoc.AngBase = value; }
        }
        public VectorDraw.Professional.Constants.VdConstAngDir AngleDirection
        {
            get { return vddoc.Angdir; }
            set { vddoc.Angdir = value; }
        }
        public VectorDraw.Geometry.AUnits AngularUnit
        {
            get { return vddoc.aunits; }
            set { vddoc.aunits = value; }
        }
        public bool BackupOnSave
        {
            get { return vddoc.BackupOnSave; }
            set { vddoc.BackupOnSave = value; }
        }
        /// <summary>
        /// Converts to and from gPoint through GeometryConvert on every get and set.
        /// </summary>
        public DALSARIO.Geometry.Point3D BasePoint
        {
            get { return DALSARIO.VectorDrawUtilities.Convertor.GeometryConvert.FromValue(vddoc.BasePoint); }
            set { vddoc.BasePoint = DALSARIO.VectorDrawUtilities.Convertor.GeometryConvert.ToGPoint(value); }
        }

        /// <summary>
        /// Every get returns a new VBlocks wrapper around the same block collection.
        /// </summary>
        public DALSARIO.VectorDrawUtilities.Entity.VBlocks Blocks
        {
            get { return new DALSARIO.VectorDrawUtilities.Entity.VBlocks(vddoc.Blocks); }
        }

        public DALSARIO.VectorDrawUtilities.Entity.VDimStyles DimStyles
        {
            get { return new VDimStyles(vddoc.DimStyles); }
        }

        /// <summary>
        /// Both Entities and Entities2 read the active layout at the time of the get. If the active
        /// layout changes later, a result kept from an earlier get still belongs to the old layout.
        /// </summary>
        public VectorDraw.Professional.vdCollections.vdEntities Entities
        {
            get { return vddoc.ActiveLayOut.Entities; }
        }
        /// <summary>
        /// Same entities as Entities, but wrapped through VEntities.Create.
        /// </summary>
        public DALSARIO.VectorDrawUtilities.Entity.VEntities Entities2
        {
            get { return DALSARIO.VectorDrawUtilities.Entity.VEntities.Create(vddoc.ActiveLayOut.Entities); }
        }
        public bool DisableRedraw
        {
            get { return vddoc.DisableRedraw; }
            set { vddoc.DisableRedraw = value; }
        }
        public bool DisableShowPrinterPaper
        {
            get { return vddoc.DisableShowPrinterPaper; }
            set { vddoc.DisableShowPrinterPaper = value; }
        }
        public bool DisableXrefToolTips
        {
            get { return vddoc.DisableXrefToolTips; }
            set { vddoc.DisableXrefToolTips = value; }
        }
        public bool DisableZoomOnResize
        {
            get { return vddoc.DisableZoomOnResize; }
            set { vddoc.DisableZoomOnResize = value; }
        }
        public bool EnableAutoFocus
        {
            get { return vddoc.EnableAutoFocus; }
            set { vddoc.EnableAutoFocus = value; }
        }
        /// <summary>
        /// The DefaultValue(false) attribute matches NewDocument and SaveAs, which both set this to
        /// false.
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        public bool EnableAutoGripOn
        {
            get { return vddoc.EnableAutoGripOn; }
            set { vddoc.EnableAutoGripOn = value; }
        }
        public bool EnableFullCircleArc
        {
            get { return vddoc.EnableFullCircleArc; }
            set { vddoc.EnableFullCircleArc = value; }
        }
        public bool EnableToolTips
        {
            get { return vddoc.EnableToolTips; }
            set { vddoc.EnableToolTips = value; }
        }
        public bool EnableUrls
        {
            get { return vddoc.EnableUrls; }
            set { vddoc.EnableUrls = value; }
        }
        public bool ExtendedDeletedCheck
        {
            get { return vddoc.ExtendedDeletedCheck; }
            set { vddoc.ExtendedDeletedCheck = value; }
        }
        public string FileName
        {
            get { return vddoc.FileName; }
            set { vddoc.FileName = value; }
        }
        public VectorDraw.Professional.vdObjects.vdFileProperties FileProperties
        {
            get { return vddoc.FileProperties; }
        }
        public bool FreezeActions
        {
            get { return vddoc.FreezeActions; }
            set { vddoc.FreezeActions = value; }
        }
        /// <summary>
        /// Exposes the document's event-freeze stack with no setter; callers push and pop on what
        /// the document returns.
        /// </summary>
        public System.Collections.Generic.Stack<bool> FreezeEntityDrawEvents
        {
            get { return vddoc.FreezeEntityDrawEvents; }
        }
        /// <summary>
        /// Same as FreezeEntityDrawEvents, but for the document's modify-event freeze stack.
        /// </summary>
        public System.Collections.Generic.Stack<bool> FreezeModifyEvents
        {
            get { return vddoc.FreezeModifyEvents; }
        }
        public double FocalLength
        {
            get { return vddoc.FocalLength; }
            set { vddoc.FocalLength = value; }
        }
        public VectorDraw.Render.vdRenderGlobalProperties GlobalRenderProperties
        {
            get { return vddoc.GlobalRenderProperties; }
        }
        public bool GridMode
        {
            get { return vddoc.GridMode; }
            set { vddoc.GridMode = value; }
        }
        public double GridSpaceX
        {
            get { return vddoc.GridSpaceX; }
            set { vddoc.GridSpaceX = value; }
        }
        public double GridSpaceY
        {
            get { return vddoc.GridSpaceY; }
            set { vddoc.GridSpaceY = value; }
        }
        public VectorDraw.Professional.vdObjects.vdDocument.VdConstGripBlock GripBlock
        {
            get { return vddoc.GripBlock; }
            set { vddoc.GripBlock = value; }
        }
        public bool GripSnap
        {
            get { return vddoc.GripSnap; }
            set { vddoc.GripSnap = value; }
        }
        public DALSARIO.VectorDrawUtilities.Entity.VHatchPatterns HatchPatterns
        {
            get { return new VHatchPatterns(vddoc.HatchPatterns); }
        }
        public bool IgnoreLockLayers
        {
            get { return vddoc.IgnoreLockLayers; }
            set { vddoc.IgnoreLockLayers = value; }
        }

        /// <summary>
        /// Returns the document's image collection as is, without a wrapper.
        /// </summary>
        public VectorDraw.Professional.vdCollections.vdImages Images
        {
            get { return vddoc.Images; }
        }
        public bool IsModified
        {
            get { return vddoc.IsModified; }
            set { vddoc.IsModified = value; }
        }
        public bool KeepAttributeHeight
        {
            get { return vddoc.KeepAttributeHeight; }
            set { vddoc.KeepAttributeHeight = value; }
        }
        /// <summary>
        /// Read-only; converts the document's last point to Point3D on each get.
        /// </summary>
        public DALSARIO.Geometry.Point3D LastPoint
        {
            get { return DALSARIO.VectorDrawUtilities.Convertor.GeometryConvert.FromValue(vddoc.LastPoint); }
        }
        public DALSARIO.VectorDrawUtilities.Entity.VLayers Layers
        {
            get { return new DALSARIO.VectorDrawUtilities.Entity.VLayers(vddoc.Layers); }
        }
        public VectorDraw.Professional.vdCollections.vdLayouts LayOuts
        {
            get { return vddoc.LayOuts; }
        }
        public double LensAngle
        {
            get { return vddoc.LensAngle; }
            set { vddoc.LensAngle = value; }
        }
        /// <summary>
        /// The order is [left, bottom, right, top], for example {0, 0, 420, 297}. The getter
        /// returns a new array each time, so editing its elements does not change the document. The
        /// setter reads indices 0 to 3, so a shorter array throws IndexOutOfRangeException.
        /// </summary>
        public double[] Limits
        {
            get { return new double[] { vddoc.Limits.Left, vddoc.Limits.Bottom, vddoc.Limits.Right, vddoc.Limits.Top }; }
            set { vddoc.Limits = new VectorDraw.Geometry.Box(new VectorDraw.Geometry.gPoint(value[0], value[1]), new VectorDraw.Geometry.gPoint(value[2], value[3])); }
        }
        public VectorDraw.Professional.vdCollections.vdLineTypes LineTypes
        {
            get { return vddoc.LineTypes; }
        }
        /// <summary>
        /// Zero or negative values are replaced by 0.1 before storing: setting -2 stores 0.1, while
        /// 0.5 is stored as is.
        /// </summary>
        [System.ComponentModel.Category("Default Runtime Attribute")]
        [System.ComponentModel.DefaultValue(1d)]
        [System.ComponentModel.Description("The default scale of line type.")]
        public double LineTypeScale
        {
            get { return vddoc.LineTypeScale; }
            set
            {
                if (value <= 0)
                    value = 0.1;
                vddoc.LineTypeScale = value;

            }
        }
        public bool LineWeightDisplay
        {
            get { return vddoc.LineWeightDisplay; }
            set { vddoc.LineWeightDisplay = value; }
        }
        public VectorDraw.Geometry.LUnits LinearUnit
        {
            get { return vddoc.lunits; }
            set { vddoc.lunits = value; }
        }
        public VectorDraw.Professional.Utilities.ProgressMeter ProgressMeter
        {
            get { return vddoc.MeterProgress; }
        }
        public bool MirrorText
        {
            get { return vddoc.MirrorText; }
            set { vddoc.MirrorText = value; }
        }
        public double MouseWheelZoomScale
        {
            get { return vddoc.MouseWheelZoomScale; }
            set { vddoc.MouseWheelZoomScale = value; }
        }
        public VectorDraw.Professional.vdObjects.vdDocument.OpenFlagsEnum Openflags
        {
            get { return vddoc.Openflags; }
            set { vddoc.Openflags = value; }
        }
        [System.ComponentModel.DefaultValue(false)]
        public bool OrthoMode
        {
            get { return vddoc.OrthoMode; }
            set { vddoc.OrthoMode = value; }
        }
        public VectorDraw.Geometry.OsnapMode OSnapMode
        {
            get { return vddoc.osnapMode; }
            set { vddoc.osnapMode = value; }
        }
        public VectorDraw.Geometry.Matrix Pixel2ViewMatrix
        {
            get { return vddoc.Pixel2ViewMatrix; }
        }

        /// <summary>
        /// Any exception while wrapping the palette is caught and turned into null, so callers must
        /// check for null.
        /// </summary>
        public DALSARIO.VectorDrawUtilities.Entity.VPalette Palette
        {
            get
            {
                try
                {
                    return new DALSARIO.VectorDrawUtilities.Entity.VPalette(vddoc.Palette);
                }
                catch (System.Exception)
                {
                    return null;
                }
            }
        }
        public bool PenCapsSquare
        {
            get { return vddoc.PenCapsSquare; }
            set { vddoc.PenCapsSquare = value; }
        }
        public VectorDraw.Render.vdRender.VdConstPerspectiveMod PerspectiveMode
        {
            get { return vddoc.PerspectiveMod; }
            set { vddoc.PerspectiveMod = value; }
        }
        public int PointStyleMode
        {
            get { return vddoc.PointStyleMode; }
            set { vddoc.PointStyleMode = value; }
        }
        public double PointStyleSize
        {
            get { return vddoc.PointStyleSize; }
            set { vddoc.PointStyleSize = value; }
        }
        public bool PolarTrack
        {
            get { return vddoc.PolarTrack; }
            set { vddoc.PolarTrack = value; }
        }
        public double PolarTrackAngle
        {
            get { return vddoc.PolarTrackAngle; }
            set { vddoc.PolarTrackAngle = value; }
        }
        public VectorDraw.Professional.Actions.ToolTipDisplayProps PolarTrackDispProps
        {
            get { return vddoc.PolarTrackDispProps; }
        }
        public VectorDraw.Render.vdRender.Mode RenderMode
        {
            get { return vddoc.RenderMode; }
            set { vddoc.RenderMode = value; }
        }
        public VectorDraw.Render.vdRender.RenderingQualityMode RenderQuality
        {
            get { return vddoc.RenderingQuality; }
            set { vddoc.RenderingQuality = value; }
        }
        public int PrimaryCount
        {
            get { return vddoc.PrimaryCount; }
        }
        /// <summary>
        /// Each get wraps the document's selections in a new VSelections.
        /// </summary>
        public DALSARIO.VectorDrawUtilities.Entity.VSelections Selections
        {
            get { return new DALSARIO.VectorDrawUtilities.Entity.VSelections(vddoc.Selections); }
        }
        [System.ComponentModel.Category("Run-time Attribute")]
        [System.ComponentModel.DefaultValue(true)]
        [System.ComponentModel.Description("Enable/Disable the visibility of WCS Axis icon. Valid values: 0,1,2,5,6.")]
        public bool ShowUCSAxis
        {
            get { return vddoc.ShowUCSAxis; }
            set { vddoc.ShowUCSAxis = value; }
        }
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DefaultValue(0d)]
        public double SnapAngle
        {
            get { return vddoc.SnapAngle; }
            set { vddoc.SnapAngle = value; }
        }
        /// <summary>
        /// Hidden from property grids by Browsable(false); serialization is decided by
        /// ShouldSerializeSnapBase below.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public DALSARIO.Geometry.Point3D SnapBase
        {
            get { return DALSARIO.VectorDrawUtilities.Convertor.GeometryConvert.FromValue(vddoc.SnapBase); }
            set { vddoc.SnapBase = DALSARIO.VectorDrawUtilities.Convertor.GeometryConvert.ToGPoint(value); }
        }
        /// <summary>
        /// Found by name through the component-model ShouldSerialize convention. It returns true
        /// only when SnapBase differs from Point3D.Empty, so a default snap base is not serialized.
        /// </summary>
        private bool ShouldSerializeSnapBase()
        {
            return SnapBase != DALSARIO.Geometry.Point3D.Empty;
        }
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DefaultValue(VectorDraw.Render.vdRender.VdConstSnapIso.SnapIsoPlaneLeft)]
        public VectorDraw.Render.vdRender.VdConstSnapIso SnapIso
        {
            get { return vddoc.SnapIso; }
            set { vddoc.SnapIso = value; }
        }
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DefaultValue(VectorDraw.Render.vdRender.VdConstSnapStyle.Standard)]
        public VectorDraw.Render.vdRender.VdConstSnapStyle SnapStyle
        {
            get { return vddoc.SnapStyle; }
            set { vddoc.SnapStyle = value; }
        }
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DefaultValue(false)]
        public bool SnapMode
        {
            get { return vddoc.SnapMode; }
            set { vddoc.SnapMode = value; }
        }

        public double SnapSpaceX
        {
            get { return vddoc.SnapSpaceX; }
            set { vddoc.SnapSpaceX = value; }
        }
        public double SnapSpaceY
        {
            get { return vddoc.SnapSpaceY; }
            set { vddoc.SnapSpaceY = value; }
        }

        /// <summary>
        /// The getter reads vddoc directly, while the setter does nothing when vddoc is null.
        /// </summary>
        public string SupportPath
        {
            get
            {
                return vddoc.SupportPath;
            }
            set
            {
                if (vddoc != null)
                {
                    vddoc.SupportPath = value;
                }
            }
        }
        /// <summary>
        /// Each get wraps the full text-style collection in a new VTextStyles, unlike
        /// GetUsedTextStyles, which covers only the styles in use.
        /// </summary>
        public DALSARIO.VectorDrawUtilities.Entity.VTextStyles TextStyles
        {
            get { return new DALSARIO.VectorDrawUtilities.Entity.VTextStyles(vddoc.TextStyles); }
        }
        public VectorDraw.Professional.Actions.ToolTipDisplayProps ToolTipDispProps
        {
            get { return vddoc.ToolTipDispProps; }
        }
        public string ToolTipText
        {
            get { return vddoc.ToolTipText; }
            set { vddoc.ToolTipText = value; }
        }
        public VectorDraw.Geometry.Matrix User2WorldMatrix
        {
            get { return vddoc.User2WorldMatrix; }
        }
        public VectorDraw.Geometry.Matrix View2PixelMatrix
        {
            get { return vddoc.View2PixelMatrix; }
        }
        public VectorDraw.Geometry.Matrix View2WorldMatrix
        {
            get { return vddoc.View2WorldMatrix; }
        }
        public VectorDraw.Geometry.Matrix World2UserMatrix
        {
            get { return vddoc.World2UserMatrix; }
            set { vddoc.World2UserMatrix = value; }
        }
        public VectorDraw.Geometry.Matrix World2PixelMatrix
        {
            get { return vddoc.World2PixelMatrix; }
        }
        public VectorDraw.Geometry.Matrix World2ViewMatrix
        {
            get { return vddoc.World2ViewMatrix; }
            set { vddoc.World2ViewMatrix = value; }
        }

        /// <summary>
        /// SaveAs overwrites this whenever it is given one of the six version constants, so a value
        /// set here survives only for other constants.
        /// </summary>
        public string Version
        {
            get { return vddoc.Version; }
            set { vddoc.Version = value; }
        }

        /// <summary>
        /// Converts between Point3D and gPoint on each get and set.
        /// </summary>
        public DALSARIO.Geometry.Point3D ViewCenter
        {
            get { return DALSARIO.VectorDrawUtilities.Convertor.GeometryConvert.FromValue(vddoc.ViewCenter); }
            set { vddoc.ViewCenter = DALSARIO.VectorDrawUtilities.Convertor.GeometryConvert.ToGPoint(value); }
        }
        public double ViewSize
        {
            get { return vddoc.ViewSize; }
            set { vddoc.ViewSize = value; }
        }
        #endregion

        #region dummy method
        /// <summary>
        /// Goes through the GridSpaceX and GridSpaceY properties, so it has the same effect as
        /// setting them one after the other.
        /// </summary>
        public void SetGridSpace(double x, double y)
        {
            this.GridSpaceX = x;
            this.GridSpaceY = y;
        }

        public string[] Recover(bool val)
        {
            return null;
        }
        #endregion
        /// <summary>
        /// The wrapped document that nearly every member reads or writes. It is public and
        /// writable, so reassigning it points this wrapper at another document, and outside code
        /// can use it to bypass the wrapper.
        /// </summary>
        public VectorDraw.Professional.vdObjects.vdDocument vddoc;
    }
}
