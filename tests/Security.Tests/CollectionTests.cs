/*
 * Pins the behaviour of the keyed collections and the batch helpers. GenericCollection keeps
 * insertion order, indexes entries by a case-insensitive name, raises ItemAdded and throws with
 * fixed message texts. It also refuses changes while read-only or during enumeration. A small
 * AssociativeCollection subclass reaches the protected base methods, and the batch creators split
 * input into fixed-size groups only when enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alvovio.VELMERIX.Reusables.Collections;
using Xunit;

namespace Security.Tests
{
    public class CollectionTests
    {
        private class Entry : ICollectionEntry
        {
            public Entry(string name) { Name = name; }
            public string Name { get; }
        }

        /// <summary>
        /// Exposes the protected BaseAdd and BaseIndexOf, using each name as both key and value.
        /// </summary>
        private class CapacityCollection : AssociativeCollection
        {
            public CapacityCollection() : base(4) { }
            public void Add(string name) { BaseAdd(name, name); }
            public int IndexOf(string name) { return BaseIndexOf(name); }
        }

        [Fact]
        public void KeyedCollectionAddsInsertsLooksUpAndRemoves()
        {
            var collection = new GenericCollection<Entry>();
            var added = new List<string>();
            collection.ItemAdded += (sender, e) => added.Add(e.Item.Name);
            var b = new Entry("b");
            collection.AddRange(new[] { new Entry("a"), b });
            // Inserting at 1 puts c between a and b, so the order becomes a, c, b. ItemAdded still
            // records a, b, c in call order because Insert raises it too.
            collection.Insert(1, new Entry("c"));

            Assert.Equal(new[] { "a", "c", "b" }, collection.Cast<Entry>().Select(e => e.Name));
            Assert.Equal(new[] { "a", "b", "c" }, added);
            // The upper-case name returns the same instance, and 2 is b's place after the insert.
            Assert.Same(b, collection["B"]);
            Assert.Same(b, collection[2]);
            Assert.Equal(2, collection.IndexOf(b));
            // A missing key gives null instead of throwing.
            Assert.Null(collection["missing"]);

            collection.Remove(b);
            Assert.Equal(2, collection.Count);
            Assert.False(collection.Contains(b));
        }

        [Fact]
        public void CollectionErrorsCarryTheResourceTexts()
        {
            var collection = new GenericCollection<Entry>();
            collection.Add(new Entry("a"));

            // "A" clashes with "a" because keys ignore case. CopyTo at index 1 of a one-slot array
            // leaves no room for the single entry.
            var duplicate = Assert.Throws<ArgumentException>(() => collection.Add(new Entry("A")));
            Assert.StartsWith("An item with the same key has already been added.", duplicate.Message);
            var tooSmall = Assert.Throws<ArgumentException>(() => collection.CopyTo(new Entry[1], 1));
            Assert.StartsWith("Destination is too small", tooSmall.Message);

            // Reading Current before any MoveNext must throw instead of returning a value.
            var enumerator = collection.GetEnumerator();
            var notStarted = Assert.Throws<InvalidOperationException>(() => enumerator.Current);
            Assert.Equal("Enumeration has not started. Call MoveNext.", notStarted.Message);

            // IsReadOnly is settable here. Once it is set, Add and Clear both throw, and the one
            // entry added earlier remains.
            collection.IsReadOnly = true;
            var readOnly = Assert.Throws<InvalidOperationException>(() => collection.Add(new Entry("b")));
            Assert.Equal("Collection is read-only.", readOnly.Message);
            Assert.Throws<InvalidOperationException>(() => collection.Clear());
            Assert.Single(collection);
        }

        [Fact]
        public void EnumerationFailsOnceTheCollectionChanges()
        {
            var collection = new GenericCollection<Entry>();
            collection.Add(new Entry("a"));
            collection.Add(new Entry("b"));

            // Removing an entry inside the foreach changes the collection, so the enumerator
            // throws on its next step.
            var changed = Assert.Throws<InvalidOperationException>(() =>
            {
                foreach (Entry entry in collection)
                    collection.Remove(entry);
            });
            Assert.Equal("Collection has been modified. Enumeration operation may not execute.", changed.Message);
        }

        [Fact]
        public void ReplacingByIndexRekeysTheEntry()
        {
            var collection = new GenericCollection<Entry>();
            collection.Add(new Entry("a"));
            collection.Add(new Entry("b"));

            // Setting by index replaces the entry and its key, so the old name no longer finds
            // anything.
            collection[0] = new Entry("z");

            Assert.Null(collection["a"]);
            // IndexOf is expected to match a different Entry object named "z", so entries compare
            // by name, not by reference.
            Assert.Equal(0, collection.IndexOf(new Entry("z")));
        }

        [Fact]
        public void CapacityCollectionFindsTheIndexOfTheNameWithItsCase()
        {
            // Unlike GenericCollection, this base accepts "Key" and "key" as two entries.
            // BaseIndexOf finds the exact-case match at index 1.
            var collection = new CapacityCollection();
            collection.Add("Key");
            collection.Add("key");

            Assert.Equal(1, collection.IndexOf("key"));
        }

        [Fact]
        public void BatchesSplitInputInOrder()
        {
            // Five items in batches of two give [1,2], [3,4] and a short last batch [5].
            var lists = BatchOfListItems<int>.Create(Enumerable.Range(1, 5), 2).ToList();
            Assert.Equal(new[] { new[] { 1, 2 }, new[] { 3, 4 }, new[] { 5 } }, lists.Select(l => l.ToArray()));

            // BatchCreator takes a factory for each target, whose capacity argument is unused
            // here, and an adder whose item needs a cast to string.
            var sets = BatchCreator<string>.Create(new[] { "x", "y", "z", "w" }, 2,
                capacity => new HashSet<string>(),
                (data, target) => target.Add(((string)data).ToUpperInvariant())).ToList();
            Assert.Equal(new[] { new[] { "X", "Y" }, new[] { "Z", "W" } }, sets.Select(s => s.ToArray()));
        }

        [Fact]
        public void BatchesOfNothingAndBadSizes()
        {
            // Null input yields no batches instead of throwing.
            Assert.Empty(BatchOfListItems<int>.Create(null, 3));
            // Create itself accepts a size of 0. The ArgumentOutOfRangeException comes only when
            // the batches are enumerated.
            var lazy = BatchOfListItems<int>.Create(new[] { 1 }, 0);
            Assert.Throws<ArgumentOutOfRangeException>(() => lazy.ToList());
        }
    }
}
