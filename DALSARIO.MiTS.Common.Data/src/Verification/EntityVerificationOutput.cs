/*
 * Pairs a verification output with the marked entity it concerns. EntityVerificationOutputFactory
 * stamps its Format onto each output it wraps. EntityVerificationOutput forwards level, message
 * and suggestion to the wrapped output, and its Display runs its own entity display first, then
 * the wrapped output's. CompositeEntityDisplay fans one Display call out to several displays in
 * order.
 */
using System;
using System.Linq;
using DALSARIO.Library.Mvvm;

namespace DALSARIO.MiTS.Common.Data.Verification
{
    public class EntityVerificationOutputFactory
    {
        private readonly IMarkedEntity _entity;

        public string Format { get; set; } = "{0}";

        public EntityVerificationOutputFactory(IMarkedEntity entity)
        {
            _entity = entity;
        }

        public IEntityVerificationOutput Wrap(IVerificationOutput output)
        {
            // No entity display is passed, so Display on the result only calls the wrapped output.
            return new EntityVerificationOutput(_entity, output) { Format = Format };
        }
    }

    public class EntityVerificationOutput : ObservableObject, IEntityVerificationOutput
    {
        private readonly IEntityDisplay _entityDisplay;

        internal IVerificationOutput Internal { get; }

        public IMarkedEntity Entity { get; }

        public string Format { get; set; } = "{0}";

        public EntityVerificationOutput(IMarkedEntity entity, IVerificationOutput output, IEntityDisplay entityDisplay = null)
        {
            _entityDisplay = entityDisplay;
            Internal = output;
            Entity = entity;
        }

        [Delegator(nameof(Internal), nameof(Internal.Type))]
        public VerificationOutput.Level Type => Internal.Type;

        [Delegator(nameof(Internal), nameof(Internal.Message))]
        public string Message => Internal.Message;

        public string Suggestion => Internal.Suggestion;

        public override bool Equals(object obj)
        {
            var x = obj as EntityVerificationOutput;
            if (x == null)
            {
                return false;
            }

            // Both the wrapped outputs must be equal and the entity must be the same instance, so
            // equal outputs wrapped for two distinct but equal entities still differ.
            return Internal.Equals(x.Internal) && ReferenceEquals(x.Entity, Entity);
        }

        public override int GetHashCode()
        {
            // Reference-equal entities give the same hash, so this stays consistent with Equals.
            return Internal.GetHashCode() ^ Entity.GetHashCode();
        }


        public void Display()
        {
            // The entity display gets a null parameter and runs before the wrapped output's own
            // display.
            _entityDisplay?.Display(null);
            Internal.Display();
        }
    }

    public class CompositeEntityDisplay : IEntityDisplay
    {
        private readonly System.Collections.Generic.IEnumerable<IEntityDisplay> _displays;

        /// <summary>
        /// ToList copies the params array, so later writes to the caller's array do not change the
        /// displays used.
        /// </summary>
        public CompositeEntityDisplay(params IEntityDisplay[] displays) : this((System.Collections.Generic.IEnumerable<IEntityDisplay>)displays.ToList())
        {
        }

        public CompositeEntityDisplay(System.Collections.Generic.IEnumerable<IEntityDisplay> displays)
        {
            _displays = displays;
        }

        public void Display(object parameter)
        {
            foreach (var display in _displays)
            {
                display.Display(parameter);
            }
        }
    }
}
