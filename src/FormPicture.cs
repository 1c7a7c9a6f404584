/*
 * A user control that lets the user pick a project's opening title image, base background image
 * and extra background pictures, and shows them on a live preview stage. The constructor builds
 * the layout, calls UpdateControls to rebuild the list, thumbnails and preview player from the
 * project, and starts a 20 ms timer whose ticks call StageDraw to repaint PanelStage through
 * MXView. The file buttons load into the shared project, refresh with UpdateControls, then call a
 * preview handler or the list selection handler to choose which pictures MXView shows. Left-drags
 * on the stage feed the camera unless dragging is paused or the project is not drawable. Exit
 * stops the timer.
 */
using System;
using System.IO;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using MXViewManagerWrapper;

namespace SoundNovelLiner
{
    /// <summary>
    /// Holds no picture data of its own; every load, add and delete goes into the ProjectManager
    /// passed to the constructor, and the controls are rebuilt from it.
    /// </summary>
    public class FormPicture : UserControl
    {
	#region UI
        private IContainer components;
        private GroupBox groupBox1;
        private PictureBox PictureBoxTitle;
        private GroupBox groupBox2;
        private ListView ListViewPicture;
        private ColumnHeader ColumnHeaderName;
        private OpenFileDialog OpenFileDialogPicture;
        private Panel PanelPreviewArea;
        private GroupBox GroupBoxPreviewArea;
        private Panel panel2;
        private Label label5;
        private Label label6;
        private Label label7;
        private AudioNovelMaker.DoubleBufferedPanel PanelStage;
        private Panel panel3;
        private TextBox TextBoxTitle;
        private Panel panel9;
        private Label label8;
        private Panel panel4;
        private Button ButtonTitle;
        private Panel panel1;
        private Panel panel12;
        private PictureBox PictureBoxPicture;
        private Panel panel5;
        private GroupBox groupBox3;
        private Panel panel7;
        private TextBox TextBoxBg;
        private Panel panel8;
        private Label label1;
        private Panel panel10;
        private Button ButtonBg;
        private Panel panel6;
        private PictureBox PictureBoxBg;
        private Panel panel11;
        private Panel panel13;
        private Button ButtonDelPicture;
        private Button ButtonAddPicture;
        private Panel panel14;
        private Label label2;
        private ToolTip ToolTipMain;
        private System.Windows.Forms.Timer TimerRender;
        private Button ButtonTitlePreview;
        private Button ButtonBgPreview;

