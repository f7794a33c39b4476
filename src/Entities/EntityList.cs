/*
 * Keeps entities grouped by Layer in a SortedDictionary, so Update, Draw and ForEach visit layers
 * in ascending order and entities within a layer in insertion order. While a ForEach runs the list
 * is locked, and Add, AddRange, Remove and RemoveRange only queue their entities in addList and
 * removeList. UpdateLists applies those queues at the start of the next unlocked ForEach or
 * CreateCopy. lockCounter is a counter so that a ForEach started inside another one, such as a
 * collision scan during an entity's Update, keeps the list locked until the outer pass ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SFML.Graphics;

namespace Swapswatch.Main.Entities
{
    public class EntityList<TEntity> where TEntity : Entity
    {
        /// <summary>
        /// Depth of nested ForEach calls now running; zero means changes apply immediately.
        /// </summary>
        protected int lockCounter;
        protected SortedDictionary<int, List<TEntity>> entityLayerDictionary;
        protected List<TEntity> addList;
        protected List<TEntity> removeList;

        protected bool IsLocked
        {
            get { return lockCounter > 0; }
        }

        public EntityList()
            : base()
        {
            this.entityLayerDictionary = new SortedDictionary<int, List<TEntity>>();
            this.addList = new List<TEntity>();
            this.removeList = new List<TEntity>();
            this.lockCounter = 0;
        }

        public void Add(TEntity entity)
        {
            if (IsLocked)
            {
                addList.Add(entity);
                return;
            }
            InternalAdd(entity);
        }

        public void AddRange(IEnumerable<TEntity> collection)
        {
            if (IsLocked)
            {
                addList.AddRange(collection);
                return;
            }
            foreach (TEntity entity in collection)
            {
                InternalAdd(entity);
            }            
        }

        public void Remove(TEntity entity)
        {
            if (IsLocked)
            {
                removeList.Add(entity);
                // The entity stays in its layer list until UpdateLists runs, so the current pass
                // may still visit it; MarkedForRemoval is set at once.
                entity.MarkForRemoval();
                return;
            }
            InternalRemove(entity);
        }

        public void RemoveRange(IEnumerable<TEntity> collection)
        {
            if (IsLocked)
            {
                removeList.AddRange(collection);
                return;
            }
            foreach (TEntity entity in collection)
            {
                InternalRemove(entity);
            }
        }

        private void InternalAdd(TEntity entity)
        {
            if (!entityLayerDictionary.ContainsKey(entity.Layer))
            {
                entityLayerDictionary.Add(entity.Layer, new List<TEntity>());
            }
            entityLayerDictionary[entity.Layer].Add(entity);            
        }

        /// <summary>
        /// Finds the entity by its current Layer, so it must still have the layer it was added
        /// with. It also drops the entity from addList and deletes a layer that becomes empty.
        /// </summary>
        private void InternalRemove(TEntity entity)
        {
            if (!entityLayerDictionary.ContainsKey(entity.Layer)) return;
            List<TEntity> list = entityLayerDictionary[entity.Layer];
            list.Remove(entity);
            addList.Remove(entity);
            if (list.Count == 0)
            {
                entityLayerDictionary.Remove(entity.Layer);
            }
        }

        public void Update(float elapsedTime)
        {
            ForEach(entity => entity.Update(elapsedTime));
        }

        public void Draw(RenderTarget renderTarget)
        {
            ForEach(entity => entity.Draw(renderTarget));
        }

        public void ForEach(Action<TEntity> function)
        {
            UpdateLists();

            // lock all methods that modify the list so that the specified function
            // may be executed without exceptions (i.e. concurrent modification).
            // entities which are added or removed during the execution of function 
            // are added to or removed from the list at the end, after we unlock again.
            lockCounter++;
            foreach (int layer in entityLayerDictionary.Keys)
            {
                entityLayerDictionary[layer].ForEach(function);
            }
            lockCounter--;
        }

        /// <summary>
        /// Creates a copy of this entity list. Especially useful when iterating
        /// over the entire list while further entities are deleted / added.
        /// </summary>
        /// <returns>A copy of this entity list.</returns>
        public SortedDictionary<int, List<TEntity>> CreateCopy()
        {
            UpdateLists();
            // Only the dictionary is new; each value is the same List the live list uses, so later
            // changes inside a layer show through the copy, while layers added or dropped do not.
            return new SortedDictionary<int, List<TEntity>>(entityLayerDictionary);
        }

        protected void UpdateLists()
        {
            // Returns while locked, so a nested ForEach leaves the queues for the outer caller.
            if (lockCounter > 0) return;

            // add queued entities
            if (addList.Count > 0)
            {
                // Adds run before removes, so an entity added and then removed during one locked
                // pass is inserted and taken out again, ending up absent.
                foreach (TEntity entity in addList)
                {
                    InternalAdd(entity);
                }
                addList.Clear();
            }

            // remove queued entities
            if (removeList.Count > 0)
            {
                foreach (TEntity entity in removeList)
                {
                    InternalRemove(entity);
                }
                removeList.Clear();
            }
        }

    }
}
