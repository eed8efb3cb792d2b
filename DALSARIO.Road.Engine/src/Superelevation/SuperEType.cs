namespace DALSARIO.Road.Engine.Superelevation
{
    /// <summary>
    /// Kind of a superelevation transition point (<see cref="SuperElevationItem"/>) or of a
    /// transition cross section (<see cref="SuperESection"/>) on a horizontal curve.
    /// </summary>
    public enum SuperEType
    {
        None,
        Normal,
        XFall,
        Transition,
        Level,
        MaxRollover,
        Superelevated,
        SuperELoss,
        SuperELossReL,
        Dip,
        DipReL
    }
}
