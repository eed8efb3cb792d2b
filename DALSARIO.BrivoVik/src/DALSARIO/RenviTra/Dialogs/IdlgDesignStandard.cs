/*
 * Contract for a disposable design-standard dialog: callers preselect values with SetSelection,
 * show it with ShowDialog, and after OK read back the location type, standard ID, road category
 * and terrain type.
 */
namespace DALSARIO.RenviTra.Dialogs
{
	using System;
    using System.Windows.Forms;
    using DALSARIO.BrivoVik;
    using DALSARIO.RenviTra.Engine;
    using DALSARIO.RenviTra.Engine.Standards;


    public interface IdlgDesignStandard : IDisposable
    {
        TypeOfLocation LocationType { get; }
        string DesignStandardID { get; }
        RoadCategory RoadCategory { get; }

        AreaTerrainType TerrainType { get; }


        FormStartPosition StartPosition { get; set; }
        DialogResult ShowDialog();
        void SetSelection(TypeOfLocation loc, string designID, RoadCategory cat, AreaTerrainType terrainType);

    }
}
