using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Input;
using DALSARIO.Library.Mvvm.Commands;
using Xunit;

namespace DALSARIO.Library.Mvvm.Tests
{
    public class CommandTests
    {
        private class Errors : INotifyError
        {
            public readonly List<Exception> Seen = new List<Exception>();
            public void Notify(Exception e) => Seen.Add(e);
        }

        private class Switch : INotifyPropertyChanged
        {
            public bool On { get; set; }
            public event PropertyChangedEventHandler PropertyChanged;
        }

        [Fact]
        public void ConditionalCommandAsksItsPredicateAndRunsItsAction()
        {
            var enabled = false;
            var runs = 0;
            ICommand command = new ConditionalCommand(() => enabled, () => runs++);
            Assert.False(command.CanExecute(null));
            enabled = true;
            Assert.True(command.CanExecute(null));
            command.Execute(null);
            Assert.Equal(1, runs);
        }

        [Fact]
        public void TypedCommandGetsNullForAParameterOfAnotherType()
        {
            var received = new List<string>();
            ICommand command = new SimpleCommand<string>(received.Add);
            // A parameter of the wrong type does not disable the command; Execute then passes null
            // instead of the value.
            Assert.True(command.CanExecute(42));
            command.Execute("a");
            command.Execute(42);
            Assert.Equal(new[] { "a", null }, received);
        }

        [Fact]
        public void CompositeCommandIsEnabledByAnyInnerCommandAndRunsOnlyTheEnabledOnes()
        {
            var runs = new List<string>();
            var off = new ConditionalCommand(() => false, () => runs.Add("off"));
            var on = new ConditionalCommand(() => true, () => runs.Add("on"));
            // A composite whose inner commands are all disabled is disabled.
            Assert.False(new CompositeCommand(off).CanExecute(null));
            var composite = new CompositeCommand("tip", off, on);
            Assert.True(composite.CanExecute(null));
            // Execute runs only the inner commands whose CanExecute is true at that moment.
            composite.Execute(null);
            Assert.Equal(new[] { "on" }, runs);
        }

        [Fact]
        public void SafeCommandReportsTheUnwrappedExceptionAndDisablesOnAThrowingPredicate()
        {
            var errors = new Errors();
            var inner = new InvalidOperationException();
            // A throwing predicate is reported and counts as disabled. The action's exception is
            // reported with both TargetInvocationException layers stripped.
            var safe = new SafeCommand(new ConditionalCommand(
                () => throw new NotSupportedException(),
                () => throw new TargetInvocationException(new TargetInvocationException(inner))), errors);
            Assert.False(safe.CanExecute(null));
            safe.Execute(null);
            Assert.IsType<NotSupportedException>(errors.Seen[0]);
            Assert.Same(inner, errors.Seen[1]);
            // The error sink may be left out, but the wrapped command is required.
            Assert.Throws<ArgumentNullException>(() => new SafeCommand(null));
        }

        [Fact]
        public void ObservingConditionalCommandReadsTheSourcePropertyAndRefusesAMissingOne()
        {
            var source = new Switch();
            var runs = 0;
            // Switch never raises PropertyChanged, so CanExecute has to read On afresh on every
            // call to see the change.
            using (var command = new ObservingConditionalCommand(source, nameof(Switch.On), () => runs++))
            {
                Assert.False(command.CanExecute(null));
                source.On = true;
                Assert.True(command.CanExecute(null));
                command.Execute(null);
            }
            Assert.Equal(1, runs);
            // The property name is checked when the command is built, not when it is first used.
            Assert.Throws<ArgumentException>(() => new ObservingConditionalCommand(source, "Missing", () => { }));
        }
    }
}
