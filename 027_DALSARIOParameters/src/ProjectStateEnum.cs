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
    }
}
