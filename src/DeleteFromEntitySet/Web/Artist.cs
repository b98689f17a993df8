namespace DeleteFromEntitySet.Web
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    
    
    /// <summary>
    /// The Artist domain class.
    /// </summary>
    [DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/DeleteFromEntitySet.Web")]
    public sealed class Artist : System.ServiceModel.DomainServices.Client.Entity
    {
        
        /// <summary>
        /// Backing field for the ArtistId property.
        /// </summary>
        private int _artistId;
        
        /// <summary>
        /// Backing field for the Name property.
        /// </summary>
        private string _name;
        
        /// <summary>
        /// Member for projecting Albums.
        /// </summary>
        private EntityCollectionView<Album> albumsCollectionView;
        
        /// <summary>
        /// Backing field for the Albums EntityCollection.
        /// </summary>
        private System.ServiceModel.DomainServices.Client.EntityCollection<Album> _albums;
        
        /// <summary>
        /// Initializes a new instance of the Artist class.
        /// </summary>
        public Artist()
        {
        }
        
        /// <summary>
        /// Gets the ArtistId property value.
        /// </summary>
        [Key()]
        [Editable(false, AllowInitialValue=true)]
        [DataMemberAttribute()]
        [RoundtripOriginal()]
        public int ArtistId
        {
            get
            {
                return this._artistId;
            }
            set
            {
                // The inequality check keeps a repeated assignment of the same key from validating
                // again or raising PropertyChanged.
                if ((this._artistId != value))
                {
                    // Validation runs before the field is written, so a rejected value throws and
                    // leaves the old key in place.
                    this.ValidateProperty("ArtistId", value);
                    this._artistId = value;
                    this.RaisePropertyChanged("ArtistId");
                }
            }
        }
        
        /// <summary>
        /// Gets the Name property value.
        /// </summary>
        [DataMemberAttribute()]
        [StringLength(120)]
        public string Name
        {
            get
            {
                return this._name;
            }
            set
            {
                if ((this._name != value))
                {
                    // RaiseDataMemberChanging comes before the write so the base entity can record
                    // the original value for change tracking; ArtistId only raises
                    // PropertyChanged.
                    this.RaiseDataMemberChanging("Name");
                    this.ValidateProperty("Name", value);
                    this._name = value;
                    this.RaiseDataMemberChanged("Name");
                }
            }
        }
        
        /// <summary>
        /// One-to-many or one-to-zero/one Association.
        /// </summary>
        [Association("Artist_Album", "ArtistId", "ArtistId")]
        [Display(AutoGenerateField=false)]
        [XmlIgnore()]
        public System.ServiceModel.DomainServices.Client.EntityCollection<Album> Albums
        {
            get
            {
                // The collection is created lazily on first access, so every caller afterwards
                // shares the same instance and its filter and attach callbacks.
                if ((this._albums == null))
                {
                    this._albums = new System.ServiceModel.DomainServices.Client.EntityCollection<Album>(this, "Albums", this.FilterAlbums, this.AttachAlbums, this.DetachAlbums);
                }
                return this._albums;
            }
        }
        
        /// <summary>
        /// An EntityCollectionView for displaying Album entities related to 
        /// the Artist entity.
        /// </summary>
        [Display(AutoGenerateField=false)]
        public System.Collections.IEnumerable AlbumsView
        {
            get
            {
                if ((this.albumsCollectionView == null))
                {
                    // The view wraps the same Albums collection, so edits made through the view
                    // land in the tracked association.
                    this.albumsCollectionView = new EntityCollectionView<Album>(this.Albums);
                }
                return albumsCollectionView;
            }
        }
        
        /// <summary>
        /// Attach the Album entity, adjusting the Artist property appropriately.
        /// </summary>
        private void AttachAlbums(Album entity)
        {
            // Attaching goes through the Album.Artist setter, which also rewrites the album's
            // ArtistId to this artist's key.
            entity.Artist = this;
        }
        
        /// <summary>
        /// Detach the Album entity, adjusting the Artist property appropriately.
        /// </summary>
        private void DetachAlbums(Album entity)
        {
            // Detaching sets the album's ArtistId to 0 through the Album.Artist setter.
            entity.Artist = null;
        }
        
        /// <summary>
        /// Identify each Album associated with this Artist.
        /// </summary>
        private bool FilterAlbums(Album entity)
        {
            // Membership is decided by key equality alone, so an album whose ArtistId changes
            // leaves or joins this collection.
            return (entity.ArtistId == this.ArtistId);
        }
        
        /// <summary>
        /// Returns the identity of this entity.
        /// </summary>
        public override object GetIdentity()
        {
            // Identity is the key field, so two Artist objects with the same ArtistId are treated
            // as the same entity.
            return this._artistId;
        }
    }
}
