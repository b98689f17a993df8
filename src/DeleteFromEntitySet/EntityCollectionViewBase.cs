/*
 * Wraps a sequence of entities as a list and an editable collection view. Items are read from the
 * sequence, while adds, removes, the count and permission checks go through a set of callbacks.
 * Add-new and edit sessions are tracked by CurrentAddItem and CurrentEditItem, and each step calls
 * the entity's IEditableObject BeginEdit, EndEdit or CancelEdit. Session steps and removals made
 * through Remove raise a cancelable "-ing" event before acting and an "-ed" event after, so
 * subscribers and subclasses can veto the step or, where the args carry an entity, substitute it.
 * Change notifications from the sequence are relayed with the view as sender.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.ServiceModel.DomainServices.Client;
using System.Collections.Specialized;

namespace DeleteFromEntitySet
{
    /// <summary>
    ///     This class is used to implement an IEditableCollectionView
    ///     of an ICollection of entities.
    /// </summary>
    public abstract class EntityCollectionViewBase<TEntity> : IList<TEntity>, IEditableCollectionView, INotifyPropertyChanged, INotifyCollectionChanged
        where TEntity : Entity, new()
    {
        /// <summary>
        /// Enumeration, indexing and lookups use this sequence, while the count and every change go
        /// through the supplied callbacks.
        /// </summary>
        private readonly IEnumerable<TEntity> entities;
        /// <summary>
        /// Callbacks that perform Add and Remove and answer Count, CanAdd and CanRemove; the
        /// sequence in entities is expected to reflect their effects.
        /// </summary>
        private readonly EntityCollectionViewDelegates<TEntity> delegates;

        #region IList<TEntity> Members

        public IEnumerator<TEntity> GetEnumerator()
        {
            return this.entities.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        /// <summary>
        /// Goes straight to the Add callback, so no AddingNew or AddedNew events are raised for
        /// plain list adds.
        /// </summary>
        public void Add(TEntity item)
        {
            this.delegates.Add(item);
        }

        /// <summary>
        /// Copies the items with ToList first, because each Remove changes the underlying
        /// collection and would otherwise break the enumeration. Each entity goes through Remove,
        /// so a Removing handler that cancels keeps that entity in the view.
        /// </summary>
        public void Clear()
        {
            foreach (TEntity entity in this.ToList())
            {
                this.Remove(entity);
            }
        }

        /// <summary>
        /// Uses Enumerable.Contains on the sequence, which defers to the collection's own Contains
        /// when it has one and otherwise compares with default equality.
        /// </summary>
        public bool Contains(TEntity item)
        {
            return this.entities.Contains(item);
        }

        /// <summary>
        /// Materialises the sequence into a temporary list and copies from it, so the usual CopyTo
        /// bounds checks of List apply.
        /// </summary>
        void ICollection<TEntity>.CopyTo(TEntity[] array, int arrayIndex)
        {
            this.entities.ToList().CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Returns false when the item is not in the sequence or a Removing handler cancels. A
        /// handler may also replace args.Entity, and the replacement is what gets removed and
        /// reported in Removed.
        /// </summary>
        public bool Remove(TEntity item)
        {
            if (this.Contains(item))
            {
                var args = new CancelableEntityEventArgs<TEntity> { Entity = item };
                this.OnRemoving(args);
                if (!args.Cancel)
                {
                    this.delegates.Remove(args.Entity);
                    this.OnRemoved(new EntityEventArgs<TEntity>(args.Entity));
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Comes from the Count callback, not from counting the sequence, so it depends on the
        /// callback agreeing with the enumerated items.
        /// </summary>
        public int Count
        {
            get
            {
                return this.delegates.Count();
            }
        }

        /// <summary>
        /// Reports read-only when either adding or removing is disallowed, even if the other is
        /// allowed.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return !delegates.CanAdd() || !delegates.CanRemove();
            }
        }

        /// <summary>
        /// Walks the sequence, counting positions from zero. For a match in the third position,
        /// index goes -1, 0, 1, 2 and 2 is returned; an empty sequence or no match gives -1.
        /// </summary>
        public int IndexOf(TEntity item)
        {
            int index = -1;
            foreach (TEntity entity in this.entities)
            {
                index++;
                // Compares with the == operator for the entity type rather than with Equals.
                if (entity == item)
                {
                    return index;
                }
            }
            return -1;
        }

        /// <summary>
        /// Adds through the Add callback like Add, without raising the add-new events.
        /// </summary>
        public void Insert(int index, TEntity item)
        {
            this.delegates.Add(item);
        }

        /// <summary>
        /// ElementAt throws ArgumentOutOfRangeException for an index outside the sequence.
        /// Otherwise the entity goes through Remove, so the removal can still be cancelled.
        /// </summary>
        public void RemoveAt(int index)
        {
            TEntity entity = this.entities.ElementAt(index);
            if (entity != null)
            {
                this.Remove(entity);
            }
        }

        /// <summary>
        /// Reads by position with ElementAt, which enumerates up to the index unless the sequence
        /// is itself an IList.
        /// </summary>
        public TEntity this[int index]
        {
            get
            {
                return this.entities.ElementAt(index);
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        #endregion

        #region IEditableCollectionView Members

        /// <summary>
        /// Any add already in progress is committed first. If a CommittingNew handler cancels that
        /// commit, the earlier item is still replaced as CurrentAddItem below.
        /// </summary>
        public object AddNew()
        {
            if (this.IsAddingNew)
            {
                this.CommitNew();
            }

            // fire event, cancel, or set entity to use.
            var entityEventArgs = new CancelableEntityEventArgs<TEntity>();
            // An AddingNew handler can cancel, making AddNew return null, or set Entity to supply
            // the object to add.
            this.OnAddingNew(entityEventArgs);
            if (entityEventArgs.Cancel)
            {
                return null;
            }

            // Falls back to the parameterless constructor that the new() constraint guarantees.
            // Setting CurrentAddItem is what makes IsAddingNew true.
            this.CurrentAddItem = entityEventArgs.Entity ?? new TEntity();
            // The entity joins the collection before BeginEdit, so CancelNew has to remove it
            // again.
            this.delegates.Add(this.CurrentAddItem);
            ((IEditableObject)this.CurrentAddItem).BeginEdit();

            var args = new EntityEventArgs<TEntity>(this.CurrentAddItem);
            this.OnAddedNew(args);

            return this.CurrentAddItem;
        }

        /// <summary>
        /// Does nothing when no add is in progress or a CommittingNew handler cancels, and in both
        /// cases IsAddingNew keeps its value.
        /// </summary>
        public void CommitNew()
        {
            if (!this.IsAddingNew)
            {
                return;
            }

            var args = new CancelEventArgs();
            this.OnCommittingNew(args);
            if (args.Cancel)
            {
                return;
            }

            // Kept in a local because CurrentAddItem is cleared before CommittedNew is raised, so
            // handlers already see IsAddingNew as false.
            TEntity tempCurrentAddEntity = this.CurrentAddItem;
            ((IEditableObject)this.CurrentAddItem).EndEdit();
            this.CurrentAddItem = null;

            var committedArgs = new EntityEventArgs<TEntity>(tempCurrentAddEntity);
            this.OnCommittedNew(committedArgs);
        }

        /// <summary>
        /// Reverses AddNew: it rolls back edits, then takes the entity back out of the collection.
        /// </summary>
        public void CancelNew()
        {
            if (!this.IsAddingNew)
            {
                return;
            }

            var args = new CancelEventArgs();
            this.OnCancellingNew(args);
            if (args.Cancel)
            {
                return;
            }

            TEntity tempCurrentAddEntity = this.CurrentAddItem;
            ((IEditableObject)this.CurrentAddItem).CancelEdit();
            // Calls the Remove callback directly, so Removing and Removed are not raised and
            // cannot veto this removal.
            this.delegates.Remove(this.CurrentAddItem);
            this.CurrentAddItem = null;

            var cancelledArgs = new EntityEventArgs<TEntity>(tempCurrentAddEntity);
            this.OnCancelledNew(cancelledArgs);
        }

        /// <summary>
        /// An item that is not a TEntity becomes null here and is passed to Remove as a null item,
        /// rather than throwing as EditItem does.
        /// </summary>
        void IEditableCollectionView.Remove(object item)
        {
            this.Remove(item as TEntity);
        }

        /// <summary>
        /// Throws ArgumentException for null or an item that is not a TEntity.
        /// </summary>
        public void EditItem(object item)
        {
            TEntity entity = item as TEntity;
            if (entity == null)
            {
                throw new ArgumentException("Item must inherit from " + typeof(TEntity).Name, "item");
            }

            // Only one item is edited at a time, so a pending edit is committed before the new one
            // starts.
            if (this.IsEditingItem)
            {
                this.CommitEdit();
            }

            var args = new CancelableEntityEventArgs<TEntity> { Entity = entity };
            this.OnEditingItem(args);
            if (args.Cancel)
            {
                return;
            }

            // Uses args.Entity, so an EditingItem handler may substitute the entity to edit.
            // Setting CurrentEditItem makes IsEditingItem true.
            this.CurrentEditItem = args.Entity;
            ((IEditableObject)this.CurrentEditItem).BeginEdit();
            var editedItemArgs = new EntityEventArgs<TEntity>(this.CurrentEditItem);
            this.OnEditedItem(editedItemArgs);
        }

        /// <summary>
        /// Returns without change when no edit is active or a CommittingEdit handler cancels.
        /// </summary>
        public void CommitEdit()
        {
            if (!this.IsEditingItem)
            {
                return;
            }

            var args = new CancelEventArgs();
            this.OnCommittingEdit(args);
            if (args.Cancel)
            {
                return;
            }

            // Saved before CurrentEditItem is cleared so CommittedEdit can still report the entity
            // while IsEditingItem is already false.
            TEntity tempCurrentEditEntity = this.CurrentEditItem;
            ((IEditableObject)this.CurrentEditItem).EndEdit();
            this.CurrentEditItem = null;

            var committedEditArgs = new EntityEventArgs<TEntity>(tempCurrentEditEntity);
            this.OnCommittedEdit(committedEditArgs);
        }

        /// <summary>
        /// Rolls back through IEditableObject.CancelEdit. Unlike CancelNew, the entity stays in the
        /// collection.
        /// </summary>
        public void CancelEdit()
        {
            if (!this.IsEditingItem)
            {
                return;
            }

            var args = new CancelEventArgs();
            this.OnCancellingEdit(args);
            if (args.Cancel)
            {
                return;
            }

            TEntity tempCurrentEditEntity = this.CurrentEditItem;
            ((IEditableObject)this.CurrentEditItem).CancelEdit();
            this.CurrentEditItem = null;

            var cancelledEditArgs = new EntityEventArgs<TEntity>(tempCurrentEditEntity);
            this.OnCancelledEdit(cancelledEditArgs);
        }

        public NewItemPlaceholderPosition NewItemPlaceholderPosition { get; set; }

        public bool CanAddNew
        {
            get
            {
                return this.delegates.CanAdd();
            }
        }

        /// <summary>
        /// Derived from CurrentAddItem, so clearing that property is what ends an add session.
        /// </summary>
        public bool IsAddingNew
        {
            get
            {
                return this.CurrentAddItem != null;
            }
        }

        public TEntity CurrentAddItem { get; private set; }

        object IEditableCollectionView.CurrentAddItem
        {
            get { return this.CurrentAddItem; }
        }

        public bool CanRemove
        {
            get
            {
                return this.delegates.CanRemove();
            }
        }

        /// <summary>
        /// Always true, because edits are rolled back through the entity's
        /// IEditableObject.CancelEdit.
        /// </summary>
        public bool CanCancelEdit
        {
            get { return true; }
        }

        /// <summary>
        /// Derived from CurrentEditItem, so clearing that property is what ends an edit session.
        /// </summary>
        public bool IsEditingItem
        {
            get
            {
                return this.CurrentEditItem != null;
            }
        }

        public TEntity CurrentEditItem { get; private set; }

        object IEditableCollectionView.CurrentEditItem
        {
            get { return this.CurrentEditItem; }
        }

        void IEditableCollectionView.RemoveAt(int index)
        {
            this.RemoveAt(index);
        }

        #endregion

        /// <summary>
        /// Builds the callbacks from the collection's own Add and Remove, while the caller supplies
        /// the count and the permission checks.
        /// </summary>
        protected EntityCollectionViewBase(IEntityCollection<TEntity> collection, Func<bool> canAdd, Func<bool> canRemove, Func<int> count)
            : this(collection, new EntityCollectionViewDelegates<TEntity> { Add = collection.Add, CanAdd = canAdd, CanRemove = canRemove, Count = count, Remove = collection.Remove })
        {
        }

        /// <summary>
        /// Subscribes to the sequence's change events when it implements them. The subscription
        /// lets the sequence hold a reference to this view for as long as the sequence lives.
        /// </summary>
        protected EntityCollectionViewBase(IEnumerable<TEntity> entities, EntityCollectionViewDelegates<TEntity> delegates)
        {
            this.entities = entities;
            this.delegates = delegates;

            // Notifications are forwarded through overridable handlers, so subclasses can filter
            // or translate them before view subscribers see them.
            var ccl = this.entities as INotifyCollectionChanged;
            if (ccl != null)
            {
                ccl.CollectionChanged += this.OnEntitiesCollectionChanged;
            }

            var npc = this.entities as INotifyPropertyChanged;
            if (npc != null)
            {
                npc.PropertyChanged += this.OnEntitiesPropertyChanged;
            }
        }

        /// <summary>
        /// Forwards the sequence's property changes unchanged, including the property name, with
        /// the view as sender.
        /// </summary>
        protected virtual void OnEntitiesPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.OnPropertyChanged(e);
        }

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, args);
            }
        }


        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        /// <summary>
        /// Forwards the sequence's collection changes unchanged, with the view as sender, so the
        /// indexes in args refer to the sequence's order.
        /// </summary>
        protected virtual void OnEntitiesCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            this.OnCollectionChanged(args);
        }

        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs args)
        {
            if (this.CollectionChanged != null)
            {
                this.CollectionChanged(this, args);
            }
        }

        #region INotifyCollectionChanged Members

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        #endregion

        /// <summary>
        /// Events taking CancelEventArgs or CancelableEntityEventArgs are raised before an action,
        /// and a handler setting Cancel stops it. Events taking EntityEventArgs are raised after
        /// the action completes.
        /// </summary>
        public event EventHandler<CancelableEntityEventArgs<TEntity>> AddingNew;
        public event EventHandler<EntityEventArgs<TEntity>> AddedNew;
        public event EventHandler<CancelEventArgs> CommittingNew;
        public event EventHandler<EntityEventArgs<TEntity>> CommittedNew;
        public event EventHandler<CancelEventArgs> CancellingNew;
        public event EventHandler<EntityEventArgs<TEntity>> CancelledNew;

        public event EventHandler<CancelableEntityEventArgs<TEntity>> EditingItem;
        public event EventHandler<EntityEventArgs<TEntity>> EditedItem;
        public event EventHandler<CancelEventArgs> CommittingEdit;
        public event EventHandler<EntityEventArgs<TEntity>> CommittedEdit;
        public event EventHandler<CancelEventArgs> CancellingEdit;
        public event EventHandler<EntityEventArgs<TEntity>> CancelledEdit;

        /// <summary>
        /// Raised only by Remove and the paths that go through it, such as Clear and RemoveAt.
        /// </summary>
        public event EventHandler<CancelableEntityEventArgs<TEntity>> Removing;
        public event EventHandler<EntityEventArgs<TEntity>> Removed;

        /// <summary>
        /// Each On method raises its event only when there are subscribers and can be overridden to
        /// act before or instead of raising it.
        /// </summary>
        protected virtual void OnAddingNew(CancelableEntityEventArgs<TEntity> args)
        {
            if (this.AddingNew != null)
            {
                this.AddingNew(this, args);
            }
        }

        protected virtual void OnAddedNew(EntityEventArgs<TEntity> args)
        {
            if (this.AddedNew != null)
            {
                this.AddedNew(this, args);
            }
        }

        protected virtual void OnCommittingNew(CancelEventArgs args)
        {
            if (this.CommittingNew != null)
            {
                this.CommittingNew(this, args);
            }
        }

        protected virtual void OnCommittedNew(EntityEventArgs<TEntity> args)
        {
            if (this.CommittedNew != null)
            {
                this.CommittedNew(this, args);
            }
        }

        protected virtual void OnCancellingNew(CancelEventArgs args)
        {
            if (this.CancellingNew != null)
            {
                this.CancellingNew(this, args);
            }
        }

        protected virtual void OnCancelledNew(EntityEventArgs<TEntity> args)
        {
            if (this.CancelledNew != null)
            {
                this.CancelledNew(this, args);
            }
        }

        protected virtual void OnEditingItem(CancelableEntityEventArgs<TEntity> args)
        {
            if (this.EditingItem != null)
            {
                this.EditingItem(this, args);
            }
        }

        protected virtual void OnEditedItem(EntityEventArgs<TEntity> args)
        {
            if (this.EditedItem != null)
            {
                this.EditedItem(this, args);
            }
        }

        protected virtual void OnCommittingEdit(CancelEventArgs args)
        {
            if (this.CommittingEdit != null)
            {
                this.CommittingEdit(this, args);
            }
        }

        protected virtual void OnCommittedEdit(EntityEventArgs<TEntity> args)
        {
            if (this.CommittedEdit != null)
            {
                this.CommittedEdit(this, args);
            }
        }

        protected virtual void OnCancellingEdit(CancelEventArgs args)
        {
            if (this.CancellingEdit != null)
            {
                this.CancellingEdit(this, args);
            }
        }

        protected virtual void OnCancelledEdit(EntityEventArgs<TEntity> args)
        {
            if (this.CancelledEdit != null)
            {
                this.CancelledEdit(this, args);
            }
        }

        protected virtual void OnRemoving(CancelableEntityEventArgs<TEntity> args)
        {
            if (Removing != null)
            {
                this.Removing(this, args);
            }
        }

        protected virtual void OnRemoved(EntityEventArgs<TEntity> args)
        {
            if (this.Removed != null)
            {
                this.Removed(this, args);
            }
        }
    }
}
