using DALSARIO.Communication.Enums;
using System;

namespace DALSARIO.Communication.DongleStates
{
    /// <summary>
    /// The verdict of a criteria on one key; ordering puts the most usable key first.
    /// </summary>
    public interface IDongleState : IComparable<IDongleState>
    {
        ConnectedDongleStatus StatusEnum { get; }
    }
}
