/*
 * Base for container initializers that register types with Autofac, each as itself and as every
 * interface it implements.
 */
namespace DALSARIO.MiTS.Common.VM;

using System;
using System.Collections.Generic;
using System.Reflection;
using Autofac;
using DALSARIO.MiTS.Common.Data;

public abstract class InitializationBase : IInitialization
{
    /// <summary>
    /// Registers the types in the subclass's data assembly that can be assigned to
    /// ITypeMappingsProvider; an override that does not call base loses these registrations.
    /// </summary>
    public virtual void RegisterInstances(ContainerBuilder builder)
    {
        builder.RegisterAssemblyTypes(DataAssembly)
            .Where(RegistrationEligible)
            .AsSelf()
            .AsImplementedInterfaces();
    }

    private static bool RegistrationEligible(Type tt)
    {
        return typeof(ITypeMappingsProvider).IsAssignableFrom(tt);
    }

    /// <summary>
    /// Registers every concrete class whose namespace matches myNamespace exactly; classes in
    /// sub-namespaces are skipped, and GetTypes also returns non-public types.
    /// </summary>
    protected void RegisterTypesWithinNamespace(ContainerBuilder builder, Assembly assembly, string myNamespace)
    {
        foreach (var exportedType in assembly.GetTypes())
        {
            if (!exportedType.IsClass || exportedType.IsAbstract || exportedType.Namespace != myNamespace)
            {
                continue;
            }

            // just register the type in the container, not having a reference to it later
            builder.RegisterType(exportedType).AsSelf().AsImplementedInterfaces();
        }
    }

    public abstract Assembly DataAssembly { get; }


    public abstract IEnumerable<Assembly> RegisteredAssemblies { get; }
}
