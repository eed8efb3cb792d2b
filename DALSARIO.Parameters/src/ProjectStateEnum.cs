namespace DALSARIO.Parameters
{
    public enum ProjectStateEnum
    {
        None,

        Pass,

        Fail,

        /// <summary>
        /// Initial is -999, kept apart from the other states, which count up from 0.
        /// </summary>
        Initial = -999,
        Analyzed,
        ParameterSet,
        // PondCAD: inputs changed since the last calculation, results missing, and the
        // module steps that the loaders read back.
        InputChanged,
        Incomplete,
        Catchment,
        Drain,
        Pond,
        PondSizing,
        PondDetailing,
        BasicCalculation,
        CalculatedPiping,
    }
}
