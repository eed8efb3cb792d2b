/*
 * Plain exception subclass that takes an optional message and adds no state of its own.
 */
using System;

namespace DALSARIO.LoopWin.Engine.BasicCal
{
    class HardyCrossException:Exception
    {
        public HardyCrossException() { }
        public HardyCrossException(string exStr): base(exStr) { }
    }
}
