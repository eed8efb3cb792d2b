/*
 * Holds one settings object per group for the LoopWin, EW3D, PondCAD, SewNet, DraNet, Road, MiTS
 * and BioFD modules, plus general, report and export settings, and moves them to and from a single
 * binary stream. Serialize writes an Int32 version tag and then calls the layout method of that
 * number, where each group writes its own bytes in turn. Deserialize reads the tag and calls the
 * reader of the same number; on any exception it shows a dialog and falls back to LoadDefaults.
 * Older layouts name their groups in full, while newer ones call the previous layout and add their
 * groups at the end, so writer N and reader N must name the same groups in the same order.
 * MapLegacySewNetDiameters moves an older single SewNet diameter list into each pipe type and
 * fills pressures and thickness from a fixed table per material.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DALSARIO.Utilities.Interface;
using DALSARIO.Utilities;
using Parameter.PondCAD;
using DALSARIO.Parameters.SewNet;

namespace DALSARIO.Parameters
{
    /// <summary>
    /// Root settings object for every module. Each property is one settings group, and each group
    /// defaults, saves and loads itself. This class decides which groups exist and the byte order
    /// in which they are written and read.
    /// </summary>
    public class Parameter: IParameter<Parameter>, IPondCADParam
    {
        /// <summary>
        /// Construction order matters where one group is handed another. General must exist before
        /// PondCADMSMA2General is built, and SewNetPipeTypes must exist before SewNetDesign is
        /// built. Reordering these lines would pass null into those constructors.
        /// </summary>
        public Parameter()
        {
            // The order of lines in this constructor has no effect on saved files, because the
            // byte layout comes only from the SerializeN and DeserializeVerN methods. The
            // constructor does not call LoadDefaults on this object, so each group starts with
            // whatever its own constructor sets until LoadDefaults or Deserialize runs.
            General = new ParaGeneral();
            Report = new ParaReport();

            // Ten LoopWin groups are built here. Most of them are in the stream from early
            // versions, but LoopWinInputLimit is first written in version 23, LoopWinDetailLayers
            // in 24 and LoopWinColorMiTSLayers only in 47.
            LoopWinInputLimit = new LoopWin.InputLimit();
            LoopWinDrawing = new LoopWin.Drawing();
            LoopWinColorLayers = new LoopWin.ColorLayers();
            LoopWinPipeTypes = new LoopWin.PipeTypes();
            LoopWinBuildingTypes = new LoopWin.BuildingTypes();
            LoopWinAnalysis = new LoopWin.Analysis();
            LoopWinDesign = new LoopWin.Design();
            LoopWinReport = new LoopWin.ParaReport();
            LoopWinDetailLayers = new LoopWin.DetailLayers();
            LoopWinColorMiTSLayers = new LoopWin.ColorLayersMiTS();

            // EW3DAnalysis first appears in version 19 streams and EW3DRetainingStructures in 40.
            // EW3DGradientCategories is created here but is only written and read from version 50
            // on.
            EW3DColorLayers = new EW3D.ColorLayers();
            EW3DBankFactor = new EW3D.BankFactor();
            EW3DAnalysis = new EW3D.Analysis();
            EW3DTypicalSlope = new EW3D.TypicalSlope();
            EW3DDetail = new EW3D.Detail();
            EW3DRetainingStructures = new EW3D.RetainingStructures();
            EW3DGradientCategories = new EW3D.GradientCategories();

            // The PondCAD groups are spread across many versions. PondCADIDF and PondCADOSD are
            // read from version 6, the detailing and colour groups from 17, and most of the rest
            // are appended one per version from 26 on.
            PondCADIDF = new PondCAD.ParaIDF();
            PondCADOSD = new PondCAD.ParaOSD();
            PondCADOSDMethod = new PondCAD.ParaOSDMethod();
            PondCADOSDDetailing = new PondCAD.ParaOSDDetailing();
            PondCADColorLayers = new PondCAD.ColorLayers();

            // In the stream, PondCADPond and PondCADPondDetailing sit in the middle of the version
            // 21 to 25 layouts. The remaining groups in this block are each added at the tail of a
            // later chained version.
            PondCADPond = new PondCAD.ParaPond();
            PondCADPond_MSMA2 = new PondCAD.ParaPond_MSMA2();
            PondCADPondWaterProfile = new PondCAD.ParaPondWaterProfile();
            PondCADPondDetailing = new PondCAD.ParaPondDetailing();
            PondCADRWH = new PondCAD.ParaRWH();
            PondCADRWHDetailList = new PondCAD.ParaRWHDetailList();
            PondCADRWH_MSMA2_Method = new PondCAD.ParaRwhMSMA2Method();
            PondCADSedBasin = new PondCAD.ParaSedBasin();
            PondCADSedBasinDetailing = new PondCAD.ParaSedBasinDetailing();
            PondCADMSMA = new PondCAD.ParaDesignManual();
            PondCADData = new PondCAD.ParaData();

            // The MSMA2 report and general groups are written as separate steps, in versions 38
            // and 39. So a version 38 file restores the report group but leaves
            // PondCADMSMA2General as it was.
            PondCADMSMA2Report = new PondCAD.ParaReport_MSMA2();
            // This receives the same General instance that is held by the General property, not a
            // copy taken at this point.
            PondCADMSMA2General = new PondCAD.ParaGeneral_MSMA2(General);

            // Among the SewNet groups, the stream order is InputLimit, ColorLayers, PipeTypes,
            // RecommendedPEs, Design, Detail. ClashAnalysis, ColorMiTSLayers and QS come later as
            // appended steps.
            SewNetInputLimit = new SewNet.InputLimit();
            SewNetColorLayers = new SewNet.ColorLayers();
            SewNetColorMiTSLayers = new SewNet.ColorLayersMiTS();
            SewNetPipeTypes = new SewNet.PipeTypes();
            SewNetRecommendedPEs = new SewNet.RecommendedPEs();
            // SewNetDesign is given the pipe-type group, so SewNetPipeTypes has to be assigned
            // above this line.
            SewNetDesign = new SewNet.Design(SewNetPipeTypes);
            SewNetClashAnalysis = new SewNet.ClashAnalysis();
            SewNetDetail = new SewNet.Detail();
            SewNetQS = new SewNet.QS();

            // DraNet groups first appear in version 18, but only DraNetDesign and
            // DraNetDetailLayers. Version 19 drops them again, and from 20 on all five listed
            // before DraNetColorMiTSLayers are written together.
            DraNetInputLimit = new DraNet.InputLimit();
            DraNetColorLayers = new DraNet.ColorLayers();
            DraNetDrainTypes = new DraNet.Drain.DrainTypes();
            DraNetDesign = new DraNet.Design();
            DraNetDetailLayers = new DraNet.DetailLayers();
            DraNetColorMiTSLayers = new DraNet.ColorLayersMiTS();

            // The first four Road groups enter the stream together in version 25, in the same
            // order as built here. RoadLongSectDetailLayers and RoadCrossSectDetailLayers follow
            // in 29, RoadTable in 34, and the drain and kerb types in 45.
            RoadDesign = new Road.ParaRoad();
            RoadDetailing = new Road.ParaRoadDetailing();
            RoadColorLayers = new Road.ColorLayers();
            RoadDetailLayers = new Road.KeyPlanDetailLayers();
            RoadLongSectDetailLayers = new Road.LongSectDetailLayers();
            RoadCrossSectDetailLayers = new Road.CrossSectDetailLayers();
            RoadTable = new Road.ParaRoadTable();
            RoadDrainTypes = new Road.Drain.DrainTypes();
            RoadKerbTypes = new Road.Kerb.KerbTypes();

            // MiTSClashView is written from version 30, MiTSColorLayers from 31 and
            // MitsClashAnalysis from 46. A file older than 30 leaves all three untouched on load.
            MiTSClashView = new MiTS.Analysis();
            MiTSColorLayers = new MiTS.ColorLayers();
            MitsClashAnalysis = new MiTS.ClashAnalysisParam();

            // BioFDColorLayers is the only BioFD group and joins the stream in version 36.
            BioFDColorLayers = new BioFD.ColorLayers();

            // Export is constructed last and is also among the latest additions to the stream, at
            // version 49.
            Export = new ParaExport();
        }

        /// <summary>
        /// Resets every group by calling its own LoadDefaults. Deserialize also calls this after
        /// any failure, so it must reach each group that a load can leave half filled.
        /// </summary>
        public void LoadDefaults()
        {
            // General is reset here, before PondCADMSMA2General near the end of the PondCAD calls.
            // That order matters if the MSMA2 group reads the General instance it was given in the
            // constructor while it resets itself.
            General.LoadDefaults();
            Report.LoadDefaults();

            // The LoopWin resets follow the same order as the constructor. None of these groups is
            // handed another group here, so their relative order has no effect visible in this
            // code.
            LoopWinInputLimit.LoadDefaults();
            LoopWinDrawing.LoadDefaults();
            LoopWinColorLayers.LoadDefaults();
            LoopWinPipeTypes.LoadDefaults();
            LoopWinBuildingTypes.LoadDefaults();
            LoopWinAnalysis.LoadDefaults();
            LoopWinDesign.LoadDefaults();
            LoopWinReport.LoadDefaults();
            LoopWinDetailLayers.LoadDefaults();
            LoopWinColorMiTSLayers.LoadDefaults();

            // EW3D groups are reset in the order ColorLayers, BankFactor, Analysis, TypicalSlope,
            // Detail, RetainingStructures. That matches neither the stream order nor the
            // constructor in every place, which is harmless because each call only touches its own
            // group.
            EW3DColorLayers.LoadDefaults();
            EW3DBankFactor.LoadDefaults();
            EW3DAnalysis.LoadDefaults();
            EW3DTypicalSlope.LoadDefaults();
            EW3DDetail.LoadDefaults();
            EW3DRetainingStructures.LoadDefaults();

            PondCADIDF.LoadDefaults();
            PondCADOSD.LoadDefaults();
            PondCADOSDMethod.LoadDefaults();
            PondCADOSDDetailing.LoadDefaults();
            // PondCADPond is reset before PondCADPond_MSMA2 and the pond detailing groups. Each
            // reset is independent as far as this code shows.
            PondCADPond.LoadDefaults();
            PondCADPond_MSMA2.LoadDefaults();
            PondCADPondWaterProfile.LoadDefaults();
            PondCADPondDetailing.LoadDefaults();
            PondCADColorLayers.LoadDefaults();
            PondCADRWH.LoadDefaults();
            PondCADRWHDetailList.LoadDefaults();
            PondCADSedBasin.LoadDefaults();
            PondCADSedBasinDetailing.LoadDefaults();
            PondCADMSMA.LoadDefaults();
            PondCADData.LoadDefaults();

            // The two MSMA2 groups are reset last among the PondCAD calls, after every other
            // PondCAD group.
            PondCADMSMA2Report.LoadDefaults();
            PondCADMSMA2General.LoadDefaults();

            // SewNetPipeTypes is reset two lines before SewNetDesign. Since SewNetDesign holds
            // that same PipeTypes object, any defaults it derives from the pipe list see the
            // freshly reset list.
            SewNetInputLimit.LoadDefaults();
            SewNetColorLayers.LoadDefaults();
            SewNetPipeTypes.LoadDefaults();
            SewNetRecommendedPEs.LoadDefaults();
            SewNetDesign.LoadDefaults();
            SewNetClashAnalysis.LoadDefaults();
            SewNetDetail.LoadDefaults();
            SewNetQS.LoadDefaults();

            // DraNet resets run in the order InputLimit, ColorLayers, DrainTypes, Design,
            // DetailLayers, the same order in which the version 20+ layouts write these groups.
            DraNetInputLimit.LoadDefaults();
            DraNetColorLayers.LoadDefaults();
            DraNetDrainTypes.LoadDefaults();
            DraNetDesign.LoadDefaults();
            DraNetDetailLayers.LoadDefaults();

            // DraNetColorMiTSLayers is reset on its own after the other DraNet groups. It belongs
            // to the version 47 step rather than the main DraNet block of the stream.
            DraNetColorMiTSLayers.LoadDefaults();

            // The Road resets start with RoadColorLayers, unlike the constructor, which builds
            // RoadDesign first. Each call is self-contained, so either order gives the same
            // result.
            RoadColorLayers.LoadDefaults();
            RoadDesign.LoadDefaults();
            RoadDetailing.LoadDefaults();
            RoadDetailLayers.LoadDefaults();
            RoadLongSectDetailLayers.LoadDefaults();
            RoadCrossSectDetailLayers.LoadDefaults();
            RoadTable.LoadDefaults();
            RoadDrainTypes.LoadDefaults();
            RoadKerbTypes.LoadDefaults();

            // The three MiTS resets run here. Their groups are read from versions 30, 31 and 46,
            // so these defaults are what files older than those versions leave in place once a
            // failed load calls this method.
            MiTSClashView.LoadDefaults();
            MiTSColorLayers.LoadDefaults();
            MitsClashAnalysis.LoadDefaults();

            // Export is reset last. After a failed load of a version 49 or later file, this is the
            // line that restores it.
            Export.LoadDefaults();
        }

        // external parameter
        public IParaGeneral General { get; set; }
        /// <summary>
        /// Report is the second group of every layout, directly after General. So a reader always
        /// reads Report's bytes right after General's.
        /// </summary>
        public ParaReport Report { get; set; }
        /// <summary>
        /// Export is stored only from version 49 on. Loading an older file keeps whatever Export
        /// held before the call.
        /// </summary>
        public ParaExport Export { get; set; }

        // LoopWin parameter
        public LoopWin.InputLimit LoopWinInputLimit { get; set; }
        /// <summary>
        /// LoopWinDrawing is absent from version 1 to 8 streams. From version 9 it is read just
        /// before LoopWinColorLayers.
        /// </summary>
        public LoopWin.Drawing LoopWinDrawing { get; set; }
        public LoopWin.ColorLayers LoopWinColorLayers { get; set; }
        /// <summary>
        /// This group, SewNetColorMiTSLayers and DraNetColorMiTSLayers are added together in a
        /// single version 47 step, in that order.
        /// </summary>
        public LoopWin.ColorLayersMiTS LoopWinColorMiTSLayers { get; set; }
        public LoopWin.PipeTypes LoopWinPipeTypes { get; set; }
        /// <summary>
        /// LoopWinBuildingTypes enters the stream in version 10, between LoopWinPipeTypes and
        /// LoopWinAnalysis.
        /// </summary>
        public LoopWin.BuildingTypes LoopWinBuildingTypes { get; set; }
        public LoopWin.Analysis LoopWinAnalysis { get; set; }
        public LoopWin.Design LoopWinDesign { get; set; }
        public LoopWin.ParaReport LoopWinReport { get; set; }
        /// <summary>
        /// LoopWinDetailLayers closes the LoopWin block from version 24 on, right after
        /// LoopWinReport.
        /// </summary>
        public LoopWin.DetailLayers LoopWinDetailLayers { get; set; }

        // EW3D parameter
        public EW3D.ColorLayers EW3DColorLayers { get; set; }
        /// <summary>
        /// EW3DBankFactor is read from version 4 on. Its position after EW3DColorLayers holds in
        /// every later layout.
        /// </summary>
        public EW3D.BankFactor EW3DBankFactor { get; set; }
        public EW3D.Analysis EW3DAnalysis { get; set; }
        public EW3D.TypicalSlope EW3DTypicalSlope { get; set; }
        /// <summary>
        /// EW3DRetainingStructures is appended in version 40, far from the other EW3D groups in the
        /// byte order.
        /// </summary>
        public EW3D.RetainingStructures EW3DRetainingStructures { get; set; }
        public EW3D.Detail EW3DDetail { get; set; }
        /// <summary>
        /// EW3DGradientCategories is appended in version 50, the layout that Serialize writes now.
        /// </summary>
        public EW3D.GradientCategories EW3DGradientCategories { get; set; }

        // PondCAD parameter
        public PondCAD.ParaIDF PondCADIDF { get; set; }
        /// <summary>
        /// PondCADOSD, together with PondCADIDF, is one of the two PondCAD groups present since
        /// version 6.
        /// </summary>
        public PondCAD.ParaOSD PondCADOSD { get; set; }
        public PondCAD.ParaOSDMethod PondCADOSDMethod { get; set; }
        public PondCAD.ParaOSDDetailing PondCADOSDDetailing { get; set; }
        /// <summary>
        /// PondCADPond is read from version 21. A file from 20 or earlier leaves it unchanged.
        /// </summary>
        public PondCAD.ParaPond PondCADPond { get; set; }
        public PondCAD.ParaPond_MSMA2 PondCADPond_MSMA2 { get; set; }
        /// <summary>
        /// The water profile group is the first group appended by the chained layouts, in version
        /// 26.
        /// </summary>
        public PondCAD.ParaPondWaterProfile PondCADPondWaterProfile { get; set; }
        public PondCAD.ParaPondDetailing PondCADPondDetailing { get; set; }
        /// <summary>
        /// PondCADSedBasin is appended in version 33 and its detailing group in 35, with RoadTable
        /// between them in 34.
        /// </summary>
        public PondCAD.ParaSedBasin PondCADSedBasin { get; set; }
        public PondCAD.ParaSedBasinDetailing PondCADSedBasinDetailing { get; set; }
        public PondCAD.ColorLayers PondCADColorLayers { get; set; }
        /// <summary>
        /// PondCADRWH is appended in version 28. The detail list and MSMA2 method groups follow
        /// much later, in 43 and 44.
        /// </summary>
        public PondCAD.ParaRWH PondCADRWH { get; set; }
        public PondCAD.ParaRWHDetailList PondCADRWHDetailList { get; set; }
        public PondCAD.ParaRwhMSMA2Method PondCADRWH_MSMA2_Method { get; set; }
        /// <summary>
        /// PondCADData is read only from version 51 streams, the newest layout that
        /// DeserializeVer51 handles.
        /// </summary>
        public PondCAD.ParaData PondCADData { get; set; }
        public PondCAD.ParaDesignManual PondCADMSMA { get; set; }
        public PondCAD.ParaReport_MSMA2 PondCADMSMA2Report { get; set; }
        /// <summary>
        /// This object was built around the General instance held by this class. Replacing the
        /// General property later does not hand the new object to it, since only the constructor
        /// passes it in.
        /// </summary>
        public PondCAD.ParaGeneral_MSMA2 PondCADMSMA2General { get; set; }

        // SewNet parameter
        public SewNet.InputLimit SewNetInputLimit { get; set; }
        /// <summary>
        /// SewNetColorLayers was the first SewNet group in the stream, appended in version 11.
        /// SewNetInputLimit was later inserted before it in 15.
        /// </summary>
        public SewNet.ColorLayers SewNetColorLayers { get; set; }
        public SewNet.ColorLayersMiTS SewNetColorMiTSLayers { get; set; }
        public SewNet.PipeTypes SewNetPipeTypes { get; set; }
        /// <summary>
        /// SewNetRecommendedPEs is read from version 22, between SewNetPipeTypes and SewNetDesign.
        /// </summary>
        public SewNet.RecommendedPEs SewNetRecommendedPEs { get; set; }
        /// <summary>
        /// SewNetDesign also holds the legacy Diameters list that MapLegacySewNetDiameters moves
        /// into the pipe types.
        /// </summary>
        public SewNet.Design SewNetDesign { get; set; }
        public SewNet.ClashAnalysis SewNetClashAnalysis { get; set; }
        public SewNet.Detail SewNetDetail { get; set; }
        /// <summary>
        /// SewNetQS is appended alone in version 48.
        /// </summary>
        public SewNet.QS SewNetQS { get; set; }

        // DraNet parameter
        public DraNet.InputLimit DraNetInputLimit { get; set; }
        public DraNet.ColorLayers DraNetColorLayers { get; set; }
        public DraNet.ColorLayersMiTS DraNetColorMiTSLayers { get; set; }
        /// <summary>
        /// DraNetDrainTypes is read from version 20 as the third DraNet group. Road has its own
        /// DrainTypes group of a different namespace, RoadDrainTypes.
        /// </summary>
        public DraNet.Drain.DrainTypes DraNetDrainTypes { get; set; }
        public DraNet.Design DraNetDesign { get; set; }
        public DraNet.DetailLayers DraNetDetailLayers { get; set; }

        // Road parameter
        public Road.ParaRoad RoadDesign { get; set; }
        public Road.ColorLayers RoadColorLayers { get; set; }
        public Road.ParaRoadDetailing RoadDetailing { get; set; }
        public Road.KeyPlanDetailLayers RoadDetailLayers { get; set; }
        public Road.LongSectDetailLayers RoadLongSectDetailLayers { get; set; }
        public Road.CrossSectDetailLayers RoadCrossSectDetailLayers { get; set; }
        /// <summary>
        /// RoadTable is appended in version 34.
        /// </summary>
        public Road.ParaRoadTable RoadTable { get; set; }
        /// <summary>
        /// RoadDrainTypes and RoadKerbTypes are written and read as a pair in version 45, drain
        /// types first.
        /// </summary>
        public Road.Drain.DrainTypes RoadDrainTypes { get; set; }
        public Road.Kerb.KerbTypes RoadKerbTypes { get; set; }

        //MiTS parameter
        public MiTS.Analysis MiTSClashView { get; set; }
        public MiTS.ColorLayers MiTSColorLayers { get; set; }
        /// <summary>
        /// MitsClashAnalysis is appended in version 46, separately from the SewNet clash group read
        /// from version 27.
        /// </summary>
        public MiTS.ClashAnalysisParam MitsClashAnalysis { get; set; }

        /// <summary>
        /// BioFDColorLayers is appended in version 36.
        /// </summary>
        public BioFD.ColorLayers BioFDColorLayers { get; set; }

        /// <summary>
        /// This value is written as the first Int32 of the stream and picks the layout that
        /// Serialize writes. Raising it needs a matching SerializeN, a DeserializeVerN and a case
        /// in both switches. Otherwise files written now cannot be read back.
        /// </summary>
        internal int Version { get { return 50; } }
        /// <summary>
        /// Writes the version number and then the groups in the fixed order of that version. The
        /// reader has no field names or lengths, so the byte order must match DeserializeVer of the
        /// same number exactly.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            // BinaryWriter writes this Int32 as four bytes, and Deserialize reads it back with
            // ReadInt32 before anything else. The tag is therefore always the first four bytes of
            // a stream produced here.
            writer.Write(Version);
            // Because Version returns 50, only the case 50 branch runs today. The other cases
            // would run only if Version returned a different number.
            switch (Version)
            {
                // Writers exist only for 15 and above. Versions 1 to 14 can still be read by
                // Deserialize, but this code can no longer produce them.
                case 15:
                    Serialize15(writer);
                    break;
                case 16:
                    Serialize16(writer);
                    break;
                case 17:
                    Serialize17(writer);
                    break;
                case 18:
                    Serialize18(writer);
                    break;
                case 19:
                    Serialize19(writer);
                    break;
                case 20:
                    Serialize20(writer);
                    break;
                case 21:
                    Serialize21(writer);
                    break;
                case 22:
                    Serialize22(writer);
                    break;
                case 23:
                    Serialize23(writer);
                    break;
                case 24:
                    Serialize24(writer);
                    break;
                case 25:
                    Serialize25(writer);
                    break;
                case 26:
                    Serialize26(writer);
                    break;
                case 27:
                    Serialize27(writer);
                    break;
                case 28:
                    Serialize28(writer);
                    break;
                case 29:
                    Serialize29(writer);
                    break;
                case 30:
                    Serialize30(writer);
                    break;
                case 31:
                    Serialize31(writer);
                    break;
                case 32:
                    Serialize32(writer);
                    break;
                case 33:
                    Serialize33(writer);
                    break;
                case 34:
                    Serialize34(writer);
                    break;
                case 35:
                    Serialize35(writer);
                    break;
                case 36:
                    Serialize36(writer);
                    break;
                case 37:
                    Serialize37(writer);
                    break;
                case 38:
                    Serialize38(writer);
                    break;
                case 39:
                    Serialize39(writer);
                    break;
                case 40:
                    Serialize40(writer);
                    break;
                case 41:
                    Serialize41(writer);
                    break;
                case 42:
                    Serialize42(writer);
                    break;
                case 43:
                    Serialize43(writer);
                    break;
                case 44:
                    Serialize44(writer);
                    break;
                case 45:
                    Serialize45(writer);
                    break;
                case 46:
                    Serialize46(writer);
                    break;
                case 47:
                    Serialize47(writer);
                    break;
                case 48:
                    Serialize48(writer);
                    break;
                case 49:
                    Serialize49(writer);
                    break;
                // This is the branch taken now. The stream holds the tag 50 followed by 65 groups,
                // every group property of this class except PondCADData, which only the 51 layout
                // adds.
                case 50:
                    Serialize50(writer);
                    break;
                // Case 51 calls the same method as the default branch below, so any Version from
                // 51 upward writes the 51 layout.
                case 51:
                    Serialize51(writer);
                    break;
                // Any version without its own case falls back to the newest layout.
                default:
                    Serialize51(writer);
                    break;
            }
        }

        /// <summary>
        /// Versions 15 to 25 list every group in full. From 26 on, each version writes the previous
        /// version's layout and then appends only its new groups. A new group therefore always goes
        /// at the end of a new method, never into the middle of an older one.
        /// </summary>
        private void Serialize15(BinaryWriter writer)
        {
            // General comes first in every layout, so General.Deserialize is always the first
            // group read after the tag.
            General.Serialize(writer);
            Report.Serialize(writer);
            // The version 15 LoopWin block starts with LoopWinDrawing. LoopWinInputLimit has no
            // bytes here until version 23.
            LoopWinDrawing.Serialize(writer);
            LoopWinColorLayers.Serialize(writer);
            LoopWinPipeTypes.Serialize(writer);
            LoopWinBuildingTypes.Serialize(writer);
            LoopWinAnalysis.Serialize(writer);
            LoopWinDesign.Serialize(writer);
            LoopWinReport.Serialize(writer);

            // This layout has four EW3D groups. EW3DAnalysis is missing and only appears in 19.
            EW3DColorLayers.Serialize(writer);
            EW3DBankFactor.Serialize(writer);
            EW3DTypicalSlope.Serialize(writer);
            EW3DDetail.Serialize(writer);

            // Only two PondCAD groups are written here, and in 16 as well. The detailing and
            // colour groups arrive in 17.
            PondCADIDF.Serialize(writer);
            PondCADOSD.Serialize(writer);

            // SewNetInputLimit comes first in the SewNet block from this version on, which is what
            // sets this layout apart from the version 14 reader.
            SewNetInputLimit.Serialize(writer);
            SewNetColorLayers.Serialize(writer);
            SewNetPipeTypes.Serialize(writer);
            SewNetDesign.Serialize(writer);
        }

        /// <summary>
        /// The same as 15, with SewNetDetail appended.
        /// </summary>
        private void Serialize16(BinaryWriter writer)
        {
            General.Serialize(writer);
            Report.Serialize(writer);
            LoopWinDrawing.Serialize(writer);
            LoopWinColorLayers.Serialize(writer);
            LoopWinPipeTypes.Serialize(writer);
            LoopWinBuildingTypes.Serialize(writer);
            LoopWinAnalysis.Serialize(writer);
            LoopWinDesign.Serialize(writer);
            LoopWinReport.Serialize(writer);

            EW3DColorLayers.Serialize(writer);
            EW3DBankFactor.Serialize(writer);
            EW3DTypicalSlope.Serialize(writer);
            EW3DDetail.Serialize(writer);

            PondCADIDF.Serialize(writer);
            PondCADOSD.Serialize(writer);

            SewNetInputLimit.Serialize(writer);
            SewNetColorLayers.Serialize(writer);
            SewNetPipeTypes.Serialize(writer);
            SewNetDesign.Serialize(writer);
            // SewNetDetail is the last group of the stream, so version 16 differs from 15 only by
            // these trailing bytes.
            SewNetDetail.Serialize(writer);
        }

        /// <summary>
        /// Adds PondCADOSDDetailing and PondCADColorLayers between PondCADOSD and the SewNet
        /// groups. These are inserted, not appended, so this layout cannot be read as 16 plus
        /// extras.
        /// </summary>
        private void Serialize17(BinaryWriter writer)
        {
            General.Serialize(writer);
            Report.Serialize(writer);
            LoopWinDrawing.Serialize(writer);
            LoopWinColorLayers.Serialize(writer);
            LoopWinPipeTypes.Serialize(writer);
            LoopWinBuildingTypes.Serialize(writer);
            LoopWinAnalysis.Serialize(writer);
            LoopWinDesign.Serialize(writer);
            LoopWinReport.Serialize(writer);

            EW3DColorLayers.Serialize(writer);
            EW3DBankFactor.Serialize(writer);
            EW3DTypicalSlope.Serialize(writer);
            EW3DDetail.Serialize(writer);

            PondCADIDF.Serialize(writer);
            PondCADOSD.Serialize(writer);
            // Reading a 17 stream with the 16 layout would pass PondCADOSDDetailing's bytes to
            // SewNetInputLimit.Deserialize, because no lengths mark where a group ends.
            PondCADOSDDetailing.Serialize(writer);
            PondCADColorLayers.Serialize(writer);

            SewNetInputLimit.Serialize(writer);
            SewNetColorLayers.Serialize(writer);
            SewNetPipeTypes.Serialize(writer);
            SewNetDesign.Serialize(writer);
            SewNetDetail.Serialize(writer);
        }

        /// <summary>
        /// Adds DraNetDesign and DraNetDetailLayers after the SewNet groups.
        /// </summary>
        private void Serialize18(BinaryWriter writer)
        {
            General.Serialize(writer);
            Report.Serialize(writer);
            LoopWinDrawing.Serialize(writer);
            LoopWinColorLayers.Serialize(writer);
            LoopWinPipeTypes.Serialize(writer);
            LoopWinBuildingTypes.Serialize(writer);
            LoopWinAnalysis.Serialize(writer);
            LoopWinDesign.Serialize(writer);
            LoopWinReport.Serialize(writer);

            EW3DColorLayers.Serialize(writer);
            EW3DBankFactor.Serialize(writer);
            EW3DTypicalSlope.Serialize(writer);
            EW3DDetail.Serialize(writer);

            PondCADIDF.Serialize(writer);
            PondCADOSD.Serialize(writer);
            PondCADOSDDetailing.Serialize(writer);
            PondCADColorLayers.Serialize(writer);

            SewNetInputLimit.Serialize(writer);
            SewNetColorLayers.Serialize(writer);
            SewNetPipeTypes.Serialize(writer);
            SewNetDesign.Serialize(writer);
            SewNetDetail.Serialize(writer);

            // Only these two DraNet groups are written. DraNetInputLimit, DraNetColorLayers and
            // DraNetDrainTypes are not in a version 18 stream.
            DraNetDesign.Serialize(writer);
            DraNetDetailLayers.Serialize(writer);
        }

        /// <summary>
        /// Inserts EW3DAnalysis after EW3DBankFactor. This layout has no DraNet groups, unlike 18.
        /// </summary>
        private void Serialize19(BinaryWriter writer)
        {
            General.Serialize(writer);
            Report.Serialize(writer);
            LoopWinDrawing.Serialize(writer);
            LoopWinColorLayers.Serialize(writer);
            LoopWinPipeTypes.Serialize(writer);
            LoopWinBuildingTypes.Serialize(writer);
            LoopWinAnalysis.Serialize(writer);
            LoopWinDesign.Serialize(writer);
            LoopWinReport.Serialize(writer);

            EW3DColorLayers.Serialize(writer);
            EW3DBankFactor.Serialize(writer);
            // From this version on, EW3DAnalysis is the third EW3D group in every layout, which
            // moves every byte after it.
            EW3DAnalysis.Serialize(writer);
            EW3DTypicalSlope.Serialize(writer);
            EW3DDetail.Serialize(writer);

            PondCADIDF.Serialize(writer);
            PondCADOSD.Serialize(writer);
            PondCADOSDDetailing.Serialize(writer);
            PondCADColorLayers.Serialize(writer);

            // The stream ends with SewNetDetail again, as in 17, so a version 19 file carries no
            // DraNet data at all.
            SewNetInputLimit.Serialize(writer);
            SewNetColorLayers.Serialize(writer);
            SewNetPipeTypes.Serialize(writer);
            SewNetDesign.Serialize(writer);
            SewNetDetail.Serialize(writer);
        }

        /// <summary>
        /// The layout of 19 with five DraNet groups appended.
        /// </summary>
        private void Serialize20(BinaryWriter writer)
        {
            General.Serialize(writer);
            Report.Serialize(writer);
            LoopWinDrawing.Serialize(writer);
            LoopWinColorLayers.Serialize(writer);
            LoopWinPipeTypes.Serialize(writer);
            LoopWinBuildingTypes.Serialize(writer);
            LoopWinAnalysis.Serialize(writer);
            LoopWinDesign.Serialize(writer);
            LoopWinReport.Serialize(writer);

            EW3DColorLayers.Serialize(writer);
            EW3DBankFactor.Serialize(writer);
            EW3DAnalysis.Serialize(writer);
            EW3DTypicalSlope.Serialize(writer);
            EW3DDetail.Serialize(writer);

            PondCADIDF.Serialize(writer);
            PondCADOSD.Serialize(writer);
            PondCADOSDDetailing.Serialize(writer);
            PondCADColorLayers.Serialize(writer);

            SewNetInputLimit.Serialize(writer);
            SewNetColorLayers.Serialize(writer);
            SewNetPipeTypes.Serialize(writer);
            SewNetDesign.Serialize(writer);
            SewNetDetail.Serialize(writer);

            // The five DraNet groups are written in the order InputLimit, ColorLayers, DrainTypes,
            // Design, DetailLayers. Every later layout keeps this order.
            DraNetInputLimit.Serialize(writer);
            DraNetColorLayers.Serialize(writer);
            DraNetDrainTypes.Serialize(writer);
            DraNetDesign.Serialize(writer);
            DraNetDetailLayers.Serialize(writer);
        }

        /// <summary>
        /// Inserts PondCADPond and PondCADPondDetailing before PondCADColorLayers.
        /// </summary>
        private void Serialize21(BinaryWriter writer)
        {
            General.Serialize(writer);
            Report.Serialize(writer);
            LoopWinDrawing.Serialize(writer);
            LoopWinColorLayers.Serialize(writer);
            LoopWinPipeTypes.Serialize(writer);
            LoopWinBuildingTypes.Serialize(writer);
            LoopWinAnalysis.Serialize(writer);
            LoopWinDesign.Serialize(writer);
            LoopWinReport.Serialize(writer);

            EW3DColorLayers.Serialize(writer);
            EW3DBankFactor.Serialize(writer);
            EW3DAnalysis.Serialize(writer);
            EW3DTypicalSlope.Serialize(writer);
            EW3DDetail.Serialize(writer);

            PondCADIDF.Serialize(writer);
            PondCADOSD.Serialize(writer);
            PondCADOSDDetailing.Serialize(writer);
            // These two pond groups go between PondCADOSDDetailing and PondCADColorLayers, so the
            // SewNet and DraNet blocks move to later offsets than in 20.
            PondCADPond.Serialize(writer);
            PondCADPondDetailing.Serialize(writer);
            PondCADColorLayers.Serialize(writer);

            SewNetInputLimit.Serialize(writer);
            SewNetColorLayers.Serialize(writer);
            SewNetPipeTypes.Serialize(writer);
            SewNetDesign.Serialize(writer);
            SewNetDetail.Serialize(writer);

            DraNetInputLimit.Serialize(writer);
            DraNetColorLayers.Serialize(writer);
            DraNetDrainTypes.Serialize(writer);
            DraNetDesign.Serialize(writer);
            DraNetDetailLayers.Serialize(writer);
        }

        /// <summary>
        /// Inserts SewNetRecommendedPEs between SewNetPipeTypes and SewNetDesign.
        /// </summary>
        private void Serialize22(BinaryWriter writer)
        {
            General.Serialize(writer);
            Report.Serialize(writer);
            LoopWinDrawing.Serialize(writer);
            LoopWinColorLayers.Serialize(writer);
            LoopWinPipeTypes.Serialize(writer);
            LoopWinBuildingTypes.Serialize(writer);
            LoopWinAnalysis.Serialize(writer);
            LoopWinDesign.Serialize(writer);
            LoopWinReport.Serialize(writer);

            EW3DColorLayers.Serialize(writer);
            EW3DBankFactor.Serialize(writer);
            EW3DAnalysis.Serialize(writer);
            EW3DTypicalSlope.Serialize(writer);
            EW3DDetail.Serialize(writer);

            PondCADIDF.Serialize(writer);
            PondCADOSD.Serialize(writer);
            PondCADOSDDetailing.Serialize(writer);
            PondCADPond.Serialize(writer);
            PondCADPondDetailing.Serialize(writer);
            PondCADColorLayers.Serialize(writer);

            SewNetInputLimit.Serialize(writer);
            SewNetColorLayers.Serialize(writer);
            SewNetPipeTypes.Serialize(writer);
            // SewNetRecommendedPEs sits between the pipe types and the design group. Layouts 22 to
            // 25 and every chained layout keep it there.
            SewNetRecommendedPEs.Serialize(writer);
            SewNetDesign.Serialize(writer);
            SewNetDetail.Serialize(writer);

            DraNetInputLimit.Serialize(writer);
            DraNetColorLayers.Serialize(writer);
            DraNetDrainTypes.Serialize(writer);
            DraNetDesign.Serialize(writer);
            DraNetDetailLayers.Serialize(writer);
        }
        
        /// <summary>
        /// Inserts LoopWinInputLimit right after Report, which moves every later group.
        /// </summary>
        private void Serialize23(BinaryWriter writer)
        {
            General.Serialize(writer);
            Report.Serialize(writer);
            // This insertion is near the start, so every group except General and Report begins at
            // a different offset than in 22.
            LoopWinInputLimit.Serialize(writer);
            LoopWinDrawing.Serialize(writer);
            LoopWinColorLayers.Serialize(writer);
            LoopWinPipeTypes.Serialize(writer);
            LoopWinBuildingTypes.Serialize(writer);
            LoopWinAnalysis.Serialize(writer);
            LoopWinDesign.Serialize(writer);
            LoopWinReport.Serialize(writer);

            EW3DColorLayers.Serialize(writer);
            EW3DBankFactor.Serialize(writer);
            EW3DAnalysis.Serialize(writer);
            EW3DTypicalSlope.Serialize(writer);
            EW3DDetail.Serialize(writer);

            PondCADIDF.Serialize(writer);
            PondCADOSD.Serialize(writer);
            PondCADOSDDetailing.Serialize(writer);
            PondCADPond.Serialize(writer);
            PondCADPondDetailing.Serialize(writer);
            PondCADColorLayers.Serialize(writer);

            SewNetInputLimit.Serialize(writer);
            SewNetColorLayers.Serialize(writer);
            SewNetPipeTypes.Serialize(writer);
            SewNetRecommendedPEs.Serialize(writer);
            SewNetDesign.Serialize(writer);
            SewNetDetail.Serialize(writer);

            DraNetInputLimit.Serialize(writer);
            DraNetColorLayers.Serialize(writer);
            DraNetDrainTypes.Serialize(writer);
            DraNetDesign.Serialize(writer);
            DraNetDetailLayers.Serialize(writer);
        }

        /// <summary>
        /// Appends LoopWinDetailLayers to the LoopWin block.
        /// </summary>
        private void Serialize24(BinaryWriter writer)
        {
            General.Serialize(writer);
            Report.Serialize(writer);

            LoopWinInputLimit.Serialize(writer);
            LoopWinDrawing.Serialize(writer);
            LoopWinColorLayers.Serialize(writer);
            LoopWinPipeTypes.Serialize(writer);
            LoopWinBuildingTypes.Serialize(writer);
            LoopWinAnalysis.Serialize(writer);
            LoopWinDesign.Serialize(writer);
            LoopWinReport.Serialize(writer);
            // LoopWinDetailLayers closes the LoopWin block, before the first EW3D group.
            LoopWinDetailLayers.Serialize(writer);

            EW3DColorLayers.Serialize(writer);
            EW3DBankFactor.Serialize(writer);
            EW3DAnalysis.Serialize(writer);
            EW3DTypicalSlope.Serialize(writer);
            EW3DDetail.Serialize(writer);

            PondCADIDF.Serialize(writer);
            PondCADOSD.Serialize(writer);
            PondCADOSDDetailing.Serialize(writer);
            PondCADPond.Serialize(writer);
            PondCADPondDetailing.Serialize(writer);
            PondCADColorLayers.Serialize(writer);

            SewNetInputLimit.Serialize(writer);
            SewNetColorLayers.Serialize(writer);
            SewNetPipeTypes.Serialize(writer);
            SewNetRecommendedPEs.Serialize(writer);
            SewNetDesign.Serialize(writer);
            SewNetDetail.Serialize(writer);

            DraNetInputLimit.Serialize(writer);
            DraNetColorLayers.Serialize(writer);
            DraNetDrainTypes.Serialize(writer);
            DraNetDesign.Serialize(writer);
            DraNetDetailLayers.Serialize(writer);
        }

        /// <summary>
        /// Appends the four Road groups. This is the last full listing. Every later version chains
        /// onto it.
        /// </summary>
        private void Serialize25(BinaryWriter writer)
        {
            General.Serialize(writer);
            Report.Serialize(writer);

            LoopWinInputLimit.Serialize(writer);
            LoopWinDrawing.Serialize(writer);
            LoopWinColorLayers.Serialize(writer);
            LoopWinPipeTypes.Serialize(writer);
            LoopWinBuildingTypes.Serialize(writer);
            LoopWinAnalysis.Serialize(writer);
            LoopWinDesign.Serialize(writer);
            LoopWinReport.Serialize(writer);
            LoopWinDetailLayers.Serialize(writer);

            EW3DColorLayers.Serialize(writer);
            EW3DBankFactor.Serialize(writer);
            EW3DAnalysis.Serialize(writer);
            EW3DTypicalSlope.Serialize(writer);
            EW3DDetail.Serialize(writer);

            PondCADIDF.Serialize(writer);
            PondCADOSD.Serialize(writer);
            PondCADOSDDetailing.Serialize(writer);
            PondCADPond.Serialize(writer);
            PondCADPondDetailing.Serialize(writer);
            PondCADColorLayers.Serialize(writer);

            SewNetInputLimit.Serialize(writer);
            SewNetColorLayers.Serialize(writer);
            SewNetPipeTypes.Serialize(writer);
            SewNetRecommendedPEs.Serialize(writer);
            SewNetDesign.Serialize(writer);
            SewNetDetail.Serialize(writer);

            DraNetInputLimit.Serialize(writer);
            DraNetColorLayers.Serialize(writer);
            DraNetDrainTypes.Serialize(writer);
            DraNetDesign.Serialize(writer);
            DraNetDetailLayers.Serialize(writer);

            // These four Road groups make the 37th to 40th... in count: with them this layout
            // holds 37 groups, which is the base that versions 26 to 51 extend.
            RoadDesign.Serialize(writer);
            RoadDetailing.Serialize(writer);
            RoadColorLayers.Serialize(writer);
            RoadDetailLayers.Serialize(writer);
        }

        /// <summary>
        /// From here on, each method writes the previous layout first, so the stream for version N
        /// is the stream for N−1 followed by the new group.
        /// </summary>
        private void Serialize26(BinaryWriter writer)
        {
            Serialize25(writer);
            // Version 26 therefore holds 38 groups: the 37 of version 25 and then the water
            // profile.
            PondCADPondWaterProfile.Serialize(writer);
        }

        private void Serialize27(BinaryWriter writer)
        {
            Serialize26(writer);
            // This is the SewNet clash group, written far from the other SewNet groups because it
            // was appended rather than inserted.
            SewNetClashAnalysis.Serialize(writer);
        }

        private void Serialize28(BinaryWriter writer)
        {
            Serialize27(writer);
            // Appended as the 40th group of the stream.
            PondCADRWH.Serialize(writer);
        }

        private void Serialize29(BinaryWriter writer)
        {
            Serialize28(writer);
            // Two groups are added in one version step. DeserializeVer29 reads them in the same
            // order, long section first.
            RoadLongSectDetailLayers.Serialize(writer);
            RoadCrossSectDetailLayers.Serialize(writer);
        }

        private void Serialize30(BinaryWriter writer)
        {
            Serialize29(writer);
            // The first MiTS group. Versions before 30 carry no MiTS data.
            MiTSClashView.Serialize(writer);
        }

        private void Serialize31(BinaryWriter writer)
        {
            Serialize30(writer);
            // Version 31 ends with MiTSColorLayers. Version 32 adds nothing after it.
            MiTSColorLayers.Serialize(writer);
        }

        /// <summary>
        /// Version 32 writes nothing beyond 31, so its bytes are the same as the 31 layout.
        /// </summary>
        private void Serialize32(BinaryWriter writer)
        {
            Serialize31(writer);
        }

        private void Serialize33(BinaryWriter writer)
        {
            Serialize32(writer);
            // Chains through Serialize32. That writes exactly what Serialize31 writes, so the
            // bytes match DeserializeVer33, which chains through DeserializeVer31.
            PondCADSedBasin.Serialize(writer);
        }
        private void Serialize34(BinaryWriter writer)
        {
            Serialize33(writer);
            // RoadTable is appended here instead of being placed beside the other Road groups,
            // which keeps earlier layouts unchanged.
            RoadTable.Serialize(writer);
        }

        private void Serialize35(BinaryWriter writer)
        {
            Serialize34(writer);
            // The sediment basin detailing group follows RoadTable in the byte order.
            PondCADSedBasinDetailing.Serialize(writer);
        }

        private void Serialize36(BinaryWriter writer)
        {
            Serialize35(writer);
            // BioFDColorLayers joins the stream here.
            BioFDColorLayers.Serialize(writer);
        }

        private void Serialize37(BinaryWriter writer)
        {
            Serialize36(writer);
            // PondCADMSMA is appended on its own as version 37.
            PondCADMSMA.Serialize(writer);            
        }

        private void Serialize38(BinaryWriter writer)
        {
            Serialize37(writer);
            // The MSMA2 report group comes one version before the MSMA2 general group.
            PondCADMSMA2Report.Serialize(writer);
        }

        private void Serialize39(BinaryWriter writer)
        {
            Serialize38(writer);
            // Writes the MSMA2 general group's own bytes. General itself was already written at
            // the very start of the stream.
            PondCADMSMA2General.Serialize(writer);
        }

        private void Serialize40(BinaryWriter writer)
        {
            Serialize39(writer);
            // Appended as version 40.
            EW3DRetainingStructures.Serialize(writer);
        }

        private void Serialize41(BinaryWriter writer)
        {
            Serialize40(writer);
            // The MSMA2 pond group is written after the EW3D retaining structures group, not
            // beside PondCADPond.
            PondCADPond_MSMA2.Serialize(writer);
        }

        private void Serialize42(BinaryWriter writer)
        {
            Serialize41(writer);
            // Appended as version 42.
            PondCADOSDMethod.Serialize(writer);
        }

        private void Serialize43(BinaryWriter writer)
        {
            Serialize42(writer);
            // Appended as version 43.
            PondCADRWHDetailList.Serialize(writer);
        }

        private void Serialize44(BinaryWriter writer)
        {
            Serialize43(writer);
            // Appended as version 44, the last PondCAD group before the Road pair.
            PondCADRWH_MSMA2_Method.Serialize(writer);
        }

        private void Serialize45(BinaryWriter writer)
        {
            Serialize44(writer);
            // Drain types then kerb types. DeserializeVer45 reads them in this order.
            RoadDrainTypes.Serialize(writer);
            RoadKerbTypes.Serialize(writer);
        }

        private void Serialize46(BinaryWriter writer)
        {
            Serialize45(writer);
            // Appended as version 46.
            MitsClashAnalysis.Serialize(writer);
        }

        private void Serialize47(BinaryWriter writer)
        {
            Serialize46(writer);
            // Three MiTS colour groups are written in this fixed order: LoopWin, SewNet, DraNet.
            // Swapping any two would hand each group another's bytes on load.
            LoopWinColorMiTSLayers.Serialize(writer);
            SewNetColorMiTSLayers.Serialize(writer);
            DraNetColorMiTSLayers.Serialize(writer);
        }

        private void Serialize48(BinaryWriter writer)
        {
            Serialize47(writer);
            // Appended as version 48.
            SewNetQS.Serialize(writer);
        }

        private void Serialize49(BinaryWriter writer)
        {
            Serialize48(writer);
            // Export data is written near the end of the stream, although the constructor builds
            // Export as a top-level group.
            Export.Serialize(writer);
        }

        private void Serialize50(BinaryWriter writer)
        {
            Serialize49(writer);
            // This is the last group of the version 50 layout that Serialize writes now.
            EW3DGradientCategories.Serialize(writer);
        }

        /// <summary>
        /// Only the default branch reaches this method, because Version is fixed at 50.
        /// </summary>
        private void Serialize51(BinaryWriter writer)
        {
            Serialize50(writer);
            // PondCADData becomes the final group of a version 51 stream.
            PondCADData.Serialize(writer);
        }

        /// <summary>
        /// Reads the version tag and then the layout for that version. Groups that an older layout
        /// does not contain are not read and keep the values they already held. Callers that want
        /// defaults for them must set those first.
        /// </summary>
        public void Deserialize(BinaryReader reader)
        {
            // Any exception, including an unknown version or a stream that ends early, lands in
            // the catch block. Whatever was partly read is then replaced by defaults.
            try
            {
                // A stream shorter than four bytes makes this read throw, which is handled by the
                // catch below like any other failure.
                int ver = reader.ReadInt32();

                // Files written by Serialize now carry 50 and go to DeserializeVer50. Tags 1 to 14
                // come only from files this code no longer writes.
                switch (ver)
                {
                    // Versions 1 to 6 go through the short appending chain that begins in
                    // DeserializeVer1.
                    case 1:
                        DeserializeVer1(reader);
                        break;
                    case 2:
                        DeserializeVer2(reader);
                        break;
                    case 3:
                        DeserializeVer3(reader);
                        break;
                    case 4:
                        DeserializeVer4(reader);
                        break;
                    case 5:
                        DeserializeVer5(reader);
                        break;
                    case 6:
                        DeserializeVer6(reader);
                        break;
                    case 7:
                        DeserializeVer7(reader);
                        break;
                    case 8:
                        DeserializeVer8(reader);
                        break;
                    case 9:
                        DeserializeVer9(reader);
                        break;
                    case 10:
                        DeserializeVer10(reader);
                        break;
                    case 11:
                        DeserializeVer11(reader);
                        break;
                    case 12:
                        DeserializeVer12(reader);
                        break;
                    case 13:
                        DeserializeVer13(reader);
                        break;
                    case 14:
                        DeserializeVer14(reader);
                        break;
                    // Version 15 is the oldest layout that Serialize can also write, so from here
                    // on each reader has a matching writer in this class.
                    case 15:
                        DeserializeVer15(reader);
                        break;
                    case 16:
                        DeserializeVer16(reader);
                        break;
                    case 17:
                        DeserializeVer17(reader);
                        break;
                    case 18:
                        DeserializeVer18(reader);
                        break;
                    case 19:
                        DeserializeVer19(reader);
                        break;
                    case 20:
                        DeserializeVer20(reader);
                        break;
                    case 21:
                        DeserializeVer21(reader);
                        break;
                    case 22:
                        DeserializeVer22(reader);
                        break;
                    case 23:
                        DeserializeVer23(reader);
                        break;
                    case 24:
                        DeserializeVer24(reader);
                        break;
                    case 25:
                        DeserializeVer25(reader);
                        break;
                    case 26:
                        DeserializeVer26(reader);
                        break;
                    case 27:
                        DeserializeVer27(reader);
                        break;
                    case 28:
                        DeserializeVer28(reader);
                        break;
                    case 29:
                        DeserializeVer29(reader);
                        break;
                    case 30:
                        DeserializeVer30(reader);
                        break;
                    case 31:
                        DeserializeVer31(reader);
                        break;
                    case 32:
                        DeserializeVer32(reader);
                        break;
                    case 33:
                        DeserializeVer33(reader);
                        break;
                    case 34:
                        DeserializeVer34(reader);
                        break;
                    case 35:
                        DeserializeVer35(reader);
                        break;
                    case 36:
                        DeserializeVer36(reader);
                        break;
                    case 37:
                        DeserializeVer37(reader);
                        break;
                    case 38:
                        DeserializeVer38(reader);
                        break;
                    case 39:
                        DeserializeVer39(reader);
                        break;
                    case 40:
                        DeserializeVer40(reader);
                        break;
                    case 41:
                        DeserializeVer41(reader);
                        break;
                    case 42:
                        DeserializeVer42(reader);
                        break;
                    case 43:
                        DeserializeVer43(reader);
                        break;
                    case 44:
                        DeserializeVer44(reader);
                        break;
                    case 45:
                        DeserializeVer45(reader);
                        break;
                    case 46:
                        DeserializeVer46(reader);
                        break;
                    case 47:
                        DeserializeVer47(reader);
                        break;
                    case 48:
                        DeserializeVer48(reader);
                        break;
                    case 49:
                        DeserializeVer49(reader);
                        break;
                    // This is the case for every file saved with Version at 50.
                    case 50:
                        DeserializeVer50(reader);
                        break;
                    // A version 51 tag is read with the layout that also restores PondCADData.
                    case 51:
                        DeserializeVer51(reader);
                        break;
                    // Versions below 1 or above 51 end up in the catch below, not in partial
                    // reading.
                    default:
                        // The thrown exception is caught by the catch below in this same method,
                        // so it never reaches the caller. A rejected version is reported only by
                        // the dialog and the reset.
                        throw new SerializeVersionNotFound(ver);
                }
            }
            catch
            {
                // A message box is shown on failure, so this method expects to run where a UI
                // thread can display a dialog.
                System.Windows.Forms.MessageBox.Show(
                    "Parameter deserialization fails, default parameter will be loaded!");
                // Only the groups reset by LoadDefaults are restored. A group that LoadDefaults
                // does not cover keeps whatever was read before the failure.
                LoadDefaults();
            }
        }

        /// <summary>
        /// Versions 1 to 6 chain by appending. Version 7 restarts as a full listing because
        /// LoopWinAnalysis and LoopWinDesign sit in the middle of the stream.
        /// </summary>
        private void DeserializeVer1(BinaryReader reader)
        {
            // A version 1 stream holds just three groups. Every later group keeps the value it had
            // before the call.
            General.Deserialize(reader);
            Report.Deserialize(reader);
            LoopWinColorLayers.Deserialize(reader);
        }

        private void DeserializeVer2(BinaryReader reader)
        {
            DeserializeVer1(reader);
            // Version 2 reads the version 1 groups and then LoopWinPipeTypes.
            LoopWinPipeTypes.Deserialize(reader);
        }

        private void DeserializeVer3(BinaryReader reader)
        {
            DeserializeVer2(reader);
            // Reading version 4 runs 4 → 3 → 2 → 1 and reads six groups in total: General, Report,
            // LoopWinColorLayers, LoopWinPipeTypes, EW3DColorLayers and EW3DBankFactor.
            EW3DColorLayers.Deserialize(reader);
        }

        private void DeserializeVer4(BinaryReader reader)
        {
            DeserializeVer3(reader);
            // Appended as the sixth group, after EW3DColorLayers.
            EW3DBankFactor.Deserialize(reader);
        }

        private void DeserializeVer5(BinaryReader reader)
        {
            DeserializeVer4(reader);
            // Appended as the seventh group.
            EW3DTypicalSlope.Deserialize(reader);
        }

        private void DeserializeVer6(BinaryReader reader)
        {
            DeserializeVer5(reader);
            // Version 6 ends the chain with nine groups, the last two being PondCADIDF and
            // PondCADOSD.
            PondCADIDF.Deserialize(reader);
            PondCADOSD.Deserialize(reader);
        }

        /// <summary>
        /// A full listing. Adds LoopWinAnalysis and LoopWinDesign after LoopWinPipeTypes, compared
        /// with 6.
        /// </summary>
        private void DeserializeVer7(BinaryReader reader)
        {
            General.Deserialize(reader);
            Report.Deserialize(reader);
            LoopWinColorLayers.Deserialize(reader);
            LoopWinPipeTypes.Deserialize(reader);
            // These two groups sit between LoopWinPipeTypes and the EW3D block, which is why
            // version 7 cannot chain onto 6.
            LoopWinAnalysis.Deserialize(reader);
            LoopWinDesign.Deserialize(reader);

            EW3DColorLayers.Deserialize(reader);
            EW3DBankFactor.Deserialize(reader);
            EW3DTypicalSlope.Deserialize(reader);

            PondCADIDF.Deserialize(reader);
            PondCADOSD.Deserialize(reader);
        }

        /// <summary>
        /// The same as 7, plus LoopWinReport after LoopWinDesign.
        /// </summary>
        private void DeserializeVer8(BinaryReader reader)
        {
            General.Deserialize(reader);
            Report.Deserialize(reader);
            LoopWinColorLayers.Deserialize(reader);
            LoopWinPipeTypes.Deserialize(reader);
            LoopWinAnalysis.Deserialize(reader);
            LoopWinDesign.Deserialize(reader);
            // LoopWinReport closes the LoopWin block from version 8 on.
            LoopWinReport.Deserialize(reader);

            EW3DColorLayers.Deserialize(reader);
            EW3DBankFactor.Deserialize(reader);
            EW3DTypicalSlope.Deserialize(reader);

            PondCADIDF.Deserialize(reader);
            PondCADOSD.Deserialize(reader);
        }

        /// <summary>
        /// Inserts LoopWinDrawing before LoopWinColorLayers.
        /// </summary>
        private void DeserializeVer9(BinaryReader reader)
        {
            General.Deserialize(reader);
            Report.Deserialize(reader);
            // Files of version 8 and older leave LoopWinDrawing unchanged.
            LoopWinDrawing.Deserialize(reader);
            LoopWinColorLayers.Deserialize(reader);
            LoopWinPipeTypes.Deserialize(reader);
            LoopWinAnalysis.Deserialize(reader);
            LoopWinDesign.Deserialize(reader);
            LoopWinReport.Deserialize(reader);

            EW3DColorLayers.Deserialize(reader);
            EW3DBankFactor.Deserialize(reader);
            EW3DTypicalSlope.Deserialize(reader);

            PondCADIDF.Deserialize(reader);
            PondCADOSD.Deserialize(reader);
        }

        /// <summary>
        /// Inserts LoopWinBuildingTypes after LoopWinPipeTypes.
        /// </summary>
        private void DeserializeVer10(BinaryReader reader)
        {
            General.Deserialize(reader);
            Report.Deserialize(reader);
            LoopWinDrawing.Deserialize(reader);
            LoopWinColorLayers.Deserialize(reader);
            LoopWinPipeTypes.Deserialize(reader);
            // LoopWinBuildingTypes goes between the pipe types and the analysis group.
            LoopWinBuildingTypes.Deserialize(reader);
            LoopWinAnalysis.Deserialize(reader);
            LoopWinDesign.Deserialize(reader);
            LoopWinReport.Deserialize(reader);

            EW3DColorLayers.Deserialize(reader);
            EW3DBankFactor.Deserialize(reader);
            EW3DTypicalSlope.Deserialize(reader);
        
            PondCADIDF.Deserialize(reader);
            PondCADOSD.Deserialize(reader);
        }

        /// <summary>
        /// Appends SewNetColorLayers as the first SewNet group.
        /// </summary>
        private void DeserializeVer11(BinaryReader reader)
        {
            General.Deserialize(reader);
            Report.Deserialize(reader);
            LoopWinDrawing.Deserialize(reader);
            LoopWinColorLayers.Deserialize(reader);
            LoopWinPipeTypes.Deserialize(reader);
            LoopWinBuildingTypes.Deserialize(reader);
            LoopWinAnalysis.Deserialize(reader);
            LoopWinDesign.Deserialize(reader);
            LoopWinReport.Deserialize(reader);

            EW3DColorLayers.Deserialize(reader);
            EW3DBankFactor.Deserialize(reader);
            EW3DTypicalSlope.Deserialize(reader);

            PondCADIDF.Deserialize(reader);
            PondCADOSD.Deserialize(reader);

            // The SewNet block starts here with only the colour layers, so SewNetInputLimit,
            // SewNetPipeTypes and SewNetDesign keep their prior values for a version 11 file.
            SewNetColorLayers.Deserialize(reader);
        }

        /// <summary>
        /// Inserts EW3DDetail after EW3DTypicalSlope.
        /// </summary>
        private void DeserializeVer12(BinaryReader reader)
        {
            General.Deserialize(reader);
            Report.Deserialize(reader);
            LoopWinDrawing.Deserialize(reader);
            LoopWinColorLayers.Deserialize(reader);
            LoopWinPipeTypes.Deserialize(reader);
            LoopWinBuildingTypes.Deserialize(reader);
            LoopWinAnalysis.Deserialize(reader);
            LoopWinDesign.Deserialize(reader);
            LoopWinReport.Deserialize(reader);

            EW3DColorLayers.Deserialize(reader);
            EW3DBankFactor.Deserialize(reader);
            EW3DTypicalSlope.Deserialize(reader);
            // EW3DDetail is inserted ahead of the PondCAD groups, which moves PondCADIDF,
            // PondCADOSD and SewNetColorLayers later in the stream.
            EW3DDetail.Deserialize(reader);

            PondCADIDF.Deserialize(reader);
            PondCADOSD.Deserialize(reader);

            SewNetColorLayers.Deserialize(reader);
        }

        /// <summary>
        /// Appends SewNetPipeTypes.
        /// </summary>
        private void DeserializeVer13(BinaryReader reader)
        {
            General.Deserialize(reader);
            Report.Deserialize(reader);
            LoopWinDrawing.Deserialize(reader);
            LoopWinColorLayers.Deserialize(reader);
            LoopWinPipeTypes.Deserialize(reader);
            LoopWinBuildingTypes.Deserialize(reader);
            LoopWinAnalysis.Deserialize(reader);
            LoopWinDesign.Deserialize(reader);
            LoopWinReport.Deserialize(reader);

            EW3DColorLayers.Deserialize(reader);
            EW3DBankFactor.Deserialize(reader);
            EW3DTypicalSlope.Deserialize(reader);
            EW3DDetail.Deserialize(reader);

            PondCADIDF.Deserialize(reader);
            PondCADOSD.Deserialize(reader);

            SewNetColorLayers.Deserialize(reader);
            // Added at the tail in version 13.
            SewNetPipeTypes.Deserialize(reader);
        }

        /// <summary>
        /// Appends SewNetDesign.
        /// </summary>
        private void DeserializeVer14(BinaryReader reader)
        {
            General.Deserialize(reader);
            Report.Deserialize(reader);

            LoopWinDrawing.Deserialize(reader);
            LoopWinColorLayers.Deserialize(reader);
            LoopWinPipeTypes.Deserialize(reader);
            LoopWinBuildingTypes.Deserialize(reader);
            LoopWinAnalysis.Deserialize(reader);
            LoopWinDesign.Deserialize(reader);
            LoopWinReport.Deserialize(reader);

            EW3DColorLayers.Deserialize(reader);
            EW3DBankFactor.Deserialize(reader);
            EW3DTypicalSlope.Deserialize(reader);
            EW3DDetail.Deserialize(reader);

            PondCADIDF.Deserialize(reader);
            PondCADOSD.Deserialize(reader);

            SewNetColorLayers.Deserialize(reader);
            SewNetPipeTypes.Deserialize(reader);
            // Version 14 ends with SewNetDesign. SewNetDetail is not in this stream.
            SewNetDesign.Deserialize(reader);
        }

        /// <summary>
        /// Inserts SewNetInputLimit before SewNetColorLayers. From here on, the read order mirrors
        /// SerializeN of the same number.
        /// </summary>
        private void DeserializeVer15(BinaryReader reader)
        {
            General.Deserialize(reader);
            Report.Deserialize(reader);
            LoopWinDrawing.Deserialize(reader);
            LoopWinColorLayers.Deserialize(reader);
            LoopWinPipeTypes.Deserialize(reader);
            LoopWinBuildingTypes.Deserialize(reader);
            LoopWinAnalysis.Deserialize(reader);
            LoopWinDesign.Deserialize(reader);
            LoopWinReport.Deserialize(reader);

            EW3DColorLayers.Deserialize(reader);
            EW3DBankFactor.Deserialize(reader);
            EW3DTypicalSlope.Deserialize(reader);
            EW3DDetail.Deserialize(reader);

            PondCADIDF.Deserialize(reader);
            PondCADOSD.Deserialize(reader);

            // Reading SewNetInputLimit first is the only change from version 14.
            SewNetInputLimit.Deserialize(reader);
            SewNetColorLayers.Deserialize(reader);
            SewNetPipeTypes.Deserialize(reader);
            SewNetDesign.Deserialize(reader);
        }

        /// <summary>
        /// Must match Serialize16.
        /// </summary>
        private void DeserializeVer16(BinaryReader reader)
        {
            General.Deserialize(reader);
            Report.Deserialize(reader);
            LoopWinDrawing.Deserialize(reader);
            LoopWinColorLayers.Deserialize(reader);
            LoopWinPipeTypes.Deserialize(reader);
            LoopWinBuildingTypes.Deserialize(reader);
            LoopWinAnalysis.Deserialize(reader);
            LoopWinDesign.Deserialize(reader);
            LoopWinReport.Deserialize(reader);

            EW3DColorLayers.Deserialize(reader);
            EW3DBankFactor.Deserialize(reader);
            EW3DTypicalSlope.Deserialize(reader);
            EW3DDetail.Deserialize(reader);

            PondCADIDF.Deserialize(reader);
            PondCADOSD.Deserialize(reader);

            SewNetInputLimit.Deserialize(reader);
            SewNetColorLayers.Deserialize(reader);
            SewNetPipeTypes.Deserialize(reader);
            SewNetDesign.Deserialize(reader);
            // The only addition over version 15 is this trailing group.
            SewNetDetail.Deserialize(reader);
        }

        /// <summary>
        /// Must match Serialize17.
        /// </summary>
        private void DeserializeVer17(BinaryReader reader)
        {
            General.Deserialize(reader);
            Report.Deserialize(reader);
            LoopWinDrawing.Deserialize(reader);
            LoopWinColorLayers.Deserialize(reader);
            LoopWinPipeTypes.Deserialize(reader);
            LoopWinBuildingTypes.Deserialize(reader);
            LoopWinAnalysis.Deserialize(reader);
            LoopWinDesign.Deserialize(reader);
            LoopWinReport.Deserialize(reader);

            EW3DColorLayers.Deserialize(reader);
            EW3DBankFactor.Deserialize(reader);
            EW3DTypicalSlope.Deserialize(reader);
            EW3DDetail.Deserialize(reader);

            PondCADIDF.Deserialize(reader);
            PondCADOSD.Deserialize(reader);
            // These two PondCAD groups are read before the SewNet block, the same position that
            // Serialize17 writes them in.
            PondCADOSDDetailing.Deserialize(reader);
            PondCADColorLayers.Deserialize(reader);

            SewNetInputLimit.Deserialize(reader);
            SewNetColorLayers.Deserialize(reader);
            SewNetPipeTypes.Deserialize(reader);
            SewNetDesign.Deserialize(reader);
            SewNetDetail.Deserialize(reader);
        }

        /// <summary>
        /// Must match Serialize18, which ends with two DraNet groups only.
        /// </summary>
        private void DeserializeVer18(BinaryReader reader)
        {
            General.Deserialize(reader);
            Report.Deserialize(reader);
            LoopWinDrawing.Deserialize(reader);
            LoopWinColorLayers.Deserialize(reader);
            LoopWinPipeTypes.Deserialize(reader);
            LoopWinBuildingTypes.Deserialize(reader);
            LoopWinAnalysis.Deserialize(reader);
            LoopWinDesign.Deserialize(reader);
            LoopWinReport.Deserialize(reader);

            EW3DColorLayers.Deserialize(reader);
            EW3DBankFactor.Deserialize(reader);
            EW3DTypicalSlope.Deserialize(reader);
            EW3DDetail.Deserialize(reader);

            PondCADIDF.Deserialize(reader);
            PondCADOSD.Deserialize(reader);
            PondCADOSDDetailing.Deserialize(reader);
            PondCADColorLayers.Deserialize(reader);

            SewNetInputLimit.Deserialize(reader);
            SewNetColorLayers.Deserialize(reader);
            SewNetPipeTypes.Deserialize(reader);
            SewNetDesign.Deserialize(reader);
            SewNetDetail.Deserialize(reader);

            // For version 18, DraNetDesign comes right after SewNetDetail. DraNetInputLimit,
            // DraNetColorLayers and DraNetDrainTypes keep their prior values.
            DraNetDesign.Deserialize(reader);
            DraNetDetailLayers.Deserialize(reader);
        }

        /// <summary>
        /// Must match Serialize19, which has no DraNet groups.
        /// </summary>
        private void DeserializeVer19(BinaryReader reader)
        {
            General.Deserialize(reader);
            Report.Deserialize(reader);
            LoopWinDrawing.Deserialize(reader);
            LoopWinColorLayers.Deserialize(reader);
            LoopWinPipeTypes.Deserialize(reader);
            LoopWinBuildingTypes.Deserialize(reader);
            LoopWinAnalysis.Deserialize(reader);
            LoopWinDesign.Deserialize(reader);
            LoopWinReport.Deserialize(reader);

            EW3DColorLayers.Deserialize(reader);
            EW3DBankFactor.Deserialize(reader);
            // Like in Serialize19, EW3DAnalysis is read between the bank factor and the typical
            // slope groups.
            EW3DAnalysis.Deserialize(reader);
            EW3DTypicalSlope.Deserialize(reader);
            EW3DDetail.Deserialize(reader);

            PondCADIDF.Deserialize(reader);
            PondCADOSD.Deserialize(reader);
            PondCADOSDDetailing.Deserialize(reader);
            PondCADColorLayers.Deserialize(reader);

            SewNetInputLimit.Deserialize(reader);
            SewNetColorLayers.Deserialize(reader);
            SewNetPipeTypes.Deserialize(reader);
            SewNetDesign.Deserialize(reader);
            SewNetDetail.Deserialize(reader);
        }

        /// <summary>
        /// Must match Serialize20.
        /// </summary>
        private void DeserializeVer20(BinaryReader reader)
        {
            General.Deserialize(reader);
            Report.Deserialize(reader);
            LoopWinDrawing.Deserialize(reader);
            LoopWinColorLayers.Deserialize(reader);
            LoopWinPipeTypes.Deserialize(reader);
            LoopWinBuildingTypes.Deserialize(reader);
            LoopWinAnalysis.Deserialize(reader);
            LoopWinDesign.Deserialize(reader);
            LoopWinReport.Deserialize(reader);

            EW3DColorLayers.Deserialize(reader);
            EW3DBankFactor.Deserialize(reader);
            EW3DAnalysis.Deserialize(reader);
            EW3DTypicalSlope.Deserialize(reader);
            EW3DDetail.Deserialize(reader);

            PondCADIDF.Deserialize(reader);
            PondCADOSD.Deserialize(reader);
            PondCADOSDDetailing.Deserialize(reader);
            PondCADColorLayers.Deserialize(reader);

            SewNetInputLimit.Deserialize(reader);
            SewNetColorLayers.Deserialize(reader);
            SewNetPipeTypes.Deserialize(reader);
            SewNetDesign.Deserialize(reader);
            SewNetDetail.Deserialize(reader);

            // The five DraNet groups are read in the order used by every later layout.
            DraNetInputLimit.Deserialize(reader);
            DraNetColorLayers.Deserialize(reader);
            DraNetDrainTypes.Deserialize(reader);
            DraNetDesign.Deserialize(reader);
            DraNetDetailLayers.Deserialize(reader);
        }

        /// <summary>
        /// Must match Serialize21.
        /// </summary>
        private void DeserializeVer21(BinaryReader reader)
        {
            General.Deserialize(reader);
            Report.Deserialize(reader);
            LoopWinDrawing.Deserialize(reader);
            LoopWinColorLayers.Deserialize(reader);
            LoopWinPipeTypes.Deserialize(reader);
            LoopWinBuildingTypes.Deserialize(reader);
            LoopWinAnalysis.Deserialize(reader);
            LoopWinDesign.Deserialize(reader);
            LoopWinReport.Deserialize(reader);

            EW3DColorLayers.Deserialize(reader);
            EW3DBankFactor.Deserialize(reader);
            EW3DAnalysis.Deserialize(reader);
            EW3DTypicalSlope.Deserialize(reader);
            EW3DDetail.Deserialize(reader);

            PondCADIDF.Deserialize(reader);
            PondCADOSD.Deserialize(reader);
            PondCADOSDDetailing.Deserialize(reader);
            // The pond and pond detailing groups come before PondCADColorLayers, as in
            // Serialize21.
            PondCADPond.Deserialize(reader);
            PondCADPondDetailing.Deserialize(reader);
            PondCADColorLayers.Deserialize(reader);

            SewNetInputLimit.Deserialize(reader);
            SewNetColorLayers.Deserialize(reader);
            SewNetPipeTypes.Deserialize(reader);
            SewNetDesign.Deserialize(reader);
            SewNetDetail.Deserialize(reader);

            DraNetInputLimit.Deserialize(reader);
            DraNetColorLayers.Deserialize(reader);
            DraNetDrainTypes.Deserialize(reader);
            DraNetDesign.Deserialize(reader);
            DraNetDetailLayers.Deserialize(reader);
        }

        /// <summary>
        /// Must match Serialize22.
        /// </summary>
        private void DeserializeVer22(BinaryReader reader)
        {
            General.Deserialize(reader);
            Report.Deserialize(reader);
            LoopWinDrawing.Deserialize(reader);
            LoopWinColorLayers.Deserialize(reader);
            LoopWinPipeTypes.Deserialize(reader);
            LoopWinBuildingTypes.Deserialize(reader);
            LoopWinAnalysis.Deserialize(reader);
            LoopWinDesign.Deserialize(reader);
            LoopWinReport.Deserialize(reader);

            EW3DColorLayers.Deserialize(reader);
            EW3DBankFactor.Deserialize(reader);
            EW3DAnalysis.Deserialize(reader);
            EW3DTypicalSlope.Deserialize(reader);
            EW3DDetail.Deserialize(reader);

            PondCADIDF.Deserialize(reader);
            PondCADOSD.Deserialize(reader);
            PondCADOSDDetailing.Deserialize(reader);
            PondCADPond.Deserialize(reader);
            PondCADPondDetailing.Deserialize(reader);
            PondCADColorLayers.Deserialize(reader);

            SewNetInputLimit.Deserialize(reader);
            SewNetColorLayers.Deserialize(reader);
            SewNetPipeTypes.Deserialize(reader);
            // Read between the pipe types and the design group, mirroring Serialize22.
            SewNetRecommendedPEs.Deserialize(reader);
            SewNetDesign.Deserialize(reader);
            SewNetDetail.Deserialize(reader);

            DraNetInputLimit.Deserialize(reader);
            DraNetColorLayers.Deserialize(reader);
            DraNetDrainTypes.Deserialize(reader);
            DraNetDesign.Deserialize(reader);
            DraNetDetailLayers.Deserialize(reader);
        }
        
        /// <summary>
        /// Must match Serialize23, where LoopWinInputLimit follows Report.
        /// </summary>
        private void DeserializeVer23(BinaryReader reader)
        {
            General.Deserialize(reader);
            Report.Deserialize(reader);
            // Read right after Report, before the other LoopWin groups.
            LoopWinInputLimit.Deserialize(reader);
            LoopWinDrawing.Deserialize(reader);
            LoopWinColorLayers.Deserialize(reader);
            LoopWinPipeTypes.Deserialize(reader);
            LoopWinBuildingTypes.Deserialize(reader);
            LoopWinAnalysis.Deserialize(reader);
            LoopWinDesign.Deserialize(reader);
            LoopWinReport.Deserialize(reader);

            EW3DColorLayers.Deserialize(reader);
            EW3DBankFactor.Deserialize(reader);
            EW3DAnalysis.Deserialize(reader);
            EW3DTypicalSlope.Deserialize(reader);
            EW3DDetail.Deserialize(reader);

            PondCADIDF.Deserialize(reader);
            PondCADOSD.Deserialize(reader);
            PondCADOSDDetailing.Deserialize(reader);
            PondCADPond.Deserialize(reader);
            PondCADPondDetailing.Deserialize(reader);
            PondCADColorLayers.Deserialize(reader);

            SewNetInputLimit.Deserialize(reader);
            SewNetColorLayers.Deserialize(reader);
            SewNetPipeTypes.Deserialize(reader);
            SewNetRecommendedPEs.Deserialize(reader);
            SewNetDesign.Deserialize(reader);
            SewNetDetail.Deserialize(reader);

            DraNetInputLimit.Deserialize(reader);
            DraNetColorLayers.Deserialize(reader);
            DraNetDrainTypes.Deserialize(reader);
            DraNetDesign.Deserialize(reader);
            DraNetDetailLayers.Deserialize(reader);
        }

        /// <summary>
        /// Must match Serialize24.
        /// </summary>
        private void DeserializeVer24(BinaryReader reader)
        {
            General.Deserialize(reader);
            Report.Deserialize(reader);

            LoopWinInputLimit.Deserialize(reader);
            LoopWinDrawing.Deserialize(reader);
            LoopWinColorLayers.Deserialize(reader);
            LoopWinPipeTypes.Deserialize(reader);
            LoopWinBuildingTypes.Deserialize(reader);
            LoopWinAnalysis.Deserialize(reader);
            LoopWinDesign.Deserialize(reader);
            LoopWinReport.Deserialize(reader);
            // Read after LoopWinReport, closing the LoopWin block.
            LoopWinDetailLayers.Deserialize(reader);

            EW3DColorLayers.Deserialize(reader);
            EW3DBankFactor.Deserialize(reader);
            EW3DAnalysis.Deserialize(reader);
            EW3DTypicalSlope.Deserialize(reader);
            EW3DDetail.Deserialize(reader);

            PondCADIDF.Deserialize(reader);
            PondCADOSD.Deserialize(reader);
            PondCADOSDDetailing.Deserialize(reader);
            PondCADPond.Deserialize(reader);
            PondCADPondDetailing.Deserialize(reader);
            PondCADColorLayers.Deserialize(reader);

            SewNetInputLimit.Deserialize(reader);
            SewNetColorLayers.Deserialize(reader);
            SewNetPipeTypes.Deserialize(reader);
            SewNetRecommendedPEs.Deserialize(reader);
            SewNetDesign.Deserialize(reader);
            SewNetDetail.Deserialize(reader);

            DraNetInputLimit.Deserialize(reader);
            DraNetColorLayers.Deserialize(reader);
            DraNetDrainTypes.Deserialize(reader);
            DraNetDesign.Deserialize(reader);
            DraNetDetailLayers.Deserialize(reader);
        }

        /// <summary>
        /// Must match Serialize25. The chained versions below all build on this layout.
        /// </summary>
        private void DeserializeVer25(BinaryReader reader)
        {
            General.Deserialize(reader);
            Report.Deserialize(reader);

            LoopWinInputLimit.Deserialize(reader);
            LoopWinDrawing.Deserialize(reader);
            LoopWinColorLayers.Deserialize(reader);
            LoopWinPipeTypes.Deserialize(reader);
            LoopWinBuildingTypes.Deserialize(reader);
            LoopWinAnalysis.Deserialize(reader);
            LoopWinDesign.Deserialize(reader);
            LoopWinReport.Deserialize(reader);
            LoopWinDetailLayers.Deserialize(reader);

            EW3DColorLayers.Deserialize(reader);
            EW3DBankFactor.Deserialize(reader);
            EW3DAnalysis.Deserialize(reader);
            EW3DTypicalSlope.Deserialize(reader);
            EW3DDetail.Deserialize(reader);

            PondCADIDF.Deserialize(reader);
            PondCADOSD.Deserialize(reader);
            PondCADOSDDetailing.Deserialize(reader);
            PondCADPond.Deserialize(reader);
            PondCADPondDetailing.Deserialize(reader);
            PondCADColorLayers.Deserialize(reader);

            SewNetInputLimit.Deserialize(reader);
            SewNetColorLayers.Deserialize(reader);
            SewNetPipeTypes.Deserialize(reader);
            SewNetRecommendedPEs.Deserialize(reader);
            SewNetDesign.Deserialize(reader);
            SewNetDetail.Deserialize(reader);

            DraNetInputLimit.Deserialize(reader);
            DraNetColorLayers.Deserialize(reader);
            DraNetDrainTypes.Deserialize(reader);
            DraNetDesign.Deserialize(reader);
            DraNetDetailLayers.Deserialize(reader);

            // The four Road groups end the version 25 stream and are the last fully listed reads.
            RoadDesign.Deserialize(reader);
            RoadDetailing.Deserialize(reader);
            RoadColorLayers.Deserialize(reader);
            RoadDetailLayers.Deserialize(reader);
        }

        /// <summary>
        /// Each chained version reads the previous layout and then its own appended groups, in the
        /// same order that SerializeN writes them.
        /// </summary>
        private void DeserializeVer26(BinaryReader reader)
        {
            DeserializeVer25(reader);
            // For a version 26 file, the 37 groups of version 25 are read first and then this one.
            PondCADPondWaterProfile.Deserialize(reader);
        }

        private void DeserializeVer27(BinaryReader reader)
        {
            DeserializeVer26(reader);
            // A failure while reading any group earlier in the chain stops before this line, so
            // the clash group is left as it was until the catch in Deserialize resets it.
            SewNetClashAnalysis.Deserialize(reader);
        }

        private void DeserializeVer28(BinaryReader reader)
        {
            DeserializeVer27(reader);
            // Read as the 40th group.
            PondCADRWH.Deserialize(reader);
        }

        private void DeserializeVer29(BinaryReader reader)
        {
            DeserializeVer28(reader);
            // The long section group is read before the cross section group, in the same order as
            // Serialize29.
            RoadLongSectDetailLayers.Deserialize(reader);
            RoadCrossSectDetailLayers.Deserialize(reader);
        }

        private void DeserializeVer30(BinaryReader reader)
        {
            DeserializeVer29(reader);
            // Files older than version 30 leave this group as it was.
            MiTSClashView.Deserialize(reader);
        }

        private void DeserializeVer31(BinaryReader reader)
        {
            DeserializeVer30(reader);
            // Read as the last group of a version 31 stream.
            MiTSColorLayers.Deserialize(reader);
        }

        /// <summary>
        /// Version 32 carries no extra data, so its stream reads the same as 31.
        /// </summary>
        private void DeserializeVer32(BinaryReader reader)
        {
            DeserializeVer31(reader);
        }

        /// <summary>
        /// This chains to 31, not 32. The result is the same, because 32 adds no bytes.
        /// </summary>
        private void DeserializeVer33(BinaryReader reader)
        {
            DeserializeVer31(reader);
            // Read directly after MiTSColorLayers, since versions 31 and 32 end at the same byte.
            PondCADSedBasin.Deserialize(reader);
        }

        private void DeserializeVer34(BinaryReader reader)
        {
            DeserializeVer33(reader);
            // Read after the sediment basin group.
            RoadTable.Deserialize(reader);
        }

        private void DeserializeVer35(BinaryReader reader)
        {
            DeserializeVer34(reader);
            // Read as version 35's appended group.
            PondCADSedBasinDetailing.Deserialize(reader);
        }

        private void DeserializeVer36(BinaryReader reader)
        {
            DeserializeVer35(reader);
            // Read as version 36's appended group.
            BioFDColorLayers.Deserialize(reader);
        }

        private void DeserializeVer37(BinaryReader reader)
        {
            DeserializeVer36(reader);
            // Read as version 37's appended group.
            PondCADMSMA.Deserialize(reader);         
        }

        private void DeserializeVer38(BinaryReader reader)
        {
            DeserializeVer37(reader);
            // Read as version 38's appended group. The MSMA2 general group is not present yet.
            PondCADMSMA2Report.Deserialize(reader);

        }

        private void DeserializeVer39(BinaryReader reader)
        {
            DeserializeVer38(reader);
            // Reads the MSMA2 general group's own bytes into the object that shares the General
            // instance.
            PondCADMSMA2General.Deserialize(reader);

        }

        private void DeserializeVer40(BinaryReader reader)
        {
            DeserializeVer39(reader);
            // Read as version 40's appended group.
            EW3DRetainingStructures.Deserialize(reader);
        }

        private void DeserializeVer41(BinaryReader reader)
        {
            DeserializeVer40(reader);
            // Read as version 41's appended group.
            PondCADPond_MSMA2.Deserialize(reader);
        }
        
        private void DeserializeVer42(BinaryReader reader)
        {
            DeserializeVer41(reader);
            // Read as version 42's appended group.
            PondCADOSDMethod.Deserialize(reader);
        }

        private void DeserializeVer43(BinaryReader reader)
        {
            DeserializeVer42(reader);
            // Read as version 43's appended group.
            PondCADRWHDetailList.Deserialize(reader);
        }

        private void DeserializeVer44(BinaryReader reader)
        {
            DeserializeVer43(reader);
            // Read as version 44's appended group.
            PondCADRWH_MSMA2_Method.Deserialize(reader);
        }

        private void DeserializeVer45(BinaryReader reader)
        {
            DeserializeVer44(reader);
            // Drain types are read before kerb types, matching Serialize45.
            RoadDrainTypes.Deserialize(reader);
            RoadKerbTypes.Deserialize(reader);
        }

        private void DeserializeVer46(BinaryReader reader)
        {
            DeserializeVer45(reader);
            // Read as version 46's appended group.
            MitsClashAnalysis.Deserialize(reader);
        }

        private void DeserializeVer47(BinaryReader reader)
        {
            DeserializeVer46(reader);
            // The three MiTS colour groups must be read in the same LoopWin, SewNet, DraNet order
            // that Serialize47 writes them.
            LoopWinColorMiTSLayers.Deserialize(reader);
            SewNetColorMiTSLayers.Deserialize(reader);
            DraNetColorMiTSLayers.Deserialize(reader);
        }

        private void DeserializeVer48(BinaryReader reader)
        {
            DeserializeVer47(reader);
            // Read as version 48's appended group.
            SewNetQS.Deserialize(reader);
        }

        private void DeserializeVer49(BinaryReader reader)
        {
            DeserializeVer48(reader);
            // Read as version 49's appended group.
            Export.Deserialize(reader);
        }

        private void DeserializeVer50(BinaryReader reader)
        {
            DeserializeVer49(reader);
            // Read as the last group of a version 50 stream, the layout written now.
            EW3DGradientCategories.Deserialize(reader);
        }

        private void DeserializeVer51(BinaryReader reader)
        {
            DeserializeVer50(reader);
            // Read as the last group of a version 51 stream.
            PondCADData.Deserialize(reader);
        }

        /// <summary>
        /// Copies this instance's values into target. The direction is this → target.
        /// </summary>
        public void CopyTo(Parameter target)
        {
            // CopyTo and CopyFrom call the same Copy.CopyObject routine with the two arguments
            // swapped, so they differ only in direction.
            Copy.CopyObject(this, target);
        }

        /// <summary>
        /// The reverse of CopyTo: source → this.
        /// </summary>
        public void CopyFrom(Parameter source)
        {
            // The arguments are swapped relative to CopyTo, so this object is the one written to.
            Copy.CopyObject(source, this);
        }

        /// <summary>
        /// Map legacy SewNet design diameters to layer-specific list
        /// </summary>
        /// <param name="silent">suppress the message about missing force main values</param>
        /// <returns>true if legacy diameters were found and mapped</returns>
        public bool MapLegacySewNetDiameters(bool silent = true)
        {
            // This reads the legacy list from SewNetDesign. Data from before per-material lists
            // existed keeps its diameters here.
            var oldDiameters = SewNetDesign.Diameters;

            // An empty legacy list means nothing needs moving. The method then returns false and
            // changes nothing. Because the list is cleared below, a second call also returns
            // false.
            if (oldDiameters.Any())
            {
                // update minimum manhole dimeter for old data
                oldDiameters.ForEach(d =>
                {
                    // The minimum manhole diameter is picked by inner pipe diameter band: below
                    // 300 → 1200, below 525 → 1350, below 820 → 1500, otherwise 1800. For example,
                    // a 450 pipe gets 1350 and an 820 pipe gets 1800.
                    if (d.InnerPipeDiameter < 300) d.MinManholeDiameter = 1200;
                    else if (d.InnerPipeDiameter < 525) d.MinManholeDiameter = 1350;
                    else if (d.InnerPipeDiameter < 820) d.MinManholeDiameter = 1500;
                    else d.MinManholeDiameter = 1800;
                });

                // move old design diameters to pipe type list
                SewNetPipeTypes.PipesList.ForEach(t => { t.Diameters = oldDiameters.Select(d => d.CreateClone()).ToList(); });

                // update the data with default values
                var find = false;
                // Each pipe type gets its own copies of the legacy entries, so the defaults of one
                // material do not overwrite those of another.
                foreach (var pt in SewNetPipeTypes.PipesList)
                {
                    // The flag becomes true if any pipe type has an unknown material name, or if
                    // any of its diameters has no default row.
                    var fpt = GetLegacyDiameterDefaults(pt);
                    // A null result means the material name has no table. UpdatePipeType is then
                    // skipped and that type's cloned legacy values stay as they are. The |=
                    // operator evaluates UpdatePipeType even when find is already true, so later
                    // pipe types still receive their defaults.
                    if (fpt == null) find = true;
                    else find |= UpdatePipeType(pt, fpt);
                }

                // clear the old design diameters
                oldDiameters.Clear();

                // The missing-value warning is shown only when silent is false. The method still
                // returns true, because the legacy data was moved either way.
                if (find && !silent) System.Windows.Forms.MessageBox.Show(
                    "Parameter values for force main are missing. Kindly provide values under options->parameter->material->pipe type & options->parameter->design->diameter if force main design is required.");

                // By now each legacy entry has had its MinManholeDiameter overwritten, and each
                // pipe type's Diameters list has been replaced by clones of the legacy entries
                // with defaults applied where a table row matched.
                return true;
            }

            // Reached only when the legacy list is empty. Neither the pipe types nor SewNetDesign
            // have been touched.
            return false;
        }

        /// <summary>
        /// [Get the default diameter data of a legacy pipe type]
        /// </summary>
        /// <param name="type">pipe type</param>
        /// <returns>default diameters, or null for an unknown pipe type</returns>
        private static List<DiameterSet> GetLegacyDiameterDefaults(PipeType type)
        {
            // Matching uses the exact, case-sensitive type string. Any other name returns null,
            // and the caller counts that as missing force-main data. Each call builds fresh lists,
            // so callers may change the rows they get back.
            switch (type.Type)
            {
                // In this table, Thickness is InnerPipeDiameter / 6 (for example, 150 / 6 = 25.00)
                // and burst pressure is 1.5 × normal (3.333 × 1.5 ≈ 5.000).
                case "Vitrified Clay (VC)":
                    // Every table in this method lists the same seven sizes, from 150 to 300 in
                    // steps of 25. So a legacy diameter such as 375 never finds a default row and
                    // is reported as missing.
                    return new List<DiameterSet>
                    {
                        new DiameterSet {InnerPipeDiameter = 150.00, NormalDesignPressure = 3.333, BurstDesignPressure = 5.000, Thickness = 25.00},
                        new DiameterSet {InnerPipeDiameter = 175.00, NormalDesignPressure = 3.333, BurstDesignPressure = 5.000, Thickness = 29.17},
                        new DiameterSet {InnerPipeDiameter = 200.00, NormalDesignPressure = 3.333, BurstDesignPressure = 5.000, Thickness = 33.33},
                        new DiameterSet {InnerPipeDiameter = 225.00, NormalDesignPressure = 3.333, BurstDesignPressure = 5.000, Thickness = 37.50},
                        new DiameterSet {InnerPipeDiameter = 250.00, NormalDesignPressure = 3.333, BurstDesignPressure = 5.000, Thickness = 41.67},
                        new DiameterSet {InnerPipeDiameter = 275.00, NormalDesignPressure = 3.333, BurstDesignPressure = 5.000, Thickness = 45.83},
                        new DiameterSet {InnerPipeDiameter = 300.00, NormalDesignPressure = 3.333, BurstDesignPressure = 5.000, Thickness = 50.00}
                    };
                // Both pressures are the same on all seven RC rows. Only the thickness changes,
                // from 40.00 at 150 to 51.00 at 300.
                case "Reinforced Concrete (RC)":
                    return new List<DiameterSet>
                    {
                        new DiameterSet {InnerPipeDiameter = 150.00, NormalDesignPressure = 0.5, BurstDesignPressure = 0.76, Thickness = 40.00},
                        new DiameterSet {InnerPipeDiameter = 175.00, NormalDesignPressure = 0.5, BurstDesignPressure = 0.76, Thickness = 41.67},
                        new DiameterSet {InnerPipeDiameter = 200.00, NormalDesignPressure = 0.5, BurstDesignPressure = 0.76, Thickness = 43.33},
                        new DiameterSet {InnerPipeDiameter = 225.00, NormalDesignPressure = 0.5, BurstDesignPressure = 0.76, Thickness = 45.00},
                        new DiameterSet {InnerPipeDiameter = 250.00, NormalDesignPressure = 0.5, BurstDesignPressure = 0.76, Thickness = 47.00},
                        new DiameterSet {InnerPipeDiameter = 275.00, NormalDesignPressure = 0.5, BurstDesignPressure = 0.76, Thickness = 49.00},
                        new DiameterSet {InnerPipeDiameter = 300.00, NormalDesignPressure = 0.5, BurstDesignPressure = 0.76, Thickness = 51.00}
                    };
                // Burst pressure is 1.5 × normal on each row. For example, 71.11 × 1.5 ≈ 106.67.
                case "Cast Iron (CI)":
                    // Normal pressure falls as the diameter grows, from 71.11 at 150 to 53.33 at
                    // 300, while thickness rises from 40.00 to 60.00.
                    return new List<DiameterSet>
                    {
                        new DiameterSet {InnerPipeDiameter = 150.00, NormalDesignPressure = 71.11, BurstDesignPressure = 106.67, Thickness = 40.00},
                        new DiameterSet {InnerPipeDiameter = 175.00, NormalDesignPressure = 65.19, BurstDesignPressure = 97.78, Thickness = 42.50},
                        new DiameterSet {InnerPipeDiameter = 200.00, NormalDesignPressure = 59.26, BurstDesignPressure = 88.89, Thickness = 45.00},
                        new DiameterSet {InnerPipeDiameter = 225.00, NormalDesignPressure = 57.78, BurstDesignPressure = 86.67, Thickness = 48.75},
                        new DiameterSet {InnerPipeDiameter = 250.00, NormalDesignPressure = 56.30, BurstDesignPressure = 84.44, Thickness = 52.50},
                        new DiameterSet {InnerPipeDiameter = 275.00, NormalDesignPressure = 54.83, BurstDesignPressure = 82.22, Thickness = 56.25},
                        new DiameterSet {InnerPipeDiameter = 300.00, NormalDesignPressure = 53.33, BurstDesignPressure = 80.00, Thickness = 60.00}
                    };
                // The HDPE normal pressure is not monotonic: it rises to 2.81 at 225 and then
                // falls to 2.67 at 300, while thickness keeps growing.
                case "HDPE":
                    return new List<DiameterSet>
                    {
                        new DiameterSet {InnerPipeDiameter = 150.00, NormalDesignPressure = 2.56, BurstDesignPressure = 3.83, Thickness = 11.50},
                        new DiameterSet {InnerPipeDiameter = 175.00, NormalDesignPressure = 2.64, BurstDesignPressure = 3.96, Thickness = 14.50},
                        new DiameterSet {InnerPipeDiameter = 200.00, NormalDesignPressure = 2.73, BurstDesignPressure = 4.09, Thickness = 17.50},
                        new DiameterSet {InnerPipeDiameter = 225.00, NormalDesignPressure = 2.81, BurstDesignPressure = 4.22, Thickness = 19.00},
                        new DiameterSet {InnerPipeDiameter = 250.00, NormalDesignPressure = 2.76, BurstDesignPressure = 4.15, Thickness = 21.00},
                        new DiameterSet {InnerPipeDiameter = 275.00, NormalDesignPressure = 2.72, BurstDesignPressure = 4.07, Thickness = 22.50},
                        new DiameterSet {InnerPipeDiameter = 300.00, NormalDesignPressure = 2.67, BurstDesignPressure = 4.00, Thickness = 24.00}
                    };
                // Both pressures are the same on every UPVC row, and thickness grows from 9.50 at
                // 150 to 16.35 at 300.
                case "UPVC":
                    return new List<DiameterSet>
                    {
                        new DiameterSet {InnerPipeDiameter = 150.00, NormalDesignPressure = 2.89, BurstDesignPressure = 4.33, Thickness = 9.50},
                        new DiameterSet {InnerPipeDiameter = 175.00, NormalDesignPressure = 2.89, BurstDesignPressure = 4.33, Thickness = 10.03},
                        new DiameterSet {InnerPipeDiameter = 200.00, NormalDesignPressure = 2.89, BurstDesignPressure = 4.33, Thickness = 10.57},
                        new DiameterSet {InnerPipeDiameter = 225.00, NormalDesignPressure = 2.89, BurstDesignPressure = 4.33, Thickness = 11.10},
                        new DiameterSet {InnerPipeDiameter = 250.00, NormalDesignPressure = 2.89, BurstDesignPressure = 4.33, Thickness = 12.85},
                        new DiameterSet {InnerPipeDiameter = 275.00, NormalDesignPressure = 2.89, BurstDesignPressure = 4.33, Thickness = 14.60},
                        new DiameterSet {InnerPipeDiameter = 300.00, NormalDesignPressure = 2.89, BurstDesignPressure = 4.33, Thickness = 16.35}
                    };
                // Normal pressure falls from 14.00 to 7.00 across the seven sizes, and burst is
                // 1.5 × normal. For example, 14.00 × 1.5 = 21.00.
                case "Ductile Iron (DI)":
                    // Thickness is 30.00 on every DI row. Only the pressures vary with diameter.
                    return new List<DiameterSet>
                    {
                        new DiameterSet {InnerPipeDiameter = 150.00, NormalDesignPressure = 14.00, BurstDesignPressure = 21.00, Thickness = 30.00},
                        new DiameterSet {InnerPipeDiameter = 175.00, NormalDesignPressure = 12.83, BurstDesignPressure = 19.25, Thickness = 30.00},
                        new DiameterSet {InnerPipeDiameter = 200.00, NormalDesignPressure = 11.67, BurstDesignPressure = 17.50, Thickness = 30.00},
                        new DiameterSet {InnerPipeDiameter = 225.00, NormalDesignPressure = 10.50, BurstDesignPressure = 15.75, Thickness = 30.00},
                        new DiameterSet {InnerPipeDiameter = 250.00, NormalDesignPressure = 9.33, BurstDesignPressure = 14.00, Thickness = 30.00},
                        new DiameterSet {InnerPipeDiameter = 275.00, NormalDesignPressure = 8.17, BurstDesignPressure = 12.25, Thickness = 30.00},
                        new DiameterSet {InnerPipeDiameter = 300.00, NormalDesignPressure = 7.00, BurstDesignPressure = 10.50, Thickness = 30.00}
                    };
                // Returning null here leaves the choice to the caller, which counts the type as
                // missing data instead of throwing.
                default:
                    return null;
            }
        }

        /// <summary>
        /// [Update the pipe type data with default values]
        /// </summary>
        /// <param name="type">pipe type to update</param>
        /// <param name="defaults">default diameter data</param>
        /// <returns>true if a diameter had no default value</returns>
        private static bool UpdatePipeType(PipeType type, List<DiameterSet> defaults)
        {
            // Diameters of this pipe type that have no default keep their existing pressures and
            // thickness. Only the returned flag reports them.
            var failed = false;

            // When called from MapLegacySewNetDiameters, this list is the set of fresh clones just
            // assigned to the pipe type, so the changes below do not reach the legacy entries or
            // other pipe types.
            foreach (var diameter in type.Diameters)
            {
                // The match uses exact double equality on InnerPipeDiameter, so 150.0 matches but
                // 150.5 does not. SingleOrDefault throws if two default rows share a diameter, so
                // each defaults table must list each size only once.
                var found = defaults.SingleOrDefault(d => d.InnerPipeDiameter == diameter.InnerPipeDiameter);
                // A missing row only raises the flag, and the loop goes on. For example, a type
                // holding 150 and 400 gets 150's defaults and returns true because of 400.
                if (found == null) failed = true;
                else
                {
                    // Only the two pressures and the thickness are copied. InnerPipeDiameter and
                    // the MinManholeDiameter set earlier from the diameter bands stay as they
                    // were.
                    diameter.NormalDesignPressure = found.NormalDesignPressure;
                    diameter.BurstDesignPressure = found.BurstDesignPressure;
                    diameter.Thickness = found.Thickness;
                }
            }

            // True if at least one diameter had no matching row. False for an empty Diameters list
            // or one where every size matched.
            return failed;
        }
    }
}
