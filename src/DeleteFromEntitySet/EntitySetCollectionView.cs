namespace DeleteFromEntitySet
{
    using System;
    using System.ServiceModel.DomainServices.Client;

    /// <summary>
    /// Provides access to an EntitySet as an <see cref="ICollectionView" /> 
    /// for use in WPF and Silverlight controls that support data binding to ICollectionView.
    /// </summary>
    /// <typeparam name="TEntity">The Entity type of the underlying collection.</typeparam>
    public class EntitySetCollectionView<TEntity> : EntityCollectionViewBase<TEntity> 
                                                        where TEntity : Entity, new()
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="EntitySetCollectionView&lt;TEntity&gt;" /> using the provided EntitySet as the data source.
        /// </summary>
        /// <param name="entitySet">The entity set that is used to populate this view.</param>
        public EntitySetCollectionView(EntitySet<TEntity> entitySet)
            : base(
                entitySet,
                () => entitySet.CanAdd,
                () => entitySet.CanRemove,
                () => entitySet.Count)
        {
        }

        #endregion Constructors
    }
}
