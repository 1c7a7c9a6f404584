/*
 * Implements the character screen as a user control: the user picks a character file and an
 * animation cabinet file, the shared project loads them, and the first character is previewed in a
 * panel. The constructor builds the controls, sets tooltips, runs UpdateControls and starts the
 * render timer. Each tick calls StageDraw, which advances the animation manager with the current
 * label list and draws into PanelStage's window handle. UpdateControls runs again after every file
 * load or editor dialog, re-enabling buttons from the project's edit flags and refilling the
 * animation list. Mouse drags on the stage feed pixel deltas to the camera.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace SoundNovelLiner {
	/// <summary>
	/// キャラクター画面 Formクラス
	/// </summary>
	public class FormCharacter : UserControl {
		/// <summary>
		/// Owns ToolTipMain and TimerRender, which are both constructed with this container, so
		/// disposing it releases them too.
		/// </summary>
		private IContainer components;
		private OpenFileDialog OpenFileDialogCcr;
		private OpenFileDialog OpenFileDialogMxo;
		private GroupBox groupBox3;
		private Button ButtonEditParts;
		private GroupBox groupBox4;
		private ListView ListViewAnimations;
		private ColumnHeader ColumnHeaderAnimation;
		private Panel PanelPreviewArea;
		private GroupBox GroupBoxPreviewArea;
		/// <summary>
		/// Drawing target: its window handle and size are passed to DrawHwnd on every frame.
		/// </summary>
		private AudioNovelMaker.DoubleBufferedPanel PanelStage;
		private Panel panel2;
		private Label label5;
		private Label label4;
		private Label label3;
		private Panel panel3;
		private Label label1;
		private Panel panel5;
		private Panel panel6;
		private Panel panel8;
		private TextBox TextBoxCabinet;
		private Label label6;
		private Panel panel7;
		private Button ButtonCabinet;
		private TextBox TextBoxCharacter;
		private Panel panel9;
		private Panel panel4;
		private Button ButtonCharacter;
		private Panel panel10;
		private Button ButtonEditTouchEvent;
		private Button ButtonEditBasicEvent;
		private Button ButtonEditFace;
		private Panel panel1;
		private Label label2;
		private ToolTip ToolTipMain;
		/// <summary>
		/// Runs every 20 ms while started. The editor dialog handlers stop it while their modal
		/// form is open and restart it afterwards.
		/// </summary>
		private Timer TimerRender;

		/// <summary>
		/// プロジェクト情報
		/// </summary>
		private ProjectManager project;
		
		/// <summary>
		/// データが過去に読み込まれたか
		/// </summary>
		private bool is_loaded = false;
		
		/// <summary>
		/// ラベルのリスト
		/// </summary>
		private ArrayList labels;

		/// <summary>
		/// アニメーション制御クラス
		/// </summary>
		private AnimationManager animation = new AnimationManager();
		
		/// <summary>
		/// カメラ制御クラス
		/// </summary>
		private CameraControl camera = new CameraControl();
		
		/// <summary>
		/// ドラッグ中か
		/// </summary>
		private bool is_drag = false;
		
		/// <summary>
		/// ドラッグ前のX座標
		/// </summary>
		private int drag_old_x = -1;
		
		/// <summary>
		/// ドラッグ前のY座標
		/// </summary>
		private int drag_old_y = -1;

	//--------------------------------

		/// <summary>
		/// 使用中のリソースを破棄する
		/// </summary>
		protected override void Dispose(bool disposing) {
			// Components are released only on an explicit dispose, not from the finalizer path.
			if(disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// コントロールの配置
		/// </summary>
		private void InitializeComponent() {
			this.components = new Container();
			ListViewGroup listViewGroupAnimation = new ListViewGroup("アニメーション", HorizontalAlignment.Left);
			this.OpenFileDialogCcr = new OpenFileDialog();
			this.OpenFileDialogMxo = new OpenFileDialog();
			this.groupBox3 = new GroupBox();
			this.panel3 = new Panel();
			this.TextBoxCharacter = new TextBox();
			this.panel9 = new Panel();
			this.label1 = new Label();
			this.panel4 = new Panel();
			this.ButtonCharacter = new Button();
			this.ButtonEditParts = new Button();
			this.groupBox4 = new GroupBox();
			this.ListViewAnimations = new ListView();
			this.ColumnHeaderAnimation = new ColumnHeader();
			this.panel1 = new Panel();
			this.label2 = new Label();
			this.panel10 = new Panel();
			this.ButtonEditTouchEvent = new Button();
			this.ButtonEditBasicEvent = new Button();
			this.ButtonEditFace = new Button();
			this.panel6 = new Panel();
			this.TextBoxCabinet = new TextBox();
			this.panel8 = new Panel();
			this.label6 = new Label();
			this.panel7 = new Panel();
			this.ButtonCabinet = new Button();
			this.PanelPreviewArea = new Panel();
			this.GroupBoxPreviewArea = new GroupBox();
			this.panel2 = new Panel();
			this.label5 = new Label();
			this.label4 = new Label();
			this.label3 = new Label();
			this.PanelStage = new AudioNovelMaker.DoubleBufferedPanel();
			this.panel5 = new Panel();
			this.ToolTipMain = new ToolTip(this.components);
			this.TimerRender = new Timer(this.components);
			this.groupBox3.SuspendLayout();
			this.panel3.SuspendLayout();
			this.panel4.SuspendLayout();
			this.groupBox4.SuspendLayout();
			this.panel10.SuspendLayout();
			this.panel6.SuspendLayout();
			this.panel7.SuspendLayout();
			this.PanelPreviewArea.SuspendLayout();
			this.GroupBoxPreviewArea.SuspendLayout();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			//
			// OpenFileDialogCcr
			//
			this.OpenFileDialogCcr.DefaultExt = "ccr";
			this.OpenFileDialogCcr.Filter = "CELSYS Character Format(*.ccr; *.ccrx)|*.ccr;*.ccrx|全てのファイル(*.*)|*.*";
			this.OpenFileDialogCcr.Title = "キャラクターファイルの読み込み";
			//
			// OpenFileDialogMxo
			//
			this.OpenFileDialogMxo.DefaultExt = "mxo";
			this.OpenFileDialogMxo.Filter = "MatrixEngine SDK キャビネット(*.mxo)|*.mxo|全てのファイル(*.*)|*.*";
			this.OpenFileDialogMxo.Title = "アニメーションファイルの読み込み";
			//
			// groupBox3
			//
			this.groupBox3.Controls.Add(this.panel3);
			this.groupBox3.Controls.Add(this.ButtonEditParts);
			this.groupBox3.Dock = DockStyle.Top;
			this.groupBox3.Location = new Point(376, 12);
			this.groupBox3.Margin = new Padding(0);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Padding = new Padding(16);
			this.groupBox3.Size = new Size(542, 140);
			this.groupBox3.TabIndex = 13;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "キャラクター設定";
			//
			// panel3
			//
			this.panel3.Controls.Add(this.TextBoxCharacter);
			this.panel3.Controls.Add(this.panel9);
			this.panel3.Controls.Add(this.label1);
			this.panel3.Controls.Add(this.panel4);
			this.panel3.Dock = DockStyle.Top;
			this.panel3.Location = new Point(16, 28);
			this.panel3.Name = "panel3";
			this.panel3.Size = new Size(510, 47);
			this.panel3.TabIndex = 15;
			//
			// TextBoxCharacter
			//
			this.TextBoxCharacter.BackColor = Color.White;
			this.TextBoxCharacter.Dock = DockStyle.Top;
			this.TextBoxCharacter.Location = new Point(0, 16);
			this.TextBoxCharacter.Margin = new Padding(3, 3, 3, 8);
			this.TextBoxCharacter.Name = "TextBoxCharacter";
			this.TextBoxCharacter.ReadOnly = true;
			this.TextBoxCharacter.Size = new Size(464, 19);
			this.TextBoxCharacter.TabIndex = 0;
			//
			// panel9
			//
			this.panel9.Dock = DockStyle.Top;
			this.panel9.Location = new Point(0, 12);
			this.panel9.Name = "panel9";
			this.panel9.Size = new Size(464, 4);
			this.panel9.TabIndex = 27;
			//
			// label1
			//
			this.label1.AutoSize = true;
			this.label1.Dock = DockStyle.Top;
			this.label1.Location = new Point(0, 0);
			this.label1.Name = "label1";
			this.label1.Size = new Size(91, 12);
			this.label1.TabIndex = 5;
			this.label1.Text = "キャラクターファイル";
			//
			// panel4
			//
			this.panel4.Controls.Add(this.ButtonCharacter);
			this.panel4.Dock = DockStyle.Right;
			this.panel4.Location = new Point(464, 0);
			this.panel4.Name = "panel4";
			this.panel4.Size = new Size(46, 47);
			this.panel4.TabIndex = 17;
			//
			// ButtonCharacter
			//
			this.ButtonCharacter.Image = SoundNovelLiner.Properties.Resources.bt_016;
			this.ButtonCharacter.Location = new Point(6, 13);
			this.ButtonCharacter.Name = "ButtonCharacter";
			this.ButtonCharacter.Size = new Size(40, 25);
			this.ButtonCharacter.TabIndex = 0;
			this.ButtonCharacter.TextImageRelation = TextImageRelation.ImageBeforeText;
			this.ButtonCharacter.UseVisualStyleBackColor = true;
			this.ButtonCharacter.Click += new EventHandler(this.ButtonCharacter_Click);
			//
			// ButtonEditParts
			//
			this.ButtonEditParts.Enabled = false;
			this.ButtonEditParts.Location = new Point(16, 74);
			this.ButtonEditParts.Name = "ButtonEditParts";
			this.ButtonEditParts.Size = new Size(142, 46);
			this.ButtonEditParts.TabIndex = 0;
			this.ButtonEditParts.Text = "パーツ選択";
			this.ButtonEditParts.UseVisualStyleBackColor = true;
			this.ButtonEditParts.Click += new EventHandler(this.ButtonEditParts_Click);
			//
			// groupBox4
			//
			this.groupBox4.Controls.Add(this.ListViewAnimations);
			this.groupBox4.Controls.Add(this.panel1);
			this.groupBox4.Controls.Add(this.label2);
			this.groupBox4.Controls.Add(this.panel10);
			this.groupBox4.Controls.Add(this.panel6);
			this.groupBox4.Dock = DockStyle.Fill;
			this.groupBox4.Location = new Point(376, 164);
			this.groupBox4.Margin = new Padding(4);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Padding = new Padding(16);
			this.groupBox4.Size = new Size(542, 464);
			this.groupBox4.TabIndex = 14;
			this.groupBox4.TabStop = false;
			this.groupBox4.Text = "アニメーション設定";
			//
			// ListViewAnimations
			//
			this.ListViewAnimations.BackColor = Color.White;
			this.ListViewAnimations.Columns.AddRange(new ColumnHeader[] {
				this.ColumnHeaderAnimation
			});
			this.ListViewAnimations.Dock = DockStyle.Fill;
			this.ListViewAnimations.Enabled = false;
			this.ListViewAnimations.FullRowSelect = true;
			listViewGroupAnimation.Header = "アニメーション";
			listViewGroupAnimation.Name = "ListViewGroupAnimation";
			this.ListViewAnimations.Groups.AddRange(new ListViewGroup[] {
				listViewGroupAnimation
			});
			this.ListViewAnimations.HeaderStyle = ColumnHeaderStyle.None;
			this.ListViewAnimations.HideSelection = false;
			this.ListViewAnimations.Location = new Point(16, 91);
			this.ListViewAnimations.Margin = new Padding(3, 3, 8, 3);
			this.ListViewAnimations.MultiSelect = false;
			this.ListViewAnimations.Name = "ListViewAnimations";
			this.ListViewAnimations.ShowGroups = false;
			this.ListViewAnimations.Size = new Size(510, 300);
			this.ListViewAnimations.TabIndex = 0;
			this.ListViewAnimations.UseCompatibleStateImageBehavior = false;
			this.ListViewAnimations.View = View.Details;
			this.ListViewAnimations.Resize += new EventHandler(this.ListViewAnimations_Resize);
			this.ListViewAnimations.SelectedIndexChanged += new EventHandler(this.ListViewAnimations_SelectedIndexChanged);
			this.ListViewAnimations.Click += new EventHandler(this.ListViewAnimations_Click);
			//
			// ColumnHeaderAnimation
			//
			this.ColumnHeaderAnimation.Text = "アニメーション";
			this.ColumnHeaderAnimation.Width = 210;
			//
			// panel1
			//
			this.panel1.Dock = DockStyle.Top;
			this.panel1.Location = new Point(16, 87);
			this.panel1.Name = "panel1";
			this.panel1.Size = new Size(510, 4);
			this.panel1.TabIndex = 29;
			//
			// label2
			//
			this.label2.AutoSize = true;
			this.label2.Dock = DockStyle.Top;
			this.label2.Location = new Point(16, 75);
			this.label2.Name = "label2";
			this.label2.Size = new Size(90, 12);
			this.label2.TabIndex = 28;
			this.label2.Text = "アニメーションリスト";
			//
			// panel10
			//
			this.panel10.Controls.Add(this.ButtonEditTouchEvent);
			this.panel10.Controls.Add(this.ButtonEditBasicEvent);
			this.panel10.Controls.Add(this.ButtonEditFace);
			this.panel10.Dock = DockStyle.Bottom;
			this.panel10.Location = new Point(16, 391);
			this.panel10.Name = "panel10";
			this.panel10.Padding = new Padding(0, 12, 0, 0);
			this.panel10.Size = new Size(510, 57);
			this.panel10.TabIndex = 27;
			//
			// ButtonEditTouchEvent
			//
			this.ButtonEditTouchEvent.Enabled = false;
			this.ButtonEditTouchEvent.Location = new Point(296, 11);
			this.ButtonEditTouchEvent.Name = "ButtonEditTouchEvent";
			this.ButtonEditTouchEvent.Size = new Size(142, 46);
			this.ButtonEditTouchEvent.TabIndex = 2;
			this.ButtonEditTouchEvent.Text = "タッチイベント設定";
			this.ButtonEditTouchEvent.UseVisualStyleBackColor = true;
			this.ButtonEditTouchEvent.Click += new EventHandler(this.ButtonEditTouchEvent_Click);
			//
			// ButtonEditBasicEvent
			//
			this.ButtonEditBasicEvent.Enabled = false;
			this.ButtonEditBasicEvent.Location = new Point(148, 11);
			this.ButtonEditBasicEvent.Name = "ButtonEditBasicEvent";
			this.ButtonEditBasicEvent.Size = new Size(142, 46);
			this.ButtonEditBasicEvent.TabIndex = 1;
			this.ButtonEditBasicEvent.Text = "基本アニメーション設定";
			this.ButtonEditBasicEvent.UseVisualStyleBackColor = true;
			this.ButtonEditBasicEvent.Click += new EventHandler(this.ButtonEditBasicEvent_Click);
			//
			// ButtonEditFace
			//
			this.ButtonEditFace.Enabled = false;
			this.ButtonEditFace.Location = new Point(0, 11);
			this.ButtonEditFace.Name = "ButtonEditFace";
			this.ButtonEditFace.Size = new Size(142, 46);
			this.ButtonEditFace.TabIndex = 0;
			this.ButtonEditFace.Text = "表情設定";
			this.ButtonEditFace.UseVisualStyleBackColor = true;
			this.ButtonEditFace.Click += new EventHandler(this.ButtonEditFace_Click);
			//
			// panel6
			//
			this.panel6.Controls.Add(this.TextBoxCabinet);
			this.panel6.Controls.Add(this.panel8);
			this.panel6.Controls.Add(this.label6);
			this.panel6.Controls.Add(this.panel7);
			this.panel6.Dock = DockStyle.Top;
			this.panel6.Location = new Point(16, 28);
			this.panel6.Name = "panel6";
			this.panel6.Size = new Size(510, 47);
			this.panel6.TabIndex = 21;
			//
			// TextBoxCabinet
			//
			this.TextBoxCabinet.BackColor = Color.White;
			this.TextBoxCabinet.Dock = DockStyle.Top;
			this.TextBoxCabinet.Location = new Point(0, 16);
			this.TextBoxCabinet.Margin = new Padding(3, 3, 3, 8);
			this.TextBoxCabinet.Name = "TextBoxCabinet";
			this.TextBoxCabinet.ReadOnly = true;
			this.TextBoxCabinet.Size = new Size(464, 19);
			this.TextBoxCabinet.TabIndex = 0;
			//
			// panel8
			//
			this.panel8.Dock = DockStyle.Top;
			this.panel8.Location = new Point(0, 12);
			this.panel8.Name = "panel8";
			this.panel8.Size = new Size(464, 4);
			this.panel8.TabIndex = 26;
			//
			// label6
			//
			this.label6.AutoSize = true;
			this.label6.Dock = DockStyle.Top;
			this.label6.Location = new Point(0, 0);
			this.label6.Name = "label6";
			this.label6.Size = new Size(100, 12);
			this.label6.TabIndex = 5;
			this.label6.Text = "アニメーションファイル";
			//
			// panel7
			//
			this.panel7.Controls.Add(this.ButtonCabinet);
			this.panel7.Dock = DockStyle.Right;
			this.panel7.Location = new Point(464, 0);
			this.panel7.Name = "panel7";
			this.panel7.Size = new Size(46, 47);
			this.panel7.TabIndex = 24;
			//
			// ButtonCabinet
			//
			this.ButtonCabinet.Enabled = false;
			this.ButtonCabinet.Image = SoundNovelLiner.Properties.Resources.bt_016;
			this.ButtonCabinet.Location = new Point(6, 13);
			this.ButtonCabinet.Name = "ButtonCabinet";
			this.ButtonCabinet.Size = new Size(40, 25);
			this.ButtonCabinet.TabIndex = 0;
			this.ButtonCabinet.UseVisualStyleBackColor = true;
			this.ButtonCabinet.Click += new EventHandler(this.ButtonCabinet_Click);
			//
			// PanelPreviewArea
			//
			this.PanelPreviewArea.Controls.Add(this.GroupBoxPreviewArea);
			this.PanelPreviewArea.Dock = DockStyle.Left;
			this.PanelPreviewArea.Location = new Point(12, 12);
			this.PanelPreviewArea.Name = "PanelPreviewArea";
			this.PanelPreviewArea.Size = new Size(364, 616);
			this.PanelPreviewArea.TabIndex = 15;
			//
			// GroupBoxPreviewArea
			//
			this.GroupBoxPreviewArea.Controls.Add(this.panel2);
			this.GroupBoxPreviewArea.Controls.Add(this.PanelStage);
			this.GroupBoxPreviewArea.Location = new Point(0, 0);
			this.GroupBoxPreviewArea.Margin = new Padding(0);
			this.GroupBoxPreviewArea.Name = "GroupBoxPreviewArea";
			this.GroupBoxPreviewArea.Padding = new Padding(16);
			this.GroupBoxPreviewArea.Size = new Size(352, 590);
			this.GroupBoxPreviewArea.TabIndex = 13;
			this.GroupBoxPreviewArea.TabStop = false;
			this.GroupBoxPreviewArea.Text = "プレビュー";
			//
			// panel2
			//
			this.panel2.Controls.Add(this.label5);
			this.panel2.Controls.Add(this.label4);
			this.panel2.Controls.Add(this.label3);
			this.panel2.Dock = DockStyle.Fill;
			this.panel2.Location = new Point(16, 508);
			this.panel2.Name = "panel2";
			this.panel2.Size = new Size(320, 66);
			this.panel2.TabIndex = 10;
			//
			// label5
			//
			this.label5.AutoSize = true;
			this.label5.Location = new Point(3, 52);
			this.label5.Name = "label5";
			this.label5.Size = new Size(159, 12);
			this.label5.TabIndex = 2;
			this.label5.Text = "前後移動：Control+上下ドラッグ";
			//
			// label4
			//
			this.label4.AutoSize = true;
			this.label4.Location = new Point(3, 36);
			this.label4.Margin = new Padding(3, 0, 3, 4);
			this.label4.Name = "label4";
			this.label4.Size = new Size(146, 12);
			this.label4.TabIndex = 1;
			this.label4.Text = "上下移動：Shift+上下ドラッグ";
			//
			// label3
			//
			this.label3.AutoSize = true;
			this.label3.Location = new Point(3, 20);
			this.label3.Margin = new Padding(3, 0, 3, 4);
			this.label3.Name = "label3";
			this.label3.Size = new Size(116, 12);
			this.label3.TabIndex = 0;
			this.label3.Text = "回転：上下左右ドラッグ";
			//
			// PanelStage
			//
			this.PanelStage.BackColor = Color.Black;
			this.PanelStage.Dock = DockStyle.Top;
			this.PanelStage.Location = new Point(16, 28);
			this.PanelStage.Margin = new Padding(0, 0, 0, 20);
			this.PanelStage.Name = "PanelStage";
			this.PanelStage.Size = new Size(320, 480);
			this.PanelStage.TabIndex = 9;
			this.PanelStage.Paint += new PaintEventHandler(this.PanelStage_Paint);
			this.PanelStage.MouseMove += new MouseEventHandler(this.PanelStage_MouseMove);
			this.PanelStage.MouseDown += new MouseEventHandler(this.PanelStage_MouseDown);
			this.PanelStage.MouseUp += new MouseEventHandler(this.PanelStage_MouseUp);
			//
			// panel5
			//
			this.panel5.Dock = DockStyle.Top;
			this.panel5.Location = new Point(376, 152);
			this.panel5.Name = "panel5";
			this.panel5.Size = new Size(542, 12);
			this.panel5.TabIndex = 16;
			//
			// ToolTipMain
			//
			this.ToolTipMain.ShowAlways = true;
			//
			// TimerRender
			//
			this.TimerRender.Interval = 20;
			this.TimerRender.Tick += new EventHandler(this.TimerRender_Tick);
			//
			// FormCharacter
			//
			this.AutoScaleDimensions = new SizeF(6F, 12F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = Color.FromArgb(244, 247, 252);
			this.Controls.Add(this.groupBox4);
			this.Controls.Add(this.panel5);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.PanelPreviewArea);
			this.Margin = new Padding(0);
			this.Name = "FormCharacter";
			this.Padding = new Padding(12);
			this.Size = new Size(930, 640);
			this.groupBox3.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.panel3.PerformLayout();
			this.panel4.ResumeLayout(false);
			this.groupBox4.ResumeLayout(false);
			this.groupBox4.PerformLayout();
			this.panel10.ResumeLayout(false);
			this.panel6.ResumeLayout(false);
			this.panel6.PerformLayout();
			this.panel7.ResumeLayout(false);
			this.PanelPreviewArea.ResumeLayout(false);
			this.GroupBoxPreviewArea.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.panel2.PerformLayout();
			this.ResumeLayout(false);
		}
		
	//--------------------------------

		/// <summary>
		/// コントロールを更新する
		/// </summary>
		private void UpdateControls() {
			//パーツコントロールの表示更新
			int index = 0;
			// Only character 0 and its first motion are used, so the project must hold at least
			// one character with at least one motion or this indexing fails.
			ProjectManager.ProjectCharacterElem chara = project.character.characters[index];
			object motion_object = chara.motions[0];
			// The motions collection holds untyped objects, so the element is cast here.
			ProjectManager.ProjectCharacterMotion motion = (ProjectManager.ProjectCharacterMotion)motion_object;
			
			//プロジェクトフォルダ内の相対パスに変換して表示する
			string project_name = Path.GetFileName(project.setting.project_name);
			this.TextBoxCharacter.Text = Public.GetCheckedPath(project_name, chara.model_name);
			this.TextBoxCabinet.Text = Public.GetCheckedPath(project_name, motion.motion_name);
			
			//パーツコントロールの編集状態更新
			bool player_enabled = project.character.characters[index].is_motion_edited;
			
			//編集できない状態
			if( ! project.character.is_edited) {
				//ファイル選択ボタン
				ButtonCabinet.Enabled = true;
				
				//アニメーションリスト
				this.ListViewAnimations.Enabled = player_enabled;
				
				//パーツ画面
				ButtonEditParts.Enabled = false;
				
				//表情設定
				ButtonEditFace.Enabled = false;
				
				//基本アニメーション設定
				ButtonEditBasicEvent.Enabled = false;
				
				//タッチイベント設定
				ButtonEditTouchEvent.Enabled = false;
			}
			//編集できる状態
			else {
				//キャラが読み込まれたら
				is_loaded = true;
				
				//ファイル選択ボタン
				ButtonCabinet.Enabled = true;
				
				//アニメーションリスト
				ListViewAnimations.Enabled = player_enabled;
				
				//パーツ選択画面
				ButtonEditParts.Enabled = true;
				
				//表情設定
				ButtonEditFace.Enabled = player_enabled;
				
				//基本アニメーション設定
				ButtonEditBasicEvent.Enabled = player_enabled;
				
				//タッチイベント設定
				ButtonEditTouchEvent.Enabled = player_enabled;
				
				//ビューマネージャーの初期化
				ViewManagerInitialize(player_enabled);
				
				//カメラ座標の初期化
				camera.Initialize(project);
			}

			//アニメーションの項目を更新
			if(player_enabled) {
				// The label list is replaced only when the motion is marked edited. Otherwise the
				// previous list is kept, and it stays null if no cabinet has loaded yet, which
				// StageDraw still passes on.
				this.labels = project.GetCabinetLabelList(ProjectManager.ProjectCharacterID.ONE);
				//新しいラベルに無いアニメーションを再生しないよう停止
				animation.Play(-1, 0, AnimationManager.PlayMode.ONCE);
				//前回のアイテムを消去
				this.ListViewAnimations.SuspendLayout();
				// Items are rebuilt from scratch, so selection is lost and item indexes again
				// match label positions.
				ListViewAnimations.Items.Clear();
				//ラベル名を列挙」
				for (int i = 0; i < labels.Count; i++) {
					ListViewItem obj = new ListViewItem();
					// The Tag holds the label's position in labels. The selection handler and the
					// face editor read it back as the animation index.
					obj.Tag = i;
					obj.Text = ((ProjectManager.LabelInfo)labels[i]).label;
					// Group 0 is the single group created in InitializeComponent. ShowGroups is
					// false, so it is not drawn.
					obj.Group = ListViewAnimations.Groups[0];
					ListViewAnimations.Items.Add(obj);
				}
				this.ListViewAnimations.ResumeLayout();
			}
			
			//サイズの更新
			Size size = ProjectManager.GetScreenModeSize(project.screen_mode.mode_id);
			// The margins are fixed pixel paddings around the stage. For example, a 320x480 screen
			// mode gives a 364-wide area, a 352x594 group box and a 480-high stage.
			this.PanelPreviewArea.Width = size.Width + 44;
			this.GroupBoxPreviewArea.Width = size.Width + 32;
			this.GroupBoxPreviewArea.Height = size.Height + 114;
			this.PanelStage.Height = size.Height;

			//カラムのサイズを変更した時のイベント
			ListViewAnimations_Resize(null,null);
		}
		
		/// <summary>
		/// ビューマネージャの初期化
		/// </summary>
		/// <param name="is_merged">モーションをマージしているか</param>
		private void ViewManagerInitialize(bool is_merged) {
			//初期化
			int index = 0;
			// Recreates the player only when the project is not yet drawable. It then sets the
			// flag, so later calls reuse the loaded cabinet and only reapply the view settings
			// below.
			ProjectManager.ProjectCharacterElem chara = project.character.characters[index];
			if(! project.is_drawable) {
				MXViewManagerWrapper.MXView.ReleasePlayer();
				// The player is created on the main form's handle. Drawing into this control's
				// panel happens separately through DrawHwnd.
				MXViewManagerWrapper.MXView.CreatePlayer(FormMain.self.Handle);
				Size stage_size = ProjectManager.GetScreenModeSize(project.screen_mode.mode_id);
				// The stage size comes from the project's screen mode, and is_merged is passed
				// through as the caller's player_enabled.
				this.project.PlayerLoadCabinetAndPreview(chara.handle,stage_size.Width,stage_size.Height, is_merged);
				this.project.is_drawable = true;
			}
			MXViewManagerWrapper.MXView.PlayerShowCabinetCollision(index, new int[]{0}, 0, 0);
			MXViewManagerWrapper.MXView.SetPlayControlModeSkip(0, 0, 0);

			//スクリーンズサイズをプロジェクト情報のものに
			MXViewManagerWrapper.MXView.SetScreenMode(-1);
			
			//キャラクターを表示
			project.ShowCharacterParts(ProjectManager.ProjectCharacterID.ONE);
			
			//ピッキングの指定
			MXViewManagerWrapper.MXView.SetPictureControl(0, 0, 0, false);
			MXViewManagerWrapper.MXView.SetPictureControl(1, 0, 0, false);
		}

		/// <summary>
		/// ステージを描画する
		/// </summary>
		private void StageDraw() {
			// The animation manager gets the current label list each frame, because Play only
			// stores an index into that list.
			animation.Update(project,labels);
			Size stage_size = ProjectManager.GetScreenModeSize(project.screen_mode.mode_id);
			// The offsets are half the gap between the screen-mode size and the panel. A 320-wide
			// mode in a 320-wide panel gives 0; a 340-wide panel gives -10.
			int adj_x = (stage_size.Width - PanelStage.Width) / 2;
			int adj_y = (stage_size.Height - PanelStage.Height) / 2;
			// is_loaded is forwarded, so the draw call can tell whether an editable character has
			// been set up.
			MXViewManagerWrapper.MXView.DrawHwnd(this.is_loaded, PanelStage.Handle, adj_x, adj_y, 0, 0, PanelStage.Width, PanelStage.Height);
		}
		
		/// <summary>
		/// レンダリングを終了する
		/// </summary>
		public void Exit() {
			// Stopping the timer ends the per-tick StageDraw calls. Call this before the control
			// is discarded.
			this.TimerRender.Stop();
			this.TimerRender.Enabled = false;
		}

	//--------------------------------

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="project">対象のプロジェクト</param>
		public FormCharacter(ProjectManager project) {
			//コントロールを初期化する
			InitializeComponent();
			
			//プロジェクト情報を登録
			this.project = project;
			
			//ヘルプテキストを登録
			String[] help_text = {
				"ファイルを選択して、キャラクターファイルを読み込みます。",
				"ファイルを選択して、アニメーションファイルを読み込みます。",
				"キャラクターのパーツを選択します。",
				"アニメーションごとに、キャラクターの表情を設定します。",
				"基本アニメーションのキャラクター動作を設定します。",
				"タッチイベントのキャラクター動作、音声を設定します。"
			};
			// The tooltips map one-to-one onto help_text in this order.
			ToolTipMain.SetToolTip(this.ButtonCharacter,help_text[0]);
			ToolTipMain.SetToolTip(this.ButtonCabinet,help_text[1]);
			ToolTipMain.SetToolTip(this.ButtonEditParts,help_text[2]);
			ToolTipMain.SetToolTip(this.ButtonEditFace,help_text[3]);
			ToolTipMain.SetToolTip(this.ButtonEditBasicEvent,help_text[4]);
			ToolTipMain.SetToolTip(this.ButtonEditTouchEvent,help_text[5]);
			
			//その他のコントロールの初期化
			UpdateControls();
			
			//レンダリング開始
			this.TimerRender.Start();
			// Draws once immediately instead of waiting for the first tick.
			StageDraw();
		}
 
		/// <summary>
		/// ファイルを開く
		/// </summary>
		private void ButtonCharacter_Click(object sender, EventArgs e) {
			//モーダル区間に入る
			FormMain.EnterModal();
			
			//ファイル選択ダイアログを開く
			if(OpenFileDialogCcr.ShowDialog() != DialogResult.OK) {
				//モーダル区間から抜ける
				FormMain.LeaveModal();
				// Leaving the modal section on cancel keeps each EnterModal matched by exactly one
				// LeaveModal.
				return;
			}
			// The full chosen path is shown until UpdateControls replaces it with the
			// project-checked path.
			this.TextBoxCharacter.Text = OpenFileDialogCcr.FileName;
			this.Cursor = Cursors.WaitCursor;
			FormMain.NotifyRefresh();
			// Repainting after setting the wait cursor makes it visible before the blocking load
			// starts.
			this.Refresh();

			//キャラクターを読み込む
			project.LoadCharacter( 
				this.TextBoxCharacter.Text,
				ProjectManager.ProjectCharacterID.ONE
			);
			
			//コントロールの更新
			UpdateControls();

			//キャラクターを更新
			this.Cursor = Cursors.Arrow;
			// Repaints after the cursor is restored.
			this.Refresh();
			
			//モーダル区間から抜ける
			FormMain.LeaveModal();
		}
		
		/// <summary>
		/// ファイルを開く
		/// </summary>
		private void ButtonCabinet_Click(object sender, EventArgs e) {
			//モーダル区間に入る
			FormMain.EnterModal();
			
			//ファイル選択ダイアログを開く
			if(OpenFileDialogMxo.ShowDialog() != DialogResult.OK) {
				//モーダル区間から抜ける
				FormMain.LeaveModal();
				return;
			}
			this.TextBoxCabinet.Text = OpenFileDialogMxo.FileName;
			this.Cursor = Cursors.WaitCursor;
			FormMain.NotifyRefresh();
			this.Refresh();

			//モーションを読み込む
			project.LoadMotion(
				this.TextBoxCabinet.Text, 
				ProjectManager.ProjectCharacterID.ONE,
				false
			);
			
			//コントロールの更新
			this.UpdateControls();
			// Loading a cabinet reports an edit to the main form; loading a character does not.
			FormMain.NotifyEdit();

			//キャラクターを更新
			this.Cursor = Cursors.Arrow;
			this.Refresh();
			
			//モーダル区間から抜ける
			FormMain.LeaveModal();
		}
		
		/// <summary>
		/// レンダリング
		/// </summary>
		private void TimerRender_Tick(object sender, EventArgs e) {
			StageDraw();
		}
		
		/// <summary>
		/// パーツ選択
		/// </summary>
		private void ButtonEditParts_Click(object sender, EventArgs e) {
			//モーダル区間に入る
			FormMain.EnterModal();
			// Rendering pauses so StageDraw does not run while the modal editor uses the project.
			this.TimerRender.Stop();
			
			//パーツ選択画面
			FormChangeParts form = new FormChangeParts(project);
			// The project is marked edited only when the dialog returns OK. Cancelling leaves the
			// flag untouched.
			if(form.ShowDialog() == DialogResult.OK) {
				project.is_edited = true;
				FormMain.NotifyEdit();
			}
			// After parts selection only the camera is refreshed; the controls are not rebuilt as
			// the other editors do.
			this.camera.Refresh();
			
			//キャラクターを更新
			this.Refresh();
			this.TimerRender.Start();
			
			//モーダル区間から抜ける
			FormMain.LeaveModal();
		}
		
		/// <summary>
		/// 基本アニメーション設定
		/// </summary>
		private void ButtonEditBasicEvent_Click(object sender, EventArgs e) {
			//モーダル区間に入る
			FormMain.EnterModal();
			// Same stop, show, UpdateControls, restart sequence as the other editor buttons.
			this.TimerRender.Stop();
			
			//基本アニメーションの設定
			FormBasicEvent form = new FormBasicEvent(project);
			if(form.ShowDialog() == DialogResult.OK) {
				project.is_edited = true;
				FormMain.NotifyEdit();
			}
			UpdateControls();
			
			//キャラクターを更新
			this.Refresh();
			this.TimerRender.Start();

			//モーダル区間から抜ける
			FormMain.LeaveModal();
		}
		
		/// <summary>
		/// タッチイベント設定
		/// </summary>
		private void ButtonEditTouchEvent_Click(object sender, EventArgs e) {
			//モーダル区間に入る
			FormMain.EnterModal();
			this.TimerRender.Stop();
			
			//タッチイベントの設定
			FormTouchEvent form = new FormTouchEvent(project);
			// An OK result marks the project edited and notifies the main form.
			if(form.ShowDialog() == DialogResult.OK) {
				project.is_edited = true;
				FormMain.NotifyEdit();
			}
			UpdateControls();
				
			//キャラクターを更新
			this.Refresh();
			this.TimerRender.Start();
			
			//モーダル区間から抜ける
			FormMain.LeaveModal();
		}
		
		/// <summary>
		/// 表情設定
		/// </summary>
		private void ButtonEditFace_Click(object sender, EventArgs e) {
			//モーダル区間に入る
			FormMain.EnterModal();
			this.TimerRender.Stop();
			
			//選択行
			int label = 0;
			// The face editor opens on the selected label's index, or label 0 when nothing is
			// selected.
			if(this.ListViewAnimations.SelectedItems.Count > 0) {
				ListViewItem item = this.ListViewAnimations.SelectedItems[0];
				label = (int)item.Tag;
			}
			
			//表情設定画面
			FormAnimation form = new FormAnimation(project, label);
			if(form.ShowDialog() == DialogResult.OK) {
				project.is_edited = true;
				FormMain.NotifyEdit();
			}
			UpdateControls();
				
			//キャラクターを更新
			this.Refresh();
			this.TimerRender.Start();
			
			//モーダル区間から抜ける
			FormMain.LeaveModal();
		}
		
		/// <summary>
		/// アニメーションのリスト選択が変更された
		/// </summary>
		private void ListViewAnimations_SelectedIndexChanged(object sender, EventArgs e) {
			// Selection is ignored until an editable character has been set up by UpdateControls.
			if(this.is_loaded) {
				if( this.ListViewAnimations.SelectedItems.Count > 0 ) {
					ListViewItem clicked_item = this.ListViewAnimations.SelectedItems[0];
					// The selected item's index is played once from frame 0. UpdateControls uses
					// index -1 to stop playback instead.
					animation.Play((int)clicked_item.Tag, 0, AnimationManager.PlayMode.ONCE);
				}
			}
		}
		
		/// <summary>
		/// ドラッグの開始
		/// </summary>
		private void PanelStage_MouseDown(object sender, MouseEventArgs e) {
			this.is_drag = true;
			this.drag_old_x = e.X;
			this.drag_old_y = e.Y;
		}
		
		/// <summary>
		/// ドラッグ中
		/// </summary>
		private void PanelStage_MouseMove(object sender, MouseEventArgs e) {
			// Moves are ignored unless a press started on the stage and a character is loaded.
			if( ! this.is_drag) return;
			if( ! this.is_loaded) return;
			
			// Deltas are measured from the previous move event, not from the press. Moving from
			// x=100 to x=104 gives 4, and 104 becomes the new base.
			int delta_x = e.X - this.drag_old_x;
			this.drag_old_x = e.X;
			int delta_y = e.Y - this.drag_old_y;
			this.drag_old_y = e.Y;

			// Only left-button drags reach the camera. Other buttons still advance the stored
			// position.
			if(e.Button == MouseButtons.Left) {
				camera.Update(delta_x, delta_y);
			}
		}
		
		/// <summary>
		/// ドラッグの終了
		/// </summary>
		private void PanelStage_MouseUp(object sender, MouseEventArgs e) {
			// Clears the flag for any button release over the stage.
			this.is_drag = false;
		}
		
		
		/// <summary>
		/// リストのクリック時
		/// </summary>
		private void ListViewAnimations_Click(object sender, EventArgs e) {
			// Re-runs the selection handler, so clicking an already selected item replays it even
			// though the selection did not change.
			ListViewAnimations_SelectedIndexChanged(sender, e);
		}
		
		/// <summary>
		/// カラムのリサイズ時
		/// </summary>
		private void ListViewAnimations_Resize(object sender, EventArgs e) {
			//スクロールバーのサイズを取得
			int scroll_width = SystemInformation.VerticalScrollBarWidth;
			
			//パラメータのカラムのサイズを変更
			this.ColumnHeaderAnimation.Width = this.ListViewAnimations.ClientSize.Width - scroll_width;
		}
		
		/// <summary>
		/// ペイントイベントハンドラ
		/// </summary>
		private void PanelStage_Paint(object sender, PaintEventArgs e) {
		}
	}
}
