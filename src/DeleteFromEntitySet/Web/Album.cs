/*
 * Client-side Album entity with key AlbumId, a required Title of at most 160 characters, the
 * foreign key ArtistId, and a many-to-one Artist reference. Each setter exits early when the value
 * is unchanged, then validates, stores and raises notifications. Title and ArtistId are wrapped in
 * data-member changing/changed notifications, while AlbumId raises only PropertyChanged. The
 * Artist setter keeps both ends of the association in step with Artist.Albums and with ArtistId.
 */
namespace DeleteFromEntitySet.Web
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    
    
    /// <summary>
    /// The Album domain class.
    /// </summary>
    [DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/DeleteFromEntitySet.Web")]
    public sealed class Album : System.ServiceModel.DomainServices.Client.Entity
    {
        
        /// <summary>
        /// Backing field for the AlbumId property.
        /// </summary>
        private int _albumId;
        
        /// <summary>
        /// Backing field for the Title property.
        /// </summary>
        private string _title;
        
        /// <summary>
        /// Backing field for the ArtistId property.
        /// </summary>
        private int _artistId;
        
        /// <summary>
        /// Backing field for the Artist EntityRef.
        /// </summary>
        private System.ServiceModel.DomainServices.Client.EntityRef<Artist> _artist;
        
        /// <summary>
        /// Initializes a new instance of the Album class.
        /// </summary>
        public Album()
        {
        }
        
        /// <summary>
        /// Gets the AlbumId property value.
        /// </summary>
        [Key()]
        [Editable(false, AllowInitialValue=true)]
        [DataMemberAttribute()]
        [RoundtripOriginal()]
        public int AlbumId
        {
            get
            {
                return this._albumId;
            }
            set
            {
                // The equality test means that assigning the same value runs no validation and
                // raises no events.
                if ((this._albumId != value))
                {
                    // Validation runs before the field is written, so an exception from it leaves
                    // the old value in place.
                    this.ValidateProperty("AlbumId", value);
                    this._albumId = value;
                    this.RaisePropertyChanged("AlbumId");
                }
            }
        }
        
        /// <summary>
        /// Gets the Title property value.
        /// </summary>
        [DataMemberAttribute()]
        [StringLength(160)]
        [Required()]
        public string Title
        {
            get
            {
                return this._title;
            }
            set
            {
                if ((this._title != value))
                {
                    // The changing notification comes before validation and assignment, and it is
                    // paired with the changed notification after the store.
                    this.RaiseDataMemberChanging("Title");
                    this.ValidateProperty("Title", value);
                    this._title = value;
                    this.RaiseDataMemberChanged("Title");
                }
            }
        }
        
        /// <summary>
        /// Gets the ArtistId property value.
        /// </summary>
        [Display(AutoGenerateField=false)]
        [RoundtripOriginal()]
        [DataMemberAttribute()]
        public int ArtistId
        {
            get
            {
                return this._artistId;
            }
            set
            {
                if ((this._artistId != value))
                {
                    this.RaiseDataMemberChanging("ArtistId");
                    this.ValidateProperty("ArtistId", value);
                    this._artistId = value;
                    this.RaiseDataMemberChanged("ArtistId");
                }
            }
        }
        
        /// <summary>
        /// Many-to-one Association.
        /// </summary>
        [Association("Artist_Album", "ArtistId", "ArtistId", IsForeignKey=true)]
        [Display(AutoGenerateField=false)]
        [XmlIgnore()]
        public Artist Artist
        {
            get
            {
                if ((this._artist == null))
                {
                    // The reference is created on first read and resolves the Artist through
                    // FilterArtist.
                    this._artist = new System.ServiceModel.DomainServices.Client.EntityRef<Artist>(this, "Artist", this.FilterArtist);
                }
                return this._artist.Entity;
            }
            set
            {
                // Reading through the getter ensures that _artist exists before the assignments
                // below.
                Artist previous = this.Artist;
                if ((previous != value))
                {
                    this.ValidateProperty("Artist", value);
                    if ((previous != null))
                    {
                        // The reference is cleared before the album is removed from the previous
                        // artist's Albums. DetachAlbums then sets Artist to null, the getter
                        // already returns null, and the equality check ends that nested call.
                        this._artist.Entity = null;
                        previous.Albums.Remove(this);
                    }
                    if ((value != null))
                    {
                        // The key is copied before the reference is set, so FilterArtist matches
                        // the new artist.
                        this.ArtistId = value.ArtistId;
                    }
                    else
                    {
                        // Clearing the artist resets the foreign key to 0.
                        this.ArtistId = 0;
                    }
                    this._artist.Entity = value;
                    if ((value != null))
                    {
                        // Adding the album calls AttachAlbums, which assigns this artist again.
                        // The getter already returns that artist, so the nested setter exits at
                        // the equality check.
                        value.Albums.Add(this);
                    }
                    this.RaisePropertyChanged("Artist");
                }
            }
        }
        
        /// <summary>
        /// Test the Artist for a given Album.
        /// </summary>
        private bool FilterArtist(Artist entity)
        {
            // The match is by key, for example ArtistId 5 matches only the artist whose ArtistId
            // is 5.
            return (entity.ArtistId == this.ArtistId);
        }
        
        /// <summary>
        /// Returns the identity of this entity.
        /// </summary>
        public override object GetIdentity()
        {
            return this._albumId;
        }
    }
}
