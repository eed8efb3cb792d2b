/*
 * Obsolete contract for an object that receives a message.
 */
using System;

namespace DALSARIO.Library.Mvvm.Interfaces
{
    [Obsolete]
    public interface IReceiveMessage
    {
        void ReceiveMessage(object Message);
    }
}
