using System;
using LibVLCSharp.Shared;

namespace Wallpaper.Helper
{
    public static class MediaInfoHelper
    {
        /// <summary>
        /// The file is a video that libvlc can read: it has a video track and a length.
        /// </summary>
        public static bool IsValid(string filePath)
        {
            Core.Initialize();
            using (var libVLC = new LibVLC("--no-audio"))
            using (var media = new Media(libVLC, new Uri(filePath)))
            {
                var status = media.Parse(MediaParseOptions.ParseLocal, 5000).Result;
                if (status != MediaParsedStatus.Done || media.Duration <= 0) return false;
                foreach (var track in media.Tracks)
                {
                    if (track.TrackType == TrackType.Video) return true;
                }
                return false;
            }
        }
    }
}
