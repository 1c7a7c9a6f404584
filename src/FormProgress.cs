/*
 * Modeless progress window that shows itself on construction and closes when disposed. Because
 * callers do their work on the UI thread, the message loop is blocked, so SetProgress and the
 * constructor force a synchronous repaint.
 */
using System.Drawing;
using System.Windows.Forms;

namespace SoundNovelLiner {
	/// <summary>
	/// 進捗表示 Formクラス(作成すると表示され、破棄すると閉じる)
	/// </summary>
	public class FormProgress : Form {
		private Label LabelMessage;
		private ProgressBar ProgressBarMain;

		#region デザイナで生成されたコード
		private void InitializeComponent() {
			this.LabelMessage = new Label();
			this.ProgressBarMain = new ProgressBar();
			this.SuspendLayout();
			// 
			// LabelMessage
			// 
			this.LabelMessage.Location = new Point(12, 12);
			this.LabelMessage.Name = "LabelMessage";
			this.LabelMessage.Size = new Size(360, 20);
			// 
			// ProgressBarMain
			// 
			this.ProgressBarMain.Location = new Point(12, 40);
			this.ProgressBarMain.Name = "ProgressBarMain";
			this.ProgressBarMain.Size = new Size(360, 23);
			// 
			// FormProgress
			// 
			this.ClientSize = new Size(384, 76);
			this.ControlBox = false;
			this.Controls.Add(this.LabelMessage);
			this.Controls.Add(this.ProgressBarMain);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.Name = "FormProgress";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="caption">タイトル</param>
		/// <param name="message">メッセージ</param>
		/// <param name="maximum">進捗の最大値</param>
		public FormProgress(string caption, string message, int maximum) {
			InitializeComponent();
			this.Text = caption;
			this.LabelMessage.Text = message;
			this.ProgressBarMain.Maximum = maximum;
			this.Show();
			Repaint();
		}

		/// <summary>
		/// 進捗を設定する(処理はUIスレッドで行われるので、すぐに再描画する)
		/// </summary>
		public void SetProgress(int value) {
			this.ProgressBarMain.Value = value;
			Repaint();
		}

		private void Repaint() {
			// Refresh repaints the form and each child at once, without waiting for the message
			// loop.
			this.Refresh();
			foreach(Control control in this.Controls) {
				control.Refresh();
			}
		}
	}
}
