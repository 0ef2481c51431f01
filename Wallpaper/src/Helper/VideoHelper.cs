/*
 * Grabs one frame by playing a half-second slice of the video through libvlc's scene filter, which
 * writes PNG snapshots into a new temporary folder. The call blocks until playback ends, fails or
 * 10 seconds pass. The snapshot is then copied to outImagePath and the folder is deleted. If no
 * snapshot was produced, outImagePath is left untouched.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using LibVLCSharp.Shared;

namespace Wallpaper.Helper
{
    public static class VideoHelper
    {
        /// <summary>
        /// Writes the video's frame at that time as a PNG, through libvlc's scene filter.
        /// </summary>
        public static void ExtractFrame(string videoPath, string outImagePath, TimeSpan at)
        {
            Core.Initialize();
            // Each call gets its own GUID-named folder, so one call never picks up another call's
            // frame.
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // Invariant culture keeps the decimal point as "." in every locale, so 12.5 s is
            // written as "12.5" and never as "12,5".
            var start = at.TotalSeconds.ToString(CultureInfo.InvariantCulture);
            // For example, at = 12 s plays from "12" to "12.5".
            var stop = (at.TotalSeconds + 0.5).ToString(CultureInfo.InvariantCulture);
            // libvlc takes the scene filter and its options only from the instance, not from the media.
            using (var libVLC = new LibVLC("--no-audio", "--vout=dummy", "--video-filter=scene", "--scene-format=png", "--scene-ratio=1",
                "--scene-replace", "--scene-prefix=frame", $"--scene-path={folder}"))
            using (var media = new Media(libVLC, new Uri(videoPath)))
            using (var player = new MediaPlayer(libVLC))
            using (var ended = new ManualResetEventSlim())
            {
                media.AddOption($":start-time={start}");
                media.AddOption($":stop-time={stop}");
                // Either event releases the wait, so a failed video does not hold the call for the
                // full 10 seconds.
                player.EndReached += (s, e) => ended.Set();
                player.EncounteredError += (s, e) => ended.Set();
                player.Play(media);
                // The result of the wait is ignored. After a timeout the player is stopped and
                // whatever frame exists is used.
                ended.Wait(TimeSpan.FromSeconds(10));
                player.Stop();
            }
            // With --scene-replace and the "frame" prefix, every snapshot overwrites the same
            // frame.png, so only the last frame written in the slice remains.
            var frame = Path.Combine(folder, "frame.png");
            if (File.Exists(frame))
            {
                File.Copy(frame, outImagePath, true);
            }
            Directory.Delete(folder, true);
        }
    }
}
