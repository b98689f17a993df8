// Replacement of WCF RIA Services' client EntityCollection and EntityRef: the two ends of an
// association, found live among the entities of the parent's context through a filter.
namespace System.ServiceModel.DomainServices.Client
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Linq;

    public sealed class EntityCollection<TEntity> : IEntityCollection<TEntity>, INotifyCollectionChanged where TEntity : Entity
    {
        private readonly Entity parent;
        private readonly Func<TEntity, bool> filter;
        private readonly Action<TEntity> attach;
        private readonly Action<TEntity> detach;

        public EntityCollection(Entity parent, string memberName, Func<TEntity, bool> entityPredicate, Action<TEntity> attachAction, Action<TEntity> detachAction)
        {
            this.parent = parent;
            filter = entityPredicate;
            attach = attachAction;
            detach = detachAction;
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public int Count => Enumerable.Count(this);

        private EntitySet<TEntity> Set => parent.EntitySet?.Container.GetEntitySet<TEntity>();

        public IEnumerator<TEntity> GetEnumerator()
        {
            return (Set ?? Enumerable.Empty<TEntity>()).Where(filter).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Add(TEntity entity)
        {
            Set.Add(entity);
            attach(entity);
            OnCollectionChanged();
        }

        public void Remove(TEntity entity)
        {
            detach(entity);
            OnCollectionChanged();
        }

        private void OnCollectionChanged()
        {
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }

    /// <summary>
    /// The entity of the parent's context that matches the filter. A value that is assigned holds
    /// until the parent raises PropertyChanged for the member, as its setter does at its end.
    /// </summary>
    public sealed class EntityRef<TEntity> where TEntity : Entity
    {
        private readonly Entity parent;
        private readonly Func<TEntity, bool> filter;
        private bool assigned;
        private TEntity entity;

        public EntityRef(Entity parent, string memberName, Func<TEntity, bool> entityPredicate)
        {
            this.parent = parent;
            filter = entityPredicate;
            parent.PropertyChanged += (sender, e) => assigned &= e.PropertyName != memberName;
        }

        public TEntity Entity
        {
            get { return assigned ? entity : parent.EntitySet?.Container.GetEntitySet<TEntity>().FirstOrDefault(filter); }
            set { entity = value; assigned = true; }
        }
    }
}
