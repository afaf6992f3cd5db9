// A plain stand-in for the Windows Runtime's app model, storage and foundation types, with only
// what the app and the stand-in host call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Windows.Storage;

namespace Windows.Foundation
{
    public struct Point
    {
        public Point(double x, double y)
        {
            this.X = x;
            this.Y = y;
        }

        public double X { get; }
        public double Y { get; }
    }

    public struct Rect
    {
        /// <summary>
        /// The x and y arguments are ignored and no X or Y is kept, unlike the Windows Rect, which
        /// keeps its position.
        /// </summary>
        public Rect(double x, double y, double width, double height)
        {
            this.Width = width;
            this.Height = height;
        }

        public double Width { get; }
        public double Height { get; }
    }
}

namespace Windows.Foundation.Collections
{
    /// <summary>Empty: it only gives the namespace a type, so that its using compiles.</summary>
    public sealed class PropertySet
    {
    }
}

namespace Windows.UI.ViewManagement
{
    /// <summary>Empty: it only gives the namespace a type, so that its using compiles.</summary>
    public sealed class ApplicationView
    {
    }
}

namespace Windows.ApplicationModel
{
    public sealed class Package
    {
        public static Package Current { get; } = new Package();

        /// <summary>The program's folder stands for the installed package.</summary>
        public StorageFolder InstalledLocation { get; } = new StorageFolder(AppContext.BaseDirectory);
    }

    public delegate void SuspendingEventHandler(object sender, SuspendingEventArgs e);

    public sealed class SuspendingEventArgs
    {
        internal SuspendingEventArgs(SuspendingOperation operation)
        {
            this.SuspendingOperation = operation;
        }

        public SuspendingOperation SuspendingOperation { get; }
    }

    public sealed class SuspendingOperation
    {
        /// <summary>Deferrals taken and not yet completed: suspension is released at 0.</summary>
        internal int Pending;

        public SuspendingDeferral GetDeferral()
        {
            this.Pending++;
            return new SuspendingDeferral(this);
        }
    }

    public sealed class SuspendingDeferral
    {
        private readonly SuspendingOperation operation;

        internal SuspendingDeferral(SuspendingOperation operation)
        {
            this.operation = operation;
        }

        public void Complete()
        {
            this.operation.Pending--;
        }
    }
}

namespace Windows.ApplicationModel.Activation
{
    public enum ApplicationExecutionState
    {
        NotRunning,
        Running,
        /// <summary>
        /// Suspended and ClosedByUser are missing, so Terminated is 2 here, while in Windows it is
        /// 3.
        /// </summary>
        Terminated,
    }

    public sealed class LaunchActivatedEventArgs
    {
        public ApplicationExecutionState PreviousExecutionState { get; internal set; }
    }
}

namespace Windows.Storage
{
    public sealed class StorageFolder
    {
        internal StorageFolder(string path)
        {
            this.Path = path;
        }

        public string Path { get; }

        public Task<StorageFolder> GetFolderAsync(string name)
        {
            var path = System.IO.Path.Combine(this.Path, name);
            if (!Directory.Exists(path)) throw new FileNotFoundException("No folder " + name, path);
            return Task.FromResult(new StorageFolder(path));
        }

        public Task<IReadOnlyList<StorageFile>> GetFilesAsync()
        {
            IReadOnlyList<StorageFile> files = Directory.GetFiles(this.Path)
                .Select(file => new StorageFile(System.IO.Path.GetFileName(file)))
                .OrderBy(file => file.Name, StringComparer.Ordinal)
                .ToList();
            return Task.FromResult(files);
        }
    }

    public sealed class StorageFile
    {
        internal StorageFile(string name)
        {
            this.Name = name;
        }

        public string Name { get; }
    }
}
