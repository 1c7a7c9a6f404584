using System.Windows.Forms;

namespace SoundNovelLiner {
	/// <summary>
	/// テロップ画面 Formクラス
	/// </summary>
	public class FormSubtitle : UserControl {
		private ProjectManager project;

		public FormSubtitle(ProjectManager project) {
			this.project = project;
		}

		public void Exit() {
		}
	}
}
