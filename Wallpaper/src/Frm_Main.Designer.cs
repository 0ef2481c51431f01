using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Wallpaper
{
    partial class Frm_Main
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Frm_Main));
            this.label1 = new System.Windows.Forms.Label();
            this.rdb_source_builtin = new System.Windows.Forms.RadioButton();
            this.rdb_source_custom = new System.Windows.Forms.RadioButton();
            this.rdb_type_random = new System.Windows.Forms.RadioButton();
            this.rdb_type_order = new System.Windows.Forms.RadioButton();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.txt_path = new System.Windows.Forms.TextBox();
            this.btn_selpath = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.txt_time = new System.Windows.Forms.NumericUpDown();
            this.lstbc_imglst = new System.Windows.Forms.ListBox();
            this.btn_start = new System.Windows.Forms.Button();
            this.btn_setting = new System.Windows.Forms.Button();
            this.btn_clear = new System.Windows.Forms.Button();
            this.pic_look = new System.Windows.Forms.PictureBox();
            this.ntc_right = new System.Windows.Forms.NotifyIcon(this.components);
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.显示主界面ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.退出ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.tm_cut = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.txt_time)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pic_look)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(16, 25);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "壁纸源：";
            // 
            // rdb_source_builtin
            // 
            this.rdb_source_builtin.AutoSize = true;
            this.rdb_source_builtin.Checked = true;
            this.rdb_source_builtin.Location = new System.Drawing.Point(3, 4);
            this.rdb_source_builtin.Name = "rdb_source_builtin";
            this.rdb_source_builtin.Size = new System.Drawing.Size(47, 16);
            this.rdb_source_builtin.TabIndex = 1;
            this.rdb_source_builtin.TabStop = true;
            this.rdb_source_builtin.Text = "内置";
            this.rdb_source_builtin.UseVisualStyleBackColor = true;
            this.rdb_source_builtin.CheckedChanged += new System.EventHandler(this.rdb_source_builtin_CheckedChanged);
            // 
            // rdb_source_custom
            // 
            this.rdb_source_custom.AutoSize = true;
            this.rdb_source_custom.Location = new System.Drawing.Point(121, 4);
            this.rdb_source_custom.Name = "rdb_source_custom";
            this.rdb_source_custom.Size = new System.Drawing.Size(59, 16);
            this.rdb_source_custom.TabIndex = 1;
            this.rdb_source_custom.Text = "自定义";
            this.rdb_source_custom.UseVisualStyleBackColor = true;
            this.rdb_source_custom.CheckedChanged += new System.EventHandler(this.rdb_source_builtin_CheckedChanged);
            // 
            // rdb_type_random
            // 
            this.rdb_type_random.AutoSize = true;
            this.rdb_type_random.Location = new System.Drawing.Point(124, 3);
            this.rdb_type_random.Name = "rdb_type_random";
            this.rdb_type_random.Size = new System.Drawing.Size(47, 16);
            this.rdb_type_random.TabIndex = 2;
            this.rdb_type_random.Text = "随机";
            this.rdb_type_random.UseVisualStyleBackColor = true;
            // 
            // rdb_type_order
            // 
            this.rdb_type_order.AutoSize = true;
            this.rdb_type_order.Checked = true;
            this.rdb_type_order.Location = new System.Drawing.Point(6, 3);
            this.rdb_type_order.Name = "rdb_type_order";
            this.rdb_type_order.Size = new System.Drawing.Size(47, 16);
            this.rdb_type_order.TabIndex = 2;
            this.rdb_type_order.TabStop = true;
            this.rdb_type_order.Text = "顺序";
            this.rdb_type_order.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(4, 117);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(65, 12);
            this.label2.TabIndex = 2;
            this.label2.Text = "切换方式：";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(16, 71);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(53, 12);
            this.label3.TabIndex = 5;
            this.label3.Text = "文件夹：";
            // 
            // txt_path
            // 
            this.txt_path.Enabled = false;
            this.txt_path.Location = new System.Drawing.Point(73, 67);
            this.txt_path.Name = "txt_path";
            this.txt_path.Size = new System.Drawing.Size(337, 21);
            this.txt_path.TabIndex = 6;
            // 
            // btn_selpath
            // 
            this.btn_selpath.Enabled = false;
            this.btn_selpath.Location = new System.Drawing.Point(416, 66);
            this.btn_selpath.Name = "btn_selpath";
            this.btn_selpath.Size = new System.Drawing.Size(75, 23);
            this.btn_selpath.TabIndex = 7;
            this.btn_selpath.Text = "浏览";
            this.btn_selpath.UseVisualStyleBackColor = true;
            this.btn_selpath.Click += new System.EventHandler(this.btn_selpath_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(327, 117);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(83, 12);
            this.label4.TabIndex = 8;
            this.label4.Text = "切换间隔(S)：";
            // 
            // txt_time
            // 
            this.txt_time.Location = new System.Drawing.Point(408, 113);
            this.txt_time.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.txt_time.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.txt_time.Name = "txt_time";
            this.txt_time.Size = new System.Drawing.Size(83, 21);
            this.txt_time.TabIndex = 9;
            this.txt_time.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // lstbc_imglst
            // 
            this.lstbc_imglst.Dock = System.Windows.Forms.DockStyle.Right;
            this.lstbc_imglst.FormattingEnabled = true;
            this.lstbc_imglst.ItemHeight = 12;
            this.lstbc_imglst.Location = new System.Drawing.Point(524, 0);
            this.lstbc_imglst.Name = "lstbc_imglst";
            this.lstbc_imglst.Size = new System.Drawing.Size(228, 466);
            this.lstbc_imglst.TabIndex = 11;
            this.lstbc_imglst.SelectedIndexChanged += new System.EventHandler(this.lstbc_imglst_SelectedIndexChanged);
            // 
            // btn_start
            // 
            this.btn_start.Location = new System.Drawing.Point(416, 20);
            this.btn_start.Name = "btn_start";
            this.btn_start.Size = new System.Drawing.Size(75, 23);
            this.btn_start.TabIndex = 12;
            this.btn_start.Text = "开始切换";
            this.btn_start.UseVisualStyleBackColor = true;
            this.btn_start.Click += new System.EventHandler(this.btn_start_Click);
            // 
            // btn_setting
            // 
            this.btn_setting.Enabled = false;
            this.btn_setting.Location = new System.Drawing.Point(416, 167);
            this.btn_setting.Name = "btn_setting";
            this.btn_setting.Size = new System.Drawing.Size(75, 23);
            this.btn_setting.TabIndex = 13;
            this.btn_setting.Text = "设置为壁纸";
            this.btn_setting.UseVisualStyleBackColor = true;
            this.btn_setting.Click += new System.EventHandler(this.btn_setting_Click);
            // 
            // btn_clear
            // 
            this.btn_clear.Location = new System.Drawing.Point(313, 167);
            this.btn_clear.Name = "btn_clear";
            this.btn_clear.Size = new System.Drawing.Size(75, 23);
            this.btn_clear.TabIndex = 14;
            this.btn_clear.Text = "清除缓存";
            this.btn_clear.UseVisualStyleBackColor = true;
            this.btn_clear.Click += new System.EventHandler(this.btn_clear_Click);
            // 
            // pic_look
            // 
            this.pic_look.Image = ((System.Drawing.Image)(resources.GetObject("pic_look.Image")));
            this.pic_look.Location = new System.Drawing.Point(35, 205);
            this.pic_look.Name = "pic_look";
            this.pic_look.Size = new System.Drawing.Size(456, 235);
            this.pic_look.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pic_look.TabIndex = 15;
            this.pic_look.TabStop = false;
            // 
            // ntc_right
            // 
            this.ntc_right.ContextMenuStrip = this.contextMenuStrip1;
            this.ntc_right.Icon = ((System.Drawing.Icon)(resources.GetObject("ntc_right.Icon")));
            this.ntc_right.Text = "壁纸小工具";
            this.ntc_right.Visible = true;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.显示主界面ToolStripMenuItem,
            this.退出ToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(137, 48);
            // 
            // 显示主界面ToolStripMenuItem
            // 
            this.显示主界面ToolStripMenuItem.Name = "显示主界面ToolStripMenuItem";
            this.显示主界面ToolStripMenuItem.Size = new System.Drawing.Size(136, 22);
            this.显示主界面ToolStripMenuItem.Text = "显示主界面";
            this.显示主界面ToolStripMenuItem.Click += new System.EventHandler(this.显示主界面ToolStripMenuItem_Click);
            // 
            // 退出ToolStripMenuItem
            // 
            this.退出ToolStripMenuItem.Name = "退出ToolStripMenuItem";
            this.退出ToolStripMenuItem.Size = new System.Drawing.Size(136, 22);
            this.退出ToolStripMenuItem.Text = "退出";
            this.退出ToolStripMenuItem.Click += new System.EventHandler(this.退出ToolStripMenuItem_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.rdb_type_random);
            this.panel1.Controls.Add(this.rdb_type_order);
            this.panel1.Location = new System.Drawing.Point(70, 114);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(180, 26);
            this.panel1.TabIndex = 16;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.rdb_source_custom);
            this.panel2.Controls.Add(this.rdb_source_builtin);
            this.panel2.Location = new System.Drawing.Point(73, 21);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(200, 25);
            this.panel2.TabIndex = 17;
            // 
            // tm_cut
            // 
            this.tm_cut.Tick += new System.EventHandler(this.tm_cut_Tick);
            // 
            // Frm_Main
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(752, 466);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.pic_look);
            this.Controls.Add(this.btn_clear);
            this.Controls.Add(this.btn_setting);
            this.Controls.Add(this.btn_start);
            this.Controls.Add(this.lstbc_imglst);
            this.Controls.Add(this.txt_time);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.btn_selpath);
            this.Controls.Add(this.txt_path);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(768, 505);
            this.MinimumSize = new System.Drawing.Size(768, 505);
            this.Name = "Frm_Main";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "壁纸小工具 by Alex Morgan";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Frm_Main_FormClosing);
            this.Load += new System.EventHandler(this.Frm_Main_Load);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.Frm_Main_DragDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.Frm_Main_DragEnter);
            ((System.ComponentModel.ISupportInitialize)(this.txt_time)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pic_look)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Label label1;
        private RadioButton rdb_source_builtin;
        private RadioButton rdb_source_custom;
        private RadioButton rdb_type_random;
        private RadioButton rdb_type_order;
        private Label label2;
        private Label label3;
        private TextBox txt_path;
        private Button btn_selpath;
        private Label label4;
        private NumericUpDown txt_time;
        private ListBox lstbc_imglst;
        private Button btn_start;
        private Button btn_setting;
        private Button btn_clear;
        private PictureBox pic_look;
        private static List<FileView> _fileInfos;
        private NotifyIcon ntc_right;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem 显示主界面ToolStripMenuItem;
        private ToolStripMenuItem 退出ToolStripMenuItem;
        private Panel panel1;
        private Panel panel2;
        private bool _isClose = false;
        private static int _wallpaperIndex = -1;
        private Timer tm_cut;
    }
}
