/*
 * Binding attached to a source object and released through Dispose.
 */
using DALSARIO.Library.Mvvm.DataStructures;
using System;

namespace DALSARIO.Library.Mvvm.Bindings
{
    public interface ICustomBinding:IDisposable
    {
        object Source { get; }
    }
}
