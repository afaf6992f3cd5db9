// A plain stand-in for the Windows Runtime's app host: Application.Start launches the app in a
// 900x800 window, then reads touch gestures from standard input, one a line, and after each
// prints the display: where each picture of the page's Grid stands.
using System;
using System.Globalization;
using System.Linq;
using Windows.ApplicationModel;
using Windows.ApplicationModel.Activation;
using Windows.Foundation;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;
using ManipulationDelta = Windows.UI.Input.ManipulationDelta;

namespace Windows.UI.Xaml
{
    public delegate void ApplicationInitializationCallback(ApplicationInitializationCallbackParams p);

    public sealed class ApplicationInitializationCallbackParams
    {
    }

    public class Application
    {
        private static Application current;

        public Application()
        {
            current = this;
        }

        public event SuspendingEventHandler Suspending;

        /// <summary>
        /// This stub defines InitializeComponent on the base class, unlike Windows, where the XAML
        /// compiler generates it in the app's own partial class.
        /// </summary>
        public void InitializeComponent()
        {
            // The application's .xaml holds no element to create.
            XamlLoader.LoadChild(this);
        }

        protected internal virtual void OnLaunched(LaunchActivatedEventArgs args)
        {
        }

        public static void Start(ApplicationInitializationCallback callback)
        {
            Window.Current = new Window { Bounds = new Rect(0, 0, 900, 800) };
            callback(new ApplicationInitializationCallbackParams());
            current.OnLaunched(new LaunchActivatedEventArgs { PreviousExecutionState = ApplicationExecutionState.NotRunning });
            Show();
            for (string line; (line = Console.ReadLine()) != null;)
            {
                var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words is ["drag", var x, var y] && TryParse(x, out var dx) && TryParse(y, out var dy))
                    Drag(dx, dy);
                else if (words is ["pinch", var s] && TryParse(s, out var scale))
                    Pinch((float)scale);
                else if (words is ["launch"])
                    current.OnLaunched(new LaunchActivatedEventArgs { PreviousExecutionState = ApplicationExecutionState.Running });
                else if (words is ["suspend"])
                    current.Suspend();
                else
                {
                    Console.WriteLine("gestures: drag X Y, pinch S, launch, suspend");
                    continue;
                }
                Show();
            }
        }

        private static bool TryParse(string text, out double value)
        {
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        private void Suspend()
        {
            var operation = new SuspendingOperation();
            // Suspending is raised and its outcome is read within this call, with no deadline, so
            // a deferral completed later counts as not released; Windows waits for outstanding
            // deferrals until the operation's Deadline.
            this.Suspending?.Invoke(this, new SuspendingEventArgs(operation));
            Console.WriteLine(operation.Pending == 0 ? "suspended" : "suspension not released");
        }

        private static Grid Grid => (Grid)((Page)((Frame)Window.Current.Content).Content).Content;

        /// <summary>The picture in view: the Image parked at offset 0.</summary>
        private static Image InView => Grid.Children.OfType<Image>().First(image => ((PlaneProjection)image.Projection).GlobalOffsetX == 0);

        /// <summary>A one-finger drag: ten deltas of a tenth of it each, then its completion.</summary>
        private static void Drag(double x, double y)
        {
            var image = InView;
            var delta = new Point(x / 10, y / 10);
            var cumulative = new Point(0, 0);
            for (int step = 0; step < 10; step++)
            {
                cumulative = new Point(cumulative.X + delta.X, cumulative.Y + delta.Y);
                image.RaiseManipulationDelta(new ManipulationDeltaRoutedEventArgs
                {
                    Delta = new ManipulationDelta { Translation = delta, Scale = 1 },
                    Cumulative = new ManipulationDelta { Translation = cumulative, Scale = 1 },
                });
            }
            image.RaiseManipulationCompleted(new ManipulationCompletedRoutedEventArgs
            {
                Cumulative = new ManipulationDelta { Translation = new Point(x, y), Scale = 1 },
            });
        }

        private static void Pinch(float scale)
        {
            var image = InView;
            var delta = new ManipulationDelta { Scale = scale };
            image.RaiseManipulationDelta(new ManipulationDeltaRoutedEventArgs { Delta = delta, Cumulative = delta });
            image.RaiseManipulationCompleted(new ManipulationCompletedRoutedEventArgs { Cumulative = delta });
        }

        /// <summary>Runs the window's queued work, then prints each Image of the page's Grid.</summary>
        private static void Show()
        {
            while (Window.Current.Work.Count > 0)
                Window.Current.Work.Dequeue()();
            foreach (var image in Grid.Children.OfType<Image>())
            {
                var transform = (CompositeTransform)image.RenderTransform;
                var offset = ((PlaneProjection)image.Projection).GlobalOffsetX;
                var source = (image.Source as BitmapImage)?.UriSource?.ToString() ?? "none";
                Console.WriteLine(string.Create(CultureInfo.InvariantCulture,
                    $"{source} x={offset + transform.TranslateX} y={transform.TranslateY} scale={transform.ScaleX}"));
            }
            Console.WriteLine();
        }
    }
}
