using System.Windows.Forms;

namespace SoundNovelLiner {
	/// <summary>
	/// 動作設定画面 Formクラス
	/// </summary>
	public class FormSetting : UserControl {
		private ProjectManager project;

		public FormSetting(ProjectManager project) {
			this.project = project;
		}

		public void Exit() {
		}
	}
}
