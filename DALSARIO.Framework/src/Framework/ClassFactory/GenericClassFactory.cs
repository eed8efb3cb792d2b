/*
 * Creates instances of interface I, either through a replaceable delegate or by reflection on
 * concrete type C.
 */
using System;

namespace DALSARIO.Framework.ClassFactory
{
    public static class GenericClassFactory<I, C> where C : I
    {
        public static Func<object[], I> Dispenser { get; set; }

        public static I CreateInstance(params object[] args)
        {
            // When Dispenser is set, it overrides reflection. Otherwise Activator needs a public C
            // constructor that matches args.
            if (Dispenser != null) { return Dispenser(args); }
            else { return (I)Activator.CreateInstance(typeof(C), args); }
        }
    }
}