        /// <summary>
        /// Disposing the components container also disposes ToolTipMain and TimerRender, because
        /// both were created with it as their container.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The sample list item added here is discarded when UpdateControls clears
        /// the list. The render timer's 20 ms interval is set here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.ListViewGroup listViewGroup2 = new System.Windows.Forms.ListViewGroup("追加背景", System.Windows.Forms.HorizontalAlignment.Left);
            System.Windows.Forms.ListViewItem listViewItem6 = new System.Windows.Forms.ListViewItem("画像１.bmp");
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.panel3 = new System.Windows.Forms.Panel();
            this.TextBoxTitle = new System.Windows.Forms.TextBox();
            this.panel9 = new System.Windows.Forms.Panel();
            this.label8 = new System.Windows.Forms.Label();
            this.panel4 = new System.Windows.Forms.Panel();
            this.ButtonTitlePreview = new System.Windows.Forms.Button();
            this.ButtonTitle = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.PictureBoxTitle = new System.Windows.Forms.PictureBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.ListViewPicture = new System.Windows.Forms.ListView();
            this.ColumnHeaderName = new System.Windows.Forms.ColumnHeader();
            this.panel14 = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.panel13 = new System.Windows.Forms.Panel();
            this.ButtonDelPicture = new System.Windows.Forms.Button();
            this.ButtonAddPicture = new System.Windows.Forms.Button();
            this.panel12 = new System.Windows.Forms.Panel();
            this.PictureBoxPicture = new System.Windows.Forms.PictureBox();
            this.OpenFileDialogPicture = new System.Windows.Forms.OpenFileDialog();
            this.PanelPreviewArea = new System.Windows.Forms.Panel();
            this.GroupBoxPreviewArea = new System.Windows.Forms.GroupBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.PanelStage = new AudioNovelMaker.DoubleBufferedPanel();
            this.panel5 = new System.Windows.Forms.Panel();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.panel7 = new System.Windows.Forms.Panel();
            this.TextBoxBg = new System.Windows.Forms.TextBox();
            this.panel8 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.panel10 = new System.Windows.Forms.Panel();
            this.ButtonBgPreview = new System.Windows.Forms.Button();
            this.ButtonBg = new System.Windows.Forms.Button();
            this.panel6 = new System.Windows.Forms.Panel();
            this.PictureBoxBg = new System.Windows.Forms.PictureBox();
            this.panel11 = new System.Windows.Forms.Panel();
            this.ToolTipMain = new System.Windows.Forms.ToolTip(this.components);
            this.TimerRender = new System.Windows.Forms.Timer(this.components);
            this.groupBox1.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PictureBoxTitle)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.panel13.SuspendLayout();
            this.panel12.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PictureBoxPicture)).BeginInit();
            this.PanelPreviewArea.SuspendLayout();
            this.GroupBoxPreviewArea.SuspendLayout();
            this.panel2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.panel7.SuspendLayout();
            this.panel10.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PictureBoxBg)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.panel3);
            this.groupBox1.Controls.Add(this.panel1);
            this.groupBox1.Controls.Add(this.PictureBoxTitle);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox1.Location = new System.Drawing.Point(376, 12);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(0, 0, 0, 20);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(16, 16, 16, 16);
            this.groupBox1.Size = new System.Drawing.Size(542, 144);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "オープニングタイトル画像";
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.TextBoxTitle);
            this.panel3.Controls.Add(this.panel9);
            this.panel3.Controls.Add(this.label8);
            this.panel3.Controls.Add(this.panel4);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel3.Location = new System.Drawing.Point(128, 28);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(398, 47);
            this.panel3.TabIndex = 23;
            // 
            // TextBoxTitle
            // 
            this.TextBoxTitle.BackColor = System.Drawing.Color.White;
            this.TextBoxTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.TextBoxTitle.Location = new System.Drawing.Point(0, 16);
            this.TextBoxTitle.Name = "TextBoxTitle";
            this.TextBoxTitle.ReadOnly = true;
            this.TextBoxTitle.Size = new System.Drawing.Size(306, 19);
            this.TextBoxTitle.TabIndex = 0;
            // 
            // panel9
            // 
            this.panel9.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel9.Location = new System.Drawing.Point(0, 12);
            this.panel9.Name = "panel9";
            this.panel9.Size = new System.Drawing.Size(306, 4);
            this.panel9.TabIndex = 27;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Dock = System.Windows.Forms.DockStyle.Top;
            this.label8.Location = new System.Drawing.Point(0, 0);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(153, 12);
            this.label8.TabIndex = 5;
            this.label8.Text = "オープニングタイトル画像ファイル";
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.ButtonTitlePreview);
            this.panel4.Controls.Add(this.ButtonTitle);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel4.Location = new System.Drawing.Point(306, 0);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(92, 47);
            this.panel4.TabIndex = 17;
            // 
            // ButtonTitlePreview
            // 
            this.ButtonTitlePreview.Image = global::SoundNovelLiner.Properties.Resources.bt_017;
            this.ButtonTitlePreview.Location = new System.Drawing.Point(52, 13);
            this.ButtonTitlePreview.Name = "ButtonTitlePreview";
            this.ButtonTitlePreview.Size = new System.Drawing.Size(40, 25);
            this.ButtonTitlePreview.TabIndex = 1;
            this.ButtonTitlePreview.UseVisualStyleBackColor = true;
            this.ButtonTitlePreview.Click += new System.EventHandler(this.ButtonTitlePreview_Click);
            // 
            // ButtonTitle
            // 
            this.ButtonTitle.Image = global::SoundNovelLiner.Properties.Resources.bt_016;
            this.ButtonTitle.Location = new System.Drawing.Point(6, 13);
            this.ButtonTitle.Name = "ButtonTitle";
            this.ButtonTitle.Size = new System.Drawing.Size(40, 25);
            this.ButtonTitle.TabIndex = 0;
            this.ButtonTitle.UseVisualStyleBackColor = true;
            this.ButtonTitle.Click += new System.EventHandler(this.ButtonTitle_Click);
            // 
            // panel1
            // 
            this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel1.Location = new System.Drawing.Point(116, 28);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(12, 100);
            this.panel1.TabIndex = 28;
            // 
            // PictureBoxTitle
            // 
            this.PictureBoxTitle.BackColor = System.Drawing.Color.Gray;
            this.PictureBoxTitle.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.PictureBoxTitle.Dock = System.Windows.Forms.DockStyle.Left;
            this.PictureBoxTitle.Location = new System.Drawing.Point(16, 28);
            this.PictureBoxTitle.Name = "PictureBoxTitle";
            this.PictureBoxTitle.Size = new System.Drawing.Size(100, 100);
            this.PictureBoxTitle.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.PictureBoxTitle.TabIndex = 19;
            this.PictureBoxTitle.TabStop = false;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.ListViewPicture);
            this.groupBox2.Controls.Add(this.panel14);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.panel13);
            this.groupBox2.Controls.Add(this.panel12);
            this.groupBox2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox2.Location = new System.Drawing.Point(376, 324);
            this.groupBox2.Margin = new System.Windows.Forms.Padding(0);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Padding = new System.Windows.Forms.Padding(16, 16, 16, 16);
            this.groupBox2.Size = new System.Drawing.Size(542, 304);
            this.groupBox2.TabIndex = 2;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "追加背景画像";
            // 
            // ListViewPicture
            // 
            this.ListViewPicture.BackColor = System.Drawing.Color.White;
            this.ListViewPicture.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.ColumnHeaderName});
            this.ListViewPicture.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ListViewPicture.FullRowSelect = true;
            listViewGroup2.Header = "追加背景";
            listViewGroup2.Name = "ListViewGroupPicture";
            this.ListViewPicture.Groups.AddRange(new System.Windows.Forms.ListViewGroup[] {
            listViewGroup2});
            this.ListViewPicture.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.ListViewPicture.HideSelection = false;
            this.ListViewPicture.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem6});
            this.ListViewPicture.Location = new System.Drawing.Point(128, 44);
            this.ListViewPicture.Name = "ListViewPicture";
            this.ListViewPicture.ShowGroups = false;
            this.ListViewPicture.Size = new System.Drawing.Size(352, 244);
            this.ListViewPicture.TabIndex = 0;
            this.ListViewPicture.UseCompatibleStateImageBehavior = false;
            this.ListViewPicture.View = System.Windows.Forms.View.Details;
            this.ListViewPicture.Resize += new System.EventHandler(this.ListViewPicture_Resize);
            this.ListViewPicture.SelectedIndexChanged += new System.EventHandler(this.ListViewPicture_SelectedIndexChanged);
            // 
            // ColumnHeaderName
            // 
            this.ColumnHeaderName.Width = 300;
            // 
            // panel14
            // 
            this.panel14.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel14.Location = new System.Drawing.Point(128, 40);
            this.panel14.Name = "panel14";
            this.panel14.Size = new System.Drawing.Size(352, 4);
            this.panel14.TabIndex = 33;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Dock = System.Windows.Forms.DockStyle.Top;
            this.label2.Location = new System.Drawing.Point(128, 28);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(111, 12);
            this.label2.TabIndex = 32;
            this.label2.Text = "追加背景画像ファイル";
            // 
            // panel13
            // 
            this.panel13.Controls.Add(this.ButtonDelPicture);
            this.panel13.Controls.Add(this.ButtonAddPicture);
            this.panel13.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel13.Location = new System.Drawing.Point(480, 28);
            this.panel13.Name = "panel13";
            this.panel13.Size = new System.Drawing.Size(46, 260);
            this.panel13.TabIndex = 31;
            // 
            // ButtonDelPicture
            // 
            this.ButtonDelPicture.Image = global::SoundNovelLiner.Properties.Resources.bt_020;
            this.ButtonDelPicture.Location = new System.Drawing.Point(6, 47);
            this.ButtonDelPicture.Name = "ButtonDelPicture";
            this.ButtonDelPicture.Size = new System.Drawing.Size(40, 25);
            this.ButtonDelPicture.TabIndex = 1;
            this.ButtonDelPicture.UseVisualStyleBackColor = true;
            this.ButtonDelPicture.Click += new System.EventHandler(this.ButtonDelPicture_Click);
            // 
            // ButtonAddPicture
            // 
            this.ButtonAddPicture.Image = global::SoundNovelLiner.Properties.Resources.bt_019;
            this.ButtonAddPicture.Location = new System.Drawing.Point(6, 16);
            this.ButtonAddPicture.Name = "ButtonAddPicture";
            this.ButtonAddPicture.Size = new System.Drawing.Size(40, 25);
            this.ButtonAddPicture.TabIndex = 0;
            this.ButtonAddPicture.UseVisualStyleBackColor = true;
            this.ButtonAddPicture.Click += new System.EventHandler(this.ButtonAddPicture_Click);
            // 
            // panel12
            // 
            this.panel12.Controls.Add(this.PictureBoxPicture);
            this.panel12.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel12.Location = new System.Drawing.Point(16, 28);
            this.panel12.Name = "panel12";
            this.panel12.Size = new System.Drawing.Size(112, 260);
            this.panel12.TabIndex = 30;
            // 
            // PictureBoxPicture
            // 
            this.PictureBoxPicture.BackColor = System.Drawing.Color.Gray;
            this.PictureBoxPicture.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.PictureBoxPicture.Location = new System.Drawing.Point(0, 0);
            this.PictureBoxPicture.Name = "PictureBoxPicture";
            this.PictureBoxPicture.Size = new System.Drawing.Size(100, 100);
            this.PictureBoxPicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.PictureBoxPicture.TabIndex = 23;
            this.PictureBoxPicture.TabStop = false;
            // 
            // OpenFileDialogPicture
            // 
            this.OpenFileDialogPicture.DefaultExt = "bmp";
            this.OpenFileDialogPicture.Filter = "画像ファイル(*.bmp;*.jpg;*.png)|*.bmp;*.jpg;*.png|全てのファイル(*.*)|*.*";
            this.OpenFileDialogPicture.Title = "画像ファイルを開く";
            // 
            // PanelPreviewArea
            // 
            this.PanelPreviewArea.Controls.Add(this.GroupBoxPreviewArea);
            this.PanelPreviewArea.Dock = System.Windows.Forms.DockStyle.Left;
            this.PanelPreviewArea.Location = new System.Drawing.Point(12, 12);
            this.PanelPreviewArea.Name = "PanelPreviewArea";
            this.PanelPreviewArea.Size = new System.Drawing.Size(364, 616);
            this.PanelPreviewArea.TabIndex = 18;
            // 
            // GroupBoxPreviewArea
            // 
            this.GroupBoxPreviewArea.Controls.Add(this.panel2);
            this.GroupBoxPreviewArea.Controls.Add(this.PanelStage);
            this.GroupBoxPreviewArea.Location = new System.Drawing.Point(0, 0);
            this.GroupBoxPreviewArea.Margin = new System.Windows.Forms.Padding(0);
            this.GroupBoxPreviewArea.Name = "GroupBoxPreviewArea";
            this.GroupBoxPreviewArea.Padding = new System.Windows.Forms.Padding(16, 16, 16, 16);
            this.GroupBoxPreviewArea.Size = new System.Drawing.Size(352, 590);
            this.GroupBoxPreviewArea.TabIndex = 13;
            this.GroupBoxPreviewArea.TabStop = false;
            this.GroupBoxPreviewArea.Text = "プレビュー";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.label5);
            this.panel2.Controls.Add(this.label6);
            this.panel2.Controls.Add(this.label7);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(16, 508);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(320, 66);
            this.panel2.TabIndex = 10;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(3, 52);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(159, 12);
            this.label5.TabIndex = 2;
            this.label5.Text = "前後移動：Control+上下ドラッグ";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(3, 36);
            this.label6.Margin = new System.Windows.Forms.Padding(3, 0, 3, 4);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(146, 12);
            this.label6.TabIndex = 1;
            this.label6.Text = "上下移動：Shift+上下ドラッグ";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(3, 20);
            this.label7.Margin = new System.Windows.Forms.Padding(3, 0, 3, 4);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(116, 12);
            this.label7.TabIndex = 0;
            this.label7.Text = "回転：上下左右ドラッグ";
            // 
            // PanelStage
            // 
            this.PanelStage.BackColor = System.Drawing.Color.Black;
            this.PanelStage.Dock = System.Windows.Forms.DockStyle.Top;
            this.PanelStage.Location = new System.Drawing.Point(16, 28);
            this.PanelStage.Margin = new System.Windows.Forms.Padding(0, 0, 0, 20);
            this.PanelStage.Name = "PanelStage";
            this.PanelStage.Size = new System.Drawing.Size(320, 480);
            this.PanelStage.TabIndex = 9;
            this.PanelStage.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PanelStage_MouseMove);
            this.PanelStage.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PanelStage_MouseDown);
            this.PanelStage.MouseUp += new System.Windows.Forms.MouseEventHandler(this.PanelStage_MouseUp);
            // 
            // panel5
            // 
            this.panel5.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel5.Location = new System.Drawing.Point(376, 156);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(542, 12);
            this.panel5.TabIndex = 28;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.panel7);
            this.groupBox3.Controls.Add(this.panel6);
            this.groupBox3.Controls.Add(this.PictureBoxBg);
            this.groupBox3.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox3.Location = new System.Drawing.Point(376, 168);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Padding = new System.Windows.Forms.Padding(16, 16, 16, 16);
            this.groupBox3.Size = new System.Drawing.Size(542, 144);
            this.groupBox3.TabIndex = 29;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "基本背景画像";
            // 
            // panel7
            // 
            this.panel7.Controls.Add(this.TextBoxBg);
            this.panel7.Controls.Add(this.panel8);
            this.panel7.Controls.Add(this.label1);
            this.panel7.Controls.Add(this.panel10);
            this.panel7.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel7.Location = new System.Drawing.Point(128, 28);
            this.panel7.Name = "panel7";
            this.panel7.Size = new System.Drawing.Size(398, 47);
            this.panel7.TabIndex = 30;
            // 
            // TextBoxBg
            // 
            this.TextBoxBg.BackColor = System.Drawing.Color.White;
            this.TextBoxBg.Dock = System.Windows.Forms.DockStyle.Top;
            this.TextBoxBg.Location = new System.Drawing.Point(0, 16);
            this.TextBoxBg.Name = "TextBoxBg";
            this.TextBoxBg.ReadOnly = true;
            this.TextBoxBg.Size = new System.Drawing.Size(306, 19);
            this.TextBoxBg.TabIndex = 0;
            // 
            // panel8
            // 
            this.panel8.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel8.Location = new System.Drawing.Point(0, 12);
            this.panel8.Name = "panel8";
            this.panel8.Size = new System.Drawing.Size(306, 4);
            this.panel8.TabIndex = 27;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Dock = System.Windows.Forms.DockStyle.Top;
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(111, 12);
            this.label1.TabIndex = 5;
            this.label1.Text = "基本背景画像ファイル";
            // 
            // panel10
            // 
            this.panel10.Controls.Add(this.ButtonBgPreview);
            this.panel10.Controls.Add(this.ButtonBg);
            this.panel10.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel10.Location = new System.Drawing.Point(306, 0);
            this.panel10.Name = "panel10";
            this.panel10.Size = new System.Drawing.Size(92, 47);
            this.panel10.TabIndex = 17;
            // 
            // ButtonBgPreview
            // 
            this.ButtonBgPreview.Image = global::SoundNovelLiner.Properties.Resources.bt_017;
            this.ButtonBgPreview.Location = new System.Drawing.Point(52, 13);
            this.ButtonBgPreview.Name = "ButtonBgPreview";
            this.ButtonBgPreview.Size = new System.Drawing.Size(40, 25);
            this.ButtonBgPreview.TabIndex = 1;
            this.ButtonBgPreview.UseVisualStyleBackColor = true;
            this.ButtonBgPreview.Click += new System.EventHandler(this.ButtonBgPreview_Click);
            // 
            // ButtonBg
            // 
            this.ButtonBg.Image = global::SoundNovelLiner.Properties.Resources.bt_016;
            this.ButtonBg.Location = new System.Drawing.Point(6, 13);
            this.ButtonBg.Name = "ButtonBg";
            this.ButtonBg.Size = new System.Drawing.Size(40, 25);
            this.ButtonBg.TabIndex = 0;
            this.ButtonBg.UseVisualStyleBackColor = true;
            this.ButtonBg.Click += new System.EventHandler(this.ButtonBg_Click);
            // 
            // panel6
            // 
            this.panel6.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel6.Location = new System.Drawing.Point(116, 28);
            this.panel6.Name = "panel6";
            this.panel6.Size = new System.Drawing.Size(12, 100);
            this.panel6.TabIndex = 29;
            // 
            // PictureBoxBg
            // 
            this.PictureBoxBg.BackColor = System.Drawing.Color.Gray;
            this.PictureBoxBg.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.PictureBoxBg.Dock = System.Windows.Forms.DockStyle.Left;
            this.PictureBoxBg.Location = new System.Drawing.Point(16, 28);
            this.PictureBoxBg.Name = "PictureBoxBg";
            this.PictureBoxBg.Size = new System.Drawing.Size(100, 100);
            this.PictureBoxBg.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.PictureBoxBg.TabIndex = 20;
            this.PictureBoxBg.TabStop = false;
            // 
            // panel11
            // 
            this.panel11.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel11.Location = new System.Drawing.Point(376, 312);
            this.panel11.Name = "panel11";
            this.panel11.Size = new System.Drawing.Size(542, 12);
            this.panel11.TabIndex = 30;
            // 
            // ToolTipMain
            // 
            this.ToolTipMain.ShowAlways = true;
            // 
            // TimerRender
            // 
            this.TimerRender.Interval = 20;
            this.TimerRender.Tick += new System.EventHandler(this.TimerRender_Tick);
            // 
            // FormPicture
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(247)))), ((int)(((byte)(252)))));
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.panel11);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.panel5);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.PanelPreviewArea);
            this.Name = "FormPicture";
            this.Padding = new System.Windows.Forms.Padding(12);
            this.Size = new System.Drawing.Size(930, 640);
            this.groupBox1.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.panel4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.PictureBoxTitle)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.panel13.ResumeLayout(false);
            this.panel12.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.PictureBoxPicture)).EndInit();
            this.PanelPreviewArea.ResumeLayout(false);
            this.GroupBoxPreviewArea.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.panel7.ResumeLayout(false);
            this.panel7.PerformLayout();
            this.panel10.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.PictureBoxBg)).EndInit();
            this.ResumeLayout(false);

        }
	#endregion

        /// <summary>
        /// Shared project state that this control reads and edits; it is also the source of truth
        /// for the list contents.
        /// </summary>
        private ProjectManager project;
        /// <summary>
        /// Created only in UpdateControls when character motion is enabled, and used only by
        /// StageDraw under the same check.
        /// </summary>
        private EventControl event_control;
        /// <summary>
        /// Stand motion rates and indices, set together with event_control and passed back to it on
        /// every frame.
        /// </summary>
        private int[] stand_rates;
        private int[] stand_indices;
        /// <summary>
        /// Copy of project.is_drawable taken at each refresh; while false, drags are ignored and
        /// DrawHwnd receives false.
        /// </summary>
        private bool is_loaded;

        // コントロールの内容を最新状態にする
        private void UpdateControls()
        {
            // Only the file-name part of the project name is passed along when checking the title
            // and background paths.
            string project_name = Path.GetFileName(project.setting.project_name);
            TextBoxTitle.Text = Public.GetCheckedPath(project_name, project.picture.title.picture_name);
            TextBoxBg.Text = Public.GetCheckedPath(project_name, project.picture.bg.picture_name);

            // The selected item's text is remembered so the same file can be reselected after the
            // list is rebuilt. Matching is by file name, so if two items matched, the later one
            // would win.
            string list_old_text = "";
            if (ListViewPicture.SelectedItems.Count > 0)
                list_old_text = ListViewPicture.SelectedItems[0].Text;

            int idx = -1;
            // BeginUpdate holds repainting until EndUpdate while the list is cleared and rebuilt
            // in project order; delete handling depends on that order.
            ListViewPicture.BeginUpdate();
            ListViewPicture.Items.Clear();
            for (int i = 0; i < project.picture.pictures.Count; i++)
            {
                object obj = project.picture.pictures[i];
                ProjectManager.ProjectPictureElem picture = (ProjectManager.ProjectPictureElem)obj;
                ListViewItem item = new ListViewItem();
                item.Tag = picture;
                // Each item goes into the single designer group; ShowGroups is false, so the group
                // is not drawn.
                item.Group = ListViewPicture.Groups[0];
                item.Text = Path.GetFileName(picture.picture_name);
                if (item.Text == list_old_text)
                    idx = i;
                ListViewPicture.Items.Add(item);
            }
            if (idx >= 0)
                ListViewPicture.Items[idx].Selected = true;
            int hmargin = ListViewPicture.Margin.Left + ListViewPicture.Margin.Right;
            // This width is provisional; the call to ListViewPicture_Resize at the end of this
            // method replaces it with the client width minus a scrollbar.
            ListViewPicture.Columns[0].Width = ListViewPicture.Width - hmargin;
            ListViewPicture.EndUpdate();

            PictureBoxTitle.Image = project.picture.title.bitmap;
            PictureBoxBg.Image = project.picture.bg.bitmap;

            // プレビュー領域を初期化して画像を表示する
            if (ListViewPicture.SelectedItems.Count == 0 && ListViewPicture.Items.Count != 0)
                ListViewPicture.Items[0].Selected = true;

            // When the character is not edited, the player is released and recreated on the main
            // window handle and loaded as a preview at the screen-mode size. Both picture slots
            // are then switched off. Only this branch assigns is_nocharacter, which switches
            // StageDraw to DrawHwndPreview.
            if (!project.character.is_edited)
            {
                MXView.ReleasePlayer();
                MXView.CreatePlayer(FormMain.self.Handle);
                Size size = ProjectManager.GetScreenModeSize(project.screen_mode.mode_id);
                project.PlayerLoadPreview(size.Width, size.Height);
                is_nocharacter = true;
                
                MXView.PlayerShowCabinetCollision((int)ProjectManager.ProjectCharacterID.ONE, new int[1], 0, 0);
                MXView.SetPlayControlModeSkip(0, 0, 0);
                MXView.SetScreenMode(-1);
                MXView.SetPictureControl(0, 0, 0, false);
                MXView.SetPictureControl(1, 0, 0, false);
            }
            else
            {
                project.InitializePreview(FormMain.self.Handle, project.screen_mode.mode_id);
            }

            // stand_indices, stand_rates and event_control are set only when this holds. StageDraw checks the
            // same condition before using them, so the two checks must stay in step.
            if (project.IsCharacterMotionEnabled(ProjectManager.ProjectCharacterID.ONE, false))
            {
                ArrayList labels = project.GetCabinetLabelList(ProjectManager.ProjectCharacterID.ONE);

                stand_indices = project.GetCharacterStandMotionIndices(ProjectManager.ProjectCharacterID.ONE);
                stand_rates = project.GetCharacterStandMotionRates(ProjectManager.ProjectCharacterID.ONE);
                event_control = new EventControl(labels, null, null, null, null);
                event_control.StartAnimation(stand_rates, stand_indices);
            }
            
            // The camera is reinitialised from the project on every refresh, so an earlier drag
            // rotation does not survive a load, add or delete.
            camera.Initialize(project);
            
            is_loaded = project.is_drawable;
            // プレビュー領域のリサイズ
            Size new_size = ProjectManager.GetScreenModeSize(project.screen_mode.mode_id);
            // The preview area follows the screen size. For a 320x480 screen the outer panel
            // becomes 364 wide, the group box 352 by 594, and the stage 480 high. The stage's
            // docked width is the group box width minus its 16+16 padding, so it equals the screen
            // width.
            PanelPreviewArea.Width = new_size.Width + 44;
            GroupBoxPreviewArea.Width = new_size.Width + 32;
            GroupBoxPreviewArea.Height = new_size.Height + 114;
            PanelStage.Height = new_size.Height;

            // The Resize handler ignores its arguments, so nulls are passed.
            ListViewPicture_Resize(null, null);
        }

        /// <summary>
        /// ステージ描画
        /// </summary>
        private void StageDraw()
        {
            // Picks the draw path set by UpdateControls and is called on every timer tick. sx and
            // sy centre the screen on the stage. Because UpdateControls sizes the stage to the
            // screen (320 by 320 gives (320-320)/2 = 0), both are normally 0.
            if (!is_nocharacter)
            {
                if (project.IsCharacterMotionEnabled(ProjectManager.ProjectCharacterID.ONE, false))
                {
                    // Advances the stand animation before the frame is drawn.
                    event_control.UpdateStandAnimation(project, stand_rates, stand_indices);
                }
                Size size = ProjectManager.GetScreenModeSize(project.screen_mode.mode_id);
                int sx = (size.Width - PanelStage.Width) / 2;
                int sy = (size.Height - PanelStage.Height) / 2;
                MXView.DrawHwnd(is_loaded, PanelStage.Handle, sx, sy, 0, 0, PanelStage.Width, PanelStage.Height);
            }
            else
            {
                Size size = ProjectManager.GetScreenModeSize(project.screen_mode.mode_id);
                int sx = (size.Width - PanelStage.Width) / 2;
                int w = PanelStage.Width;
                int sy = (size.Height - PanelStage.Height) / 2;
                int h = PanelStage.Height;
                MXView.DrawHwndPreview(true,PanelStage.Handle, sx, sy, 0, 0, w, h);
            }
        }

        /// <summary>
        /// Stops the render timer, so no further ticks call StageDraw. Nothing in this control
        /// restarts it.
        /// </summary>
        public void Exit()
        {
            TimerRender.Stop();
            TimerRender.Enabled = false;
        }


        /// <summary>
        /// Initialised in UpdateControls and turned by left-drag deltas on the stage.
        /// </summary>
        private CameraControl camera = new CameraControl();

        /// <summary>
        /// Order matters here. InitializeComponent creates the controls that the tooltips and
        /// UpdateControls use. UpdateControls sets up the player and draw state before the timer's
        /// first tick, and the direct StageDraw call paints once without waiting 20 ms.
        /// </summary>
        public FormPicture(ProjectManager project)
        {
            InitializeComponent();
            this.project = project;

            // 説明：ツールチップのテキスト表示
            string[] texts =
            {
                "ファイルを選択して、オープニングタイトル画像ファイルを読み込みます。",
                "ファイルを選択して、基本背景画像ファイルを読み込みます。",
                "ファイルを選択して、背景に使用する画像ファイルを指定し作品に追加します。",
                "選択された、背景に使用する画像ファイルを作品から削除します。",
                "オープニングタイトル画像をプレビューします。",
                "基本背景画像をプレビューします。",
            };
            this.ToolTipMain.SetToolTip(this.ButtonTitle, texts[0]);
            this.ToolTipMain.SetToolTip(this.ButtonBg, texts[1]);
            this.ToolTipMain.SetToolTip(this.ButtonAddPicture, texts[2]);
            this.ToolTipMain.SetToolTip(this.ButtonDelPicture, texts[3]);
            this.ToolTipMain.SetToolTip(this.ButtonTitlePreview, texts[4]);
            this.ToolTipMain.SetToolTip(this.ButtonBgPreview, texts[5]);

            UpdateControls();
            TimerRender.Start();
            StageDraw();
        }

        private void TimerRender_Tick(object sender, EventArgs e)
        {
            StageDraw();
        }
        private void ButtonTitle_Click(object sender, EventArgs e)
        {
            // EnterModal is paired with LeaveModal on both the cancel and success paths.
            FormMain.EnterModal();

            // The dialog is shared with the add button, which turns Multiselect on, so it is reset
            // here.
            OpenFileDialogPicture.Multiselect = false;
            OpenFileDialogPicture.Title = "オープニングタイトル画像ファイルの読み込み";
            if (OpenFileDialogPicture.ShowDialog() != DialogResult.OK)
			{
				FormMain.LeaveModal();
				return;
			}

            this.Cursor = Cursors.WaitCursor;
            // The full path is shown only briefly; UpdateControls replaces it with the
            // GetCheckedPath result.
            TextBoxTitle.Text = OpenFileDialogPicture.FileName;
            project.LoadTitle(TextBoxTitle.Text);
            FormMain.NotifyEdit();
            UpdateControls();
            // After the load, the preview switches to the title slots, which also pauses dragging.
            ButtonTitlePreview_Click(sender, e);
            this.Cursor = Cursors.Arrow;

			FormMain.LeaveModal();
		}

        private void ButtonBg_Click(object sender, EventArgs e)
        {
			FormMain.EnterModal();

			OpenFileDialogPicture.Multiselect = false;
            OpenFileDialogPicture.Title = "基本背景画像ファイルの読み込み";
            if (OpenFileDialogPicture.ShowDialog() != DialogResult.OK)
			{
				FormMain.LeaveModal();
                return;
			}

            this.Cursor = Cursors.WaitCursor;
            TextBoxBg.Text = OpenFileDialogPicture.FileName;
            project.LoadBackground(TextBoxBg.Text);
            FormMain.NotifyEdit();
            UpdateControls();
            // After the load, the preview switches to the background slot and dragging is
            // re-enabled.
            ButtonBgPreview_Click(sender, e);
            this.Cursor = Cursors.Arrow;

			FormMain.LeaveModal();
		}


		/// <summary>
		/// 背景画像を追加ボタンのイベント処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ButtonAddPicture_Click(object sender, EventArgs e)
        {
			FormMain.EnterModal();

			OpenFileDialogPicture.Multiselect = true;
            OpenFileDialogPicture.Title = "背景画像ファイルの追加";
            if (OpenFileDialogPicture.ShowDialog() != DialogResult.OK)
			{
				FormMain.LeaveModal();
				return;
			}

            // Each chosen file is matched against existing pictures by file name only, ignoring
            // folders. If k reaches Count the file is new; otherwise entry k is replaced. For
            // example, with a.png and b.png present, choosing another folder's b.png gives k=1 and
            // updates that entry's path and bitmap.
            for (int i = 0; i < OpenFileDialogPicture.FileNames.Length; i++)
            {
                string picture_file = Path.GetFileName(OpenFileDialogPicture.FileNames[i]);

                // 作品に同名ファイルがあるか調べる
                int k=0;
                for (; k < project.picture.pictures.Count; k++)
                {
                    object nobj = project.picture.pictures[k];
                    ProjectManager.ProjectPictureElem exist_picture = (ProjectManager.ProjectPictureElem)nobj;
                    if (picture_file == Path.GetFileName(exist_picture.picture_name))
                        break;
                }

                // 同名ファイルが作品に存在しない場合 :これは新規
                ProjectManager.ProjectPictureElem new_picture;
                if (k == project.picture.pictures.Count)
                    new_picture = new ProjectManager.ProjectPictureElem();
                // 同名ファイルが作品にすでに存在する場合 :これは更新
                else
                    new_picture = (ProjectManager.ProjectPictureElem)project.picture.pictures[k];

                // 設定値を更新しファイルを読み込む
                new_picture.picture_name = OpenFileDialogPicture.FileNames[i];
                // A file whose bitmap comes back null is skipped before it is appended or
                // reassigned into the list.
                new_picture.bitmap = ProjectManager.LoadPicture(new_picture.picture_name);
                if (new_picture.bitmap == null)
                    continue;

                // 新規の場合
                if (k == project.picture.pictures.Count)
                    project.picture.pictures.Add(new_picture);
                // 更新の場合
                else
                    project.picture.pictures[k] = new_picture;
                // Each accepted file marks the project edited and not drawable, which makes
                // is_loaded false after the refresh.
                project.is_edited = true;
                project.is_drawable = false;
            }


            project.CheckPictureMaximum();
            this.Cursor = Cursors.WaitCursor;
            UpdateControls();
            // Called directly so the preview slot and thumbnail match the selection left after the
            // rebuild.
            ListViewPicture_SelectedIndexChanged(sender, e);
            this.Cursor = Cursors.Arrow;

			FormMain.LeaveModal();
		}

        private void ButtonDelPicture_Click(object sender, EventArgs e)
        {
			// 字幕画像参照のインデックスを調整する
			int[] idx = new int[ListViewPicture.Items.Count];
            for (int i = 0; i < ListViewPicture.SelectedItems.Count; i++)
            {
                //削除することが確定している画像のインデックスは-1とする
                int n = project.picture.pictures.IndexOf(ListViewPicture.SelectedItems[i].Tag);
                idx[n] = -1;
            }
            int new_idx = 0;
            for (int i = 0; i < idx.Length; i++)
            {
                if (idx[i] == 0)
                    idx[i] = new_idx++;
            }

            // Subtitle pictures are walked from the end, so removals do not shift unvisited
            // entries. Those that point at a deleted picture are removed, the rest are renumbered
            // through idx, and negative ids are left alone.
            for (int i = project.subtitle.pictures.Count - 1; i >= 0; i--)
            {
                object obj = project.subtitle.pictures[i];
                ProjectManager.ProjectSubtitlePicture subtitle_picture = (ProjectManager.ProjectSubtitlePicture)obj;
                if (subtitle_picture.picture_id >= 0)
                {
                    if (idx[subtitle_picture.picture_id] >= 0)
                    {
                        subtitle_picture.picture_id = idx[subtitle_picture.picture_id];
                        project.subtitle.pictures[i] = subtitle_picture;
                    }
                    else
                    {
                        project.subtitle.pictures.Remove(obj);
                    }
                }
            }

            // The pictures are removed only after remapping, because IndexOf above needs their
            // original positions.
            for (int i = 0; i < ListViewPicture.SelectedItems.Count; i++)
            {
                project.picture.pictures.Remove(ListViewPicture.SelectedItems[i].Tag);
            }

            // SelectedItems still reflects the old list until UpdateControls runs, so a non-zero
            // count means something was removed.
            if (ListViewPicture.SelectedItems.Count > 0)
            {
                project.is_edited = true;
                project.is_drawable = false;
            }

            this.Cursor = Cursors.WaitCursor;
            UpdateControls();
            ListViewPicture_SelectedIndexChanged(sender, e);
            this.Cursor = Cursors.Arrow;
        }

        private void ListViewPicture_SelectedIndexChanged(object sender, EventArgs e)
        {
            // With no selection, both slots are switched off and the thumbnail is cleared.
            // Otherwise slot 0 gets the list index plus 3, so the first extra picture is 3, after
            // the values 0 to 2 used by the title and background preview buttons. Selecting a
            // picture also re-enables dragging.
            if (ListViewPicture.SelectedItems.Count == 0)
            {
                MXView.SetPictureControl(0, 0, 0, false);
                MXView.SetPictureControl(1, 0, 0, false);
                // ユーザ設定背景画像
                PictureBoxPicture.Image = null;
            }
            else
            {
                object nobj = ListViewPicture.SelectedItems[0].Tag;
                ProjectManager.ProjectPictureElem npicture = (ProjectManager.ProjectPictureElem)nobj;
                PictureBoxPicture.Image = npicture.bitmap;
                int selected = ListViewPicture.SelectedItems[0].Index;
                MXView.SetPictureControl(0, selected + 3, 255, true);
                MXView.SetPictureControl(1, 0, 0, false);
                is_drag_paused = false;
            }
        }

        private bool is_nocharacter;
        /// <summary>
        /// Set by MouseDown and cleared by MouseUp. drag_old_x and drag_old_y hold the last mouse
        /// position, so each move yields a delta.
        /// </summary>
        private bool is_drag;
        /// <summary>
        /// Set by the title preview, and cleared by the background preview and by selecting an
        /// extra picture.
        /// </summary>
        private bool is_drag_paused;
        private int drag_old_x;
        private int drag_old_y;
        private void PanelStage_MouseDown(object sender, MouseEventArgs e)
        {
            is_drag = true;
            drag_old_x = e.X;
            drag_old_y = e.Y;
        }

        private void PanelStage_MouseMove(object sender, MouseEventArgs e)
        {
            // Modifier keys are not read here. For example, a press at (10,10) and a move to
            // (14,7) give deltas (4,-3), and only left-button drags pass them to camera.Update.
            if (!is_drag || !is_loaded || is_drag_paused)
                return;

            int diff_x = e.X - drag_old_x;
            drag_old_x = e.X;
            int diff_y = e.Y - drag_old_y;
            drag_old_y = e.Y;

            // 左ドラッグ
            if (e.Button == MouseButtons.Left)
            {
                camera.Update(diff_x, diff_y);
            }
        }

        private void PanelStage_MouseUp(object sender, MouseEventArgs e)
        {
            is_drag = false;
        }

        private void ListViewPicture_Resize(object sender, EventArgs e)
        {
            // For example, a client width of 350 with a 17-pixel scrollbar gives a 333-pixel
            // column.
            int scroll_width = SystemInformation.VerticalScrollBarWidth;
            ColumnHeaderName.Width = this.ListViewPicture.ClientSize.Width - scroll_width;
        }


        private void ButtonTitlePreview_Click(object sender, EventArgs e)
        {
            // The title preview uses slot 0 with value 0 and slot 1 with value 1, and pauses
            // dragging.
            MXView.SetPictureControl(0, 0, 255, true);
            MXView.SetPictureControl(1, 1, 255, true);
            is_drag_paused = true;
        }

        private void ButtonBgPreview_Click(object sender, EventArgs e)
        {
            MXView.SetPictureControl(0, 2, 255, true);
            MXView.SetPictureControl(1, 0, 0, false);
            is_drag_paused = false;
        }
    }
}
