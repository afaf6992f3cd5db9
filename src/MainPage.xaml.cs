/*
 * Shows a swipeable gallery of the pictures in the package's Images folder using only three Image
 * elements, which are reused as the list is browsed. At any time one image sits at offset zero,
 * the next one screen width to the right and the previous one screen width to the left, each
 * placed through its PlaneProjection's GlobalOffsetX. Page-level manipulation drags the images
 * sideways, then snaps them and animates them to their new positions. storyboard_Completed then
 * folds that movement into the offsets and wraps the image that fell off one side around to the
 * other. Each image can also be panned and zoomed on its own. CanFlip decides whether such a
 * gesture stays with the image or bubbles up to the page to flip it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.Storage;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Xaml.Navigation;

namespace FlipTest
{
    public sealed partial class MainPage : Page
    {
        private double FlippableWidth;
        private double ScreenWidth;
        private double ScreenHeight;
        /// <summary>
        /// Position in imageList of the picture currently shown.
        /// </summary>
        private int selectedIndex;
        private int count;
        /// <summary>
        /// Holds three images. Index currentPageIndex is shown, (currentPageIndex + 1) % 3 holds
        /// the next picture and (currentPageIndex + 2) % 3 holds the previous one.
        /// </summary>
        private List<Image> Pages;
        private int currentPageIndex;
        private List<string> imageList;
        /// <summary>
        /// Result of the last CanFlip call, read again by ImageManipulateCompleted to decide
        /// whether the gesture end bubbles to the page.
        /// </summary>
        private bool canFlip;

        public MainPage()
        {
            this.InitializeComponent();
            this.ScreenWidth = Window.Current.Bounds.Width;
            this.ScreenHeight = Window.Current.Bounds.Height;
            // The next and previous pictures are parked one screen width to either side.
            this.FlippableWidth = this.ScreenWidth;
            this.Loaded += MainPage_Loaded;
            this.ManipulationDelta += MainPage_ManipulationDelta;
            this.ManipulationCompleted += MainPage_ManipulationCompleted;
        }

        private async void MainPage_Loaded(object sender, RoutedEventArgs e)
        {
            // The list order is whatever GetFilesAsync returns, and that order is the browsing
            // order.
            var folder = await Windows.ApplicationModel.Package.Current.InstalledLocation.GetFolderAsync("Images");
            var files = await folder.GetFilesAsync();
            this.imageList = new List<string>();
            foreach (var file in files)
            {
                this.imageList.Add(string.Format("ms-appx:///Images/{0}", file.Name));

            }
            this.Pages = new List<Image>();
            this.Pages.Add(new Image()
            {
                Stretch = Stretch.None,
                ManipulationMode = ManipulationModes.All,
                RenderTransform = new CompositeTransform(),
                Projection = new PlaneProjection(),
                RenderTransformOrigin = new Point(0.5, 0.5)
            });
            // Placed right of centre, so it is the "next" slot for Pages[0], matching (0 + 1) % 3.
            this.Pages.Add(new Image()
            {
                Stretch = Stretch.None,
                ManipulationMode = ManipulationModes.All,
                RenderTransform = new CompositeTransform(),
                Projection = new PlaneProjection() { GlobalOffsetX = this.FlippableWidth, },
                RenderTransformOrigin = new Point(0.5, 0.5)
            });
            // Placed left of centre, the "previous" slot, matching (0 + 2) % 3.
            this.Pages.Add(new Image()
            {
                Stretch = Stretch.None,
                ManipulationMode = ManipulationModes.All,
                RenderTransform = new CompositeTransform(),
                Projection = new PlaneProjection() { GlobalOffsetX = -this.FlippableWidth, },
                RenderTransformOrigin = new Point(0.5, 0.5)
            });
            // The page handlers loop over every Grid child and cast its RenderTransform and
            // Projection, so they expect each child to carry a CompositeTransform and
            // PlaneProjection as these images do.
            foreach (var page in this.Pages)
            {
                ((Grid)this.Content).Children.Add(page);
                page.ManipulationDelta += this.ImageManipulateDelta;
                page.ManipulationCompleted += this.ImageManipulateCompleted;
            }

            this.count = this.imageList.Count;
            if (count > 0)
            {
                // Only the first picture and its successor are loaded here, because there is no
                // previous picture at index 0.
                this.Pages[0].Source = new BitmapImage(new Uri(this.imageList[0], UriKind.RelativeOrAbsolute));
                this.selectedIndex = 0;
                this.currentPageIndex = 0;
                this.LoadNext();
            }
        }

        private void LoadNext()
        {
            //load the next one
            if (this.count > this.selectedIndex + 1)
            {
                // Fills the slot right of the shown image. For example, with currentPageIndex 2
                // this is Pages[0].
                this.Pages[(currentPageIndex + 1) % 3].Source = new BitmapImage(new Uri(this.imageList[this.selectedIndex + 1]));
            }
        }

        private void LoadPrev()
        {
            //load the previous one
            if (this.selectedIndex > 0)
            {
                // (currentPageIndex + 2) % 3 is currentPageIndex - 1 wrapped into 0..2, the slot
                // left of the shown image.
                this.Pages[(currentPageIndex + 2) % 3].Source = new BitmapImage(new Uri(this.imageList[this.selectedIndex - 1]));
            }
        }

        private bool CanMove(object sender, double translateX)
        {
            var grid = this.Content as Grid;
            if (grid == null) return false;

            var children = grid.Children;
            if (children == null) return false;

            //if the very first panel is displayed and the draggin direction
            //is right or the very last panel is displayed and the draggin direction
            //is left, then can not move
            if ((selectedIndex <= 0 && translateX > 0)
                || (selectedIndex >= count - 1 && translateX < 0))
            {
                return false;
            }

            return true;
        }

        private void MainPage_ManipulationCompleted(object sender, ManipulationCompletedRoutedEventArgs e)
        {
            double translateX = e.Cumulative.Translation.X;

            var rootPanel = this.Content as Grid;
            if (!CanMove(sender, translateX)) return;

            // Snaps the drag to one full screen width or back to zero. With width 900, a drag of
            // -400 is past -300 and becomes -900, moving to the next picture, while a drag of 200
            // becomes 0 and the images spring back.
            translateX = translateX > FlippableWidth / 3 ? FlippableWidth
                : translateX < -FlippableWidth / 3 ? -FlippableWidth
                : 0;

            //if moving right, the selected the previous one
            if (translateX > 0)
            {
                // The index update must come before LoadPrev so that it loads the picture before
                // the new selection into the slot that is now on the left.
                --selectedIndex;
                // For example, currentPageIndex 0 becomes 2, the image that was sitting on the
                // left.
                this.currentPageIndex = (currentPageIndex + 2) % 3;
                LoadPrev();
            }
            //if moving left, the selected the next one
            else if (translateX < 0)
            {
                ++selectedIndex;
                this.currentPageIndex = (currentPageIndex + 1) % 3;
                LoadNext();
            }

            //animation
            var sb = new Storyboard();
            // All three images move by the same amount, so they stay one screen width apart. Their
            // offsets are corrected only after the animation finishes.
            foreach (var child in rootPanel.Children)
            {
                var animation = new DoubleAnimation();
                animation.Duration = new Duration(TimeSpan.FromSeconds(.1));
                Storyboard.SetTarget(animation, child);
                Storyboard.SetTargetProperty(animation, "(UIElement.RenderTransform).(CompositeTransform.TranslateX)");
                animation.To = translateX;
                sb.Children.Add(animation);
            }
            sb.Begin();
            sb.Completed += storyboard_Completed;
        }

        /// <summary>
        /// Live dragging. Each image's TranslateX is set to the whole cumulative drag rather than
        /// added to.
        /// </summary>
        private void MainPage_ManipulationDelta(object sender, ManipulationDeltaRoutedEventArgs e)
        {
            double translateX = e.Cumulative.Translation.X;

            var rootPanel = this.Content as Grid;
            if (!CanMove(sender, translateX)) return;
            if (selectedIndex == 0 && translateX > 0) return;

            foreach (var child in rootPanel.Children)
            {
                var transform = child.RenderTransform as CompositeTransform;
                var projection = child.Projection as PlaneProjection;

                if (translateX > 0)
                {
                    // Dragging right moves only the centre and left images, so the right-hand one
                    // does not slide into view from the other side.
                    transform.TranslateX = projection.GlobalOffsetX <= 0 ? translateX : 0;
                }
                else if (translateX < 0)
                {
                    // Dragging left moves only the centre and right images.
                    transform.TranslateX = projection.GlobalOffsetX >= 0 ? translateX : 0;
                }
            }
        }

        private void storyboard_Completed(object sender, object e)
        {
            var rootPanel = this.Content as Grid;
            if (rootPanel == null) return;

            var panels = rootPanel.Children;
            if (panels == null) return;

            //reset the transform properties
            foreach (var child in panels)
            {
                var transform = child.RenderTransform as CompositeTransform;
                var projection = child.Projection as PlaneProjection;
                // Folds the animated shift into the resting offset, then wraps. With width 900 and
                // a left flip, offsets 0, 900 and -900 become -900, 0 and -1800. The -1800 is
                // below -900, so it wraps to 900 and becomes the new "next" slot.
                projection.GlobalOffsetX = projection.GlobalOffsetX + transform.TranslateX;
                if (projection.GlobalOffsetX > FlippableWidth)
                    projection.GlobalOffsetX = -FlippableWidth;
                else if (projection.GlobalOffsetX < -FlippableWidth)
                    projection.GlobalOffsetX = FlippableWidth;
                transform.TranslateX = 0;
                transform.TranslateY = 0;
                // Scale and translation are cleared on every image, so any zoom or pan on a
                // picture is dropped after each snap.
                transform.ScaleX = 1;
                transform.ScaleY = 1;
            }

            var sb = sender as Storyboard;
            sb.Stop();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
        }

        private void ImageManipulateDelta(object sender, ManipulationDeltaRoutedEventArgs e)
        {
            // If the gesture should flip, the event is left unhandled so it bubbles to the page's
            // handlers. The check uses the transform left by earlier deltas, before this delta is
            // applied.
            if (this.CanFlip(sender)) return;

            var image = sender as Image;
            if (image == null) return;

            var transform = image.RenderTransform as CompositeTransform;
            if (transform == null) return;

            transform.TranslateX += e.Delta.Translation.X;
            transform.TranslateY += e.Delta.Translation.Y;
            // The zoom is applied uniformly. ScaleY copies ScaleX, so the picture never stretches
            // along one axis.
            transform.ScaleX *= e.Delta.Scale;
            transform.ScaleY = transform.ScaleX;
            // Marking the event handled keeps the page from flipping while the picture is being
            // panned or zoomed.
            e.Handled = true;
        }

        private void ImageManipulateCompleted(object sender, ManipulationCompletedRoutedEventArgs e)
        {
            // When canFlip is set, the event is left to bubble so that the page's
            // ManipulationCompleted can snap the flip.
            if (this.canFlip) return;
            e.Handled = true;
        }

        private bool CanFlip(object sender)
        {
            var image = sender as Image;
            if (image == null) { this.canFlip = true; return true; }

            var transform = image.RenderTransform as CompositeTransform;
            if (transform == null) { this.canFlip = true; return true; }

            // The on-screen size of the image after zoom, compared with the window size below.
            var imageWidth = transform.ScaleX * image.ActualWidth;
            var imageHeight = transform.ScaleY * image.ActualHeight;

            // This limits vertical pan so an edge of the image is not pulled inside the screen.
            // With ScreenHeight 800, imageHeight 1200 and TranslateY 500, 800 + 500 - 1200 = 100 >
            // 0, so TranslateY becomes 400. In the same case with -500, the branch below gives
            // -400. A picture no taller than the screen has its edges inside already, so it stays
            // at 0.
            if (transform.TranslateY > 0 && this.ScreenHeight + transform.TranslateY - imageHeight > 0)
            {
                // Pulls the image back so its top edge sits no lower than the top of the screen.
                transform.TranslateY = Math.Max(0, imageHeight - this.ScreenHeight);
            }
            else if (transform.TranslateY < 0 && this.ScreenHeight - transform.TranslateY - imageHeight > 0)
            {
                // Pulls the image back so its bottom edge sits no higher than the bottom of the
                // screen.
                transform.TranslateY = -Math.Max(0, imageHeight - this.ScreenHeight);
            }

            // A picture whose horizontal pan has brought one of its edges inside the screen lets the
            // drag through to the page, which flips. With ScreenWidth 900, imageWidth 600 and
            // TranslateX 35, 900 + 35 - 600 = 335 > 0, so the page may flip.
            if ((transform.TranslateX > 0 && this.ScreenWidth + transform.TranslateX - imageWidth > 0)
                || (transform.TranslateX < 0 && this.ScreenWidth - transform.TranslateX - imageWidth > 0))
            {
                this.canFlip = true;
                return true;
            }

            this.canFlip = false;
            return false;
        }
    }
}
