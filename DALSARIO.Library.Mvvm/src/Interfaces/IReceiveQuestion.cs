/*
 * Obsolete contract for receiving a question, with a callback used to answer it.
 */
using System;

namespace DALSARIO.Library.Mvvm.Interfaces
{
    [Obsolete]
    public interface IReceiveQuestion
    {
        void ReceiveQuestion(object Question, Action<object> DoAnswer);
    }
}
