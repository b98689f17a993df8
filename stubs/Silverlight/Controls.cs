// Stand-in for Silverlight's element tree (System.Windows.FrameworkElement and the controls of
// System.Windows.Controls that the app's XAML uses). Nothing is drawn: the plug-in stand-in prints
// the tree as text through Print.
namespace System.Windows
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Reflection;

    public class FrameworkElement
    {
        private readonly List<KeyValuePair<PropertyInfo, string>> bindings = new List<KeyValuePair<PropertyInfo, string>>();
        private object dataContext;

        public string Name { get; set; }

        public FrameworkElement Parent { get; internal set; }

        /// <summary>Inherited from the parent unless set here.</summary>
        public object DataContext
        {
            get { return dataContext ?? Parent?.DataContext; }
            set { dataContext = value; }
        }

        internal virtual IEnumerable<FrameworkElement> Children => Enumerable.Empty<FrameworkElement>();

        protected virtual string Header => GetType().Name + (Name == null ? "" : " " + Name);

        public object FindName(string name)
        {
            return Name == name ? this : Children.Select(c => c.FindName(name)).FirstOrDefault(e => e != null);
        }

        public virtual void Print(TextWriter output, string indent)
        {
            output.WriteLine(indent + Header);
            foreach (var child in Children)
            {
                child.Print(output, indent + "  ");
            }
        }

        internal virtual void AddChild(FrameworkElement child)
        {
            throw new InvalidOperationException(GetType().Name + " holds no content.");
        }

        internal void SetBinding(PropertyInfo target, string path)
        {
            bindings.Add(new KeyValuePair<PropertyInfo, string>(target, path));
        }

        /// <summary>Sets each bound property from the DataContext, and again whenever it reports a change.</summary>
        internal void UpdateBindings()
        {
            var source = DataContext;
            foreach (var binding in bindings)
            {
                // The path names one property of the DataContext itself, with no dots. A null
                // DataContext or a missing property throws here, whereas Silverlight leaves a
                // failed binding unset. Bindings are read once, when the XAML loads, so a
                // DataContext set later is not picked up.
                var sourceProperty = source.GetType().GetProperty(binding.Value);
                binding.Key.SetValue(this, sourceProperty.GetValue(source));
                if (source is INotifyPropertyChanged notifying)
                {
                    notifying.PropertyChanged += (sender, e) =>
                    {
                        if (e.PropertyName == binding.Value)
                        {
                            binding.Key.SetValue(this, sourceProperty.GetValue(source));
                        }
                    };
                }
            }
        }
    }
}

namespace System.Windows.Controls
{
    using System.Collections.Generic;
    using System.Windows.Input;

    public class UserControl : FrameworkElement
    {
        public FrameworkElement Content { get; set; }

        internal override IEnumerable<FrameworkElement> Children => Content == null ? base.Children : new[] { Content };

        protected void InitializeComponent()
        {
            XamlLoader.Load(this);
        }

        internal override void AddChild(FrameworkElement child)
        {
            Content = child;
            child.Parent = this;
        }
    }

    public class Panel : FrameworkElement
    {
        private readonly List<FrameworkElement> children = new List<FrameworkElement>();

        internal override IEnumerable<FrameworkElement> Children => children;

        internal override void AddChild(FrameworkElement child)
        {
            children.Add(child);
            child.Parent = this;
        }
    }

    public class Grid : Panel
    {
    }

    public class StackPanel : Panel
    {
    }

    /// <summary>Enabled while its Command can execute; a click runs the Command.</summary>
    public class Button : FrameworkElement
    {
        private ICommand command;

        public object Content { get; set; }

        public bool IsEnabled { get; private set; } = true;

        public ICommand Command
        {
            get
            {
                return command;
            }
            set
            {
                if (command != null)
                {
                    command.CanExecuteChanged -= OnCanExecuteChanged;
                }
                command = value;
                if (command != null)
                {
                    command.CanExecuteChanged += OnCanExecuteChanged;
                }
                OnCanExecuteChanged(this, EventArgs.Empty);
            }
        }

        protected override string Header => base.Header + " \"" + Content + "\" " + (IsEnabled ? "enabled" : "disabled");

        /// <summary>
        /// Silverlight's Button has no public Click method. This one stands in for a user's click:
        /// it raises no Click event and hands the Command null, since there is no CommandParameter.
        /// </summary>
        public void Click()
        {
            if (IsEnabled && command != null)
            {
                command.Execute(null);
            }
        }

        private void OnCanExecuteChanged(object sender, EventArgs e)
        {
            IsEnabled = command == null || command.CanExecute(null);
        }
    }
}
