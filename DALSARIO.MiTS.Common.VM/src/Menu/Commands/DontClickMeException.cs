/*
 * The exception SurelyCrashCommand throws on purpose; the constructors only pass message and inner
 * exception on to Exception.
 */
using System;

namespace DALSARIO.MiTS.Common.VM.Menu.Commands
{
    public class DontClickMeException : Exception
    {
        public DontClickMeException()
        {
        }

        public DontClickMeException(string message)
            : base(message)
        {
        }

        public DontClickMeException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
