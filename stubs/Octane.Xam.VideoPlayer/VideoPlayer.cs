// Stand-in for Octane.Xam.VideoPlayer, the native video player: that package is not served here.
// It plays nothing; it keeps its source and whether it plays, for the screen to show.
using Xamarin.Forms;

namespace Octane.Xam.VideoPlayer
{
    public class VideoSource
    {
        private string _url;

        public static explicit operator VideoSource(string url) => new VideoSource { _url = url };

        public override string ToString() => _url;
    }

    public class VideoPlayer : View
    {
        public bool AutoPlay { get; set; }

        public VideoSource Source { get; set; }

        public bool IsPlaying { get; private set; }

        public void Play() => IsPlaying = true;

        public void Pause() => IsPlaying = false;
    }
}
