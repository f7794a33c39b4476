/*
 * Tests EntityList: ForEach visits entities by ascending layer, whatever order they were added in,
 * and adds and removals made during a ForEach, even as seen from a nested ForEach, apply only once
 * the outer pass ends.
 */
using System.Collections.Generic;
using Swapswatch.Main.Entities;
using Xunit;

namespace Swapswatch.Main.Tests
{
    public class EntityListTests
    {
        [Fact]
        public void IteratesFromTheLowestLayerUp()
        {
            var list = new EntityList<Entity>();
            // Added as layers 9, 1, 3, they must come back as 1, 3, 9.
            var top = new DrawableEntity(null, 9);
            var bottom = new DrawableEntity(null, 1);
            var middle = new DrawableEntity(null, 3);
            list.Add(top);
            list.Add(bottom);
            list.Add(middle);

            var order = new List<Entity>();
            list.ForEach(order.Add);

            Assert.Equal(new Entity[] { bottom, middle, top }, order);
        }

        [Fact]
        public void ChangesDuringIterationWaitUntilItEnds()
        {
            var list = new EntityList<Entity>();
            var kept = new DrawableEntity(null, 1);
            var removed = new DrawableEntity(null, 1);
            var added = new DrawableEntity(null, 2);
            var addedAndRemoved = new DrawableEntity(null, 2);
            list.Add(kept);
            list.Add(removed);

            var seen = new List<Entity>();
            var seenInside = new List<Entity>();
            list.ForEach(entity =>
            {
                seen.Add(entity);
                if (entity != kept) return;
                list.Add(added);
                list.Add(addedAndRemoved);
                list.Remove(removed);
                // Removing an entity that was only queued for adding in this pass keeps it out of
                // the list afterwards.
                list.Remove(addedAndRemoved);
                list.ForEach(seenInside.Add);
            });

            Assert.Equal(new Entity[] { kept, removed }, seen);
            Assert.Equal(new Entity[] { kept, removed }, seenInside);
            // Removal marks the entity at once, though it stays listed until the pass ends.
            Assert.True(removed.MarkedForRemoval);

            var after = new List<Entity>();
            list.ForEach(after.Add);
            Assert.Equal(new Entity[] { kept, added }, after);
        }
    }
}
