// Replacement of WCF RIA Services' client Entity: property change notification, validation through
// DataAnnotations, IEditableObject, and the change tracking that its EntitySet submits and rejects.
namespace System.ServiceModel.DomainServices.Client
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.Serialization;

    /// <summary>
    /// This enum is internal here. In RIA Services, EntityState is public and is read through the
    /// entity's public EntityState property.
    /// </summary>
    internal enum EntityState
    {
        Detached,
        New,
        Unmodified,
        Modified,
        Deleted,
    }

    [DataContract]
    public abstract class Entity : INotifyPropertyChanged, IEditableObject
    {
        private (Dictionary<string, object> Values, EntityState State, Dictionary<string, object> Original)? edit;
        private bool applying;

        public event PropertyChangedEventHandler PropertyChanged;

        internal EntitySet EntitySet { get; set; }

        /// <summary>
        /// Internal and named State here, where RIA Services exposes the entity's state as the
        /// public EntityState property.
        /// </summary>
        internal EntityState State { get; private set; }

        /// <summary>The data members as they were loaded, recorded at the first change.</summary>
        internal Dictionary<string, object> Original { get; set; }

        public virtual object GetIdentity()
        {
            return null;
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void RaiseDataMemberChanging(string propertyName)
        {
            if (!applying && State == EntityState.Unmodified && Original == null)
            {
                Original = ReadDataMembers();
            }
        }

        protected void RaiseDataMemberChanged(string propertyName)
        {
            RaisePropertyChanged(propertyName);
            if (!applying && State == EntityState.Unmodified)
            {
                SetState(EntityState.Modified);
            }
        }

        /// <summary>Throws a ValidationException when the value breaks the property's rules.</summary>
        protected void ValidateProperty(string propertyName, object value)
        {
            var editable = GetType().GetProperty(propertyName).GetCustomAttribute<EditableAttribute>();
            if (!applying && editable != null && !editable.AllowEdit
                && !(editable.AllowInitialValue && (State == EntityState.Detached || State == EntityState.New)))
            {
                throw new ValidationException("The " + propertyName + " field can't be changed.");
            }
            Validator.ValidateProperty(value, new ValidationContext(this) { MemberName = propertyName });
        }

        void IEditableObject.BeginEdit()
        {
            edit = edit ?? (ReadDataMembers(), State, Original);
        }

        void IEditableObject.CancelEdit()
        {
            if (edit != null)
            {
                WriteDataMembers(edit.Value.Values);
                Original = edit.Value.Original;
                SetState(edit.Value.State);
                edit = null;
            }
        }

        void IEditableObject.EndEdit()
        {
            edit = null;
        }

        internal static IEnumerable<PropertyInfo> DataMembers(Type type)
        {
            return type.GetProperties().Where(p => p.IsDefined(typeof(DataMemberAttribute)));
        }

        internal Dictionary<string, object> ReadDataMembers()
        {
            return DataMembers(GetType()).ToDictionary(p => p.Name, p => p.GetValue(this));
        }

        /// <summary>Sets the data members without tracking them as changes.</summary>
        internal void WriteDataMembers(Dictionary<string, object> values)
        {
            applying = true;
            try
            {
                foreach (var property in DataMembers(GetType()))
                {
                    property.SetValue(this, values[property.Name]);
                }
            }
            finally
            {
                applying = false;
            }
        }

        internal void SetState(EntityState state)
        {
            State = state;
            EntitySet?.Container.OnChanged();
        }
    }
}
