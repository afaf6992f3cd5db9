/*
 * Each test writes a script of gesture lines, and Run pipes it to a child dotnet process running
 * FlipTest.dll. Run then splits standard output at blank lines: index 0 is the display printed at
 * launch and index i is the one after the i-th gesture. Each display line gives source, x, y and
 * scale for one Image, so the tests compare text: whole displays, or single lines where only part
 * is fixed.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace FlipTest.Tests
{
    /// <summary>
    /// Runs the built program as its users do, with gestures on its standard input, and reads the
    /// displays that it prints, one after launch and one after each gesture.
    /// </summary>
    public class AppTests
    {
        /// <summary>
        /// This is the expected display after launch, one line per Image: 1.png in view at x=0,
        /// 2.png parked at x=900, and an Image with no source parked at x=-900.
        /// </summary>
        private const string Launched =
            "ms-appx:///Images/1.png x=0 y=0 scale=1\n" +
            "ms-appx:///Images/2.png x=900 y=0 scale=1\n" +
            "none x=-900 y=0 scale=1";

        private static string[] Run(string gestures, string folder = null)
        {
            var program = Path.Combine(folder ?? AppContext.BaseDirectory, "FlipTest.dll");
            var start = new ProcessStartInfo("dotnet", $"\"{program}\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            using var process = Process.Start(start);
            process.StandardInput.Write(gestures);
            // Closing input makes the program's ReadLine return null, which ends its gesture loop;
            // left open, the process would never exit and ReadToEnd would block.
            process.StandardInput.Close();
            var output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            Assert.Equal(0, process.ExitCode);
            // Each display ends with an empty line, so output such as A, blank, B, blank splits
            // into A, B and a final empty string.
            return output.Split("\n\n");
        }

        [Fact]
        public void LaunchShowsFirstPictureAndRelaunchKeepsIt()
        {
            var displays = Run("launch\n");
            // There are two equal displays, from startup and from the relaunch, then the empty
            // string after the last blank line.
            Assert.Equal(new[] { Launched, Launched, "" }, displays);
        }

        [Fact]
        public void SuspendReleasesSuspension()
        {
            var displays = Run("suspend\n");
            // Suspend writes its verdict before the display is printed, so the verdict opens the
            // display that follows the gesture.
            Assert.StartsWith("suspended\n", displays[1]);
        }

        [Fact]
        public void EmptyImagesFolderShowsNoPicture()
        {
            // The program is copied next to an empty Images folder, because the package folder is
            // the program's own directory.
            var folder = Directory.CreateTempSubdirectory().FullName;
            foreach (var file in Directory.GetFiles(AppContext.BaseDirectory))
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
            Directory.CreateDirectory(Path.Combine(folder, "Images"));

            var displays = Run("", folder);

            Assert.Equal("none x=0 y=0 scale=1\nnone x=900 y=0 scale=1\nnone x=-900 y=0 scale=1", displays[0]);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void DragFlipsSnapsBackAndStopsAtBothEnds()
        {
            var next = "ms-appx:///Images/1.png x=-900 y=0 scale=1\n" +
                "ms-appx:///Images/2.png x=0 y=0 scale=1\n" +
                "ms-appx:///Images/3.png x=900 y=0 scale=1";
            var back = "ms-appx:///Images/1.png x=0 y=0 scale=1\n" +
                "ms-appx:///Images/2.png x=900 y=0 scale=1\n" +
                "ms-appx:///Images/3.png x=-900 y=0 scale=1";

            // Gesture by gesture: -200 leaves the launch display, -350 flips to the second
            // picture, 350 flips back, and a second 350 is refused.
            var displays = Run("drag -200 0\ndrag -350 0\ndrag 350 0\ndrag 350 0\n");
            Assert.Equal(Launched, displays[1]);
            Assert.Equal(next, displays[2]);
            Assert.Equal(back, displays[3]);
            // Refused on the first picture: it stays in view and the others stay parked.
            var refused = displays[4].Split('\n');
            Assert.StartsWith("ms-appx:///Images/1.png x=", refused[0]);
            Assert.Equal(back.Split('\n')[1..], refused[1..]);

            // Two leftward flips bring 3.png into view, and the third drag is refused.
            displays = Run("drag -350 0\ndrag -350 0\ndrag -350 0\n");
            var last = displays[2].Split('\n');
            Assert.Equal("ms-appx:///Images/3.png x=0 y=0 scale=1", last[2]);
            refused = displays[3].Split('\n');
            Assert.StartsWith("ms-appx:///Images/3.png x=", refused[2]);
            Assert.Equal(last[..2], refused[..2]);
        }

        [Fact]
        public void PinchZoomsAndDragPansWithinTheVerticalLimit()
        {
            var displays = Run("drag 0 100\npinch 3\ndrag 0 500\ndrag -350 0\n");

            // Unzoomed, the picture is shorter than the screen: each step of the drag starts from 0.
            Assert.StartsWith("ms-appx:///Images/1.png x=0 y=10 scale=1\n", displays[1]);
            Assert.StartsWith("ms-appx:///Images/1.png x=0 y=0 scale=3\n", displays[2]);
            Assert.StartsWith("ms-appx:///Images/1.png x=0 y=450 scale=3\n", displays[3]);
            Assert.StartsWith("ms-appx:///Images/1.png x=-350 y=400 scale=3\n", displays[4]);
            // The other two pictures keep their launch places, so the -350 drag moved the zoomed
            // picture instead of flipping it.
            Assert.EndsWith(Launched.Substring(Launched.IndexOf('\n')), displays[4]);
        }
    }
}
