/*
 * Holds a list of 2D lines with a platform name, a lot number and three polygon indices; the
 * parameterless constructor starts it with an empty line list.
 */
using System.Collections.Generic;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWReport.CutSection;

public class CutLineSection
{
	public List<LineD> Lines { get; private set; }

	public string PlatformName { get; set; }

	public string LotNumber { get; set; }

    public int PolyIndex { get; set; }
    public int PrevPolyIndex { get; set; }
    public int NextPolyIndex { get; set; }

    public CutLineSection()
		: this(new List<LineD>())
	{
	}

	public CutLineSection(List<LineD> lines)
	{
		// The caller's list object itself is kept, so later changes to it show up in Lines.
		Lines = lines;
        // Both neighbour indices start at -1, while PolyIndex keeps its default of 0.
        PrevPolyIndex = -1;
        NextPolyIndex = -1;
    }
}
