// Stand-in for AutoCAD's runtime namespace (Autodesk.AutoCAD.Runtime): the command attribute,
// the plug-in entry interface and the host's exception type.
using System;

namespace Autodesk.AutoCAD.Runtime
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class CommandMethodAttribute : Attribute
    {
        public CommandMethodAttribute(string globalName) { GlobalName = globalName; }
        public string GlobalName { get; }
    }

    /// <summary>What the host calls on a loaded plug-in.</summary>
    public interface IExtensionApplication
    {
        void Initialize();
        void Terminate();
    }

    public class Exception : System.Exception
    {
        public Exception(string message = "eInvalidInput") : base(message) { }
    }
}
