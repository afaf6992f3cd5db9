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
            process.StandardInput.Close();
            var output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            Assert.Equal(0, process.ExitCode);
            return output.Split("\n\n");
        }

        [Fact]
        public void LaunchShowsFirstPictureAndRelaunchKeepsIt()
        {
            var displays = Run("launch\n");
            Assert.Equal(new[] { Launched, Launched, "" }, displays);
        }

        [Fact]
        public void SuspendReleasesSuspension()
        {
            var displays = Run("suspend\n");
            Assert.StartsWith("suspended\n", displays[1]);
        }

        [Fact]
        public void EmptyImagesFolderShowsNoPicture()
        {
            var folder = Directory.CreateTempSubdirectory().FullName;
            foreach (var file in Directory.GetFiles(AppContext.BaseDirectory))
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
            Directory.CreateDirectory(Path.Combine(folder, "Images"));

            var displays = Run("", folder);

            Assert.Equal("none x=0 y=0 scale=1\nnone x=900 y=0 scale=1\nnone x=-900 y=0 scale=1", displays[0]);
            Directory.Delete(folder, true);
        }
    }
}
