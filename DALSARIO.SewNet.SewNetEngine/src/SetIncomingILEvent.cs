/*
 * Property-change event arguments that also carry a node Mark and an InvertLevel value, both set
 * once in the constructor.
 */
using System.ComponentModel;

namespace DALSARIO.SewNet.SewNetEngine
{
    public class SetIncomingILEvent : PropertyChangedEventArgs
    {
        public string NodeMark { get; }
        public double InvertLevel { get; }

        public SetIncomingILEvent(string nodeMark, double invertLevel, string propertyName) : base(propertyName)
        {
            NodeMark = nodeMark;
            InvertLevel = invertLevel;
        }
    }
}
