/*
 * Property-change event arguments that also carry an end-node mark, set once in the constructor.
 */
using System.ComponentModel;

namespace DALSARIO.SewNet.SewNetEngine
{
    public class SewerILChangedEvent : PropertyChangedEventArgs
    {
        public string EndnodeMark { get; }

        public SewerILChangedEvent(string eNodeMark, string propertyName) : base(propertyName)
        {
            EndnodeMark = eNodeMark;
        }
    }
}
