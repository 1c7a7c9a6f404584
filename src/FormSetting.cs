/*
 * Page for project information, preview screen size and the two voice-detection thresholds. The
 * constructor copies project values into the controls while is_loaded is false, so the change
 * events that fire then are ignored; afterwards each handler writes its value back to the project
 * and marks it edited through FormMain.NotifyEdit.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SoundNovelLiner {
	/// <summary>
	/// 動作設定画面 Formクラス
	/// </summary>
	public class FormSetting : UserControl {
		private GroupBox GroupBoxInfo;
		private Label LabelTitle;
		private TextBox TextBoxTitle;
		private Label LabelCreator;
		private TextBox TextBoxCreator;
		private Label LabelVersion;
		private TextBox TextBoxVersion;
		private GroupBox GroupBoxScreen;
		private RadioButton RadioButtonW384;
		private RadioButton RadioButtonW320;
		private GroupBox GroupBoxBorder;
		private Label LabelSpaceBorder;
		private NumericUpDown NumericUpDownSpaceBorder;
		private Label LabelNoiseBorder;
		private NumericUpDown NumericUpDownNoiseBorder;

		private ProjectManager project;		// 編集中の作品
		/// <summary>
		/// Stays false throughout the constructor's assignments, which raise TextChanged,
		/// CheckedChanged and ValueChanged.
		/// </summary>
		private bool is_loaded;				// 作品の値を表示し終えたか(表示するまでの変更は編集にしない)

		#region デザイナで生成されたコード
		private void InitializeComponent() {
			this.GroupBoxInfo = new GroupBox();
			this.LabelTitle = new Label();
			this.TextBoxTitle = new TextBox();
			this.LabelCreator = new Label();
			this.TextBoxCreator = new TextBox();
			this.LabelVersion = new Label();
			this.TextBoxVersion = new TextBox();
			this.GroupBoxScreen = new GroupBox();
			this.RadioButtonW384 = new RadioButton();
			this.RadioButtonW320 = new RadioButton();
			this.GroupBoxBorder = new GroupBox();
			this.LabelSpaceBorder = new Label();
			this.NumericUpDownSpaceBorder = new NumericUpDown();
			this.LabelNoiseBorder = new Label();
			this.NumericUpDownNoiseBorder = new NumericUpDown();
			this.GroupBoxInfo.SuspendLayout();
			this.GroupBoxScreen.SuspendLayout();
			this.GroupBoxBorder.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.NumericUpDownSpaceBorder)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.NumericUpDownNoiseBorder)).BeginInit();
			this.SuspendLayout();
			// 
			// GroupBoxInfo
			// 
			this.GroupBoxInfo.Controls.Add(this.LabelTitle);
			this.GroupBoxInfo.Controls.Add(this.TextBoxTitle);
			this.GroupBoxInfo.Controls.Add(this.LabelCreator);
			this.GroupBoxInfo.Controls.Add(this.TextBoxCreator);
			this.GroupBoxInfo.Controls.Add(this.LabelVersion);
			this.GroupBoxInfo.Controls.Add(this.TextBoxVersion);
			this.GroupBoxInfo.Location = new Point(12, 12);
			this.GroupBoxInfo.Name = "GroupBoxInfo";
			this.GroupBoxInfo.Size = new Size(450, 124);
			this.GroupBoxInfo.TabIndex = 0;
			this.GroupBoxInfo.TabStop = false;
			this.GroupBoxInfo.Text = "作品情報";
			// 
			// LabelTitle, TextBoxTitle
			// 
			this.LabelTitle.AutoSize = true;
			this.LabelTitle.Location = new Point(19, 31);
			this.LabelTitle.Name = "LabelTitle";
			this.LabelTitle.Text = "タイトル";
			this.TextBoxTitle.Location = new Point(120, 28);
			this.TextBoxTitle.Name = "TextBoxTitle";
			this.TextBoxTitle.Size = new Size(311, 19);
			this.TextBoxTitle.TabIndex = 0;
			this.TextBoxTitle.TextChanged += new EventHandler(this.TextBoxTitle_TextChanged);
			// 
			// LabelCreator, TextBoxCreator
			// 
			this.LabelCreator.AutoSize = true;
			this.LabelCreator.Location = new Point(19, 61);
			this.LabelCreator.Name = "LabelCreator";
			this.LabelCreator.Text = "作者";
			this.TextBoxCreator.Location = new Point(120, 58);
			this.TextBoxCreator.Name = "TextBoxCreator";
			this.TextBoxCreator.Size = new Size(311, 19);
			this.TextBoxCreator.TabIndex = 1;
			this.TextBoxCreator.TextChanged += new EventHandler(this.TextBoxCreator_TextChanged);
			// 
			// LabelVersion, TextBoxVersion
			// 
			this.LabelVersion.AutoSize = true;
			this.LabelVersion.Location = new Point(19, 91);
			this.LabelVersion.Name = "LabelVersion";
			this.LabelVersion.Text = "バージョン";
			this.TextBoxVersion.Location = new Point(120, 88);
			this.TextBoxVersion.Name = "TextBoxVersion";
			this.TextBoxVersion.Size = new Size(120, 19);
			this.TextBoxVersion.TabIndex = 2;
			this.TextBoxVersion.TextChanged += new EventHandler(this.TextBoxVersion_TextChanged);
			// 
			// GroupBoxScreen
			// 
			this.GroupBoxScreen.Controls.Add(this.RadioButtonW384);
			this.GroupBoxScreen.Controls.Add(this.RadioButtonW320);
			this.GroupBoxScreen.Location = new Point(12, 148);
			this.GroupBoxScreen.Name = "GroupBoxScreen";
			this.GroupBoxScreen.Size = new Size(450, 64);
			this.GroupBoxScreen.TabIndex = 1;
			this.GroupBoxScreen.TabStop = false;
			this.GroupBoxScreen.Text = "プレビュー画面サイズ";
			// 
			// RadioButtonW384, RadioButtonW320
			// 
			this.RadioButtonW384.AutoSize = true;
			this.RadioButtonW384.Location = new Point(21, 28);
			this.RadioButtonW384.Name = "RadioButtonW384";
			this.RadioButtonW384.TabIndex = 0;
			this.RadioButtonW384.Text = "384 × 512";
			this.RadioButtonW384.CheckedChanged += new EventHandler(this.RadioButtonW384_CheckedChanged);
			this.RadioButtonW320.AutoSize = true;
			this.RadioButtonW320.Location = new Point(160, 28);
			this.RadioButtonW320.Name = "RadioButtonW320";
			this.RadioButtonW320.TabIndex = 1;
			this.RadioButtonW320.Text = "320 × 480";
			this.RadioButtonW320.CheckedChanged += new EventHandler(this.RadioButtonW320_CheckedChanged);
			// 
			// GroupBoxBorder
			// 
			this.GroupBoxBorder.Controls.Add(this.LabelSpaceBorder);
			this.GroupBoxBorder.Controls.Add(this.NumericUpDownSpaceBorder);
			this.GroupBoxBorder.Controls.Add(this.LabelNoiseBorder);
			this.GroupBoxBorder.Controls.Add(this.NumericUpDownNoiseBorder);
			this.GroupBoxBorder.Location = new Point(12, 224);
			this.GroupBoxBorder.Name = "GroupBoxBorder";
			this.GroupBoxBorder.Size = new Size(450, 94);
			this.GroupBoxBorder.TabIndex = 2;
			this.GroupBoxBorder.TabStop = false;
			this.GroupBoxBorder.Text = "動作設定";
			// 
			// LabelSpaceBorder, NumericUpDownSpaceBorder (これより小さい音量を無音とする。波形は 0～128)
			// 
			this.LabelSpaceBorder.AutoSize = true;
			this.LabelSpaceBorder.Location = new Point(19, 31);
			this.LabelSpaceBorder.Name = "LabelSpaceBorder";
			this.LabelSpaceBorder.Text = "無音とみなす音量";
			this.NumericUpDownSpaceBorder.Location = new Point(220, 28);
			this.NumericUpDownSpaceBorder.Maximum = 128;
			this.NumericUpDownSpaceBorder.Name = "NumericUpDownSpaceBorder";
			this.NumericUpDownSpaceBorder.Size = new Size(84, 19);
			this.NumericUpDownSpaceBorder.TabIndex = 0;
			this.NumericUpDownSpaceBorder.ValueChanged += new EventHandler(this.NumericUpDownSpaceBorder_ValueChanged);
			// 
			// LabelNoiseBorder, NumericUpDownNoiseBorder (これより短い無音はノイズとして発声区間に含める。1 = 1ms)
			// 
			this.LabelNoiseBorder.AutoSize = true;
			this.LabelNoiseBorder.Location = new Point(19, 61);
			this.LabelNoiseBorder.Name = "LabelNoiseBorder";
			this.LabelNoiseBorder.Text = "ノイズとして扱う空白時間(ms)";
			this.NumericUpDownNoiseBorder.Increment = 10;
			this.NumericUpDownNoiseBorder.Location = new Point(220, 58);
			this.NumericUpDownNoiseBorder.Maximum = 60000;
			this.NumericUpDownNoiseBorder.Name = "NumericUpDownNoiseBorder";
			this.NumericUpDownNoiseBorder.Size = new Size(84, 19);
			this.NumericUpDownNoiseBorder.TabIndex = 1;
			this.NumericUpDownNoiseBorder.ValueChanged += new EventHandler(this.NumericUpDownNoiseBorder_ValueChanged);
			// 
			// FormSetting
			// 
			this.AutoScaleDimensions = new SizeF(6F, 12F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = Color.FromArgb(244, 247, 252);
			this.Controls.Add(this.GroupBoxInfo);
			this.Controls.Add(this.GroupBoxScreen);
			this.Controls.Add(this.GroupBoxBorder);
			this.Name = "FormSetting";
			this.Padding = new Padding(12);
			this.Size = new Size(930, 640);
			this.GroupBoxInfo.ResumeLayout(false);
			this.GroupBoxInfo.PerformLayout();
			this.GroupBoxScreen.ResumeLayout(false);
			this.GroupBoxScreen.PerformLayout();
			this.GroupBoxBorder.ResumeLayout(false);
			this.GroupBoxBorder.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.NumericUpDownSpaceBorder)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.NumericUpDownNoiseBorder)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public FormSetting(ProjectManager project) {
			InitializeComponent();
			this.project = project;

			// 作品の値を表示する(ここでの変更イベントは編集にしない)
			TextBoxTitle.Text = project.setting.project_title;
			TextBoxCreator.Text = project.setting.project_creator;
			TextBoxVersion.Text = project.setting.project_version;
			RadioButtonW384.Checked = (project.screen_mode.mode_id == ProjectManager.ProjectScreenModeID.W384xH512);
			// W320 is checked whenever the mode is not W384, so exactly one button is set.
			RadioButtonW320.Checked = !RadioButtonW384.Checked;
			// NumericUpDown rejects values above Maximum, so a stored space_border of 200 shows as
			// 128; the project keeps 200 until the user edits the box.
			NumericUpDownSpaceBorder.Value = Math.Min(project.setting.space_border, NumericUpDownSpaceBorder.Maximum);
			NumericUpDownNoiseBorder.Value = Math.Min(project.setting.noise_border, NumericUpDownNoiseBorder.Maximum);
			is_loaded = true;
		}

		/// <summary>
		/// 終了処理
		/// </summary>
		public void Exit() {
		}

		//--------------------------------

		private void SetEdited() {
			project.is_edited = true;
			FormMain.NotifyEdit();
		}

		private void SetScreenMode(ProjectManager.ProjectScreenModeID mode_id) {
			// Both radio handlers fire on a switch, but only the newly checked one calls here, and
			// an unchanged mode is ignored.
			if(!is_loaded || project.screen_mode.mode_id == mode_id) {
				return;
			}
			project.screen_mode.mode_id = mode_id;
			project.screen_mode.is_edited = true;
			// 次に表示するページでプレビューを新しいサイズで作り直させる
			project.is_drawable = false;
			SetEdited();
		}

		private void UpdateBorder() {
			// 朗読とテキストが揃っていれば、発声区間とテロップのタイミングを作り直す
			if(project.reading.is_edited && project.subtitle.is_edited) {
				project.CreateReadingBorder(project.setting.space_border, project.setting.noise_border);
				// Subtitle times are predicted after the voiced ranges, which are rebuilt from the
				// new thresholds.
				project.PredictSubtitleTime();
			}
			SetEdited();
		}

		private void TextBoxTitle_TextChanged(object sender, EventArgs e) {
			if(!is_loaded) {
				return;
			}
			project.setting.project_title = TextBoxTitle.Text;
			SetEdited();
		}

		private void TextBoxCreator_TextChanged(object sender, EventArgs e) {
			if(!is_loaded) {
				return;
			}
			project.setting.project_creator = TextBoxCreator.Text;
			SetEdited();
		}

		private void TextBoxVersion_TextChanged(object sender, EventArgs e) {
			if(!is_loaded) {
				return;
			}
			project.setting.project_version = TextBoxVersion.Text;
			SetEdited();
		}

		private void RadioButtonW384_CheckedChanged(object sender, EventArgs e) {
			if(RadioButtonW384.Checked) {
				SetScreenMode(ProjectManager.ProjectScreenModeID.W384xH512);
			}
		}

		private void RadioButtonW320_CheckedChanged(object sender, EventArgs e) {
			if(RadioButtonW320.Checked) {
				SetScreenMode(ProjectManager.ProjectScreenModeID.W320xH480);
			}
		}

		private void NumericUpDownSpaceBorder_ValueChanged(object sender, EventArgs e) {
			if(!is_loaded) {
				return;
			}
			// Minimum keeps its default of 0, so the decimal never converts from a negative value.
			project.setting.space_border = (uint)NumericUpDownSpaceBorder.Value;
			UpdateBorder();
		}

		private void NumericUpDownNoiseBorder_ValueChanged(object sender, EventArgs e) {
			if(!is_loaded) {
				return;
			}
			project.setting.noise_border = (uint)NumericUpDownNoiseBorder.Value;
			UpdateBorder();
		}
	}
}
