namespace DeleteFromEntitySet
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ServiceModel.DomainServices.Client;
    
    /// <summary>
    /// Specifies the required methods to project operations on a collection.
    /// </summary>
    /// <typeparam name="TEntity">The Entity type of the underlying collection.</typeparam>
    public class EntityCollectionViewDelegates<TEntity> where TEntity : Entity
    {
        /// <summary>
        /// Gets or sets the delegate for adding an entity.
        /// </summary>
        public Action<TEntity> Add { get; set; }

        /// <summary>
        /// Gets or sets the delegate for the CanAdd metadata.
        /// </summary>
        public Func<bool> CanAdd { get; set; }

        /// <summary>
        /// Gets or sets the delegate for the CanRemove metadata.
        /// </summary>
        public Func<bool> CanRemove { get; set; }

        /// <summary>
        /// Gets or sets the delegate used to find the number of entities in the collection.
        /// </summary>
        public Func<int> Count { get; set; }

        /// <summary>
        /// Gets or sets the delegate that removes an entity.
        /// </summary>
        public Action<TEntity> Remove { get; set; }
    }
}
