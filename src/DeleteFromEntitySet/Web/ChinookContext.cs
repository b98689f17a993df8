namespace DeleteFromEntitySet.Web
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.Linq;
    using System.ServiceModel;
    using System.ServiceModel.DomainServices.Client;
    using System.ServiceModel.DomainServices.Client.ApplicationServices;
    using System.ServiceModel.Web;
    
    
    /// <summary>
    /// The DomainContext corresponding to the 'ChinookService' DomainService.
    /// </summary>
    public sealed class ChinookContext : DomainContext
    {
        
        /// <summary>
        /// Initializes a new instance of the ChinookContext class.
        /// </summary>
        public ChinookContext() : 
                this(new WebDomainClient<IChinookServiceContract>(new System.Uri("DeleteFromEntitySet-Web-ChinookService.svc", System.UriKind.Relative)))
        {
        }
        
        /// <summary>
        /// Initializes a new instance of the ChinookContext class.
        /// </summary>
        /// <param name="serviceUri">
        /// Uri specifying the domain service used by this context.
        /// </param>
        public ChinookContext(System.Uri serviceUri) : 
                this(new WebDomainClient<IChinookServiceContract>(serviceUri))
        {
        }
        
        /// <summary>
        /// Initializes a new instance of the ChinookContext class.
        /// </summary>
        /// <param name="domainClient">
        /// DomainClient used by this context.
        /// </param>
        public ChinookContext(System.ServiceModel.DomainServices.Client.DomainClient domainClient) : 
                base(domainClient)
        {
        }
        
        /// <summary>
        /// Gets the set of <see cref="Album"/> entities.
        /// </summary>
        public EntitySet<Album> Albums
        {
            get
            {
                // The set is the container's single Album set, so every query and submit on this
                // context shares it.
                return base.EntityContainer.GetEntitySet<Album>();
            }
        }
        
        /// <summary>
        /// Gets the set of <see cref="Artist"/> entities.
        /// </summary>
        public EntitySet<Artist> Artists
        {
            get
            {
                return base.EntityContainer.GetEntitySet<Artist>();
            }
        }
        
        /// <summary>
        /// Creates a new <see cref="EntityQuery{T}"/> instance representing a query for
        /// <see cref="Album"/> entities that can be executed using the Load method.
        /// </summary>
        public EntityQuery<Album> GetAlbumsQuery()
        {
            // ValidateMethod runs before the query is built so a call with invalid parameters
            // fails before reaching the service.
            this.ValidateMethod("GetAlbumsQuery", null);
            // The query has no side effects and can be composed.
            return base.CreateQuery<Album>("GetAlbums", null, false, true);
        }
        
        /// <summary>
        /// Creates a new <see cref="EntityQuery{T}"/> instance representing a query for
        /// <see cref="Artist"/> entities that can be executed using the Load method.
        /// </summary>
        public EntityQuery<Artist> GetArtistsQuery()
        {
            this.ValidateMethod("GetArtistsQuery", null);
            return base.CreateQuery<Artist>("GetArtists", null, false, true);
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ChinookContextEntityContainer"/> class.
        /// </summary>
        protected override EntityContainer CreateEntityContainer()
        {
            // The container created here decides which entity types this context can hold and
            // which operations are allowed on them.
            return new ChinookContextEntityContainer();
        }
        
        /// <summary>
        /// The IChinookServiceContract interface declares composite operations.
        /// </summary>
        [ServiceContractAttribute()]
        public interface IChinookServiceContract
        {
            
            /// <summary>
            /// Begins invocation of the <c>GetAlbums</c> query operation.
            /// </summary>
            [OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ChinookService/GetAlbums", ReplyAction="http://tempuri.org/ChinookService/GetAlbumsResponse")]
            [FaultContractAttribute(typeof(DomainServiceFault), Action="http://tempuri.org/ChinookService/GetAlbumsDomainServiceFault", Name="DomainServiceFault", Namespace="DomainServices")]
            [WebGetAttribute()]
            System.IAsyncResult BeginGetAlbums(System.AsyncCallback callback, object asyncState);
            
            /// <summary>
            /// Completes invocation of the <c>GetAlbums</c> query operation.
            /// </summary>
            QueryResult<Album> EndGetAlbums(System.IAsyncResult result);
            
            /// <summary>
            /// Begins invocation of the <c>GetArtists</c> query operation.
            /// </summary>
            [OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ChinookService/GetArtists", ReplyAction="http://tempuri.org/ChinookService/GetArtistsResponse")]
            [FaultContractAttribute(typeof(DomainServiceFault), Action="http://tempuri.org/ChinookService/GetArtistsDomainServiceFault", Name="DomainServiceFault", Namespace="DomainServices")]
            [WebGetAttribute()]
            System.IAsyncResult BeginGetArtists(System.AsyncCallback callback, object asyncState);
            
            /// <summary>
            /// Completes invocation of the <c>GetArtists</c> query operation.
            /// </summary>
            QueryResult<Artist> EndGetArtists(System.IAsyncResult result);
            
            /// <summary>
            /// Begins invocation of the <c>SubmitChanges</c> change-set operation.
            /// </summary>
            [OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ChinookService/SubmitChanges", ReplyAction="http://tempuri.org/ChinookService/SubmitChangesResponse")]
            [FaultContractAttribute(typeof(DomainServiceFault), Action="http://tempuri.org/ChinookService/SubmitChangesDomainServiceFault", Name="DomainServiceFault", Namespace="DomainServices")]
            System.IAsyncResult BeginSubmitChanges(System.Collections.Generic.IEnumerable<ChangeSetEntry> changeSet, System.AsyncCallback callback, object asyncState);
            
            /// <summary>
            /// Completes invocation of the <c>SubmitChanges</c> change-set operation.
            /// </summary>
            System.Collections.Generic.IEnumerable<ChangeSetEntry> EndSubmitChanges(System.IAsyncResult result);
        }
        
        /// <summary>
        /// Entity set for the 'ChinookContext' context.
        /// </summary>
        internal sealed class ChinookContextEntityContainer : EntityContainer
        {
            
            /// <summary>
            /// Initializes a new instance of the ChinookContextEntityContainer class.
            /// </summary>
            public ChinookContextEntityContainer()
            {
                // Both sets allow all operations, so add, edit and delete are permitted on albums
                // and artists alike.
                this.CreateEntitySet<Album>(EntitySetOperations.All);
                this.CreateEntitySet<Artist>(EntitySetOperations.All);
            }
        }
    }
}
