/*
 * Resolves a serialized TypeDefinition to a runtime Type and creates an instance of it as T.
 * Create first checks the static _typeMap cache, which is keyed by definition and requested type.
 * On a miss, GetType searches the loaded assemblies by simple name and loads the assembly if none
 * matches; LoadFromAssembly then finds the qualified name and closes generic definitions by
 * resolving each type parameter recursively. The result must be assignable to T, after which
 * Instantiate chooses a constructor and invokes it through reflection, with failures reported as
 * SerializationException.
 */
using DALSARIO.Library.Serialization.Core.Types;
using DALSARIO.Library.Serialization.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace DALSARIO.Library.Serialization.Core
{
    /// <summary>
    /// Default implementation that creates instances via reflection, preferring a parameterless c-tor
    /// </summary>
    public class DefaultClassInstantiator : IClassInstantiator
    {
        /// <summary>
        /// Shared across instances; every access takes a lock on the dictionary itself.
        /// </summary>
        private static Dictionary<TypeMapKey, Type> _typeMap = new Dictionary<TypeMapKey, Type>();
        /// <summary>
        /// Cache key pairing the stored definition with the requested target, because one
        /// definition can resolve differently per target: generic arguments and the choice among
        /// same-named assemblies both depend on it. Hashing on Definition alone stays consistent
        /// with Equals, since equal keys always have equal definitions.
        /// </summary>
        private struct TypeMapKey
        {
            public TypeDefinition Definition { get; set; }
            public Type Target { get; set; }
            public override bool Equals(object obj)
            {
                if (!(obj is TypeMapKey)) 
                { 
                    return false;
                }

                var other = (TypeMapKey)obj;
                return Definition.Equals(other.Definition) && Target.Equals(other.Target);
            }
            public override int GetHashCode() => Definition.GetHashCode();
        }

        public T Create<T>(TypeDefinition typeName)
        {
                var targetType = typeof(T);
                TypeMapKey key = new TypeMapKey() { Definition = typeName, Target = targetType };
                Type type;
                lock (_typeMap)
                {
                    // Lookup and resolution both run inside the lock, so concurrent callers wait
                    // for each other; a null result is not stored, so an unresolvable definition
                    // is searched again on every call.
                    if ( !_typeMap.TryGetValue(key, out type) )
                    {
                        type = GetType(typeName, targetType);
                        if (type != null)
                        {
                            _typeMap.Add(key, type);
                        }
                    }
                }

                if (type == null)
                {
                    throw new SerializationException("Unable to find type " + typeName.PureType.QualifiedName);
                }

                // GetType can return a type that is found but unusable, because non-generic types
                // and the last same-named assembly's type come back without an assignability test;
                // this turns that into a clear error instead of an invalid cast.
                if (!targetType.IsAssignableFrom(type))
                {
                    throw new SerializationException($"Cannot cast from {type.Name} to {targetType.Name}");
                }

                return Instantiate<T>(type);
        }

        /// <summary>
        /// A parameterless constructor of any visibility wins; otherwise the constructor with the
        /// fewest parameters is called with filler arguments from GetDefaultValueForParameter.
        /// Being virtual, a derived instantiator can replace this strategy.
        /// </summary>
        protected virtual T Instantiate<T>(Type type)
        {
            var constructor = type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null);
            if (constructor != null)
            {
                return (T)constructor.Invoke(Array.Empty<object>());
            }
            else
            {
                var constructors = type.GetConstructors(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);

                if (constructors.Length > 0)
                {
                    var defaultConstructor = constructors.OrderBy(c => c.GetParameters().Length).First();

                    var parameterDefaults = defaultConstructor.GetParameters()
                        .Select(p => GetDefaultValueForParameter(p)).ToArray();

                    try
                    {
                        return (T)defaultConstructor.Invoke(parameterDefaults);
                    }
                    catch (Exception ex)
                    {
                        throw new SerializationException(
                            "Failed to instantiate type " + type.Name + " using constructor " + defaultConstructor.Name +
                            ".", ex);
                    }
                }
                else
                {
                    throw new SerializationException("Type " + type.Name +
                                                     " has no default constructor and no constructors with default values for all parameters.");
                }
            }
        }

        /// <summary>
        /// Example: for a constructor (int id, string name, string tag = "x", object owner) the
        /// arguments become 0, string.Empty, "x" and null.
        /// </summary>
        private object GetDefaultValueForParameter(ParameterInfo parameter)
        {
            if (parameter.HasDefaultValue)
            {
                return parameter.DefaultValue;
            }

            // Fallback to default value for common types
            var parameterType = parameter.ParameterType;
            if (parameterType.IsValueType)
            {
                return Activator.CreateInstance(parameterType);
            }
            else if (parameterType == typeof(string))
            {
                return string.Empty;
            }
            else
            {
                return null;
            }
        }

        private Type GetType(TypeDefinition type)
        {   
            return GetType(type, null);
        }
        private Type GetType(TypeDefinition type, Type target)
        {
            Assembly assembly = null;
            try
            {
                var assemblies = AppDomain.CurrentDomain.GetAssemblies();
                foreach (var a in assemblies)
                {
                    if (a.GetName().Name == type.PureType.Assembly)
                    {
                        assembly = a;
                        Type candidate = LoadFromAssembly(assembly, type, target);
                        // Several loaded assemblies can share a simple name, so the first one
                        // whose type is assignable to target is returned at once. With a null
                        // target nothing returns here, and assembly ends up as the last name
                        // match, which is used below.
                        if (candidate != null && target != null && target.IsAssignableFrom(candidate))
                        {
                            return candidate; 
                        }
                    }
                }
                if (assembly == null)
                {
                    // Assembly.Load is tried only when no loaded assembly had the name; a
                    // FileNotFoundException leaves assembly null, so null is returned and Create
                    // reports the type as not found.
                    assembly = Assembly.Load(type.PureType.Assembly);
                }
            }
            catch (System.IO.FileNotFoundException)
            {
            }
            if (assembly == null)
            {
                return null;
            }

            return LoadFromAssembly(assembly, type, target);
        }

        private Type LoadFromAssembly(Assembly assembly, TypeDefinition type, Type target)
        {
            var it = assembly?.GetType(type.PureType.QualifiedName);
            if (it == null)
            {
                return null;
            }

            if (!it.IsGenericTypeDefinition)
            {
                return it;
            }

            var targetTypes = target?.GetGenericArguments() ?? Type.EmptyTypes;
            Type[] typeArgs;
            // Example: for target List<int> and one stored type parameter, the counts match and
            // Zip resolves that parameter with typeof(int) as its target; on a count mismatch or
            // null target each parameter is resolved without one.
            if (targetTypes.Length == type.TypeParameters.Count)
            {
                typeArgs =  type.TypeParameters
                                             .Zip(targetTypes, GetType)
                                             .ToArray();
            }
            else
            {
                typeArgs = type.TypeParameters.Select(p => GetType(p))
                                             .ToArray();
            }

            return it.MakeGenericType(typeArgs);
        }
    }
}
