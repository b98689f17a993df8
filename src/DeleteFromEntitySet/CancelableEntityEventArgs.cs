namespace DeleteFromEntitySet
{
    using System.ComponentModel;
    using System.ServiceModel.DomainServices.Client;

    /// <summary>
    /// Cancelable entity event args.
    /// </summary>
    /// <typeparam name="TEntity">The Entity type that raised the event.</typeparam>
    public class CancelableEntityEventArgs<TEntity> : CancelEventArgs where TEntity : Entity
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets the Entity.
        /// </summary>
        public TEntity Entity { get; set; }

        #endregion Public Properties
    }
}
