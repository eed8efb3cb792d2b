using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.Bindings;
using DALSARIO.Library.Mvvm.DataStructures;
using Xunit;

namespace DALSARIO.Library.Mvvm.Tests
{
    public class ObservableObjectTests
    {
        // Mono's WindowsBase has no working weak event managers, so the bindings subscribe directly.
        static ObservableObjectTests() => Binding.WeakEventsAllowed = false;

        private class Leaf : ObservableObject
        {
            public int Value { get => Get<int>(); set => Set(value); }
        }

        private class Node : ObservableObject
        {
            public Leaf Child { get => Get<Leaf>(); set => Set(value); }
            public ObservableCollectionEx<Leaf> Items { get; } = new ObservableCollectionEx<Leaf>();

            /// <summary>
            /// The path Child → Value: Node raises ChildValue when Child is replaced or when the
            /// current child's Value changes.
            /// </summary>
            [Delegator(nameof(Child), nameof(Leaf.Value))]
            public int ChildValue => Child?.Value ?? 0;

            /// <summary>
            /// Binding.CollectionItems stands for every item currently in Items; no Leaf instance
            /// is named.
            /// </summary>
            [Delegator(nameof(Items), Binding.CollectionItems, nameof(Leaf.Value))]
            public int ItemsTotal => 0;

            public string Name { get => Get<string>(); set => Set(value); }
            public IDisposable Silence(string property) => SilencePropertyNotifications(property);
        }

        private class Cached : CachingObservableObject
        {
            public int Calls;
            public int Input { get => Get<int>(); set => Set(value); }
            [Delegator(nameof(Input))]
            public int Twice => GetCached(() => { Calls++; return Input * 2; });
        }

        private static List<string> Record(INotifyPropertyChanged o)
        {
            var names = new List<string>();
            o.PropertyChanged += (s, e) => names.Add(e.PropertyName);
            return names;
        }

        [Fact]
        public void SetRaisesPropertyChangedOnlyWhenTheValueChanges()
        {
            var leaf = new Leaf();
            var names = Record(leaf);
            leaf.Value = 3;
            // Setting an equal value raises nothing.
            leaf.Value = 3;
            Assert.Equal(3, leaf.Value);
            Assert.Equal(new[] { "Value" }, names);
        }

        [Fact]
        public void BeforePropertyChangedCarriesTheOldValueFromTheSecondSetOn()
        {
            var leaf = new Leaf();
            var old = new List<object>();
            // The first set raises no event, because no value is stored yet. The second carries
            // the previous value, 1.
            leaf.BeforePropertyChanged += (s, e) => old.Add(e.CacheObject);
            leaf.Value = 1;
            leaf.Value = 2;
            Assert.Equal(new object[] { 1 }, old);
        }

        [Fact]
        public void SilencedNoticesStayMutedUntilEverySilencerIsDisposed()
        {
            var node = new Node();
            var names = Record(node);
            // Silencers nest: "a" and "b" are both muted while the outer one lives, and only "c"
            // is reported.
            var outer = node.Silence(nameof(Node.Name));
            using (node.Silence(nameof(Node.Name)))
                node.Name = "a";
            node.Name = "b";
            outer.Dispose();
            node.Name = "c";
            Assert.Equal(new[] { "Name" }, names);
        }

        [Fact]
        public void DelegatorReRaisesNestedChangesAndFollowsAReplacedChild()
        {
            var node = new Node();
            var first = new Leaf();
            node.Child = first;
            var names = Record(node);
            first.Value = 1;
            Assert.Contains(nameof(Node.ChildValue), names);

            var second = new Leaf();
            // Replacing Child has to unhook the first leaf and hook the second; otherwise the
            // first leaf would still raise ChildValue.
            node.Child = second;
            names.Clear();
            first.Value = 2;
            Assert.DoesNotContain(nameof(Node.ChildValue), names);
            second.Value = 5;
            Assert.Contains(nameof(Node.ChildValue), names);
            Assert.Equal(5, node.ChildValue);
        }

        [Fact]
        public void DelegatorReRaisesChangesOfCollectionItemsWhileTheyAreInTheCollection()
        {
            var node = new Node();
            var leaf = new Leaf();
            node.Items.Add(leaf);
            var names = Record(node);
            leaf.Value = 1;
            Assert.Contains(nameof(Node.ItemsTotal), names);

            // Once the item is removed, its changes must stop reaching Node.
            node.Items.Remove(leaf);
            names.Clear();
            leaf.Value = 2;
            Assert.DoesNotContain(nameof(Node.ItemsTotal), names);
        }

        [Fact]
        public void AddListenerFollowsAPathUntilDisposed()
        {
            var node = new Node { Child = new Leaf() };
            var calls = 0;
            // The listener follows the path from the root; disposing it must stop calls even
            // though the objects stay alive.
            var listener = node.AddListener((s, e) => calls++, nameof(Node.Child), nameof(Leaf.Value));
            node.Child.Value = 1;
            Assert.True(calls > 0);
            listener.Dispose();
            calls = 0;
            node.Child.Value = 2;
            Assert.Equal(0, calls);
        }

        private class Holder : ObservableObject
        {
            public ObservableCollection<Leaf> List { get; } = new ObservableCollection<Leaf>();
        }

        [Fact]
        public void CollectionListenerStaysWhenAPropertyListenerOnTheSameCollectionIsDisposed()
        {
            var holder = new Holder();
            var calls = 0;
            using (holder.AddListener((s, e) => calls++, nameof(Holder.List), Binding.CollectionItems))
            {
                // Disposing a Count listener on List must leave the item listener on the same list
                // working.
                holder.AddListener((s, e) => { }, nameof(Holder.List), nameof(Holder.List.Count)).Dispose();
                holder.List.Add(new Leaf());
                Assert.True(calls > 0);
            }
        }

        [Fact]
        public void CachedValueIsKeptUntilItsPropertyChanges()
        {
            var cached = new Cached { Input = 2 };
            Assert.Equal(4, cached.Twice);
            Assert.Equal(4, cached.Twice);
            cached.Input = 5;
            // Twice is recomputed only after Input changes, because the Delegator ties it to
            // Input: three reads make two calls.
            Assert.Equal(10, cached.Twice);
            Assert.Equal(2, cached.Calls);
        }

#pragma warning disable CS0618
        /// <summary>
        /// ModelBase is obsolete, and CS0618 is silenced around its use.
        /// </summary>
        private class Model : ModelBase
        {
            private int _size;
            /// <summary>
            /// SetField raises only when the value differs. FirePropertyChanged throws
            /// ArgumentException for a name that is not a property.
            /// </summary>
            public int Size { get => _size; set => SetField(ref _size, value, () => Size); }
            public void Fire(string name) => FirePropertyChanged(name);
        }

        [Fact]
        public void ModelBaseFiresForRealPropertiesAndRefusesUnknownNames()
        {
            var model = new Model();
            var names = Record(model);
            model.Size = 1;
            model.Size = 1;
            Assert.Equal(new[] { "Size" }, names);
            Assert.Throws<ArgumentException>(() => model.Fire("Missing"));
        }
#pragma warning restore CS0618
    }
}
