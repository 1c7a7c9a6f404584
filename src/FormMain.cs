/*
 * Hosts the main window: one project at a time, a row of six image radio buttons that choose which
 * page control fills the content area, and a File menu for new, open, reading set, save, export
 * and recent projects. Each project switch goes through ReplaceProject, which closes the current
 * page, releases the old project's cabinet when the object changes, and rebuilds the same page
 * around the new project. Static helpers reach the single instance through self, so pages can
 * count nested modal sections, repaint the window or refresh the edited mark in the title. Unsaved
 * changes pass through ConfirmSave before new, open, recent, second-launch open and closing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace SoundNovelLiner {
	/// <summary>
	/// メイン画面 Formクラス
	/// </summary>
	public class FormMain : Form {
		private IContainer components;
		private MenuStrip MenuStripMain;
		private ToolStripMenuItem MenuItemFile;
		private ToolStripMenuItem MenuItemNew;
		private ToolStripMenuItem MenuItemOpen;
		private ToolStripMenuItem MenuItemOpenReadingSet;
		private ToolStripMenuItem MenuItemSave;
		private ToolStripMenuItem MenuItemSaveAs;
		private ToolStripMenuItem MenuItemRecent;
		private ToolStripMenuItem MenuItemExport;
		private ToolStripMenuItem MenuItemExit;
		private FlowLayoutPanel PanelPageSelector;
		private Panel PanelContent;
		private ImageList ImageListPage;
		private OpenFileDialog OpenFileDialogProject;
		private SaveFileDialog SaveFileDialogProject;

		/// <summary>
		/// Set in the constructor; EnterModal, LeaveModal, NotifyRefresh and NotifyEdit all
		/// dereference it, so they work only once a FormMain exists.
		/// </summary>
		public static FormMain self;			// メイン画面
		public SettingManager setting;			// アプリケーション設定
		public ProjectManager project;			// 編集中の作品

		/// <summary>
		/// A counter rather than a flag, so nested sections pair up: two EnterModal calls and one
		/// LeaveModal leave 1 and the menu stays disabled.
		/// </summary>
		private static int modal_count = 0;		// モーダル区間の入れ子の数
		private UserControl page;				// 表示中のページ
		/// <summary>
		/// -1 means no page has been shown yet; ReplaceProject then builds no page.
		/// </summary>
		private int page_index = -1;			// 表示中のページ番号

		/// <summary>
		/// Order matches the ShowPage switch cases and the groups of four button images, and each
		/// button's Tag is its index here.
		/// </summary>
		private static readonly string[] tbl_page_name = { "キャラクター", "カメラ", "朗読・BGM", "テロップ", "画像", "動作設定" };

		#region デザイナで生成されたコード
		private void InitializeComponent() {
			this.components = new Container();
			this.MenuStripMain = new MenuStrip();
			this.MenuItemFile = new ToolStripMenuItem();
			this.MenuItemNew = new ToolStripMenuItem();
			this.MenuItemOpen = new ToolStripMenuItem();
			this.MenuItemOpenReadingSet = new ToolStripMenuItem();
			this.MenuItemSave = new ToolStripMenuItem();
			this.MenuItemSaveAs = new ToolStripMenuItem();
			this.MenuItemRecent = new ToolStripMenuItem();
			this.MenuItemExport = new ToolStripMenuItem();
			this.MenuItemExit = new ToolStripMenuItem();
			this.PanelPageSelector = new FlowLayoutPanel();
			this.PanelContent = new Panel();
			this.ImageListPage = new ImageList(this.components);
			this.OpenFileDialogProject = new OpenFileDialog();
			this.SaveFileDialogProject = new SaveFileDialog();
			this.MenuStripMain.SuspendLayout();
			this.SuspendLayout();
			// 
			// MenuStripMain
			// 
			this.MenuStripMain.Items.AddRange(new ToolStripItem[] { this.MenuItemFile });
			this.MenuStripMain.Name = "MenuStripMain";
			// 
			// MenuItemFile
			// 
			this.MenuItemFile.DropDownItems.AddRange(new ToolStripItem[] {
				this.MenuItemNew, this.MenuItemOpen, this.MenuItemOpenReadingSet, new ToolStripSeparator(),
				this.MenuItemSave, this.MenuItemSaveAs, new ToolStripSeparator(),
				this.MenuItemExport, new ToolStripSeparator(),
				this.MenuItemRecent, new ToolStripSeparator(),
				this.MenuItemExit });
			this.MenuItemFile.Name = "MenuItemFile";
			this.MenuItemFile.Text = "ファイル(&F)";
			this.MenuItemFile.DropDownOpening += new EventHandler(this.MenuItemFile_DropDownOpening);
			// 
			// MenuItemNew
			// 
			this.MenuItemNew.Name = "MenuItemNew";
			this.MenuItemNew.ShortcutKeys = Keys.Control | Keys.N;
			this.MenuItemNew.Text = "新規作成(&N)";
			this.MenuItemNew.Click += new EventHandler(this.MenuItemNew_Click);
			// 
			// MenuItemOpen
			// 
			this.MenuItemOpen.Name = "MenuItemOpen";
			this.MenuItemOpen.ShortcutKeys = Keys.Control | Keys.O;
			this.MenuItemOpen.Text = "開く(&O)...";
			this.MenuItemOpen.Click += new EventHandler(this.MenuItemOpen_Click);
			// 
			// MenuItemOpenReadingSet
			// 
			this.MenuItemOpenReadingSet.Name = "MenuItemOpenReadingSet";
			this.MenuItemOpenReadingSet.Text = "朗読セットを開く(&R)...";
			this.MenuItemOpenReadingSet.Click += new EventHandler(this.MenuItemOpenReadingSet_Click);
			// 
			// MenuItemSave
			// 
			this.MenuItemSave.Name = "MenuItemSave";
			this.MenuItemSave.ShortcutKeys = Keys.Control | Keys.S;
			this.MenuItemSave.Text = "上書き保存(&S)";
			this.MenuItemSave.Click += new EventHandler(this.MenuItemSave_Click);
			// 
			// MenuItemSaveAs
			// 
			this.MenuItemSaveAs.Name = "MenuItemSaveAs";
			this.MenuItemSaveAs.Text = "名前を付けて保存(&A)...";
			this.MenuItemSaveAs.Click += new EventHandler(this.MenuItemSaveAs_Click);
			// 
			// MenuItemExport
			// 
			this.MenuItemExport.Name = "MenuItemExport";
			this.MenuItemExport.Text = "書き出し(&E)...";
			this.MenuItemExport.Click += new EventHandler(this.MenuItemExport_Click);
			// 
			// MenuItemRecent
			// 
			this.MenuItemRecent.Name = "MenuItemRecent";
			this.MenuItemRecent.Text = "最近使った作品(&J)";
			// 
			// MenuItemExit
			// 
			this.MenuItemExit.Name = "MenuItemExit";
			this.MenuItemExit.Text = "終了(&X)";
			this.MenuItemExit.Click += new EventHandler(this.MenuItemExit_Click);
			// 
			// ImageListPage
			// 
			this.ImageListPage.ColorDepth = ColorDepth.Depth32Bit;
			this.ImageListPage.ImageSize = new Size(65, 48);
			// 
			// PanelPageSelector
			// 
			this.PanelPageSelector.Dock = DockStyle.Top;
			this.PanelPageSelector.Name = "PanelPageSelector";
			this.PanelPageSelector.Size = new Size(800, 54);
			// 
			// PanelContent
			// 
			this.PanelContent.Dock = DockStyle.Fill;
			this.PanelContent.Name = "PanelContent";
			// 
			// OpenFileDialogProject
			// 
			this.OpenFileDialogProject.Filter = "作品ファイル(*.ycproj)|*.ycproj|すべてのファイル(*.*)|*.*";
			// 
			// SaveFileDialogProject
			// 
			this.SaveFileDialogProject.DefaultExt = "ycproj";
			this.SaveFileDialogProject.Filter = "作品ファイル(*.ycproj)|*.ycproj";
			// 
			// FormMain
			// 
			this.ClientSize = new Size(1000, 740);
			this.Controls.Add(this.PanelContent);
			this.Controls.Add(this.PanelPageSelector);
			this.Controls.Add(this.MenuStripMain);
			this.MainMenuStrip = this.MenuStripMain;
			this.Name = "FormMain";
			this.FormClosing += new FormClosingEventHandler(this.FormMain_FormClosing);
			this.MenuStripMain.ResumeLayout(false);
			this.MenuStripMain.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public FormMain() {
			// Assigned first so the static helpers already work for anything created later in this
			// constructor, including the first page.
			self = this;
			InitializeComponent();
			setting = new SettingManager();

			// ページボタンの画像(通常、無効、選択、ホバーの順に4枚ずつ)
			ImageListPage.Images.AddRange(new Image[] {
				Properties.Resources.bt_010, Properties.Resources.bt_010_off, Properties.Resources.bt_010_on, Properties.Resources.bt_010_over,
				Properties.Resources.bt_011, Properties.Resources.bt_011_off, Properties.Resources.bt_011_on, Properties.Resources.bt_011_over,
				Properties.Resources.bt_012, Properties.Resources.bt_012_off, Properties.Resources.bt_012_on, Properties.Resources.bt_012_over,
				Properties.Resources.bt_013, Properties.Resources.bt_013_off, Properties.Resources.bt_013_on, Properties.Resources.bt_013_over,
				Properties.Resources.bt_014, Properties.Resources.bt_014_off, Properties.Resources.bt_014_on, Properties.Resources.bt_014_over,
				Properties.Resources.bt_015, Properties.Resources.bt_015_off, Properties.Resources.bt_015_on, Properties.Resources.bt_015_over });
			// Each radio carries its page index in Tag, which ImageRadioPage_CheckedChanged casts
			// back to int.
			for(int i = 0; i < tbl_page_name.Length; i++) {
				ImageRadio radio = new ImageRadio();
				radio.ImageList = ImageListPage;
				radio.Tag = i;
				radio.Text = tbl_page_name[i];
				radio.CheckedChanged += new EventHandler(this.ImageRadioPage_CheckedChanged);
				PanelPageSelector.Controls.Add(radio);
			}

			// 前回のウィンドウ位置を復元する
			if(setting.is_saved) {
				// Bounds is honoured only with Manual placement; otherwise the default start
				// position would override it.
				this.StartPosition = FormStartPosition.Manual;
				this.Bounds = setting.window_position;
			}

			// 新しい作品を作る
			NewProject();

			// コマンドラインで指定された作品を開く
			string[] args = Environment.GetCommandLineArgs();
			// Only the first argument is considered, and only when its extension is .ycproj in any
			// letter case; if opening fails, the blank project from NewProject stays.
			if(args.Length > 1 && Path.GetExtension(args[1]).ToLower() == ".ycproj") {
				OpenProject(args[1]);
			}
			((ImageRadio)PanelPageSelector.Controls[0]).Checked = true;
		}

		//--------------------------------

		/// <summary>
		/// モーダル区間に入る(メニューとページ選択を無効にする)
		/// </summary>
		public static void EnterModal() {
			modal_count++;
			self.UpdateModal();
		}

		/// <summary>
		/// モーダル区間から抜ける
		/// </summary>
		public static void LeaveModal() {
			modal_count--;
			self.UpdateModal();
		}

		private void UpdateModal() {
			// Menu and page selector are enabled only when no modal section is open, i.e. the
			// count is zero or below.
			MenuStripMain.Enabled = (modal_count <= 0);
			PanelPageSelector.Enabled = (modal_count <= 0);
		}

		/// <summary>
		/// メイン画面をすぐに再描画する
		/// </summary>
		public static void NotifyRefresh() {
			self.Refresh();
		}

		/// <summary>
		/// 作品が編集されたことを表示する
		/// </summary>
		public static void NotifyEdit() {
			self.UpdateTitle();
		}

		private void UpdateTitle() {
			// For a project named story.ycproj with unsaved changes this gives "story.ycproj * -
			// SoundNovelLiner"; only the file name part of project_name is shown.
			this.Text = Path.GetFileName(project.setting.project_name) + (project.is_edited ? " *" : "") + " - SoundNovelLiner";
		}

		/// <summary>
		/// 多重起動された時に、指定された作品を開く
		/// </summary>
		public void MultiLaunchOpenProject(string file_name) {
			// The window is activated even when the request is then ignored: an empty name, an
			// open modal section or a cancelled save prompt stop the open.
			this.Activate();
			if(file_name == "" || modal_count > 0 || !ConfirmSave()) {
				return;
			}
			OpenProject(file_name);
		}

		//--------------------------------

		/// <summary>
		/// ページを表示する
		/// </summary>
		private void ShowPage(int index) {
			// The old page is closed before the new one is built, and each page receives the
			// current project in its constructor.
			ClosePage();
			switch(index) {
			case 0: page = new FormCharacter(project); break;
			case 1: page = new FormCamera(project); break;
			case 2: page = new FormAudio(project); break;
			case 3: page = new FormSubtitle(project); break;
			case 4: page = new FormPicture(project); break;
			case 5: page = new FormSetting(project); break;
			}
			page_index = index;
			page.Dock = DockStyle.Fill;
			PanelContent.Controls.Add(page);
			UpdateTitle();
		}

		/// <summary>
		/// 表示中のページを終了する
		/// </summary>
		private void ClosePage() {
			if(page == null) {
				return;
			}
			// The audio page is stopped before its Exit; every other page only gets Exit.
			if(page is FormAudio) {
				((FormAudio)page).ForceStop();
				((FormAudio)page).Exit();
			}
			else if(page is FormCharacter) {
				((FormCharacter)page).Exit();
			}
			else if(page is FormCamera) {
				((FormCamera)page).Exit();
			}
			else if(page is FormSubtitle) {
				((FormSubtitle)page).Exit();
			}
			else if(page is FormPicture) {
				((FormPicture)page).Exit();
			}
			else if(page is FormSetting) {
				((FormSetting)page).Exit();
			}
			// Removed, disposed and nulled, so a second ClosePage returns at once.
			PanelContent.Controls.Remove(page);
			page.Dispose();
			page = null;
		}

		private void ImageRadioPage_CheckedChanged(object sender, EventArgs e) {
			ImageRadio radio = (ImageRadio)sender;
			// CheckedChanged fires for the button losing its check as well as the one gaining it;
			// only the checked one with a different index rebuilds, so clicking the current page
			// again does nothing.
			if(radio.Checked && (int)radio.Tag != page_index) {
				ShowPage((int)radio.Tag);
			}
		}

		/// <summary>
		/// 作品を入れ替える(表示中のページは新しい作品で作り直す)
		/// </summary>
		private void ReplaceProject(ProjectManager new_project) {
			// The index is taken before closing so the same page can be rebuilt for the new
			// project.
			int index = page_index;
			ClosePage();
			// Release is skipped when the same object comes back, as MenuItemOpenReadingSet_Click
			// does, so the project in use keeps its cabinet.
			if(project != null && project != new_project) {
				project.ReleaseCabinet();
			}
			project = new_project;
			UpdateTitle();
			if(index >= 0) {
				ShowPage(index);
			}
		}

		//--------------------------------

		/// <summary>
		/// 編集中なら保存するかを確認する
		/// </summary>
		/// <returns>続けてよければtrue</returns>
		private bool ConfirmSave() {
			// Returns true without asking when nothing changed; Yes returns the outcome of
			// SaveProject(false), so cancelling its file dialog also blocks the caller, and No
			// continues and drops the changes.
			if(!project.is_edited) {
				return true;
			}
			EnterModal();
			DialogResult result = MessageBox.Show("作品「" + Path.GetFileName(project.setting.project_name) + "」は変更されています。保存しますか？",
				"確認", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
			LeaveModal();
			if(result == DialogResult.Cancel) {
				return false;
			}
			if(result == DialogResult.Yes) {
				return SaveProject(false);
			}
			return true;
		}

		/// <summary>
		/// 作品ファイルを開く
		/// </summary>
		private void OpenProject(string file_name) {
			// A missing file is also removed from the recent list, so a stale entry disappears
			// after one failed attempt.
			if(!File.Exists(file_name)) {
				Public.ShowError("ファイル「" + file_name + "」が見つかりません。");
				setting.RemoveRecentProjectEntry(file_name);
				return;
			}
			this.Cursor = Cursors.WaitCursor;
			// Loading into a fresh object keeps the current project intact when loading fails; the
			// failed one releases its cabinet.
			ProjectManager new_project = new ProjectManager();
			if(new_project.LoadProject(file_name, false)) {
				// When the project has reading audio, voiced ranges are rebuilt with the
				// thresholds stored in the project.
				if(new_project.reading.is_edited) {
					new_project.CreateReadingBorder(new_project.setting.space_border, new_project.setting.noise_border);
				}
				ReplaceProject(new_project);
				setting.AddRecentProjectEntry(file_name);
			}
			else {
				new_project.ReleaseCabinet();
			}
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// 作品ファイルを保存する
		/// </summary>
		/// <param name="is_rename">名前を付けて保存するか</param>
		/// <returns>保存できればtrue</returns>
		private bool SaveProject(bool is_rename) {
			string file_name = project.setting.project_name;
			// A name that is not a rooted path, such as that of a never-saved project, forces the
			// dialog just like Save As; the dialog is preset with the file name part only.
			if(is_rename || !Path.IsPathRooted(file_name)) {
				SaveFileDialogProject.FileName = Path.GetFileName(file_name);
				EnterModal();
				DialogResult result = SaveFileDialogProject.ShowDialog();
				LeaveModal();
				if(result != DialogResult.OK) {
					return false;
				}
				file_name = SaveFileDialogProject.FileName;
			}
			this.Cursor = Cursors.WaitCursor;
			project.SaveProject(file_name);
			this.Cursor = Cursors.Default;
			UpdateTitle();
			// Success is judged afterwards from project state: if it is still marked edited or its
			// name differs from the target, the save counts as failed and the recent list is left
			// alone.
			if(project.is_edited || project.setting.project_name != file_name) {
				return false;
			}
			setting.AddRecentProjectEntry(file_name);
			return true;
		}

		/// <summary>
		/// 新しい作品を作る(プリセットのモーションを読み込む)
		/// </summary>
		private void NewProject() {
			ProjectManager new_project = new ProjectManager();
			new_project.LoadPresetMotion();
			ReplaceProject(new_project);
		}

		private void MenuItemNew_Click(object sender, EventArgs e) {
			if(ConfirmSave()) {
				NewProject();
			}
		}

		private void MenuItemOpen_Click(object sender, EventArgs e) {
			if(!ConfirmSave()) {
				return;
			}
			EnterModal();
			DialogResult result = OpenFileDialogProject.ShowDialog();
			LeaveModal();
			if(result == DialogResult.OK) {
				OpenProject(OpenFileDialogProject.FileName);
			}
		}

		/// <summary>
		/// No save prompt here, because the reading set is loaded into the current project with the
		/// second argument true; the page is closed before loading and the project marked edited on
		/// success.
		/// </summary>
		private void MenuItemOpenReadingSet_Click(object sender, EventArgs e) {
			EnterModal();
			DialogResult result = OpenFileDialogProject.ShowDialog();
			LeaveModal();
			if(result != DialogResult.OK) {
				return;
			}
			ClosePage();
			if(project.LoadProject(OpenFileDialogProject.FileName, true)) {
				if(project.reading.is_edited) {
					project.CreateReadingBorder(project.setting.space_border, project.setting.noise_border);
				}
				project.is_edited = true;
			}
			// Passing the same object rebuilds the page without releasing the cabinet.
			ReplaceProject(project);
		}

		private void MenuItemSave_Click(object sender, EventArgs e) {
			SaveProject(false);
		}

		private void MenuItemSaveAs_Click(object sender, EventArgs e) {
			SaveProject(true);
		}

		private void MenuItemExport_Click(object sender, EventArgs e) {
			EnterModal();
			// The export dialog is disposed by the using block before the modal section ends.
			using(FormExport form = new FormExport(project)) {
				form.ShowDialog(this);
			}
			LeaveModal();
		}

		private void MenuItemExit_Click(object sender, EventArgs e) {
			this.Close();
		}

		/// <summary>
		/// ファイルメニューを開く時に、最近使った作品と書き出しを更新する
		/// </summary>
		private void MenuItemFile_DropDownOpening(object sender, EventArgs e) {
			// The recent list is rebuilt on every opening, so entries added or removed since last
			// time show up.
			MenuItemRecent.DropDownItems.Clear();
			foreach(string name in setting.GetRecentProjectEntry()) {
				ToolStripMenuItem item = new ToolStripMenuItem(name);
				item.Click += new EventHandler(this.MenuItemRecentProject_Click);
				MenuItemRecent.DropDownItems.Add(item);
			}
			MenuItemRecent.Enabled = (MenuItemRecent.DropDownItems.Count > 0);
			// Export is enabled only when reading, sound, title picture, background, characters
			// and the first character's motion are all set; characters[0] is read unconditionally.
			MenuItemExport.Enabled = project.reading.is_edited && project.sound.is_edited
				&& project.picture.is_title_edited && project.picture.is_bg_edited
				&& project.character.is_edited && project.character.characters[0].is_motion_edited;
		}

		private void MenuItemRecentProject_Click(object sender, EventArgs e) {
			if(!ConfirmSave()) {
				return;
			}
			// Each recent item's text is the full file path passed to OpenProject.
			OpenProject(((ToolStripMenuItem)sender).Text);
		}

		private void FormMain_FormClosing(object sender, FormClosingEventArgs e) {
			// Cancelling the save prompt cancels the close.
			if(!ConfirmSave()) {
				e.Cancel = true;
				return;
			}
			// Teardown order: page first, then the project's cabinet, then the shared player.
			ClosePage();
			project.ReleaseCabinet();
			MXViewManagerWrapper.MXView.ReleasePlayer();

			// ウィンドウ位置を保存する
			Rectangle bounds = (this.WindowState == FormWindowState.Normal) ? this.Bounds : this.RestoreBounds;
			setting.SetWindowPosition(bounds.X, bounds.Y, bounds.Width, bounds.Height);
			setting.Save();
		}
	}
}
