#pragma warning disable 1591

namespace DeleteFromEntitySet {
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Controls;
    
    
    public partial class App : Application {
        
        public App() {
            this.Startup += this.Application_Startup;
            this.Exit += this.Application_Exit;
            this.UnhandledException += this.Application_UnhandledException;
            // Handlers are wired before InitializeComponent so an exception during startup still
            // reaches the handler.
            this.InitializeComponent();
        }
        
        private void Application_Startup(object sender, StartupEventArgs e) {
            this.RootVisual = new MainPage();
        }
        
        private void Application_Exit(object sender, EventArgs e) {
        }
        
        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e) {
            // If the app is running outside of the debugger then report the exception using
            // the browser's exception mechanism. On IE this will display it a yellow alert 
            // icon in the status bar and Firefox will display a script error.
            if (!System.Diagnostics.Debugger.IsAttached) {

                // NOTE: This will allow the application to continue running after an exception has been thrown
                // but not handled. 
                // For production applications this error handling should be replaced with something that will 
                // report the error to the website and stop the application.
                e.Handled = true;
                // Reporting is deferred through the dispatcher so the browser script runs after
                // this handler has returned.
                Deployment.Current.Dispatcher.BeginInvoke(delegate { this.ReportErrorToDOM(e); });
            }
        }
        
        private void ReportErrorToDOM(ApplicationUnhandledExceptionEventArgs e) {
            try {
                string errorMsg = e.ExceptionObject.Message + e.ExceptionObject.StackTrace;
                // Backslashes are escaped first, then quotes and line breaks, so the text can sit
                // inside a double-quoted script string without ending it early.
                errorMsg = errorMsg.Replace(@"\", @"\\").Replace('"', '\'').Replace("\r\n", @"\n").Replace("\n", @"\n").Replace("\r", @"\n");

                // This throws into the page's script engine; the surrounding catch drops any
                // failure so error reporting cannot raise a second error.
                System.Windows.Browser.HtmlPage.Window.Eval("throw new Error(\"Unhandled Error in Silverlight Application " + errorMsg + "\");");
            }
            catch (System.Exception) {
            }
        }
    }
}

#pragma warning restore 1591
