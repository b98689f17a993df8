// Stand-in for the Silverlight plug-in that a browser hosts: on one UI thread, whose
// SynchronizationContext posts to the Dispatcher, it creates the app at a page address, raises
// Startup and prints the RootVisual as text. Then it reads typed lines "<x:Name> <action>
// [arguments]", runs that public action of the named element and the work that it queues, and
// prints the page again. An exception that escapes is raised as Application.UnhandledException.
namespace System.Windows
{
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Threading;

    public static class Plugin
    {
        public static void Run(Func<Application> createApplication, Uri source, TextReader input, TextWriter output)
        {
            var ui = new Thread(() => Loop(createApplication, source, input, output));
            ui.Start();
            ui.Join();
        }

        private static void Loop(Func<Application> createApplication, Uri source, TextReader input, TextWriter output)
        {
            var context = new DispatcherContext();
            SynchronizationContext.SetSynchronizationContext(context);
            Application app = null;
            Guard(output, () =>
            {
                app = createApplication();
                app.Host = new Interop.SilverlightHost(source);
                app.OnStartup();
            });
            Print(app, output);
            if (RunQueued(context, output))
            {
                Print(app, output);
            }
            if (app == null)
            {
                return;
            }

            string line;
            while ((line = input.ReadLine()) != null)
            {
                output.WriteLine("> " + line);
                var words = line.Split((char[])null, 3, StringSplitOptions.RemoveEmptyEntries);
                var element = words.Length < 2 ? null : app.RootVisual?.FindName(words[0]);
                var action = element?.GetType().GetMethods().FirstOrDefault(m => m.Name.Equals(words[1], StringComparison.OrdinalIgnoreCase));
                if (action == null)
                {
                    output.WriteLine("No such element or action: " + line);
                    continue;
                }
                var parameters = action.GetParameters();
                var values = parameters.Length == 0 ? new string[0] : (words.Length > 2 ? words[2] : "").Split((char[])null, parameters.Length);
                Guard(output, () => action.Invoke(element, BindingFlags.DoNotWrapExceptions, null,
                    parameters.Select((p, i) => Convert.ChangeType(i < values.Length ? values[i] : "", p.ParameterType)).ToArray(), null));
                RunQueued(context, output);
                Print(app, output);
            }
            app.OnExit();
        }

        /// <summary>Runs the dispatcher's work until none is queued and no started operation is open.</summary>
        private static bool RunQueued(DispatcherContext context, TextWriter output)
        {
            var queue = Deployment.Current.Dispatcher.Queue;
            bool ran = false;
            while (context.Open > 0 || queue.Count > 0)
            {
                var work = queue.Take();
                Guard(output, work);
                ran = true;
            }
            return ran;
        }

        private static void Guard(TextWriter output, Action work)
        {
            try
            {
                work();
            }
            catch (Exception e)
            {
                var args = new ApplicationUnhandledExceptionEventArgs(e, false);
                Application.Current?.OnUnhandledException(args);
                if (!args.Handled)
                {
                    output.WriteLine("Unhandled exception: " + e.Message);
                }
            }
        }

        private static void Print(Application app, TextWriter output)
        {
            app?.RootVisual?.Print(output, "");
            output.WriteLine();
        }

        private sealed class DispatcherContext : SynchronizationContext
        {
            private int open;

            public int Open => Volatile.Read(ref open);

            public override void Post(SendOrPostCallback d, object state)
            {
                Deployment.Current.Dispatcher.BeginInvoke(() => d(state));
            }

            public override void OperationStarted()
            {
                Interlocked.Increment(ref open);
            }

            public override void OperationCompleted()
            {
                Interlocked.Decrement(ref open);
            }
        }
    }
}
