/*
 * Creates an instance of interface I. If the caller has set a Dispenser delegate, that delegate is
 * used; otherwise reflection calls the constructor of C that matches the given arguments.
 */
namespace DALSARIO.RenviTra.Engine
{
    using System;

    public static class GenericClassFactory<I, C> where C : I
    {
        public static Func<object[], I> Dispenser { get; set; }

        public static I CreateInstance(params object[] args)
        {
            if (GenericClassFactory<I, C>.Dispenser != null)
            {
                return GenericClassFactory<I, C>.Dispenser(args);
            }
            else
            {
                return (I)Activator.CreateInstance(typeof(C), args);
            }
        }
    }
}
