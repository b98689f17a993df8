// Stand-in for the Silverlight runtime's System.Windows.Application and what it hands to the app's
// handlers; the plug-in stand-in (Plugin) creates the app, raises these events and sets Host.
namespace System.Windows
{
    using System.Windows.Interop;
    using System.Windows.Threading;

    public class Application
    {
        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }

        public FrameworkElement RootVisual { get; set; }

        public SilverlightHost Host { get; internal set; }

        public event EventHandler<StartupEventArgs> Startup;

        public event EventHandler Exit;

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        protected void InitializeComponent()
        {
            XamlLoader.Load(this);
        }

        internal void OnStartup()
        {
            Startup?.Invoke(this, new StartupEventArgs());
        }

        internal void OnExit()
        {
            Exit?.Invoke(this, EventArgs.Empty);
        }

        internal void OnUnhandledException(ApplicationUnhandledExceptionEventArgs e)
        {
            UnhandledException?.Invoke(this, e);
        }
    }

    public sealed class StartupEventArgs : EventArgs
    {
    }

    public sealed class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception ex, bool handled)
        {
            ExceptionObject = ex;
            Handled = handled;
        }

        public Exception ExceptionObject { get; set; }

        public bool Handled { get; set; }
    }

    public sealed class Deployment
    {
        public static Deployment Current { get; } = new Deployment();

        public Dispatcher Dispatcher { get; } = new Dispatcher();
    }
}

namespace System.Windows.Interop
{
    public sealed class SilverlightHost
    {
        internal SilverlightHost(Uri source)
        {
            Source = source;
        }

        /// <summary>The address of the page that the app was started from.</summary>
        public Uri Source { get; private set; }
    }
}

namespace System.Windows.Threading
{
    using System.Collections.Concurrent;

    /// <summary>Queues work for the plug-in's UI thread, which runs it in order.</summary>
    public sealed class Dispatcher
    {
        internal readonly BlockingCollection<Action> Queue = new BlockingCollection<Action>();

        public void BeginInvoke(Action a)
        {
            Queue.Add(a);
        }
    }
}
