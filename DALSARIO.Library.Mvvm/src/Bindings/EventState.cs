namespace DALSARIO.Library.Mvvm.Bindings
{
    public enum EventState
    {
        /// <summary>
        /// Zero is the default, so new EventTree nodes start unraised.
        /// </summary>
        Unraised = 0,
        Raising = 1,
        Raised = 2
    }
}
