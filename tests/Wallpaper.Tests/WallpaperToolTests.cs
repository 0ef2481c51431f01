/*
 * Drives Frm_Main through reflection on its private fields and handlers, and checks what each user
 * action leaves behind. Each test gets a fresh temp directory that is also the current directory,
 * and WALLPAPER_DESKTOP_RECORD names desktop.txt inside it, where the test expects the applied
 * wallpaper path to be written and where Recorded reads it back. ListFolder fills an images
 * subfolder, selects the custom source and calls LoadImgs, so later steps in a test work on that
 * list. Dispose disposes the form, restores the old current directory and deletes the whole temp
 * tree.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Wallpaper;
using Xunit;
using WallpaperSetter = Wallpaper.Wallpaper;

namespace Wallpaper.Tests
{
    /// <summary>
    /// Frm_Main as WallpaperTool builds it, under Xvfb, with the desktop stand-in recording into a file.
    /// </summary>
    public class WallpaperToolTests : IDisposable
    {
        /// <summary>
        /// The GUID suffix gives every test instance its own directory, so runs never share or
        /// inherit files.
        /// </summary>
        readonly string _dir = Path.Combine(Path.GetTempPath(), "wallpaper-tool-" + Guid.NewGuid().ToString("N"));
        readonly string _record;
        /// <summary>
        /// Captured when the instance is created, before the constructor changes the current
        /// directory, so Dispose can put it back.
        /// </summary>
        readonly string _oldCurrent = Environment.CurrentDirectory;
        /// <summary>
        /// Field initializers run before the constructor body, so the form is built before the
        /// environment variable and current directory are set.
        /// </summary>
        readonly Frm_Main _form = new Frm_Main();

        public WallpaperToolTests()
        {
            Directory.CreateDirectory(_dir);
            _record = Path.Combine(_dir, "desktop.txt");
            Environment.SetEnvironmentVariable("WALLPAPER_DESKTOP_RECORD", _record);
            // Relative paths used by the code under test, such as the temp folder checked in the
            // download test, then resolve inside _dir.
            Environment.CurrentDirectory = _dir;
            // Mono's PictureBox refuses a new async preview while one is loading: local previews load
            // synchronously, and the form is not shown, so the built-in URLs are not previewed at start.
            Control<PictureBox>("pic_look").WaitOnLoad = true;
        }

        public void Dispose()
        {
            _form.Dispose();
            Environment.CurrentDirectory = _oldCurrent;
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// Reads a private instance field by name; a misspelt name makes GetField return null and
        /// the cast line throw NullReferenceException.
        /// </summary>
        T Control<T>(string name) => (T)typeof(Frm_Main).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_form);

        /// <summary>
        /// Invokes a private event handler as if the form raised it itself, with the form as sender
        /// and empty event args.
        /// </summary>
        void Click(string handler) =>
            typeof(Frm_Main).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(_form, new object[] { _form, EventArgs.Empty });

        string[] ListFolder(params string[] files)
        {
            var folder = Path.Combine(_dir, "images");
            Directory.CreateDirectory(folder);
            foreach (var file in files)
            {
                // Every file is a real 2x2 PNG whatever its extension, so the listing test shows
                // filtering by extension, not by content.
                using (var image = new Bitmap(2, 2)) image.Save(Path.Combine(folder, file), ImageFormat.Png);
            }
            Control<RadioButton>("rdb_source_custom").Checked = true;
            Control<TextBox>("txt_path").Text = folder;
            // LoadImgs is invoked directly because the form is not shown; the returned names
            // follow the list box's own order.
            typeof(Frm_Main).GetMethod("LoadImgs", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(_form, null);
            return Control<ListBox>("lstbc_imglst").Items.Cast<FileView>().Select(f => f.Name).ToArray();
        }

        /// <summary>
        /// Trim strips any line break around the recorded path so it compares equal to a bare path.
        /// </summary>
        string Recorded() => File.ReadAllText(_record).Trim();

        [Fact]
        public void TheBuiltInListHas365Wallpapers()
        {
            var preview = Control<PictureBox>("pic_look");
            var previewed = false;
            // Asynchronous loading is switched back on so LoadCompleted fires from the message
            // loop once the form is shown.
            preview.WaitOnLoad = false;
            preview.LoadCompleted += (s, e) => previewed = true;
            _form.Show();
            // The preview of the first built-in URL loads (and fails: no network) in the background.
            for (var i = 0; i < 100 && !previewed; i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
            var builtIn = Control<ListBox>("lstbc_imglst").Items.Cast<FileView>().ToList();
            Assert.Equal(365, builtIn.Count);
            // Index 6 is the seventh entry, so the built-in numbering starts at 001.
            Assert.Equal("Deskop-007.png", builtIn[6].Name);
            Assert.Equal("http://wallpapers.example/Deskop-365.png", builtIn[364].FullName);
        }

        [Fact]
        public void AFolderListsOnlyItsImages()
        {
            var listed = ListFolder("a.png", "b.JPG", "c.bmp", "d.jpeg", "e.gif", "notes.txt", "noext");
            // Sorted before comparing because folder order is not fixed; .gif, .txt and
            // extensionless files are left out, while upper-case .JPG still counts.
            Assert.Equal(new[] { "a.png", "b.JPG", "c.bmp", "d.jpeg" }, listed.OrderBy(n => n));
        }

        [Fact]
        public void OrderedRotationWrapsAndLocksTheSourceWhileRunning()
        {
            var listed = ListFolder("1.png", "2.png", "3.png");
            Click("btn_start_Click");
            Assert.False(Control<RadioButton>("rdb_source_builtin").Enabled);
            Assert.False(Control<TextBox>("txt_path").Enabled);

            // Four calls over three images show the rotation wrapping from the last image back to
            // the first.
            var order = Enumerable.Range(0, 4).Select(_ => Path.GetFileName(_form.GetImgPath())).ToArray();
            Assert.Equal(new[] { listed[0], listed[1], listed[2], listed[0] }, order);

            // The same handler stops the rotation when clicked a second time, re-enabling the
            // source controls.
            Click("btn_start_Click");
            Assert.True(Control<RadioButton>("rdb_source_builtin").Enabled);
            Assert.True(Control<TextBox>("txt_path").Enabled);
        }

        [Fact]
        public void SettingALocalItemReachesTheDesktop()
        {
            ListFolder("only.png");
            Control<ListBox>("lstbc_imglst").SelectedIndex = 0;
            Click("btn_setting_Click");
            Assert.Equal(Path.Combine(_dir, "images", "only.png"), Recorded());
        }

        [Fact]
        public void AnImageUrlIsDownloadedIntoTempAndClearedAgain()
        {
            // A random port from 18000 to 19999 lowers the chance of colliding with another
            // listener.
            var port = 18000 + new Random().Next(2000);
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add($"http://localhost:{port}/");
                listener.Start();
                // Serves exactly one request with four fixed bytes and closes it; Join waits for
                // that before the listener is disposed.
                var server = new Thread(() =>
                {
                    var context = listener.GetContext();
                    var body = new byte[] { 1, 2, 3, 4 };
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                });
                server.Start();
                WallpaperSetter.Set($"http://localhost:{port}/wall/sky.png", WallpaperSetter.Style.Fill);
                server.Join();
            }

            var temp = Path.Combine(_dir, "temp");
            // The downloaded file keeps the URL's last path segment as its name and lands in a
            // temp folder under the current directory.
            Assert.Equal(Path.Combine(temp, "sky.png"), Recorded());
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, File.ReadAllBytes(Path.Combine(temp, "sky.png")));

            // Clearing removes the temp folder itself, not just the files in it.
            Click("btn_clear_Click");
            Assert.False(Directory.Exists(temp));
        }
    }
}
