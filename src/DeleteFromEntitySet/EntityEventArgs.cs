namespace DeleteFromEntitySet
{
    using System;
    using System.ServiceModel.DomainServices.Client;
    
    /// <summary>
    /// Entity event args.
    /// </summary>
    /// <typeparam name="TEntity">The entity type of the event.</typeparam>
    public class EntityEventArgs<TEntity> : EventArgs where TEntity : Entity
    {
        #region Public Properties

        /// <summary>
        /// Gets the Entity.
        /// </summary>
        public TEntity Entity { get; private set; }

        #endregion Public Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="EntityEventArgs&lt;TEntity&gt;" /> class.
        /// </summary>
        /// <param name="entity">The entity that triggered the event.</param>
        public EntityEventArgs(TEntity entity)
        {
            // The setter is private, so the entity is fixed once the event args are created.
            Entity = entity;
        }

        #endregion Constructors
    }
}
