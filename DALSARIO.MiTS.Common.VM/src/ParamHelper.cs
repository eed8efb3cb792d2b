/*
 * Wraps a value as an Autofac parameter matched by the compile-time type T.
 */
using Autofac;
using Autofac.Core;

namespace DALSARIO.MiTS.Common.VM;

public static class ParamHelper
{
    public static Autofac.Core.Parameter Param<T>(T value) => new TypedParameter(typeof(T), value);
}
