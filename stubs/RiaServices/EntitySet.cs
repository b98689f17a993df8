// Replacement of WCF RIA Services' client EntityContainer and EntitySet: the entities that a
// DomainContext holds, with their change states, and what accepting or rejecting changes does.
namespace System.ServiceModel.DomainServices.Client
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Linq;

    [Flags]
    public enum EntitySetOperations
    {
        None = 0,
        Add = 1,
        Edit = 2,
        Remove = 4,
        All = Add | Edit | Remove,
    }

    /// <summary>What EntitySet and EntityCollection share: entities to list, add and remove.</summary>
    public interface IEntityCollection<TEntity> : IEnumerable<TEntity> where TEntity : Entity
    {
        void Add(TEntity entity);

        void Remove(TEntity entity);
    }

    public abstract class EntityContainer
    {
        private readonly Dictionary<Type, EntitySet> sets = new Dictionary<Type, EntitySet>();

        internal event Action Changed;

        internal IEnumerable<EntitySet> EntitySets => sets.Values;

        internal bool HasChanges => sets.Values.SelectMany(s => s.Tracked).Any(e => e.State != EntityState.Unmodified);

        public EntitySet<TEntity> GetEntitySet<TEntity>() where TEntity : Entity
        {
            return (EntitySet<TEntity>)sets[typeof(TEntity)];
        }

        protected void CreateEntitySet<TEntity>(EntitySetOperations operations) where TEntity : Entity
        {
            sets[typeof(TEntity)] = new EntitySet<TEntity>(this, operations);
        }

        internal void OnChanged()
        {
            Changed?.Invoke();
        }

        /// <summary>After a submit: deleted entities leave, the others become unmodified.</summary>
        internal void AcceptChanges()
        {
            foreach (var set in sets.Values)
            {
                foreach (var entity in set.Tracked.ToList())
                {
                    entity.Original = null;
                    if (entity.State == EntityState.Deleted)
                    {
                        set.Detach(entity);
                    }
                    else
                    {
                        entity.SetState(EntityState.Unmodified);
                    }
                }
                set.OnCollectionChanged();
            }
        }

        /// <summary>New entities leave, deleted ones come back, and edited ones get their loaded values again.</summary>
        internal void RejectChanges()
        {
            foreach (var set in sets.Values)
            {
                foreach (var entity in set.Tracked.ToList())
                {
                    if (entity.State == EntityState.New)
                    {
                        set.Detach(entity);
                        continue;
                    }
                    if (entity.Original != null)
                    {
                        entity.WriteDataMembers(entity.Original);
                        entity.Original = null;
                    }
                    entity.SetState(EntityState.Unmodified);
                }
                set.OnCollectionChanged();
            }
        }
    }

    public abstract class EntitySet : INotifyCollectionChanged
    {
        internal EntitySet(EntityContainer container, EntitySetOperations operations)
        {
            Container = container;
            Operations = operations;
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        internal EntityContainer Container { get; private set; }

        internal EntitySetOperations Operations { get; private set; }

        /// <summary>Every entity of the set, the deleted ones included until the delete is submitted.</summary>
        internal List<Entity> Tracked { get; } = new List<Entity>();

        internal void Attach(Entity entity, EntityState state)
        {
            Tracked.Add(entity);
            entity.EntitySet = this;
            entity.SetState(state);
        }

        internal void Detach(Entity entity)
        {
            Tracked.Remove(entity);
            entity.SetState(EntityState.Detached);
            entity.EntitySet = null;
        }

        internal void OnCollectionChanged()
        {
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }

    public sealed class EntitySet<TEntity> : EntitySet, IEntityCollection<TEntity> where TEntity : Entity
    {
        internal EntitySet(EntityContainer container, EntitySetOperations operations)
            : base(container, operations)
        {
        }

        public bool CanAdd => Operations.HasFlag(EntitySetOperations.Add);

        public bool CanRemove => Operations.HasFlag(EntitySetOperations.Remove);

        public int Count => Enumerable.Count(this);

        public IEnumerator<TEntity> GetEnumerator()
        {
            return Tracked.Where(e => e.State != EntityState.Deleted).Cast<TEntity>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// CanAdd is not checked here. RIA Services throws a NotSupportedException when the set
        /// does not support adding.
        /// </summary>
        public void Add(TEntity entity)
        {
            if (entity.EntitySet == null)
            {
                Attach(entity, EntityState.New);
                OnCollectionChanged();
            }
        }

        /// <summary>A new entity leaves at once; a loaded one stays, deleted, until the submit.</summary>
        public void Remove(TEntity entity)
        {
            // Neither CanRemove nor membership in this set is checked here. RIA Services throws
            // when removing is not supported or when the entity is not in the set.
            if (entity.State == EntityState.New)
            {
                Detach(entity);
            }
            else
            {
                entity.SetState(EntityState.Deleted);
            }
            OnCollectionChanged();
        }

        /// <summary>Takes loaded entities in; one whose identity is already held keeps its current values and state.</summary>
        internal void Merge(IEnumerable<TEntity> loaded)
        {
            foreach (var entity in loaded)
            {
                if (!Tracked.Any(e => e.State != EntityState.New && Equals(e.GetIdentity(), entity.GetIdentity())))
                {
                    Attach(entity, EntityState.Unmodified);
                }
            }
            OnCollectionChanged();
        }
    }
}
