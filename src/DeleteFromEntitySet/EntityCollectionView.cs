namespace DeleteFromEntitySet
{
    using System;
    using System.ComponentModel;
    using System.ServiceModel.DomainServices.Client;
    
    /// <summary>
    /// An <see cref="EntityCollectionView&lt;TEntity&gt;" /> provides access to an EntityCollection as a <see cref="ICollectionView"/> 
    /// for use in WPF and Silverlight controls that support data binding to ICollectionView.
    /// </summary>
    /// <typeparam name="TEntity">The Entity type of the underlying collection.</typeparam>
    public class EntityCollectionView<TEntity> : EntityCollectionViewBase<TEntity> where TEntity : Entity, new()
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EntityCollectionView&lt;TEntity&gt;" /> using the provided EntityCollection as the data source.
        /// </summary>
        /// <param name="entityCollection">The entity collection that provides this view's data.</param>
        public EntityCollectionView(EntityCollection<TEntity> entityCollection)
            : base(
                entityCollection,
                () => true,
                () => true,
                () => entityCollection.Count)
        {
        }
    }
}
