// Stand-in for Vlc.DotNet.Wpf.VlcControl and its Vlc.DotNet.Core player: the player keeps the media, its
// play state and position, and tells PositionChanged; it decodes and shows nothing (no libvlc here).
using System;
using System.IO;
using System.Windows.Controls;
using Vlc.DotNet.Core;

namespace Vlc.DotNet.Wpf
{
    public class VlcControl : UserControl
    {
        public VlcVideoSourceProvider SourceProvider { get; } = new VlcVideoSourceProvider();
    }

    public class VlcVideoSourceProvider
    {
        public VlcMediaPlayer MediaPlayer { get; private set; }

        /// <summary>
        /// Creates the player; the libvlc folder is only kept.
        /// </summary>
        public void CreatePlayer(DirectoryInfo vlc_lib_directory)
        {
            MediaPlayer = new VlcMediaPlayer(vlc_lib_directory);
        }
    }
}

namespace Vlc.DotNet.Core
{
    public class VlcMediaPlayerPositionChangedEventArgs : EventArgs
    {
        public float NewPosition { get; }

        public VlcMediaPlayerPositionChangedEventArgs(float new_position)
        {
            NewPosition = new_position;
        }
    }

    public class VlcMediaPlayer
    {
        private float position;

        public DirectoryInfo Vlc_lib_directory { get; }
        public Uri Media { get; private set; }
        public bool Is_playing { get; private set; }
        /// <summary>
        /// Media length in ms: 0 unless set, the stand-in does not read the media.
        /// </summary>
        public long Length { get; set; }
        public long Time => (long)(position * Length);

        public event EventHandler<VlcMediaPlayerPositionChangedEventArgs> PositionChanged;

        public VlcMediaPlayer(DirectoryInfo vlc_lib_directory)
        {
            Vlc_lib_directory = vlc_lib_directory;
        }

        /// <summary>
        /// Play position, 0 to 1.
        /// </summary>
        public float Position
        {
            get { return position; }
            set
            {
                position = Math.Max(0, Math.Min(1, value));
                PositionChanged?.Invoke(this, new VlcMediaPlayerPositionChangedEventArgs(position));
            }
        }

        public void Play(Uri media)
        {
            Media = media;
            Position = 0;
            Play();
        }

        public void Play() => Is_playing = Media != null;
        public void Pause() => Is_playing = false;

        public void Stop()
        {
            Is_playing = false;
            Position = 0;
        }
    }
}
