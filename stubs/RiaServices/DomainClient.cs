// Replacement of WCF RIA Services' client DomainClient and WebDomainClient: HTTP and JSON to the
// domain service. A query is GET <service>/<query>; a submit is POST <service>/SubmitChanges with
// the change set; a refusal answers with a DomainServiceFault. Entities travel as their
// [DataMember] properties.
namespace System.ServiceModel.DomainServices.Client
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Net.Http;
    using System.Runtime.Serialization;
    using System.Text;
    using System.Text.Json;
    using System.Text.Json.Serialization.Metadata;
    using System.Threading.Tasks;
    using System.Windows;

    public abstract class DomainClient
    {
        internal static readonly JsonSerializerOptions Json = new JsonSerializerOptions
        {
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { DataMembersOnly } },
        };

        internal abstract Task<QueryResult<TEntity>> Query<TEntity>(string queryName) where TEntity : Entity;

        internal abstract Task<IEnumerable<ChangeSetEntry>> Submit(IEnumerable<ChangeSetEntry> changeSet);

        private static void DataMembersOnly(JsonTypeInfo info)
        {
            if (typeof(Entity).IsAssignableFrom(info.Type))
            {
                foreach (var property in info.Properties.Where(p => p.AttributeProvider?.IsDefined(typeof(DataMemberAttribute), true) != true).ToList())
                {
                    info.Properties.Remove(property);
                }
            }
        }
    }

    public sealed class WebDomainClient<TContract> : DomainClient where TContract : class
    {
        private static readonly HttpClient Http = new HttpClient();
        private readonly Uri serviceUri;

        /// <summary>A relative service address is taken relative to the page that the app was started from.</summary>
        public WebDomainClient(Uri serviceUri)
        {
            this.serviceUri = serviceUri;
        }

        internal override async Task<QueryResult<TEntity>> Query<TEntity>(string queryName)
        {
            return await Read<QueryResult<TEntity>>(Http.GetAsync(Operation(queryName))).ConfigureAwait(false);
        }

        internal override async Task<IEnumerable<ChangeSetEntry>> Submit(IEnumerable<ChangeSetEntry> changeSet)
        {
            var body = new StringContent(JsonSerializer.Serialize(changeSet, Json), Encoding.UTF8, "application/json");
            return await Read<List<ChangeSetEntry>>(Http.PostAsync(Operation("SubmitChanges"), body)).ConfigureAwait(false);
        }

        private Uri Operation(string name)
        {
            var service = serviceUri.IsAbsoluteUri ? serviceUri : new Uri(Application.Current.Host.Source, serviceUri);
            return new Uri(service.AbsoluteUri.TrimEnd('/') + "/" + name);
        }

        private static async Task<T> Read<T>(Task<HttpResponseMessage> sending)
        {
            using (var response = await sending.ConfigureAwait(false))
            {
                var json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                if (!response.IsSuccessStatusCode)
                {
                    throw new InvalidOperationException(JsonSerializer.Deserialize<DomainServiceFault>(json).ErrorMessage);
                }
                return JsonSerializer.Deserialize<T>(json, Json);
            }
        }
    }

    public sealed class QueryResult<T>
    {
        public IEnumerable<T> RootResults { get; set; }
    }

    /// <summary>One entity of a change set; the service answers with the entity as it stored it.</summary>
    public sealed class ChangeSetEntry
    {
        public int Id { get; set; }

        public string Operation { get; set; }

        public string Type { get; set; }

        public object Entity { get; set; }
    }

    public sealed class DomainServiceFault
    {
        public string ErrorMessage { get; set; }
    }
}
