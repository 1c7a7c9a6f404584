/*
 * Panel with double buffering enabled, so repainting it does not flicker.
 */
using System.Windows.Forms;

namespace AudioNovelMaker {
	/// <summary>
	/// ちらつかないようにダブルバッファリングするパネル
	/// </summary>
	public class DoubleBufferedPanel : Panel {
		public DoubleBufferedPanel() {
			this.DoubleBuffered = true;
		}
	}
}
