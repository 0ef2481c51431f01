/*
 * Turns the form into a wallpaper picker and rotator. LoadImgs fills the shared static _fileInfos
 * with either 365 generated built-in entries or the image files of a chosen folder, and BindImgs
 * shows them in the list box. Selecting an entry previews it and enables setting it as wallpaper.
 * The start button toggles a timer whose ticks call GetImgPath to choose the next entry and pass
 * its path to Wallpaper.Set. Closing the window only hides it to the tray unless the tray's exit
 * item first sets _isClose.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

#endregion

namespace Wallpaper
{
    public partial class Frm_Main : Form
    {
        public Frm_Main() { InitializeComponent(); }

        #region Event Handler

        private void Frm_Main_Load(object sender, EventArgs e) { LoadImgs(); }

        private void Frm_Main_FormClosing(object sender, FormClosingEventArgs e)
        {
            // _isClose is set only by the tray exit item, so a normal close falls through to
            // hiding the window.
            if (_isClose)
            {
                Application.Exit();
                return;
            }

            // Cancelling the close keeps the form and its timer alive; the tray icon is then the
            // way back.
            e.Cancel = true;
            WindowState = FormWindowState.Minimized;
            ShowInTaskbar = false;
            ntc_right.Visible = true;
        }

        private void 显示主界面ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ntc_right.Visible = false;
            WindowState = FormWindowState.Normal;
            ShowInTaskbar = true;
        }

        private void 退出ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The flag must be set before Close, because Close re-enters Frm_Main_FormClosing,
            // which checks it.
            _isClose = true;
            Close();
        }

        /// <summary>
        /// Both source radio buttons share this handler, so switching source runs it for each
        /// button and rebuilds the list each time.
        /// </summary>
        private void rdb_source_builtin_CheckedChanged(object sender, EventArgs e)
        {
            if (rdb_source_custom.Checked)
            {
                txt_path.Enabled   = true;
                btn_selpath.Enabled = true;
            }
            else if (rdb_source_builtin.Checked)
            {
                txt_path.Enabled   = false;
                btn_selpath.Enabled = false;
            }

            LoadImgs();
        }

        /// <summary>拖入事件</summary>
        private void Frm_Main_DragEnter(object sender, DragEventArgs e)
        {
            // Drops are accepted only in custom mode, since the built-in list ignores txt_path.
            if (!rdb_source_custom.Checked) return;

            if (e.Data.GetDataPresent(DataFormats.FileDrop)) e.Effect = DragDropEffects.Copy;
            else e.Effect                                             = DragDropEffects.None;
        }

        /// <summary>拖放事件</summary>
        private void Frm_Main_DragDrop(object sender, DragEventArgs e)
        {
            if (!rdb_source_custom.Checked) return;

            // Only the first dropped item is used. A dropped file selects its containing folder;
            // anything else is taken as a folder path, and LoadImgs checks that it exists.
            var filePath = ((Array)e.Data.GetData(DataFormats.FileDrop)).GetValue(0).ToString();
            if (File.Exists(filePath)) txt_path.Text = Path.GetDirectoryName(filePath);
            else txt_path.Text                       = filePath;
            LoadImgs();
        }

        private void btn_selpath_Click(object sender, EventArgs e)
        {
            var dialog = new FolderBrowserDialog();
            dialog.Description = @"请选择目录";
            // Starts the dialog at the current folder so browsing resumes where the user left off.
            dialog.SelectedPath = txt_path.Text;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                var selPath = dialog.SelectedPath;

                if (Directory.Exists(selPath))
                {
                    txt_path.Text = selPath;
                    LoadImgs();
                }
            }
            dialog.Dispose();
        }

        #endregion

        #region Custom Method

        /// <summary>加载图片</summary>
        private void LoadImgs()
        {
            var path = txt_path.Text;
            // The list is replaced before either branch runs. In custom mode with a missing or
            // empty path, or with no usable images, the new empty list is never bound, so the list
            // box keeps its previous items.
            _fileInfos = new List<FileView>();
            if (rdb_source_builtin.Checked)
            {
                for (int i = 1;  i <= 365;  i++)
                {
                    var tplStr = "";
                    // Pads the number to three digits: i = 7 gives "007", i = 42 gives "042", and
                    // i = 365 gets no padding.
                    if (i < 10) tplStr         = "00";
                    else if (i < 100) tplStr = "0";

                    var fileInfo = new FileView
                                   {
                                       Name = string.Format("Deskop-{0}{1}.png", tplStr, i)
                                     , FullName =
                                           string.Format("http://wallpapers.example/Deskop-{0}{1}.png", tplStr, i)
                                   };
                    _fileInfos.Add(fileInfo);
                }

                BindImgs();
                return;
            }

            if (((rdb_source_custom.Checked) && (!string.IsNullOrWhiteSpace(path)))
             && (Directory.Exists(path)))
            {
                var dir       = new DirectoryInfo(path);
                var fileInfos = dir.GetFiles();
                var suffixs   = new[] {".bmp", ".jpeg", ".jpg", ".png"};

                var files = new List<FileView>();
                foreach (var fileInfo in fileInfos)
                {
                    // Lowercasing makes the match case-insensitive, so ".JPG" is accepted as
                    // ".jpg". Files with no extension are skipped.
                    var suffix = fileInfo.Extension.ToLower();
                    if (string.IsNullOrWhiteSpace(suffix)) continue;
                    if (!suffixs.Contains(suffix)) continue;

                    files.Add(new FileView {Name = fileInfo.Name, FullName = fileInfo.FullName});
                }

                if (files.Count <= 0)
                {
                    MessageBox.Show(@"当前目录没有可用壁纸,仅支持bmp,jpeg,jpg,png格式的图片");
                    // Clearing the path means a later load in custom mode does nothing until a new
                    // folder is chosen.
                    txt_path.Text = string.Empty;
                    return;
                }

                _fileInfos.AddRange(files);
                BindImgs();
            }
        }

        /// <summary>绑定图片到控件</summary>
        private void BindImgs()
        {
            // Binding the newly created list object makes the list box show the new items.
            lstbc_imglst.DataSource    = _fileInfos;
            lstbc_imglst.DisplayMember = "Name";
        }

        private void lstbc_imglst_SelectedIndexChanged(object sender, EventArgs e)
        {
            var model = (FileView)lstbc_imglst.SelectedItem;
            if (model != null)
            {
                // The preview loads the entry's FullName, which is a local path for a folder or
                // the generated address for a built-in entry.
                pic_look.ImageLocation = model.FullName;
                btn_setting.Enabled    = true;
            }
            else btn_setting.Enabled = false;
        }

        private void btn_clear_Click(object sender, EventArgs e)
        {
            btn_clear.Text    = "删除中";
            btn_clear.Enabled = false;

            /* 清除缓存的临时文件 */
            var dirPath = Directory.GetCurrentDirectory() + @"\temp\";
            // A missing temp folder counts as cleared; a folder that can't be deleted is reported.
            try { Directory.Delete(dirPath, true); }
            catch (DirectoryNotFoundException) { }
            catch (Exception) { btn_clear.Enabled = true; btn_clear.Text = "清除失败"; return; }

            btn_clear.Enabled = true;
            btn_clear.Text    = "清除成功";
        }

        private void btn_setting_Click(object sender, EventArgs e)
        {
            btn_setting.Text    = "设置中";
            btn_setting.Enabled = false;
            var model = (FileView)lstbc_imglst.SelectedItem;
            if (model != null) Wallpaper.Set(model.FullName, Wallpaper.Style.Fill);
            btn_setting.Text    = "设置为壁纸";
            btn_setting.Enabled = true;
        }

        private void btn_start_Click(object sender, EventArgs e)
        {
            if (tm_cut.Enabled)
            {
                btn_start.Text     = "开始";
                tm_cut.Enabled     = false;
                txt_time.Enabled   = true;
                rdb_source_custom.Enabled = true;
                rdb_source_builtin.Enabled = true;
                if (rdb_source_custom.Checked)
                {
                    txt_path.Enabled = true;
                    btn_selpath.Enabled = true;
                }
            }
            else
            {
                // txt_time is limited to 10–10000 seconds, so the interval runs from 10000 to
                // 10000000 ms; for example, 10 becomes 10000.
                tm_cut.Interval    = Convert.ToInt32(txt_time.Value) * 1000;
                tm_cut.Enabled     = true;
                btn_start.Text     = "运行中";
                txt_time.Enabled   = false;
                // Source and folder controls stay locked while the timer runs, so the list can't
                // be rebuilt under GetImgPath.
                rdb_source_custom.Enabled = false;
                rdb_source_builtin.Enabled = false;
                // Resetting to -1 makes the first ordered tick select index 0.
                _wallpaperIndex    = -1;
                if (rdb_source_custom.Checked)
                {
                    txt_path.Enabled = false;
                    btn_selpath.Enabled = false;
                }
            }
        }

        private void tm_cut_Tick(object sender, EventArgs e)
        {
            var imgPath = GetImgPath();
            if (!string.IsNullOrWhiteSpace(imgPath)) Wallpaper.Set(imgPath, Wallpaper.Style.Fill);
        }

        public string GetImgPath()
        {
            var random = rdb_type_random.Checked;
            var counts = lstbc_imglst.Items.Count;
            // In random mode, AppConstHelper.Next picks the index from the current item count.
            if (random) _wallpaperIndex = AppConstHelper.Next(0, counts);
            else
            {
                // In ordered mode the index wraps: with 3 items it goes -1 → 0 → 1 → 2 → 0.
                if (_wallpaperIndex < (counts - 1)) _wallpaperIndex++;
                else _wallpaperIndex                               = 0;
            }

            // Setting SelectedIndex also raises lstbc_imglst_SelectedIndexChanged, so the preview
            // follows the rotation.
            lstbc_imglst.SelectedIndex = _wallpaperIndex;
            var model = (FileView)lstbc_imglst.SelectedItem;
            if (model != null) return model.FullName;

            return @"";
        }

        #endregion

    }
}
