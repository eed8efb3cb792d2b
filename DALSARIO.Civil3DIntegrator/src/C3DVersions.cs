/*
 * Enumerates Civil 3D versions in ascending release order; each Description holds the dotted
 * release text, since member names use underscores where the text has dots (ver2022_1_1 is
 * "2022.1.1").
 */
using System.ComponentModel;

namespace DALSARIO.Civil3DIntegrator
{
    public enum C3DVersions
    {
        [Description("2019")] ver2019,
        [Description("2020")] ver2020,
        [Description("2021")] ver2021,
        [Description("2022")] ver2022,
        [Description("2022.1")] ver2022_1,
        [Description("2022.1.1")] ver2022_1_1,
        [Description("2022.1.2")] ver2022_1_2,
        [Description("2022.1.3")] ver2022_1_3,
        [Description("2022.2")] ver2022_2,
        [Description("2023")] ver2023,
        [Description("2024")] ver2024
    }
}
