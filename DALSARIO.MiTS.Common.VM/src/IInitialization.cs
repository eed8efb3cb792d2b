using Autofac;
using System.Collections.Generic;
using System.Reflection;

namespace DALSARIO.MiTS.Common.VM
{
    /// <summary>
    /// Responsible for any initialization a component might need
    /// </summary>
    public interface IInitialization
    {
        /// <summary>
        /// Provides a list of assemblies used by a component to be scanned when holding dependency-injections
        /// </summary>
        IEnumerable<Assembly> RegisteredAssemblies { get; }

        /// <summary>
        /// Register instances into autofac that might be used throughout the application
        /// </summary>
        void RegisterInstances(ContainerBuilder builder);
    }
}
