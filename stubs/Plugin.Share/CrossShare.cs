// Stand-in for Plugin.Share, the phone's share sheet: that package is not served here. It writes
// what would be shared to the console.
using System;
using System.Threading.Tasks;
using Plugin.Share.Abstractions;

namespace Plugin.Share.Abstractions
{
    public interface IShare
    {
        Task<bool> Share(string text, string title = null);
    }
}

namespace Plugin.Share
{
    public static class CrossShare
    {
        public static IShare Current { get; } = new ConsoleShare();

        private class ConsoleShare : IShare
        {
            public Task<bool> Share(string text, string title = null)
            {
                Console.WriteLine($"share \"{title}\": {text}");
                return Task.FromResult(true);
            }
        }
    }
}
