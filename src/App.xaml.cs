using System;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.ApplicationModel;
using Windows.ApplicationModel.Activation;
using Windows.UI;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;

namespace FlipTest
{
    /// <summary>
    /// Provides application-specific behavior to supplement the default Application class.
    /// </summary>
    sealed partial class App : Application
    {
        /// <summary>
        /// Initializes the singleton application object.  This is the first line of authored code
        /// executed, and as such is the logical equivalent of main() or WinMain().
        /// </summary>
        public App()
        {
            this.InitializeComponent();
            // Subscribing in the constructor puts the handler in place before any activation,
            // whichever entry point launches the app.
            this.Suspending += OnSuspending;
        }

        /// <summary>
        /// Invoked when the application is launched normally by the end user.  Other entry points
        /// will be used such as when the application is launched to open a specific file.
        /// </summary>
        /// <param name="args">Details about the launch request and process.</param>
        protected override void OnLaunched(LaunchActivatedEventArgs args)
        {
            // A running app keeps its existing frame and page, so a relaunch only brings the
            // window forward and never creates a second MainPage.
            if (args.PreviousExecutionState == ApplicationExecutionState.Running)
            {
                // App is already running, so bring it to the foreground
                Window.Current.Activate();
            }
            else
            {
                if (args.PreviousExecutionState == ApplicationExecutionState.Terminated)
                {
                }

                // Create a frame ...
                Frame rootFrame = new Frame();

                // ... and navigate to the page.
                if (!rootFrame.Navigate(typeof(MainPage)))
                {
                    // Navigate returns false when the page cannot be created, so launch stops here
                    // instead of showing an empty window.
                    throw new Exception("Failed to create initial page");
                }

                // Place the frame in the current window
                Window.Current.Content = rootFrame;

                // Ensure the current window is active
                Window.Current.Activate();
            }
        }

        /// <summary>
        /// Invoked when application execution is being suspended. Application state is saved
        /// without knowing whether the application will be terminated or resumed with the contents
        /// of memory still intact.
        /// </summary>
        /// <param name="sender">The source of the suspend request.</param>
        /// <param name="e">Details about the suspend request.</param>
        private void OnSuspending(object sender, SuspendingEventArgs e)
        {
            // Any asynchronous save would have to finish before Complete. Nothing is saved, so
            // suspension is released at once.
            var deferral = e.SuspendingOperation.GetDeferral();
            deferral.Complete();
        }
    }
}
