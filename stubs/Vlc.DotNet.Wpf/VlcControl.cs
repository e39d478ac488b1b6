// Stand-in for Vlc.DotNet.Wpf.VlcControl and its Vlc.DotNet.Core player: the player keeps its play position
// and tells PositionChanged; it decodes and shows nothing (no libvlc here).
using System;
using System.IO;
using System.Windows.Controls;
using Vlc.DotNet.Core;

namespace Vlc.DotNet.Wpf
{
    public class VlcControl : UserControl, IDisposable
    {
        public VlcVideoSourceProvider SourceProvider { get; } = new VlcVideoSourceProvider();

        /// <summary>
        /// Releases the control and its player; the stand-in holds nothing native to release.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class VlcVideoSourceProvider
    {
        public VlcMediaPlayer MediaPlayer { get; private set; }

        /// <summary>
        /// Creates the player; the libvlc folder is not used.
        /// </summary>
        public void CreatePlayer(DirectoryInfo vlc_lib_directory)
        {
            MediaPlayer = new VlcMediaPlayer();
        }
    }
}

namespace Vlc.DotNet.Core
{
    public class VlcMediaPlayerPositionChangedEventArgs : EventArgs
    {
    }

    public class VlcMediaPlayer
    {
        private float position;

        /// <summary>
        /// Media length in ms: 0, the stand-in does not read the media.
        /// </summary>
        public long Length { get; }
        public long Time => (long)(position * Length);

        public event EventHandler<VlcMediaPlayerPositionChangedEventArgs> PositionChanged;

        /// <summary>
        /// Play position, 0 to 1.
        /// </summary>
        public float Position
        {
            get { return position; }
            set
            {
                position = Math.Max(0, Math.Min(1, value));
                PositionChanged?.Invoke(this, new VlcMediaPlayerPositionChangedEventArgs());
            }
        }

        public void Play(Uri media)
        {
            Position = 0;
        }

        public void Play() { }
        public void Pause() { }

        public void Stop()
        {
            Position = 0;
        }
    }
}
