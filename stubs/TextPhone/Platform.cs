// Stand-in for the phone's platform (a device is not rebuilt): the services that Xamarin.Forms asks
// of a platform, and the UI thread's loop. No rendering, no timers, no images.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

[assembly: Dependency(typeof(TextPhone.SystemResources))]

namespace TextPhone
{
    /// <summary>
    /// The UI thread: work posted to it runs when the screen settles. It counts the operations
    /// under way (async void methods, list loads) so that the screen waits for them.
    /// </summary>
    public class UiLoop : SynchronizationContext
    {
        private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        private int _operations;

        public override void Post(SendOrPostCallback d, object state) => _queue.Add(() => d(state));

        public override SynchronizationContext CreateCopy() => this;

        public override void OperationStarted() => Interlocked.Increment(ref _operations);

        public override void OperationCompleted()
        {
            Interlocked.Decrement(ref _operations);
            _queue.Add(() => { });
        }

        /// <summary>Runs posted work until nothing is queued or under way, or the wait runs out.</summary>
        public void Settle(TimeSpan wait)
        {
            while (true)
            {
                while (_queue.TryTake(out var action))
                {
                    action();
                }
                if (Volatile.Read(ref _operations) <= 0 || !_queue.TryTake(out var next, wait))
                {
                    return;
                }
                next();
            }
        }
    }

    public class PlatformServices : IPlatformServices
    {
        private readonly Thread _uiThread = Thread.CurrentThread;
        private readonly UiLoop _loop;

        public PlatformServices(UiLoop loop) => _loop = loop;

        public bool IsInvokeRequired => Thread.CurrentThread != _uiThread;

        public string RuntimePlatform => Device.Android;

        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => _loop.Post(_ => action(), null);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public void OpenUriAction(Uri uri) => Console.WriteLine("open " + uri);

        public Color GetNamedColor(string name) => Color.Default;

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();

        public Ticker CreateTicker() => throw new NotSupportedException("no animations on the text screen");

        public string GetHash(string input) => throw new NotSupportedException("no image cache on the text screen");

        public string GetMD5Hash(string input) => throw new NotSupportedException("no image cache on the text screen");

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException("no images on the text screen");

        public IIsolatedStorageFile GetUserStoreForApplication() => new CacheFolder();

        public void StartTimer(TimeSpan interval, Func<bool> callback) => throw new NotSupportedException("no timers on the text screen");

        public void QuitApplication() => Environment.Exit(0);
    }

    /// <summary>
    /// The app's own storage, kept in memory: UriImageSource makes its image cache's folder there.
    /// No image is loaded on the text screen, so no file is.
    /// </summary>
    public class CacheFolder : IIsolatedStorageFile
    {
        private readonly HashSet<string> _folders = new HashSet<string>();

        public Task CreateDirectoryAsync(string path) => Task.FromResult(_folders.Add(path));

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(_folders.Contains(path));

        public Task<bool> GetFileExistsAsync(string path) => throw new NotSupportedException("no images on the text screen");

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => throw new NotSupportedException("no images on the text screen");

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => throw new NotSupportedException("no images on the text screen");

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => throw new NotSupportedException("no images on the text screen");
    }

    /// <summary>The system resources that Application asks for: none.</summary>
    public class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
