/*
 * A dialog that edits one character's two reading animations and five standby animations, and how
 * often each standby animation occurs. The constructor wraps the standby combo boxes, rate
 * up-downs and graph panel in an EventControl. That object keeps the up-downs and the rate graph
 * in step and drives the preview animation. Load copies the character's stored settings into the
 * controls and starts the animation. A 20 ms timer then redraws the stage panel until the form
 * closes, and OK writes the choices back into the project's character entry.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Imaging;

namespace SoundNovelLiner
{
    public class FormBasicEvent : Form
    {
        /// <summary>
        /// Owns ToolTipMain and TimerRender, which are created with it in InitializeComponent and
        /// released through Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// 320x480 black panel that StageDraw renders into through its window handle; left-button
        /// drags on it move the camera.
        /// </summary>
        private AudioNovelMaker.DoubleBufferedPanel PanelStage;
        private Button ButtonOk;
        private Button ButtonCancel;
        private GroupBox groupBox1;
        private Button ButtonMotionReadingNPreview;
        private Button ButtonMotionReadingVPreview;
        private Label label16;
        private Label label15;
        private Label label14;
        private Button ButtonMotionStand5Preview;
        private NumericUpDown NumericUpDownMotionStand5;
        private Label label13;
        private ComboBox ComboBoxMotionStand5;
        private Button ButtonMotionStand4Preview;
        private NumericUpDown NumericUpDownMotionStand4;
        private Label label11;
        private ComboBox ComboBoxMotionStand4;
        private Button ButtonMotionStand3Preview;
        private NumericUpDown NumericUpDownMotionStand3;
        private Label label9;
        private ComboBox ComboBoxMotionStand3;
        private Button ButtonMotionStand2Preview;
        private NumericUpDown NumericUpDownMotionStand2;
        private Label label7;
        private ComboBox ComboBoxMotionStand2;
        private Button ButtonMotionStand1Preview;
        private NumericUpDown NumericUpDownMotionStand1;
        private Label label4;
        private ComboBox ComboBoxMotionStand1;
        private Label label3;
        private ComboBox ComboBoxMotionReadingN;
        private Label label2;
        private ComboBox ComboBoxMotionReadingV;
        private Panel panel7;
        private Label label5;
        private Panel panel8;
        private Panel panel12;
        private Panel panel11;
        private Panel panel10;
        private Panel panel9;
        private Label label6;
        private Label label1;
        /// <summary>
        /// The rate graph; event_control paints it, and dragging a boundary between its segments
        /// changes the standby rates.
        /// </summary>
        private AudioNovelMaker.DoubleBufferedPanel PanelGraphArea;
        private Label label8;
        private ToolTip ToolTipMain;
        private Timer TimerRender;
        private Label label10;

        /// <summary>
        /// Project passed in by the caller; the constructor and Load read from it and
        /// ButtonOk_Click writes the edited character back into it.
        /// </summary>
        private ProjectManager project;
        /// <summary>
        /// Created in the constructor and used by Load and every handler afterwards, so no handler
        /// may run before the constructor finishes.
        /// </summary>
        private EventControl event_control;
        /// <summary>
        /// Set to 0 in the constructor and never changed here; it indexes
        /// project.character.characters and is passed to PlayerShowCabinetCollision.
        /// </summary>
        private int character_id;
        /// <summary>
        /// Set true only at the end of the constructor, after the camera is initialized; StageDraw
        /// passes it to DrawHwnd and stage drags are ignored while it is false.
        /// </summary>
        private bool is_loaded;

        /// <summary>
        /// drag_select holds the boundary index from GetMouseOverRateElement and is only meaningful
        /// while drag_is_active is true.
        /// </summary>
        private bool drag_is_active;
        private int drag_select;

        private CameraControl camera = new CameraControl();
        /// <summary>
        /// Stage drag state; the old coordinates hold the last mouse position so each move yields a
        /// delta rather than an absolute offset.
        /// </summary>
        private bool is_stage_drag;
        private int stage_drag_old_x;
        private int stage_drag_old_y;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. Each standby row's combo box, up-down and preview button carry Tag "0"
        /// to "4" as their slot index; the up-down handler parses that Tag. Standby combo boxes
        /// send both SelectedIndexChanged and SelectedValueChanged to the same handler, so one
        /// selection can run it twice. The reading combo boxes have no change handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ButtonOk = new System.Windows.Forms.Button();
            this.ButtonCancel = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label8 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.panel12 = new System.Windows.Forms.Panel();
            this.panel11 = new System.Windows.Forms.Panel();
            this.panel10 = new System.Windows.Forms.Panel();
            this.panel9 = new System.Windows.Forms.Panel();
            this.panel8 = new System.Windows.Forms.Panel();
            this.label5 = new System.Windows.Forms.Label();
            this.panel7 = new System.Windows.Forms.Panel();
            this.PanelGraphArea = new AudioNovelMaker.DoubleBufferedPanel();
            this.ButtonMotionReadingNPreview = new System.Windows.Forms.Button();
            this.ButtonMotionReadingVPreview = new System.Windows.Forms.Button();
            this.label16 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.ButtonMotionStand5Preview = new System.Windows.Forms.Button();
            this.NumericUpDownMotionStand5 = new System.Windows.Forms.NumericUpDown();
            this.label13 = new System.Windows.Forms.Label();
            this.ComboBoxMotionStand5 = new System.Windows.Forms.ComboBox();
            this.ButtonMotionStand4Preview = new System.Windows.Forms.Button();
            this.NumericUpDownMotionStand4 = new System.Windows.Forms.NumericUpDown();
            this.label11 = new System.Windows.Forms.Label();
            this.ComboBoxMotionStand4 = new System.Windows.Forms.ComboBox();
            this.ButtonMotionStand3Preview = new System.Windows.Forms.Button();
            this.NumericUpDownMotionStand3 = new System.Windows.Forms.NumericUpDown();
            this.label9 = new System.Windows.Forms.Label();
            this.ComboBoxMotionStand3 = new System.Windows.Forms.ComboBox();
            this.ButtonMotionStand2Preview = new System.Windows.Forms.Button();
            this.NumericUpDownMotionStand2 = new System.Windows.Forms.NumericUpDown();
            this.label7 = new System.Windows.Forms.Label();
            this.ComboBoxMotionStand2 = new System.Windows.Forms.ComboBox();
            this.ButtonMotionStand1Preview = new System.Windows.Forms.Button();
            this.NumericUpDownMotionStand1 = new System.Windows.Forms.NumericUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this.ComboBoxMotionStand1 = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.ComboBoxMotionReadingN = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.ComboBoxMotionReadingV = new System.Windows.Forms.ComboBox();
            this.PanelStage = new AudioNovelMaker.DoubleBufferedPanel();
            this.ToolTipMain = new System.Windows.Forms.ToolTip(this.components);
            this.TimerRender = new System.Windows.Forms.Timer(this.components);
            this.label10 = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.panel7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.NumericUpDownMotionStand5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.NumericUpDownMotionStand4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.NumericUpDownMotionStand3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.NumericUpDownMotionStand2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.NumericUpDownMotionStand1)).BeginInit();
            this.SuspendLayout();
            // 
            // ButtonOk
            // 
            this.ButtonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.ButtonOk.Location = new System.Drawing.Point(602, 507);
            this.ButtonOk.Name = "ButtonOk";
            this.ButtonOk.Size = new System.Drawing.Size(100, 23);
            this.ButtonOk.TabIndex = 0;
            this.ButtonOk.Text = "OK(&O)";
            this.ButtonOk.UseVisualStyleBackColor = true;
            this.ButtonOk.Click += new System.EventHandler(this.ButtonOk_Click);
            // 
            // ButtonCancel
            // 
            this.ButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.ButtonCancel.Location = new System.Drawing.Point(708, 507);
            this.ButtonCancel.Name = "ButtonCancel";
            this.ButtonCancel.Size = new System.Drawing.Size(100, 23);
            this.ButtonCancel.TabIndex = 1;
            this.ButtonCancel.Text = "キャンセル(&C)";
            this.ButtonCancel.UseVisualStyleBackColor = true;
            this.ButtonCancel.Click += new System.EventHandler(this.ButtonCancel_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label10);
            this.groupBox1.Controls.Add(this.label8);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.panel12);
            this.groupBox1.Controls.Add(this.panel11);
            this.groupBox1.Controls.Add(this.panel10);
            this.groupBox1.Controls.Add(this.panel9);
            this.groupBox1.Controls.Add(this.panel8);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.panel7);
            this.groupBox1.Controls.Add(this.ButtonMotionReadingNPreview);
            this.groupBox1.Controls.Add(this.ButtonMotionReadingVPreview);
            this.groupBox1.Controls.Add(this.label16);
            this.groupBox1.Controls.Add(this.label15);
            this.groupBox1.Controls.Add(this.label14);
            this.groupBox1.Controls.Add(this.ButtonMotionStand5Preview);
            this.groupBox1.Controls.Add(this.NumericUpDownMotionStand5);
            this.groupBox1.Controls.Add(this.label13);
            this.groupBox1.Controls.Add(this.ComboBoxMotionStand5);
            this.groupBox1.Controls.Add(this.ButtonMotionStand4Preview);
            this.groupBox1.Controls.Add(this.NumericUpDownMotionStand4);
            this.groupBox1.Controls.Add(this.label11);
            this.groupBox1.Controls.Add(this.ComboBoxMotionStand4);
            this.groupBox1.Controls.Add(this.ButtonMotionStand3Preview);
            this.groupBox1.Controls.Add(this.NumericUpDownMotionStand3);
            this.groupBox1.Controls.Add(this.label9);
            this.groupBox1.Controls.Add(this.ComboBoxMotionStand3);
            this.groupBox1.Controls.Add(this.ButtonMotionStand2Preview);
            this.groupBox1.Controls.Add(this.NumericUpDownMotionStand2);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.ComboBoxMotionStand2);
            this.groupBox1.Controls.Add(this.ButtonMotionStand1Preview);
            this.groupBox1.Controls.Add(this.NumericUpDownMotionStand1);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.ComboBoxMotionStand1);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.ComboBoxMotionReadingN);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.ComboBoxMotionReadingV);
            this.groupBox1.Location = new System.Drawing.Point(344, 12);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(0, 0, 0, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(464, 480);
            this.groupBox1.TabIndex = 6;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "基本アニメーションの設定";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(134, 372);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(276, 12);
            this.label8.TabIndex = 80;
            this.label8.Text = "グラフの境界線をドラッグして、発生頻度を調整出来ます。";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(329, 75);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(29, 12);
            this.label6.TabIndex = 79;
            this.label6.Text = "必須";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(329, 49);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(29, 12);
            this.label1.TabIndex = 78;
            this.label1.Text = "必須";
            // 
            // panel12
            // 
            this.panel12.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            this.panel12.Location = new System.Drawing.Point(22, 237);
            this.panel12.Name = "panel12";
            this.panel12.Size = new System.Drawing.Size(20, 20);
            this.panel12.TabIndex = 77;
            // 
            // panel11
            // 
            this.panel11.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(255)))), ((int)(((byte)(128)))));
            this.panel11.Location = new System.Drawing.Point(22, 211);
            this.panel11.Name = "panel11";
            this.panel11.Size = new System.Drawing.Size(20, 20);
            this.panel11.TabIndex = 76;
            // 
            // panel10
            // 
            this.panel10.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(128)))));
            this.panel10.Location = new System.Drawing.Point(22, 185);
            this.panel10.Name = "panel10";
            this.panel10.Size = new System.Drawing.Size(20, 20);
            this.panel10.TabIndex = 75;
            // 
            // panel9
            // 
            this.panel9.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(128)))));
            this.panel9.Location = new System.Drawing.Point(22, 159);
            this.panel9.Name = "panel9";
            this.panel9.Size = new System.Drawing.Size(20, 20);
            this.panel9.TabIndex = 74;
            // 
            // panel8
            // 
            this.panel8.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))));
            this.panel8.Location = new System.Drawing.Point(22, 133);
            this.panel8.Name = "panel8";
            this.panel8.Size = new System.Drawing.Size(20, 20);
            this.panel8.TabIndex = 73;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(134, 307);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(78, 12);
            this.label5.TabIndex = 72;
            this.label5.Text = "発生頻度グラフ";
            // 
            // panel7
            // 
            this.panel7.BackColor = System.Drawing.Color.White;
            this.panel7.Controls.Add(this.PanelGraphArea);
            this.panel7.Location = new System.Drawing.Point(136, 322);
            this.panel7.Margin = new System.Windows.Forms.Padding(3, 3, 3, 12);
            this.panel7.Name = "panel7";
            this.panel7.Size = new System.Drawing.Size(306, 38);
            this.panel7.TabIndex = 71;
            // 
            // PanelGraphArea
            // 
            this.PanelGraphArea.BackColor = System.Drawing.SystemColors.ControlDark;
            this.PanelGraphArea.Location = new System.Drawing.Point(3, 3);
            this.PanelGraphArea.Name = "PanelGraphArea";
            this.PanelGraphArea.Size = new System.Drawing.Size(300, 32);
            this.PanelGraphArea.TabIndex = 0;
            this.PanelGraphArea.Paint += new System.Windows.Forms.PaintEventHandler(this.PanelGraphArea_Paint);
            this.PanelGraphArea.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PanelGraphArea_MouseMove);
            this.PanelGraphArea.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PanelGraphArea_MouseDown);
            this.PanelGraphArea.MouseUp += new System.Windows.Forms.MouseEventHandler(this.PanelGraphArea_MouseUp);
            // 
            // ButtonMotionReadingNPreview
            // 
            this.ButtonMotionReadingNPreview.Image = global::SoundNovelLiner.Properties.Resources.bt_017;
            this.ButtonMotionReadingNPreview.Location = new System.Drawing.Point(402, 69);
            this.ButtonMotionReadingNPreview.Name = "ButtonMotionReadingNPreview";
            this.ButtonMotionReadingNPreview.Size = new System.Drawing.Size(40, 25);
            this.ButtonMotionReadingNPreview.TabIndex = 3;
            this.ButtonMotionReadingNPreview.UseVisualStyleBackColor = true;
            this.ButtonMotionReadingNPreview.Click += new System.EventHandler(this.ButtonMotionReadingNPreview_Click);
            // 
            // ButtonMotionReadingVPreview
            // 
            this.ButtonMotionReadingVPreview.Image = global::SoundNovelLiner.Properties.Resources.bt_017;
            this.ButtonMotionReadingVPreview.Location = new System.Drawing.Point(402, 43);
            this.ButtonMotionReadingVPreview.Name = "ButtonMotionReadingVPreview";
            this.ButtonMotionReadingVPreview.Size = new System.Drawing.Size(40, 25);
            this.ButtonMotionReadingVPreview.TabIndex = 1;
            this.ButtonMotionReadingVPreview.UseVisualStyleBackColor = true;
            this.ButtonMotionReadingVPreview.Click += new System.EventHandler(this.ButtonMotionReadingVPreview_Click);
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(329, 119);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(67, 12);
            this.label16.TabIndex = 52;
            this.label16.Text = "発生頻度(%)";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(150, 118);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(66, 12);
            this.label15.TabIndex = 46;
            this.label15.Text = "アニメーション";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(150, 31);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(66, 12);
            this.label14.TabIndex = 43;
            this.label14.Text = "アニメーション";
            // 
            // ButtonMotionStand5Preview
            // 
            this.ButtonMotionStand5Preview.Image = global::SoundNovelLiner.Properties.Resources.bt_017;
            this.ButtonMotionStand5Preview.Location = new System.Drawing.Point(402, 234);
            this.ButtonMotionStand5Preview.Name = "ButtonMotionStand5Preview";
            this.ButtonMotionStand5Preview.Size = new System.Drawing.Size(40, 25);
            this.ButtonMotionStand5Preview.TabIndex = 18;
            this.ButtonMotionStand5Preview.Tag = "4";
            this.ButtonMotionStand5Preview.UseVisualStyleBackColor = true;
            this.ButtonMotionStand5Preview.Click += new System.EventHandler(this.ButtonMotionStand5Preview_Click);
            // 
            // NumericUpDownMotionStand5
            // 
            this.NumericUpDownMotionStand5.Location = new System.Drawing.Point(331, 238);
            this.NumericUpDownMotionStand5.Name = "NumericUpDownMotionStand5";
            this.NumericUpDownMotionStand5.Size = new System.Drawing.Size(65, 19);
            this.NumericUpDownMotionStand5.TabIndex = 17;
            this.NumericUpDownMotionStand5.Tag = "4";
            this.NumericUpDownMotionStand5.ValueChanged += new System.EventHandler(this.NumericUpDownMotionStand_ValueChanged);
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(48, 240);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(98, 12);
            this.label13.TabIndex = 42;
            this.label13.Text = "待機アニメーション５";
            // 
            // ComboBoxMotionStand5
            // 
            this.ComboBoxMotionStand5.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ComboBoxMotionStand5.FormattingEnabled = true;
            this.ComboBoxMotionStand5.Location = new System.Drawing.Point(152, 237);
            this.ComboBoxMotionStand5.Name = "ComboBoxMotionStand5";
            this.ComboBoxMotionStand5.Size = new System.Drawing.Size(173, 20);
            this.ComboBoxMotionStand5.TabIndex = 16;
            this.ComboBoxMotionStand5.Tag = "4";
            this.ComboBoxMotionStand5.SelectedIndexChanged += new System.EventHandler(this.ComboBoxMotionStand_SelectedValueChanged);
            this.ComboBoxMotionStand5.SelectedValueChanged += new System.EventHandler(this.ComboBoxMotionStand_SelectedValueChanged);
            // 
            // ButtonMotionStand4Preview
            // 
            this.ButtonMotionStand4Preview.Image = global::SoundNovelLiner.Properties.Resources.bt_017;
            this.ButtonMotionStand4Preview.Location = new System.Drawing.Point(402, 208);
            this.ButtonMotionStand4Preview.Name = "ButtonMotionStand4Preview";
            this.ButtonMotionStand4Preview.Size = new System.Drawing.Size(40, 25);
            this.ButtonMotionStand4Preview.TabIndex = 15;
            this.ButtonMotionStand4Preview.Tag = "3";
            this.ButtonMotionStand4Preview.UseVisualStyleBackColor = true;
            this.ButtonMotionStand4Preview.Click += new System.EventHandler(this.ButtonMotionStand4Preview_Click);
            // 
            // NumericUpDownMotionStand4
            // 
            this.NumericUpDownMotionStand4.Location = new System.Drawing.Point(331, 211);
            this.NumericUpDownMotionStand4.Name = "NumericUpDownMotionStand4";
            this.NumericUpDownMotionStand4.Size = new System.Drawing.Size(65, 19);
            this.NumericUpDownMotionStand4.TabIndex = 14;
            this.NumericUpDownMotionStand4.Tag = "3";
            this.NumericUpDownMotionStand4.ValueChanged += new System.EventHandler(this.NumericUpDownMotionStand_ValueChanged);
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(48, 214);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(98, 12);
            this.label11.TabIndex = 41;
            this.label11.Text = "待機アニメーション４";
            // 
            // ComboBoxMotionStand4
            // 
            this.ComboBoxMotionStand4.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ComboBoxMotionStand4.FormattingEnabled = true;
            this.ComboBoxMotionStand4.Location = new System.Drawing.Point(152, 211);
            this.ComboBoxMotionStand4.Name = "ComboBoxMotionStand4";
            this.ComboBoxMotionStand4.Size = new System.Drawing.Size(173, 20);
            this.ComboBoxMotionStand4.TabIndex = 13;
            this.ComboBoxMotionStand4.Tag = "3";
            this.ComboBoxMotionStand4.SelectedIndexChanged += new System.EventHandler(this.ComboBoxMotionStand_SelectedValueChanged);
            this.ComboBoxMotionStand4.SelectedValueChanged += new System.EventHandler(this.ComboBoxMotionStand_SelectedValueChanged);
            // 
            // ButtonMotionStand3Preview
            // 
            this.ButtonMotionStand3Preview.Image = global::SoundNovelLiner.Properties.Resources.bt_017;
            this.ButtonMotionStand3Preview.Location = new System.Drawing.Point(402, 182);
            this.ButtonMotionStand3Preview.Name = "ButtonMotionStand3Preview";
            this.ButtonMotionStand3Preview.Size = new System.Drawing.Size(40, 25);
            this.ButtonMotionStand3Preview.TabIndex = 12;
            this.ButtonMotionStand3Preview.Tag = "2";
            this.ButtonMotionStand3Preview.UseVisualStyleBackColor = true;
            this.ButtonMotionStand3Preview.Click += new System.EventHandler(this.ButtonMotionStand3Preview_Click);
            // 
            // NumericUpDownMotionStand3
            // 
            this.NumericUpDownMotionStand3.Location = new System.Drawing.Point(331, 186);
            this.NumericUpDownMotionStand3.Name = "NumericUpDownMotionStand3";
            this.NumericUpDownMotionStand3.Size = new System.Drawing.Size(65, 19);
            this.NumericUpDownMotionStand3.TabIndex = 11;
            this.NumericUpDownMotionStand3.Tag = "2";
            this.NumericUpDownMotionStand3.ValueChanged += new System.EventHandler(this.NumericUpDownMotionStand_ValueChanged);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(48, 188);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(98, 12);
            this.label9.TabIndex = 40;
            this.label9.Text = "待機アニメーション３";
            // 
            // ComboBoxMotionStand3
            // 
            this.ComboBoxMotionStand3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ComboBoxMotionStand3.FormattingEnabled = true;
            this.ComboBoxMotionStand3.Location = new System.Drawing.Point(152, 185);
            this.ComboBoxMotionStand3.Name = "ComboBoxMotionStand3";
            this.ComboBoxMotionStand3.Size = new System.Drawing.Size(173, 20);
            this.ComboBoxMotionStand3.TabIndex = 10;
            this.ComboBoxMotionStand3.Tag = "2";
            this.ComboBoxMotionStand3.SelectedIndexChanged += new System.EventHandler(this.ComboBoxMotionStand_SelectedValueChanged);
            this.ComboBoxMotionStand3.SelectedValueChanged += new System.EventHandler(this.ComboBoxMotionStand_SelectedValueChanged);
            // 
            // ButtonMotionStand2Preview
            // 
            this.ButtonMotionStand2Preview.Image = global::SoundNovelLiner.Properties.Resources.bt_017;
            this.ButtonMotionStand2Preview.Location = new System.Drawing.Point(402, 156);
            this.ButtonMotionStand2Preview.Name = "ButtonMotionStand2Preview";
            this.ButtonMotionStand2Preview.Size = new System.Drawing.Size(40, 25);
            this.ButtonMotionStand2Preview.TabIndex = 9;
            this.ButtonMotionStand2Preview.Tag = "1";
            this.ButtonMotionStand2Preview.UseVisualStyleBackColor = true;
            this.ButtonMotionStand2Preview.Click += new System.EventHandler(this.ButtonMotionStand2Preview_Click);
            // 
            // NumericUpDownMotionStand2
            // 
            this.NumericUpDownMotionStand2.Location = new System.Drawing.Point(331, 160);
            this.NumericUpDownMotionStand2.Name = "NumericUpDownMotionStand2";
            this.NumericUpDownMotionStand2.Size = new System.Drawing.Size(65, 19);
            this.NumericUpDownMotionStand2.TabIndex = 8;
            this.NumericUpDownMotionStand2.Tag = "1";
            this.NumericUpDownMotionStand2.ValueChanged += new System.EventHandler(this.NumericUpDownMotionStand_ValueChanged);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(48, 162);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(98, 12);
            this.label7.TabIndex = 39;
            this.label7.Text = "待機アニメーション２";
            // 
            // ComboBoxMotionStand2
            // 
            this.ComboBoxMotionStand2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ComboBoxMotionStand2.FormattingEnabled = true;
            this.ComboBoxMotionStand2.Location = new System.Drawing.Point(152, 159);
            this.ComboBoxMotionStand2.Name = "ComboBoxMotionStand2";
            this.ComboBoxMotionStand2.Size = new System.Drawing.Size(173, 20);
            this.ComboBoxMotionStand2.TabIndex = 7;
            this.ComboBoxMotionStand2.Tag = "1";
            this.ComboBoxMotionStand2.SelectedIndexChanged += new System.EventHandler(this.ComboBoxMotionStand_SelectedValueChanged);
            this.ComboBoxMotionStand2.SelectedValueChanged += new System.EventHandler(this.ComboBoxMotionStand_SelectedValueChanged);
            // 
            // ButtonMotionStand1Preview
            // 
            this.ButtonMotionStand1Preview.Image = global::SoundNovelLiner.Properties.Resources.bt_017;
            this.ButtonMotionStand1Preview.Location = new System.Drawing.Point(402, 130);
            this.ButtonMotionStand1Preview.Name = "ButtonMotionStand1Preview";
            this.ButtonMotionStand1Preview.Size = new System.Drawing.Size(40, 25);
            this.ButtonMotionStand1Preview.TabIndex = 6;
            this.ButtonMotionStand1Preview.Tag = "0";
            this.ButtonMotionStand1Preview.UseVisualStyleBackColor = true;
            this.ButtonMotionStand1Preview.Click += new System.EventHandler(this.ButtonMotionStand1Preview_Click);
            // 
            // NumericUpDownMotionStand1
            // 
            this.NumericUpDownMotionStand1.Location = new System.Drawing.Point(331, 134);
            this.NumericUpDownMotionStand1.Name = "NumericUpDownMotionStand1";
            this.NumericUpDownMotionStand1.Size = new System.Drawing.Size(65, 19);
            this.NumericUpDownMotionStand1.TabIndex = 5;
            this.NumericUpDownMotionStand1.Tag = "0";
            this.NumericUpDownMotionStand1.ValueChanged += new System.EventHandler(this.NumericUpDownMotionStand_ValueChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(48, 136);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(98, 12);
            this.label4.TabIndex = 38;
            this.label4.Text = "待機アニメーション１";
            // 
            // ComboBoxMotionStand1
            // 
            this.ComboBoxMotionStand1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ComboBoxMotionStand1.FormattingEnabled = true;
            this.ComboBoxMotionStand1.Location = new System.Drawing.Point(152, 133);
            this.ComboBoxMotionStand1.Name = "ComboBoxMotionStand1";
            this.ComboBoxMotionStand1.Size = new System.Drawing.Size(173, 20);
            this.ComboBoxMotionStand1.TabIndex = 4;
            this.ComboBoxMotionStand1.Tag = "0";
            this.ComboBoxMotionStand1.SelectedIndexChanged += new System.EventHandler(this.ComboBoxMotionStand_SelectedValueChanged);
            this.ComboBoxMotionStand1.SelectedValueChanged += new System.EventHandler(this.ComboBoxMotionStand_SelectedValueChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(56, 75);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(90, 12);
            this.label3.TabIndex = 37;
            this.label3.Text = "朗読（口パクなし）";
            // 
            // ComboBoxMotionReadingN
            // 
            this.ComboBoxMotionReadingN.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ComboBoxMotionReadingN.FormattingEnabled = true;
            this.ComboBoxMotionReadingN.Location = new System.Drawing.Point(152, 72);
            this.ComboBoxMotionReadingN.Name = "ComboBoxMotionReadingN";
            this.ComboBoxMotionReadingN.Size = new System.Drawing.Size(173, 20);
            this.ComboBoxMotionReadingN.TabIndex = 2;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(57, 49);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(89, 12);
            this.label2.TabIndex = 36;
            this.label2.Text = "朗読（口パクあり）";
            // 
            // ComboBoxMotionReadingV
            // 
            this.ComboBoxMotionReadingV.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ComboBoxMotionReadingV.FormattingEnabled = true;
            this.ComboBoxMotionReadingV.Location = new System.Drawing.Point(152, 46);
            this.ComboBoxMotionReadingV.Name = "ComboBoxMotionReadingV";
            this.ComboBoxMotionReadingV.Size = new System.Drawing.Size(173, 20);
            this.ComboBoxMotionReadingV.TabIndex = 0;
            // 
            // PanelStage
            // 
            this.PanelStage.BackColor = System.Drawing.Color.Black;
            this.PanelStage.Location = new System.Drawing.Point(12, 12);
            this.PanelStage.Margin = new System.Windows.Forms.Padding(3, 3, 12, 3);
            this.PanelStage.Name = "PanelStage";
            this.PanelStage.Size = new System.Drawing.Size(320, 480);
            this.PanelStage.TabIndex = 1;
            this.PanelStage.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PanelStage_MouseMove);
            this.PanelStage.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PanelStage_MouseDown);
            this.PanelStage.MouseUp += new System.Windows.Forms.MouseEventHandler(this.PanelStage_MouseUp);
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
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(150, 268);
            this.label10.Margin = new System.Windows.Forms.Padding(3, 8, 3, 0);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(167, 12);
            this.label10.TabIndex = 81;
            this.label10.Text = "必須（ひとつ以上指定してください）";
            // 
            // FormBasicEvent
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(820, 541);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.ButtonOk);
            this.Controls.Add(this.ButtonCancel);
            this.Controls.Add(this.PanelStage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormBasicEvent";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "基本アニメーション設定";
            this.Load += new System.EventHandler(this.FormBasicEvent_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.FormBasicEvent_Paint);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormBasicEvent_FormClosing);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.panel7.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.NumericUpDownMotionStand5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.NumericUpDownMotionStand4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.NumericUpDownMotionStand3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.NumericUpDownMotionStand2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.NumericUpDownMotionStand1)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Runs on every timer tick. It pushes the current graph rates into the standby animation
        /// state first, so the frame drawn next reflects any rate the user just changed.
        /// </summary>
        private void StageDraw()
        {
            // 立ち絵のパーツをアニメーションの状態に合わせて表示状態を更新
            int[] rate_element = event_control.GetRateElement();
            int[] indices = event_control.GetRateIndices();
            event_control.UpdateStandAnimation(project, rate_element, indices);

            // ステージの描画
            Size screen_size = ProjectManager.GetScreenModeSize(project.screen_mode.mode_id);
            // Centres the panel inside the project's screen size; for a 640x960 screen this gives
            // sx = (640-320)/2 = 160 and sy = (960-480)/2 = 240.
            int sx = (screen_size.Width - PanelStage.Width) / 2;
            int sy = (screen_size.Height - PanelStage.Height) / 2;
            MXViewManagerWrapper.MXView.DrawHwnd(is_loaded, PanelStage.Handle, sx, sy, 0, 0, PanelStage.Width, PanelStage.Height);
        }

        /// <summary>
        /// Order matters: the controls must exist before they go into the arrays handed to
        /// EventControl, and is_loaded is set only after the camera is ready.
        /// </summary>
        public FormBasicEvent(ProjectManager project)
        {
            this.InitializeComponent();
            this.project = project;
            this.character_id = 0;

            string[] msg = new string[] {
					"アニメーションを再生します。"};
            this.ToolTipMain.SetToolTip(this.ButtonMotionReadingVPreview, msg[0]);
            this.ToolTipMain.SetToolTip(this.ButtonMotionReadingNPreview, msg[0]);
            this.ToolTipMain.SetToolTip(this.ButtonMotionStand1Preview, msg[0]);
            this.ToolTipMain.SetToolTip(this.ButtonMotionStand2Preview, msg[0]);
            this.ToolTipMain.SetToolTip(this.ButtonMotionStand3Preview, msg[0]);
            this.ToolTipMain.SetToolTip(this.ButtonMotionStand4Preview, msg[0]);
            this.ToolTipMain.SetToolTip(this.ButtonMotionStand5Preview, msg[0]);

            
            // Kept in slot order 0 to 4 so each array index matches the Tag on the same row's
            // controls.
            ComboBox[] com_stand = new ComboBox[] {
                ComboBoxMotionStand1,
                ComboBoxMotionStand2,
                ComboBoxMotionStand3,
                ComboBoxMotionStand4,
                ComboBoxMotionStand5            
            };

            NumericUpDown[] num_stand = new NumericUpDown[] {
                NumericUpDownMotionStand1,
                NumericUpDownMotionStand2,
                NumericUpDownMotionStand3,
                NumericUpDownMotionStand4,
                NumericUpDownMotionStand5
            };

            // Motion labels are always read for character ONE, which become the choices
            // EventControl works with.
            ArrayList cabinet_label_list = this.project.GetCabinetLabelList(ProjectManager.ProjectCharacterID.ONE);
            EventHandler num_stand_event = NumericUpDownMotionStand_ValueChanged;

            this.event_control = new EventControl(cabinet_label_list, com_stand, num_stand,
                                                    this.PanelGraphArea, num_stand_event);

            MXViewManagerWrapper.MXView.PlayerShowCabinetCollision(this.character_id, new int[1], 0, 0);

            camera.Initialize(this.project);

            this.is_loaded = true;

            this.project.ShowCharacterParts(ProjectManager.ProjectCharacterID.ONE);

            TimerRender.Start();
        }

        /// <summary>
        /// Stops the render timer on every close path (OK, Cancel or the window's close box) so
        /// StageDraw does not keep drawing after the dialog ends.
        /// </summary>
        private void FormBasicEvent_FormClosing(object sender, FormClosingEventArgs e)
        {
            TimerRender.Stop();
            TimerRender.Enabled = false;

        }

        private void TimerRender_Tick(object sender, EventArgs e)
        {
            this.StageDraw();
        }

        private void FormBasicEvent_Paint(object sender, PaintEventArgs e)
        {
            
        }

        /// <summary>
        /// Combo boxes are filled before the rates are set, and StartAnimation comes last, so the
        /// animation starts from the graph as it stands after all five rates are applied.
        /// </summary>
        private void FormBasicEvent_Load(object sender, EventArgs e)
        {
            ProjectManager.ProjectCharacterElem c = project.character.characters[character_id];

            this.event_control.SetMotionToComboBox(this.ComboBoxMotionReadingV, c.reading_event_v.label_id, true);
            this.event_control.SetMotionToComboBox(this.ComboBoxMotionReadingN, c.reading_event_n.label_id, true);
            this.event_control.SetMotionToComboBox(this.ComboBoxMotionStand1, c.stand_events[0].label_id, true);
            this.event_control.SetMotionToComboBox(this.ComboBoxMotionStand2, c.stand_events[1].label_id, true);
            this.event_control.SetMotionToComboBox(this.ComboBoxMotionStand3, c.stand_events[2].label_id, true);
            this.event_control.SetMotionToComboBox(this.ComboBoxMotionStand4, c.stand_events[3].label_id, true);
            this.event_control.SetMotionToComboBox(this.ComboBoxMotionStand5, c.stand_events[4].label_id, true);

            // Each assignment raises NumericUpDownMotionStand_ValueChanged, which updates the
            // graph one slot at a time. The up-downs keep the default 0 to 100 range, so a stored
            // rate outside it makes the Value setter throw.
            this.NumericUpDownMotionStand1.Value = c.stand_events[0].rate;
            this.NumericUpDownMotionStand2.Value = c.stand_events[1].rate;
            this.NumericUpDownMotionStand3.Value = c.stand_events[2].rate;
            this.NumericUpDownMotionStand4.Value = c.stand_events[3].rate;
            this.NumericUpDownMotionStand5.Value = c.stand_events[4].rate;

            this.event_control.UpdateUpDownEnabled();

            int[] rate_element = this.event_control.GetRateElement();
            int[] indices = this.event_control.GetRateIndices();
            this.event_control.StartAnimation(rate_element, indices);
        }

        // OKボタンをクリックした場合
        private void ButtonOk_Click(object sender, EventArgs e)
        {
            // The edited element is assigned back to the list at the end, so the change is stored
            // whether the element type is a value or a reference type.
            ProjectManager.ProjectCharacterElem c = project.character.characters[character_id];

            // SelectedIndex is stored directly as the label id, so a combo box with nothing
            // selected stores -1.
            c.reading_event_v.label_id = this.ComboBoxMotionReadingV.SelectedIndex;
            c.reading_event_n.label_id = this.ComboBoxMotionReadingN.SelectedIndex;

            c.stand_events[0].label_id = this.ComboBoxMotionStand1.SelectedIndex;
            c.stand_events[1].label_id = this.ComboBoxMotionStand2.SelectedIndex;
            c.stand_events[2].label_id = this.ComboBoxMotionStand3.SelectedIndex;
            c.stand_events[3].label_id = this.ComboBoxMotionStand4.SelectedIndex;
            c.stand_events[4].label_id = this.ComboBoxMotionStand5.SelectedIndex;

            // The cast drops any fraction, but the up-downs use the default of zero decimal
            // places, so values are whole numbers.
            c.stand_events[0].rate = (int)this.NumericUpDownMotionStand1.Value;
            c.stand_events[1].rate = (int)this.NumericUpDownMotionStand2.Value;
            c.stand_events[2].rate = (int)this.NumericUpDownMotionStand3.Value;
            c.stand_events[3].rate = (int)this.NumericUpDownMotionStand4.Value;
            c.stand_events[4].rate = (int)this.NumericUpDownMotionStand5.Value;

            project.character.characters[character_id] = c;

            this.Close();
        }

        /// <summary>
        /// Closes without touching the project, so all edits made in the dialog are discarded.
        /// </summary>
        private void ButtonCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Each preview button plays whatever is selected in its own row's combo box; the Tag on
        /// the button is not used.
        /// </summary>
        private void ButtonMotionReadingVPreview_Click(object sender, EventArgs e)
        {
            this.event_control.ShowPreview(ComboBoxMotionReadingV.SelectedIndex);
        }

        private void ButtonMotionReadingNPreview_Click(object sender, EventArgs e)
        {
            this.event_control.ShowPreview(ComboBoxMotionReadingN.SelectedIndex);
        }

        private void ButtonMotionStand1Preview_Click(object sender, EventArgs e)
        {
            this.event_control.ShowPreview(ComboBoxMotionStand1.SelectedIndex);
        }

        private void ButtonMotionStand2Preview_Click(object sender, EventArgs e)
        {
            this.event_control.ShowPreview(ComboBoxMotionStand2.SelectedIndex);
        }

        private void ButtonMotionStand3Preview_Click(object sender, EventArgs e)
        {
            this.event_control.ShowPreview(ComboBoxMotionStand3.SelectedIndex);
        }

        private void ButtonMotionStand4Preview_Click(object sender, EventArgs e)
        {
            this.event_control.ShowPreview(ComboBoxMotionStand4.SelectedIndex);
        }

        private void ButtonMotionStand5Preview_Click(object sender, EventArgs e)
        {
            this.event_control.ShowPreview(ComboBoxMotionStand5.SelectedIndex);
        }

        /// <summary>
        /// While a drag is active, the boundary drag_select follows the mouse x and the graph is
        /// repainted immediately. Otherwise the cursor only changes to a split cursor when it is
        /// over a boundary.
        /// </summary>
        private void PanelGraphArea_MouseMove(object sender, MouseEventArgs e)
        {
            if (this.drag_is_active)
            {
                // 境界線のドラッグ位置を算出
                int[] rate_element = event_control.GetRateElementDragPosition(drag_select, e.X);

                // グラフの各境界線位置を移動
                this.event_control.SetRateElement(rate_element);

                // パネルを再描画
                this.PanelGraphArea.Refresh();
            }
            else
            {
                // カーソルを境界線上に置いた場合
                if (this.event_control.GetMouseOverRateElement(e) >= 0)
                {
                    this.PanelGraphArea.Cursor = Cursors.VSplit;
                }
                else
                {
                    this.PanelGraphArea.Cursor = Cursors.Arrow;
                }
            }
        }

        /// <summary>
        /// GetMouseOverRateElement returns a negative value when the click is not on a boundary,
        /// and then no drag starts.
        /// </summary>
        private void PanelGraphArea_MouseDown(object sender, MouseEventArgs e)
        {
            // クリックされた矩形の境界をチェック
            this.drag_select = this.event_control.GetMouseOverRateElement(e);

            // 境界線の上でクリックされた場合はドラッグ動作を開始
            if (this.drag_select >= 0)
            {
                this.drag_is_active = true;
            }
        }

        /// <summary>
        /// Ends any boundary drag, even if one never started.
        /// </summary>
        private void PanelGraphArea_MouseUp(object sender, MouseEventArgs e)
        {
            this.drag_is_active = false;
        }

        /// <summary>
        /// For example, NumericUpDownMotionStand3 has Tag "2", so its value moves slot 2 in the
        /// graph; the new rate list is applied and the panel is repainted.
        /// </summary>
        private void NumericUpDownMotionStand_ValueChanged(object sender, EventArgs e)
        {
            // UpDownからGraphを更新
            NumericUpDown num_stand = (NumericUpDown)sender;
            int index = int.Parse(num_stand.Tag.ToString());
            int current_rate = decimal.ToInt32(num_stand.Value);
            int[] rate_element = event_control.GetRateElementMovePosition(index, current_rate, false);
            event_control.SetRateElement(rate_element);

            this.PanelGraphArea.Refresh();
        }

        /// <summary>
        /// Lets EventControl react to the new standby motion, then repaints the graph so the change
        /// shows at once.
        /// </summary>
        private void ComboBoxMotionStand_SelectedValueChanged(object sender, EventArgs e)
        {
            this.event_control.MotionComboBoxChanged((ComboBox)sender);
            this.PanelGraphArea.Refresh();
        }

        private void PanelGraphArea_Paint(object sender, PaintEventArgs e)
        {
            this.event_control.Paint(e.Graphics);
        }

        /// <summary>
        /// Any mouse button starts tracking, but only left-button moves turn the camera.
        /// </summary>
        private void PanelStage_MouseDown(object sender, MouseEventArgs e)
        {
            this.is_stage_drag = true;
            this.stage_drag_old_x = e.X;
            this.stage_drag_old_y = e.Y;
        }

        private void PanelStage_MouseMove(object sender, MouseEventArgs e)
        {
            // Skipped when no drag is in progress or before the constructor has finished setting
            // up the stage.
            if (!this.is_stage_drag || !this.is_loaded)
            {
                return;
            }

            // The stored position is updated on every move, so the camera receives small steps;
            // moving from x=100 to x=104 gives dx=4.
            int dx = e.X - this.stage_drag_old_x;
            this.stage_drag_old_x = e.X;
            int dy = e.Y - this.stage_drag_old_y;
            this.stage_drag_old_y = e.Y;

            if (e.Button == MouseButtons.Left)
            {
                this.camera.Update(dx, dy);
            }
        }

        /// <summary>
        /// Ends the stage drag, so further moves are ignored until the next press.
        /// </summary>
        private void PanelStage_MouseUp(object sender, MouseEventArgs e)
        {
            this.is_stage_drag = false;
        }


    }
}
