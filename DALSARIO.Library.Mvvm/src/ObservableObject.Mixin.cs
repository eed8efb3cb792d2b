using System;
using DALSARIO.Library.Mvvm.Bindings;

namespace DALSARIO.Library.Mvvm
{
    public abstract partial class ObservableObject
    {
        protected partial class Delegator
        {
            /// <summary>
            /// A path step into each element of a collection, e.g. [Delegator("Drains", Many)].
            /// </summary>
            public const string Many = Binding.CollectionItems;
        }

        /// <summary>
        /// Marks a class whose change notices take in those of the named members or classes; it
        /// keeps the names it is given.
        /// </summary>
        [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
        public class Mixin : Attribute
        {
            public string[] Members { get; }

            public Mixin(params string[] members)
            {
                Members = members;
            }
        }
    }
}
