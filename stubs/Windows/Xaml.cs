// A plain stand-in for the Windows Runtime's XAML framework: the elements, events, transforms and
// animations that the app uses, with manipulation events routed up the parents as on Windows.
// There is no renderer: Application.Start, the stand-in host, prints where each picture stands.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using SkiaSharp;
using Windows.ApplicationModel;
using Windows.Foundation;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Navigation;

namespace Windows.UI.Xaml
{
    public class DependencyObject
    {
    }

    public class RoutedEventArgs
    {
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    /// <summary>The stand-in runs an animation's end at once, so it keeps no time.</summary>
    public struct Duration
    {
        public Duration(TimeSpan timeSpan)
        {
        }
    }

    public class UIElement : DependencyObject
    {
        public Transform RenderTransform { get; set; }
        public Projection Projection { get; set; }
        public Point RenderTransformOrigin { get; set; }
        public ManipulationModes ManipulationMode { get; set; }

        public event ManipulationDeltaEventHandler ManipulationDelta;
        public event ManipulationCompletedEventHandler ManipulationCompleted;

        /// <summary>The element that holds this one; manipulation events bubble up to it.</summary>
        internal UIElement Parent { get; set; }

        internal void RaiseManipulationDelta(ManipulationDeltaRoutedEventArgs e)
        {
            for (var element = this; element != null && !e.Handled; element = element.Parent)
                element.ManipulationDelta?.Invoke(element, e);
        }

        internal void RaiseManipulationCompleted(ManipulationCompletedRoutedEventArgs e)
        {
            for (var element = this; element != null && !e.Handled; element = element.Parent)
                element.ManipulationCompleted?.Invoke(element, e);
        }
    }

    public class FrameworkElement : UIElement
    {
        private bool loaded;

        public event RoutedEventHandler Loaded;

        internal void RaiseLoaded()
        {
            if (this.loaded) return;
            this.loaded = true;
            this.Loaded?.Invoke(this, new RoutedEventArgs());
        }
    }

    public sealed class Window
    {
        public static Window Current { get; internal set; }

        public Rect Bounds { get; internal set; }
        public UIElement Content { get; set; }

        /// <summary>Work queued by the app, run by the host after each gesture.</summary>
        internal Queue<Action> Work { get; } = new Queue<Action>();

        public void Activate()
        {
            ((this.Content as Frame)?.Content as Page)?.RaiseLoaded();
        }
    }

    /// <summary>What the XAML compiler does on Windows, done at run time from the embedded .xaml.</summary>
    internal static class XamlLoader
    {
        /// <summary>Creates the root's child element of the owner class's .xaml by its element name.</summary>
        internal static UIElement LoadChild(object owner)
        {
            var type = owner.GetType();
            using var stream = type.Assembly.GetManifestResourceStream(type.FullName + ".xaml");
            var child = XDocument.Load(stream).Root.Elements().FirstOrDefault();
            if (child == null) return null;
            var childType = typeof(UIElement).Assembly.GetTypes().First(t => t.Name == child.Name.LocalName);
            return (UIElement)Activator.CreateInstance(childType);
        }
    }
}

namespace Windows.UI.Xaml.Controls
{
    public sealed class UIElementCollection : Collection<UIElement>
    {
        private readonly UIElement owner;

        internal UIElementCollection(UIElement owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, UIElement item)
        {
            item.Parent = this.owner;
            base.InsertItem(index, item);
        }
    }

    public class Grid : FrameworkElement
    {
        public Grid()
        {
            this.Children = new UIElementCollection(this);
        }

        public UIElementCollection Children { get; }
    }

    public sealed class Image : FrameworkElement
    {
        public Stretch Stretch { get; set; }
        public ImageSource Source { get; set; }

        /// <summary>As layout gives a Stretch None image: its source's pixel size.</summary>
        public double ActualWidth => (this.Source as Media.Imaging.BitmapImage)?.PixelWidth ?? 0;
        public double ActualHeight => (this.Source as Media.Imaging.BitmapImage)?.PixelHeight ?? 0;
    }

    public class Page : FrameworkElement
    {
        private UIElement content;

        public UIElement Content
        {
            get { return this.content; }
            set
            {
                this.content = value;
                value.Parent = this;
            }
        }

        public void InitializeComponent()
        {
            var child = XamlLoader.LoadChild(this);
            if (child != null) this.Content = child;
        }

        protected internal virtual void OnNavigatedTo(NavigationEventArgs e)
        {
        }
    }

    public class Frame : FrameworkElement
    {
        public object Content { get; private set; }

