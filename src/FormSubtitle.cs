/*
 * Edits the timing of subtitle lines, picture switches and motion starts against the reading audio
 * on a zoomable, scrollable timeline. A WavePlotter built for the timeline width supplies
 * per-pixel waveform and voiced flags and fills the line list, while this control converts pixels
 * to milliseconds with start_ms and ms_per_dot. Mouse down picks one of three horizontal zones
 * (line edges, picture band, motion band) and records a drag mode; mouse move only tracks the drag
 * time, and mouse up writes the move into the project, reorders the lists and marks the project
 * edited. Edits end with UpdateTimeline, directly or through UpdateControls, which clamps the
 * scroll range and repaints.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace SoundNovelLiner {
	/// <summary>
	/// テロップ画面 Formクラス
	/// </summary>
	public class FormSubtitle : UserControl {
		/// <summary>
		/// Two bands of this height sit under the waveform, which gets the rest: a 220 px panel
		/// leaves 180 px of waveform.
		/// </summary>
		private const int BAND_HEIGHT = 20;		// 画像・モーションの帯の高さ
		/// <summary>
		/// A line edge or motion marker counts as hit when the mouse is at most 4 px from it.
		/// </summary>
		private const int EDGE_MARGIN = 4;		// ドラッグをつかめる端からの距離(ドット)

		/// <summary>
		/// Records what a left press grabbed; NONE makes the release a no-op.
		/// </summary>
		private enum DragMode { NONE, LINE_TOP, LINE_END, PICTURE, MOTION }

		/// <summary>
		/// Indexed by trackbar position: 0 shows 100 ms per pixel, 6 shows 1 ms; the default
		/// position 3 matches ms_per_dot's initial 10.
		/// </summary>
		private static readonly int[] tbl_zoom = { 100, 50, 20, 10, 5, 2, 1 };	// 1ドットあたりのミリ秒

		private ProjectManager project;
		private WavePlotter plotter;
		/// <summary>
		/// Index here equals a motion's motion_id and its ComboBoxMotion index, since the combo is
		/// filled from this list in order.
		/// </summary>
		private ArrayList labels = new ArrayList();	// モーションのラベル(LabelInfo)
		/// <summary>
		/// UpdateTimeline keeps this a multiple of ms_per_dot.
		/// </summary>
		private uint start_ms;					// タイムラインの表示開始時間
		private int ms_per_dot = 10;			// タイムラインの1ドットあたりのミリ秒
		/// <summary>
		/// Anchor for the add buttons and for re-centring on zoom.
		/// </summary>
		private uint cursor_time;				// タイムラインのカーソル位置(最後にクリックした時間)
		/// <summary>
		/// -1 means none; entry 0 can be selected by a click but is never dragged or deleted.
		/// </summary>
		private int selected_picture = -1;		// 選択中の画像(subtitle.picturesの番号)
		private int selected_motion = -1;		// 選択中のモーション(subtitle.motionsの番号)
		private DragMode drag_mode = DragMode.NONE;
		/// <summary>
		/// Indexes lines, pictures or motions depending on drag_mode.
		/// </summary>
		private int drag_index;
		/// <summary>
		/// Time under the mouse during a drag, drawn as the dashed line.
		/// </summary>
		private uint drag_time;
		/// <summary>
		/// True while UpdateTimeline writes the scrollbar, so its ValueChanged does not feed the
		/// value back as a new start.
		/// </summary>
		private bool is_updating;

		#region デザイナで生成されたコード
		private Panel PanelFile;
		private Label LabelSubtitle;
		private TextBox TextBoxSubtitle;
		private Button ButtonLoadSubtitle;
		private Label LabelReading;
		private TextBox TextBoxReading;
		private AudioNovelMaker.DoubleBufferedPanel PanelTimeline;
		private HScrollBar HScrollBarTimeline;
		private Panel PanelTools;
		private Label LabelZoom;
		private TrackBar TrackBarZoom;
		private Label LabelCursor;
		private Label LabelPicture;
		private ComboBox ComboBoxPicture;
		private Button ButtonAddPicture;
		private Button ButtonDelPicture;
		private Label LabelMotion;
		private ComboBox ComboBoxMotion;
		private Button ButtonAddMotion;
		private Button ButtonDelMotion;
		private ListView ListViewSubtitle;
		private ColumnHeader ColumnHeaderNumber;
		private ColumnHeader ColumnHeaderLine;
		private Panel PanelEdit;
		private TextBox TextBoxLine;
		private Panel PanelEditButtons;
		private Button ButtonEditLine;
		private Button ButtonMergeLine;

		private void InitializeComponent() {
			this.PanelFile = new Panel();
			this.LabelSubtitle = new Label();
			this.TextBoxSubtitle = new TextBox();
			this.ButtonLoadSubtitle = new Button();
			this.LabelReading = new Label();
			this.TextBoxReading = new TextBox();
			this.PanelTimeline = new AudioNovelMaker.DoubleBufferedPanel();
			this.HScrollBarTimeline = new HScrollBar();
			this.PanelTools = new Panel();
			this.LabelZoom = new Label();
			this.TrackBarZoom = new TrackBar();
			this.LabelCursor = new Label();
			this.LabelPicture = new Label();
			this.ComboBoxPicture = new ComboBox();
			this.ButtonAddPicture = new Button();
			this.ButtonDelPicture = new Button();
			this.LabelMotion = new Label();
			this.ComboBoxMotion = new ComboBox();
			this.ButtonAddMotion = new Button();
			this.ButtonDelMotion = new Button();
			this.ListViewSubtitle = new ListView();
			this.ColumnHeaderNumber = new ColumnHeader();
			this.ColumnHeaderLine = new ColumnHeader();
			this.PanelEdit = new Panel();
			this.TextBoxLine = new TextBox();
			this.PanelEditButtons = new Panel();
			this.ButtonEditLine = new Button();
			this.ButtonMergeLine = new Button();
			this.SuspendLayout();
			this.PanelFile.Controls.AddRange(new Control[] { this.LabelSubtitle, this.TextBoxSubtitle, this.ButtonLoadSubtitle, this.LabelReading, this.TextBoxReading });
			this.PanelFile.Dock = DockStyle.Top;
			this.PanelFile.Size = new Size(1000, 64);
			this.LabelSubtitle.AutoSize = true;
			this.LabelSubtitle.Location = new Point(8, 10);
			this.LabelSubtitle.Text = "朗読テキスト:";
			this.TextBoxSubtitle.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.TextBoxSubtitle.Location = new Point(100, 7);
			this.TextBoxSubtitle.ReadOnly = true;
			this.TextBoxSubtitle.Size = new Size(780, 20);
			this.ButtonLoadSubtitle.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.ButtonLoadSubtitle.Location = new Point(890, 5);
			this.ButtonLoadSubtitle.Size = new Size(100, 25);
			this.ButtonLoadSubtitle.Text = "読み込み...";
			this.ButtonLoadSubtitle.Click += new EventHandler(this.ButtonLoadSubtitle_Click);
			this.LabelReading.AutoSize = true;
			this.LabelReading.Location = new Point(8, 38);
			this.LabelReading.Text = "朗読音声:";
			this.TextBoxReading.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.TextBoxReading.Location = new Point(100, 35);
			this.TextBoxReading.ReadOnly = true;
			this.TextBoxReading.Size = new Size(780, 20);
			this.PanelTimeline.BackColor = Color.White;
			this.PanelTimeline.Dock = DockStyle.Top;
			this.PanelTimeline.Size = new Size(1000, 220);
			this.PanelTimeline.Paint += new PaintEventHandler(this.PanelTimeline_Paint);
			this.PanelTimeline.MouseDown += new MouseEventHandler(this.PanelTimeline_MouseDown);
			this.PanelTimeline.MouseMove += new MouseEventHandler(this.PanelTimeline_MouseMove);
			this.PanelTimeline.MouseUp += new MouseEventHandler(this.PanelTimeline_MouseUp);
			this.PanelTimeline.Resize += new EventHandler(this.PanelTimeline_Resize);
			this.HScrollBarTimeline.Dock = DockStyle.Top;
			this.HScrollBarTimeline.ValueChanged += new EventHandler(this.HScrollBarTimeline_ValueChanged);
			this.PanelTools.Controls.AddRange(new Control[] { this.LabelZoom, this.TrackBarZoom, this.LabelCursor,
				this.LabelPicture, this.ComboBoxPicture, this.ButtonAddPicture, this.ButtonDelPicture,
				this.LabelMotion, this.ComboBoxMotion, this.ButtonAddMotion, this.ButtonDelMotion });
			this.PanelTools.Dock = DockStyle.Top;
			this.PanelTools.Size = new Size(1000, 64);
			this.LabelZoom.AutoSize = true;
			this.LabelZoom.Location = new Point(8, 9);
			this.LabelZoom.Text = "拡大:";
			this.TrackBarZoom.AutoSize = false;
			this.TrackBarZoom.Location = new Point(50, 4);
			this.TrackBarZoom.Maximum = tbl_zoom.Length - 1;
			this.TrackBarZoom.Size = new Size(140, 26);
			this.TrackBarZoom.TickStyle = TickStyle.None;
			this.TrackBarZoom.Value = 3;
			this.TrackBarZoom.ValueChanged += new EventHandler(this.TrackBarZoom_ValueChanged);
			this.LabelCursor.AutoSize = true;
			this.LabelCursor.Location = new Point(200, 9);
			this.LabelPicture.AutoSize = true;
			this.LabelPicture.Location = new Point(420, 9);
			this.LabelPicture.Text = "画像:";
			this.ComboBoxPicture.DropDownStyle = ComboBoxStyle.DropDownList;
			this.ComboBoxPicture.Location = new Point(500, 5);
			this.ComboBoxPicture.Size = new Size(240, 21);
			this.ButtonAddPicture.Location = new Point(750, 3);
			this.ButtonAddPicture.Size = new Size(110, 25);
			this.ButtonAddPicture.Text = "カーソル位置に追加";
			this.ButtonAddPicture.Click += new EventHandler(this.ButtonAddPicture_Click);
			this.ButtonDelPicture.Location = new Point(866, 3);
			this.ButtonDelPicture.Size = new Size(80, 25);
			this.ButtonDelPicture.Text = "削除";
			this.ButtonDelPicture.Click += new EventHandler(this.ButtonDelPicture_Click);
			this.LabelMotion.AutoSize = true;
			this.LabelMotion.Location = new Point(420, 38);
			this.LabelMotion.Text = "モーション:";
			this.ComboBoxMotion.DropDownStyle = ComboBoxStyle.DropDownList;
			this.ComboBoxMotion.Location = new Point(500, 34);
			this.ComboBoxMotion.Size = new Size(240, 21);
			this.ButtonAddMotion.Location = new Point(750, 32);
			this.ButtonAddMotion.Size = new Size(110, 25);
			this.ButtonAddMotion.Text = "カーソル位置に追加";
			this.ButtonAddMotion.Click += new EventHandler(this.ButtonAddMotion_Click);
			this.ButtonDelMotion.Location = new Point(866, 32);
			this.ButtonDelMotion.Size = new Size(80, 25);
			this.ButtonDelMotion.Text = "削除";
			this.ButtonDelMotion.Click += new EventHandler(this.ButtonDelMotion_Click);
			this.ColumnHeaderNumber.Text = "No.";
			this.ColumnHeaderNumber.Width = 50;
			this.ColumnHeaderLine.Text = "テキスト";
			this.ListViewSubtitle.Columns.AddRange(new ColumnHeader[] { this.ColumnHeaderNumber, this.ColumnHeaderLine });
			this.ListViewSubtitle.Dock = DockStyle.Fill;
			this.ListViewSubtitle.FullRowSelect = true;
			this.ListViewSubtitle.HideSelection = false;
			this.ListViewSubtitle.MultiSelect = false;
			this.ListViewSubtitle.View = View.Details;
			this.ListViewSubtitle.SelectedIndexChanged += new EventHandler(this.ListViewSubtitle_SelectedIndexChanged);
			this.PanelEdit.Controls.Add(this.TextBoxLine);
			this.PanelEdit.Controls.Add(this.PanelEditButtons);
			this.PanelEdit.Dock = DockStyle.Bottom;
			this.PanelEdit.Size = new Size(1000, 80);
			this.TextBoxLine.Dock = DockStyle.Fill;
			this.TextBoxLine.Multiline = true;
			this.TextBoxLine.ScrollBars = ScrollBars.Vertical;
			this.PanelEditButtons.Controls.Add(this.ButtonEditLine);
			this.PanelEditButtons.Controls.Add(this.ButtonMergeLine);
			this.PanelEditButtons.Dock = DockStyle.Right;
			this.PanelEditButtons.Size = new Size(150, 80);
			this.ButtonEditLine.Location = new Point(8, 6);
			this.ButtonEditLine.Size = new Size(134, 28);
			this.ButtonEditLine.Text = "テキストを変更";
			this.ButtonEditLine.Click += new EventHandler(this.ButtonEditLine_Click);
			this.ButtonMergeLine.Location = new Point(8, 42);
			this.ButtonMergeLine.Size = new Size(134, 28);
			this.ButtonMergeLine.Text = "前の行と結合";
			this.ButtonMergeLine.Click += new EventHandler(this.ButtonMergeLine_Click);
			this.Controls.Add(this.ListViewSubtitle);
			this.Controls.Add(this.PanelEdit);
			this.Controls.Add(this.PanelTools);
			this.Controls.Add(this.HScrollBarTimeline);
			this.Controls.Add(this.PanelTimeline);
			this.Controls.Add(this.PanelFile);
			this.Name = "FormSubtitle";
			this.Size = new Size(1000, 640);
			this.ResumeLayout(false);
		}
		#endregion

		public FormSubtitle(ProjectManager project) {
			this.project = project;
			InitializeComponent();
			// The plotter exists only after InitializeComponent, whose zoom and resize events can
			// run earlier; those handlers check plotter for null.
			plotter = new WavePlotter(project, PanelTimeline.ClientSize.Width);
			UpdateControls();
		}

		public void Exit() {
			// Drops a drag in progress so a later mouse up does nothing.
			drag_mode = DragMode.NONE;
		}

		//--------------------------------

		// 各コントロールの状態を更新する
		private void UpdateControls() {
			string project_name = Path.GetFileName(project.setting.project_name);
			TextBoxSubtitle.Text = Public.GetCheckedPath(project_name, project.GetSubtitleName());
			TextBoxReading.Text = Public.GetCheckedPath(project_name, project.GetReadingName());

			ComboBoxPicture.Items.Clear();
			// Item 0 is the none entry, so combo index minus one is the picture index and -1 means
			// no picture.
			ComboBoxPicture.Items.Add("(なし)");
			foreach(ProjectManager.ProjectPictureElem elem in project.picture.pictures) {
				ComboBoxPicture.Items.Add(Path.GetFileName(elem.picture_name));
			}
			ComboBoxPicture.SelectedIndex = 0;

			labels = new ArrayList();
			// Labels come only from character ONE and only when its motion is enabled; otherwise
			// the list stays empty and ButtonAddMotion is disabled.
			if(project.IsCharacterMotionEnabled(ProjectManager.ProjectCharacterID.ONE, true)) {
				labels = project.GetCabinetLabelList(ProjectManager.ProjectCharacterID.ONE);
			}
			ComboBoxMotion.Items.Clear();
			foreach(ProjectManager.LabelInfo info in labels) {
				ComboBoxMotion.Items.Add(info.label);
			}
			if(ComboBoxMotion.Items.Count > 0) {
				ComboBoxMotion.SelectedIndex = 0;
			}

			// With no reading length all add and delete buttons are disabled.
			bool is_timed = project.GetReadingTime() > 0;
			ButtonAddPicture.Enabled = is_timed;
			ButtonDelPicture.Enabled = is_timed;
			ButtonAddMotion.Enabled = is_timed && labels.Count > 0;
			ButtonDelMotion.Enabled = is_timed;

			plotter.UpdateSubtitles(ListViewSubtitle);
			UpdateTimeline();
		}

		// スクロールバーと波形を更新してタイムラインを再描画する
		private void UpdateTimeline() {
			// Milliseconds across the panel, e.g. 1000 px at 10 ms per pixel is 10000 ms, used as
			// one page of scrolling.
			int visible = Math.Max(1, PanelTimeline.ClientSize.Width * ms_per_dot);
			// Reading of 60000 ms gives 59999; no reading gives 0.
			int maximum = Math.Max(0, (int)project.GetReadingTime() - 1);
			// Clamped then rounded down: 12345 at 10 ms per pixel becomes 12340, which also keeps
			// Value within the scrollbar range.
			start_ms = Math.Min(start_ms, (uint)maximum) / (uint)ms_per_dot * (uint)ms_per_dot;

			is_updating = true;
			HScrollBarTimeline.Maximum = maximum;
			HScrollBarTimeline.LargeChange = visible;
			HScrollBarTimeline.SmallChange = Math.Max(1, visible / 10);
			HScrollBarTimeline.Value = (int)start_ms;
			is_updating = false;

			// The plotter gets the start time and pixels per millisecond, 0.1 at 10 ms per pixel.
			plotter.Update(start_ms, 1.0f / ms_per_dot);
			LabelCursor.Text = "カーソル位置: " + Public.GetTimeString(cursor_time);
			PanelTimeline.Invalidate();
		}

		private void ScrollToTime(uint time) {
			// Places the time a quarter of the panel from the left: 1000 px at 10 ms gives 2500,
			// so time 8000 starts the view at 5500 and time 2000 at 0.
			uint quarter = (uint)(PanelTimeline.ClientSize.Width * ms_per_dot / 4);
			start_ms = (time > quarter) ? time - quarter : 0;
			UpdateTimeline();
		}

		private void SetEdited() {
			project.is_edited = true;
			FormMain.NotifyEdit();
		}

		private int TimeToX(uint time) {
			// Start 5000 at 10 ms per pixel maps time 5230 to x 23; earlier times give negative x,
			// and the long arithmetic keeps the unsigned subtraction from wrapping.
			return (int)(((long)time - start_ms) / ms_per_dot);
		}

		private uint XToTime(int x) {
			// Inverse of TimeToX: x 23 gives 5230 again; results are clamped between 0 and the
			// reading length.
			long time = start_ms + (long)x * ms_per_dot;
			return (uint)Math.Max(0, Math.Min(time, project.GetReadingTime()));
		}

		private int GetSelectedLine() {
			// MultiSelect is off, so at most one index; -1 when nothing is selected.
			return (ListViewSubtitle.SelectedIndices.Count > 0) ? ListViewSubtitle.SelectedIndices[0] : -1;
		}

		private void SelectLine(int index) {
			ListViewSubtitle.SelectedItems.Clear();
			// An index out of range, such as -1 after the list empties, leaves nothing selected.
			if(index >= 0 && index < ListViewSubtitle.Items.Count) {
				ListViewSubtitle.Items[index].Selected = true;
				ListViewSubtitle.EnsureVisible(index);
			}
		}

		// 画像を時間順に並べ替え(各画像は次の画像の開始まで、最後の画像は朗読の終わりまで表示)、指定した画像の新しい番号を返す
		private int ReorderPictures(int picture_id, uint top_time) {
			// Every end_time is first reset to the reading length before plotter.ReorderPictures;
			// the new index is found by matching both picture id and start time, and -1 comes back
			// when none matches.
			for(int i = 0; i < project.subtitle.pictures.Count; i++) {
				ProjectManager.ProjectSubtitlePicture pic = (ProjectManager.ProjectSubtitlePicture)project.subtitle.pictures[i];
				pic.end_time = project.GetReadingTime();
				project.subtitle.pictures[i] = pic;
			}
			plotter.ReorderPictures();
			for(int i = 0; i < project.subtitle.pictures.Count; i++) {
				ProjectManager.ProjectSubtitlePicture pic = (ProjectManager.ProjectSubtitlePicture)project.subtitle.pictures[i];
				if(pic.picture_id == picture_id && pic.top_time == top_time) {
					return i;
				}
			}
			return -1;
		}

		// 指定時間に表示されている画像の番号
		private int GetPictureAt(uint time) {
			int index = -1;
			// Returns the last picture starting at or before the time, which relies on the list
			// being in time order: starts 0, 3000 and 8000 with time 5000 give 1.
			for(int i = 0; i < project.subtitle.pictures.Count; i++) {
				if(((ProjectManager.ProjectSubtitlePicture)project.subtitle.pictures[i]).top_time <= time) {
					index = i;
				}
			}
			return index;
		}

		// x座標の近くにあるモーションの番号
		private int GetMotionAt(int x) {
			// Returns the first motion within the margin, not the nearest one.
			for(int i = 0; i < project.subtitle.motions.Count; i++) {
				if(Math.Abs(TimeToX(((ProjectManager.ProjectSubtitleMotion)project.subtitle.motions[i]).top_time) - x) <= EDGE_MARGIN) {
					return i;
				}
			}
			return -1;
		}

		// x座標の近くにある行の端を探す
		private DragMode GetLineEdgeAt(int x, out int index) {
			DragMode mode = DragMode.NONE;
			// Starting at margin plus one admits only edges 4 px away or closer; the strict
			// comparison keeps the earlier line on ties, and a top edge wins over an end edge at
			// the same spot.
			int distance = EDGE_MARGIN + 1;
			index = -1;
			for(int i = 0; i < project.subtitle.lines.Count; i++) {
				ProjectManager.ProjectSubtitleLine line = (ProjectManager.ProjectSubtitleLine)project.subtitle.lines[i];
				foreach(DragMode edge in new DragMode[] { DragMode.LINE_TOP, DragMode.LINE_END }) {
					int d = Math.Abs(TimeToX(edge == DragMode.LINE_TOP ? line.top_time : line.end_time) - x);
					if(d < distance) {
						distance = d;
						mode = edge;
						index = i;
					}
				}
			}
			return mode;
		}

		//--------------------------------

		private void ButtonLoadSubtitle_Click(object sender, EventArgs e) {
			FormMain.EnterModal();
			using(OpenFileDialog dialog = new OpenFileDialog()) {
				dialog.Title = "朗読テキストファイルの読み込み";
				dialog.Filter = "テキストファイル(*.txt)|*.txt|すべてのファイル(*.*)|*.*";
				if(dialog.ShowDialog() == DialogResult.OK) {
					Cursor = Cursors.WaitCursor;
					project.LoadSubtitle(dialog.FileName);
					FormMain.NotifyEdit();
					Cursor = Cursors.Default;
					// After loading new text the view goes back to the beginning.
					start_ms = 0;
					UpdateControls();
				}
			}
			FormMain.LeaveModal();
		}

		private void PanelTimeline_Paint(object sender, PaintEventArgs e) {
			Graphics g = e.Graphics;
			int width = PanelTimeline.ClientSize.Width;
			int wave_h = PanelTimeline.ClientSize.Height - BAND_HEIGHT * 2;
			// For a 180 px waveform the zero line is at 90.
			int mid = wave_h / 2;
			uint reading_time = project.GetReadingTime();

			// 波形(発声区間と無音区間を色分け)
			using(Pen voiced_back = new Pen(Color.FromArgb(220, 232, 248)), voiced = new Pen(Color.SteelBlue), silent = new Pen(Color.DarkGray)) {
				// Stops at the plotter width or at the first pixel whose time reaches the reading
				// end, since XToTime clamps to that length.
				for(int x = 0; x < plotter.plot_length && XToTime(x) < reading_time; x++) {
					if(plotter.plot_exist[x] != 0) {
						g.DrawLine(voiced_back, x, 0, x, wave_h);
					}
					// Value 0 sits on the middle line and 128 reaches the top: with mid 90 a
					// maximum of 64 lands at y 45.
					g.DrawLine(plotter.plot_exist[x] != 0 ? voiced : silent,
						x, mid - plotter.plot_max[x] * mid / 128, x, mid - plotter.plot_min[x] * mid / 128);
				}
			}

			// 行の区間(上端の帯と、ドラッグできる両端の線)
			int selected = GetSelectedLine();
			for(int i = 0; i < project.subtitle.lines.Count; i++) {
				ProjectManager.ProjectSubtitleLine line = (ProjectManager.ProjectSubtitleLine)project.subtitle.lines[i];
				int x1 = TimeToX(line.top_time), x2 = TimeToX(line.end_time);
				// Lines wholly outside the panel are skipped; bands are at least 1 px wide and
				// numbered from 1.
				if(x2 < 0 || x1 > width) {
					continue;
				}
				g.FillRectangle(i == selected ? Brushes.OrangeRed : Brushes.Orange, x1, 0, Math.Max(1, x2 - x1), BAND_HEIGHT);
				g.DrawLine(Pens.DarkOrange, x1, 0, x1, wave_h);
				g.DrawLine(Pens.DarkOrange, x2, 0, x2, wave_h);
				g.DrawString((i + 1).ToString(), this.Font, Brushes.Black, x1 + 2, 3);
			}

			// 画像の区間
			g.FillRectangle(Brushes.Gainsboro, 0, wave_h, width, BAND_HEIGHT);
			for(int i = 0; i < project.subtitle.pictures.Count; i++) {
				ProjectManager.ProjectSubtitlePicture pic = (ProjectManager.ProjectSubtitlePicture)project.subtitle.pictures[i];
				int x1 = TimeToX(pic.top_time), x2 = TimeToX(pic.end_time);
				// A picture id outside the picture list is labelled as none.
				string name = (pic.picture_id >= 0 && pic.picture_id < project.picture.pictures.Count)
					? Path.GetFileName(((ProjectManager.ProjectPictureElem)project.picture.pictures[pic.picture_id]).picture_name) : "(なし)";
				Rectangle rect = new Rectangle(x1, wave_h + 1, Math.Max(1, x2 - x1), BAND_HEIGHT - 2);
				g.FillRectangle(i == selected_picture ? Brushes.Orange : (pic.picture_id >= 0 ? Brushes.LightGreen : Brushes.WhiteSmoke), rect);
				g.DrawRectangle(Pens.DimGray, rect);
				g.DrawString(name, this.Font, Brushes.Black, x1 + 2, wave_h + 3);
			}

			// モーションの開始位置
			int motion_y = wave_h + BAND_HEIGHT;
			g.FillRectangle(Brushes.Lavender, 0, motion_y, width, BAND_HEIGHT);
			for(int i = 0; i < project.subtitle.motions.Count; i++) {
				ProjectManager.ProjectSubtitleMotion motion = (ProjectManager.ProjectSubtitleMotion)project.subtitle.motions[i];
				int x = TimeToX(motion.top_time);
				string name = (motion.motion_id >= 0 && motion.motion_id < labels.Count) ? ((ProjectManager.LabelInfo)labels[motion.motion_id]).label : "?";
				// A 5 px marker centred on the start time; the selected one is red.
				g.FillRectangle(i == selected_motion ? Brushes.Red : Brushes.MediumPurple, x - 2, motion_y + 1, 5, BAND_HEIGHT - 2);
				g.DrawString(name, this.Font, Brushes.Black, x + 4, motion_y + 3);
			}

			// カーソルとドラッグ中の位置
			g.DrawLine(Pens.Red, TimeToX(cursor_time), 0, TimeToX(cursor_time), PanelTimeline.ClientSize.Height);
			// The dashed line appears only while dragging.
			if(drag_mode != DragMode.NONE) {
				using(Pen pen = new Pen(Color.Blue)) {
					pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
					g.DrawLine(pen, TimeToX(drag_time), 0, TimeToX(drag_time), PanelTimeline.ClientSize.Height);
				}
			}
		}

		private void PanelTimeline_MouseDown(object sender, MouseEventArgs e) {
			// Only the left button acts, and only once reading audio gives a length.
			if(e.Button != MouseButtons.Left || project.GetReadingTime() == 0) {
				return;
			}
			int wave_h = PanelTimeline.ClientSize.Height - BAND_HEIGHT * 2;
			cursor_time = XToTime(e.X);
			// Both start at the press time, so releasing at the same time counts as a click.
			drag_time = cursor_time;
			drag_mode = DragMode.NONE;

			// The Y position selects the zone: waveform for line edges, first band for pictures,
			// second band for motions.
			if(e.Y < wave_h) {
				drag_mode = GetLineEdgeAt(e.X, out drag_index);
			}
			else if(e.Y < wave_h + BAND_HEIGHT) {
				// 先頭の画像(開始時間0の「なし」)は動かせない
				selected_picture = GetPictureAt(cursor_time);
				// Picture selection changes on any click in the band, so a click alone picks a
				// picture for deletion; entry 0 starts no drag.
				if(selected_picture > 0) {
					drag_mode = DragMode.PICTURE;
					drag_index = selected_picture;
				}
			}
			else {
				// A click away from every marker clears the motion selection to -1.
				selected_motion = GetMotionAt(e.X);
				if(selected_motion >= 0) {
					drag_mode = DragMode.MOTION;
					drag_index = selected_motion;
				}
			}
			UpdateTimeline();
		}

		private void PanelTimeline_MouseMove(object sender, MouseEventArgs e) {
			if(drag_mode != DragMode.NONE) {
				drag_time = XToTime(e.X);
				PanelTimeline.Invalidate();
				return;
			}
			int index;
			bool is_edge = e.Y < PanelTimeline.ClientSize.Height - BAND_HEIGHT * 2 && GetLineEdgeAt(e.X, out index) != DragMode.NONE;
			PanelTimeline.Cursor = is_edge ? Cursors.SizeWE : Cursors.Default;
		}

		private void PanelTimeline_MouseUp(object sender, MouseEventArgs e) {
			if(drag_mode == DragMode.NONE) {
				return;
			}
			DragMode mode = drag_mode;
			// Cleared before applying so the repaint no longer draws the dashed line.
			drag_mode = DragMode.NONE;
			uint time = XToTime(e.X);
			if(time == cursor_time) {
				// クリックだけでは動かさない
				UpdateTimeline();
				return;
			}

			if(mode == DragMode.LINE_TOP || mode == DragMode.LINE_END) {
				// 朗読の先頭・末尾は受け付けない(trueは拒否で、行は元のまま)
				bool is_refused = (time < 2 || time >= project.GetReadingTime());
				if(!is_refused) {
					is_refused = (mode == DragMode.LINE_TOP) ? project.SetSentenceTopTime(drag_index, time) : project.SetSentenceEndTime(drag_index, time);
				}
				// Only an accepted move marks the project edited.
				if(!is_refused) {
					SetEdited();
				}
			}
			else if(mode == DragMode.PICTURE) {
				ProjectManager.ProjectSubtitlePicture pic = (ProjectManager.ProjectSubtitlePicture)project.subtitle.pictures[drag_index];
				// At least 1 ms, so a moved picture never ties the first picture at time 0.
				pic.top_time = Math.Max(1, time);
				project.subtitle.pictures[drag_index] = pic;
				selected_picture = ReorderPictures(pic.picture_id, pic.top_time);
				SetEdited();
			}
			else {
				ProjectManager.ProjectSubtitleMotion motion = (ProjectManager.ProjectSubtitleMotion)project.subtitle.motions[drag_index];
				motion.top_time = time;
				project.subtitle.motions[drag_index] = motion;
				// The returned index is where the moved motion ends up after reordering.
				selected_motion = plotter.ReorderMotions(drag_index);
				SetEdited();
			}
			UpdateTimeline();
		}

		private void PanelTimeline_Resize(object sender, EventArgs e) {
			if(plotter != null) {
				// Width is kept at least 1 even for a collapsed panel.
				plotter.ChangeWorkAreaWidth(Math.Max(1, PanelTimeline.ClientSize.Width));
				UpdateTimeline();
			}
		}

		private void HScrollBarTimeline_ValueChanged(object sender, EventArgs e) {
			if(!is_updating) {
				// User scrolling; UpdateTimeline then rounds the value to whole pixels.
				start_ms = (uint)HScrollBarTimeline.Value;
				UpdateTimeline();
			}
		}

		private void TrackBarZoom_ValueChanged(object sender, EventArgs e) {
			ms_per_dot = tbl_zoom[TrackBarZoom.Value];
			if(plotter != null) {
				// A zoom change keeps the cursor a quarter of the way across.
				ScrollToTime(cursor_time);
			}
		}

		private void ListViewSubtitle_SelectedIndexChanged(object sender, EventArgs e) {
			int index = GetSelectedLine();
			if(index < 0) {
				return;
			}
			// Selecting a line shows its text and scrolls to its start.
			ProjectManager.ProjectSubtitleLine line = (ProjectManager.ProjectSubtitleLine)project.subtitle.lines[index];
			TextBoxLine.Text = line.line;
			ScrollToTime(line.top_time);
		}

		private void ButtonEditLine_Click(object sender, EventArgs e) {
			int index = GetSelectedLine();
			if(index < 0) {
				return;
			}
			// 複数行なら分割、空なら削除
			string[] lines = TextBoxLine.Text.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
			project.EditSubtitle(lines, index);
			plotter.UpdateSubtitles(ListViewSubtitle);
			// If the last line was removed, the new last line gets selected.
			SelectLine(Math.Min(index, ListViewSubtitle.Items.Count - 1));
			SetEdited();
			UpdateTimeline();
		}

		private void ButtonMergeLine_Click(object sender, EventArgs e) {
			int index = GetSelectedLine();
			// The first line has no line before it to merge into.
			if(index < 1) {
				return;
			}
			project.MergePreviousSubtitle(index);
			plotter.UpdateSubtitles(ListViewSubtitle);
			// The merged text lives at the previous index.
			SelectLine(index - 1);
			SetEdited();
			UpdateTimeline();
		}

		private void ButtonAddPicture_Click(object sender, EventArgs e) {
			if(project.GetReadingTime() == 0) {
				return;
			}
			int picture_id = ComboBoxPicture.SelectedIndex - 1;
			// At least 1 ms, so the picture at time 0 is never replaced or duplicated.
			uint time = Math.Max(1, cursor_time);
			int index = GetPictureAt(time);
			ProjectManager.ProjectSubtitlePicture pic;
			// Only a picture past the first that starts at exactly this time is replaced;
			// otherwise a new entry is appended and sorted in.
			if(index > 0 && ((ProjectManager.ProjectSubtitlePicture)project.subtitle.pictures[index]).top_time == time) {
				// 同じ時間に始まる画像は差し替える
				pic = (ProjectManager.ProjectSubtitlePicture)project.subtitle.pictures[index];
				pic.picture_id = picture_id;
				project.subtitle.pictures[index] = pic;
			}
			else {
				pic = new ProjectManager.ProjectSubtitlePicture();
				pic.picture_id = picture_id;
				pic.top_time = time;
				project.subtitle.pictures.Add(pic);
			}
			selected_picture = ReorderPictures(picture_id, time);
			SetEdited();
			UpdateTimeline();
		}

		private void ButtonDelPicture_Click(object sender, EventArgs e) {
			// Entry 0 cannot be deleted.
			if(selected_picture <= 0 || selected_picture >= project.subtitle.pictures.Count) {
				return;
			}
			project.subtitle.pictures.RemoveAt(selected_picture);
			// Called only to reset end times and order after removal; its return value is not
			// needed.
			ReorderPictures(-1, 0);
			selected_picture = -1;
			SetEdited();
			UpdateTimeline();
		}

		private void ButtonAddMotion_Click(object sender, EventArgs e) {
			if(ComboBoxMotion.SelectedIndex < 0 || project.GetReadingTime() == 0) {
				return;
			}
			ProjectManager.ProjectSubtitleMotion motion = new ProjectManager.ProjectSubtitleMotion();
			// Combo index equals the index into labels.
			motion.motion_id = ComboBoxMotion.SelectedIndex;
			motion.top_time = cursor_time;
			project.subtitle.motions.Add(motion);
			// The new motion is appended last, and the reorder returns its sorted position.
			selected_motion = plotter.ReorderMotions(project.subtitle.motions.Count - 1);
			SetEdited();
			UpdateTimeline();
		}

		private void ButtonDelMotion_Click(object sender, EventArgs e) {
			if(selected_motion < 0 || selected_motion >= project.subtitle.motions.Count) {
				return;
			}
			// Removal needs no reordering; the selection is cleared because the index no longer
			// names the same motion.
			project.subtitle.motions.RemoveAt(selected_motion);
			selected_motion = -1;
			SetEdited();
			UpdateTimeline();
		}
	}
}
