// Replacement of WCF RIA Services' client DomainContext: loads entities through its DomainClient,
// tracks their changes in its EntityContainer, and submits or rejects them. Load and SubmitChanges
// send at once and apply the answer through the caller's SynchronizationContext, or before they
// return where there is none; a failure is thrown there.
namespace System.ServiceModel.DomainServices.Client
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Text.Json;
    using System.Threading;
    using System.Threading.Tasks;

    public abstract class DomainContext : INotifyPropertyChanged
    {
        private readonly DomainClient domainClient;
        private EntityContainer entityContainer;
        private bool hasChanges;
        private bool isLoading;
        private bool isSubmitting;

        protected DomainContext(DomainClient domainClient)
        {
            this.domainClient = domainClient;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public EntityContainer EntityContainer
        {
            get
            {
                if (entityContainer == null)
                {
                    entityContainer = CreateEntityContainer();
                    entityContainer.Changed += () => HasChanges = entityContainer.HasChanges;
                }
                return entityContainer;
            }
        }

        public bool HasChanges
        {
            get { return hasChanges; }
            private set { Set(ref hasChanges, value); }
        }

        public bool IsLoading
        {
            get { return isLoading; }
            private set { Set(ref isLoading, value); }
        }

        public bool IsSubmitting
        {
            get { return isSubmitting; }
            private set { Set(ref isSubmitting, value); }
        }

        /// <summary>
        /// Returns nothing, unlike RIA Services' Load, which returns a LoadOperation that the
        /// caller can watch or cancel.
        /// </summary>
        public void Load<TEntity>(EntityQuery<TEntity> query) where TEntity : Entity
        {
            IsLoading = true;
            Complete(domainClient.Query<TEntity>(query.QueryName),
                result => EntityContainer.GetEntitySet<TEntity>().Merge(result.RootResults),
                () => IsLoading = false);
        }

        /// <summary>Sends the new, modified and deleted entities; on success takes the service's values and accepts the changes.</summary>
        public void SubmitChanges()
        {
            // Returns nothing, unlike RIA Services' SubmitChanges, which returns a
            // SubmitOperation.
            var changed = EntityContainer.EntitySets.SelectMany(s => s.Tracked).Where(e => e.State != EntityState.Unmodified).ToList();
            var changeSet = changed.Select((e, i) => new ChangeSetEntry
            {
                Id = i,
                Operation = e.State == EntityState.New ? "Insert" : e.State == EntityState.Modified ? "Update" : "Delete",
                Type = e.GetType().Name,
                Entity = e,
            });
            IsSubmitting = true;
            Complete(domainClient.Submit(changeSet.ToList()),
                results =>
                {
                    foreach (var result in results.Where(r => r.Entity is JsonElement))
                    {
                        var entity = changed[result.Id];
                        var stored = (Entity)((JsonElement)result.Entity).Deserialize(entity.GetType(), DomainClient.Json);
                        entity.WriteDataMembers(stored.ReadDataMembers());
                    }
                    EntityContainer.AcceptChanges();
                },
                () => IsSubmitting = false);
        }

        public void RejectChanges()
        {
            EntityContainer.RejectChanges();
        }

        protected abstract EntityContainer CreateEntityContainer();

        /// <summary>
        /// This stub ignores the parameters and the hasSideEffects and isComposable flags, so only
        /// the query name reaches the service. RIA Services keeps the parameters with the query.
        /// </summary>
        protected EntityQuery<TEntity> CreateQuery<TEntity>(string queryName, IDictionary<string, object> parameters, bool hasSideEffects, bool isComposable) where TEntity : Entity
        {
            return new EntityQuery<TEntity>(queryName);
        }

        /// <summary>Validates the parameters given against the DataAnnotations of the method's parameters.</summary>
        protected void ValidateMethod(string methodName, IDictionary<string, object> parameters)
        {
            foreach (var parameter in parameters ?? new Dictionary<string, object>())
            {
                var declared = GetType().GetMethod(methodName).GetParameters().Single(p => p.Name == parameter.Key);
                Validator.ValidateValue(parameter.Value, new ValidationContext(this) { MemberName = parameter.Key },
                    declared.GetCustomAttributes(typeof(ValidationAttribute), true).Cast<ValidationAttribute>());
            }
        }

        private static void Complete<T>(Task<T> sending, Action<T> apply, Action done)
        {
            Action finish = () =>
            {
                try
                {
                    apply(sending.GetAwaiter().GetResult());
                }
                finally
                {
                    done();
                }
            };
            var context = SynchronizationContext.Current;
            if (context == null)
            {
                finish();
                return;
            }
            context.OperationStarted();
            sending.ContinueWith(_ => context.Post(state =>
            {
                try
                {
                    finish();
                }
                finally
                {
                    context.OperationCompleted();
                }
            }, null));
        }

        private void Set(ref bool field, bool value, [CallerMemberName] string propertyName = null)
        {
            if (field != value)
            {
                field = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    public sealed class EntityQuery<TEntity> where TEntity : Entity
    {
        internal EntityQuery(string queryName)
        {
            QueryName = queryName;
        }

        internal string QueryName { get; private set; }
    }
}