        public bool Navigate(Type sourcePageType)
        {
            var page = (Page)Activator.CreateInstance(sourcePageType);
            page.Parent = this;
            this.Content = page;
            page.OnNavigatedTo(new NavigationEventArgs());
            return true;
        }
    }
}

namespace Windows.UI.Xaml.Controls.Primitives
{
    /// <summary>Empty: it only gives the namespace a type, so that its using compiles.</summary>
    public sealed class Popup
    {
    }
}

namespace Windows.UI.Xaml.Data
{
    /// <summary>Empty: it only gives the namespace a type, so that its using compiles.</summary>
    public sealed class Binding
    {
    }
}

namespace Windows.UI.Input
{
    public struct ManipulationDelta
    {
        public Point Translation;
        public float Scale;
    }
}

namespace Windows.UI.Xaml.Input
{
    public enum ManipulationModes
    {
        All = 0xFFFF,
    }

    public delegate void ManipulationDeltaEventHandler(object sender, ManipulationDeltaRoutedEventArgs e);

    public delegate void ManipulationCompletedEventHandler(object sender, ManipulationCompletedRoutedEventArgs e);

    public sealed class ManipulationDeltaRoutedEventArgs : RoutedEventArgs
    {
        public Windows.UI.Input.ManipulationDelta Delta { get; internal set; }
        public Windows.UI.Input.ManipulationDelta Cumulative { get; internal set; }
        public bool Handled { get; set; }
    }

    public sealed class ManipulationCompletedRoutedEventArgs : RoutedEventArgs
    {
        public Windows.UI.Input.ManipulationDelta Cumulative { get; internal set; }
        public bool Handled { get; set; }
    }
}

namespace Windows.UI.Xaml.Media
{
    public enum Stretch
    {
        None,
    }

    public class ImageSource : DependencyObject
    {
    }

    public class Transform : DependencyObject
    {
    }

    public sealed class CompositeTransform : Transform
    {
        public double TranslateX { get; set; }
        public double TranslateY { get; set; }
        public double ScaleX { get; set; } = 1;
        public double ScaleY { get; set; } = 1;
    }

    public class Projection : DependencyObject
    {
    }

    public sealed class PlaneProjection : Projection
    {
        public double GlobalOffsetX { get; set; }
    }
}

namespace Windows.UI.Xaml.Media.Imaging
{
    public sealed class BitmapImage : ImageSource
    {
        /// <summary>Reads the pixel size of the file that the ms-appx uri names in the package.</summary>
        public BitmapImage(Uri uriSource)
        {
            this.UriSource = uriSource;
            var path = Path.Combine(Package.Current.InstalledLocation.Path, uriSource.AbsolutePath.TrimStart('/'));
            var info = SKBitmap.DecodeBounds(path);
            this.PixelWidth = info.Width;
            this.PixelHeight = info.Height;
        }

        public Uri UriSource { get; }
        public int PixelWidth { get; }
        public int PixelHeight { get; }
    }
}

namespace Windows.UI.Xaml.Media.Animation
{
    public class Timeline : DependencyObject
    {
        public Duration Duration { get; set; }

        public event EventHandler<object> Completed;

        internal DependencyObject Target { get; set; }
        internal string TargetProperty { get; set; }

        internal void RaiseCompleted()
        {
            this.Completed?.Invoke(this, null);
        }
    }

    public sealed class TimelineCollection : List<Timeline>
    {
    }

    public sealed class DoubleAnimation : Timeline
    {
        public double? To { get; set; }
    }

    public sealed class Storyboard : Timeline
    {
        public TimelineCollection Children { get; } = new TimelineCollection();

        public static void SetTarget(Timeline timeline, DependencyObject target)
        {
            timeline.Target = target;
        }

        public static void SetTargetProperty(Timeline element, string path)
        {
            element.TargetProperty = path;
        }

        /// <summary>
        /// Queues the storyboard's end on the window, to run after the caller returns: each animation
        /// sets the property that its path, such as "(UIElement.RenderTransform).(CompositeTransform.TranslateX)",
        /// names from its target to To; then Completed is raised.
        /// </summary>
        public void Begin()
        {
            Window.Current.Work.Enqueue(() =>
            {
                foreach (var animation in this.Children.OfType<DoubleAnimation>())
                {
                    var names = animation.TargetProperty.Trim('(', ')').Split(").(").Select(p => p.Substring(p.LastIndexOf('.') + 1)).ToList();
                    object owner = animation.Target;
                    foreach (var name in names.Take(names.Count - 1))
                        owner = owner.GetType().GetProperty(name).GetValue(owner);
                    owner.GetType().GetProperty(names.Last()).SetValue(owner, animation.To);
                }
                this.RaiseCompleted();
            });
        }

        /// <summary>The stand-in holds no animated value, so there is nothing to release.</summary>
        public void Stop()
        {
        }
    }
}

namespace Windows.UI.Xaml.Navigation
{
    public sealed class NavigationEventArgs
    {
    }
}
