using System.Collections.Generic;

// Tables that table5A3RegionItem reads but whose rows (Table 5.A.3 for these regions and
// terrains) are not known here, so each list is empty: getData gives NaN for them, and
// getDataDischargeMethod for Lowlying has no row to read.
namespace DALSARIO.PondCAD.Engine.OSD_Simplified
{
    public class SteepSlopeRegion1
    {
        public List<table5A3Item> List { get; } = new List<table5A3Item>();
    }

    public class SteepSlopeRegion2
    {
        public List<table5A3Item> List { get; } = new List<table5A3Item>();
    }

    public class MildSlopeRegion4
    {
        public List<table5A3Item> List { get; } = new List<table5A3Item>();
    }

    public class MildSlopeRegion5
    {
        public List<table5A3Item> List { get; } = new List<table5A3Item>();
    }

    public class LowlyingDischarge
    {
        public List<table5A3Item> List { get; } = new List<table5A3Item>();
    }
}
