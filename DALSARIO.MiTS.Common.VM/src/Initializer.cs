/*
 * Builds the Autofac container from a set of IInitialization modules. It gathers their assemblies,
 * registers the concrete types found there, adds each module's explicit instances, builds the
 * container, and passes it to a callback before returning it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autofac;

namespace DALSARIO.MiTS.Common.VM
{
    public class Initializer
    {
        private readonly IInitialization[] _initializers;

        public Initializer(params IInitialization[] initializers)
        {
            _initializers = initializers;
        }

        public IContainer Initialize(Action<IContainer> initAction)
        {
            // The HashSet removes duplicates, so an assembly listed by several initializers is
            // scanned and registered only once.
            var assemblies = new HashSet<Assembly>();
            foreach (var initializer in _initializers)
                foreach (var assembly in initializer.RegisteredAssemblies)
                    assemblies.Add(assembly);

            var builder = new ContainerBuilder();
            // Only types with at least one public instance constructor are registered. Each is
            // exposed both as itself and as every interface it implements.
            foreach (var assembly in assemblies)
                builder.RegisterAssemblyTypes(assembly)
                    .Where(tt => tt.GetConstructors(BindingFlags.Instance | BindingFlags.Public).Any())
                    .AsSelf()
                    .AsImplementedInterfaces();

            // These run after the assembly scan. Under Autofac's last-registration-wins rule, the
            // instances they add become the defaults for any service a scanned type also provides.
            foreach (var initializer in _initializers)
                initializer.RegisterInstances(builder);

            var container = builder.Build();

            // The callback receives the fully built container before the caller gets it back.
            initAction(container);

            return container;
        }
    }
}
