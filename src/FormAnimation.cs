/*
 * Runs a modal editor for the character's facial-expression keyframes, one animation at a time,
 * with a live preview stage and a zoomable timeline. The constructor copies every animation's
 * face_keys list, and all edits work on those copies. OK writes them back into the project; Cancel
 * drops them. Times are kept in milliseconds, while label and pose positions are converted from,
 * and back to, units of 1/30 s. Mouse, drag-and-drop, context-menu and toolbar handlers change the
 * current animation's keys, the selection (selected_faces) or play_position, and then repaint.
 * Timer redraws the stage every tick and moves the playhead during preview; TimerDrag auto-scrolls
 * the timeline while a drag leaves the panel.
 */
using AudioNovelMaker;
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Diagnostics;

namespace SoundNovelLiner
{
	public class FormAnimation : Form
	{
		#region 宣言

		/// <summary>
		/// The timeline rows stack from top to bottom: ruler, optional pose row, then face row. The
		/// GetPos* methods below derive their y offsets from these constants.
		/// </summary>
		private const int PLOTAREA_TOP = 0; // プロットエリア上面位置
		private const int PLOTAREA_RULER_LEN = 20; // ルーラー高さ
		private const int PLOTAREA_POSE_LEN = 80; // ポーズ高さ
		private const int PLOTAREA_FACE_LEN = 80; // 表情高さ

		/// <summary>
		/// drag_type is set to FACE when a key box is pressed; mouse-up and DragMove act on a key
		/// drag only when it equals FACE.
		/// </summary>
		public enum DragType
		{
			NONE = -1,
			POSITION,
			FACE,
			TOTAL,
		}

		/// <summary>
		/// ポーズキフレームデータの構造体
		/// </summary>
		private struct PoseKey
		{
			/// <summary>
			/// Stored in milliseconds after conversion in the constructor (frame value * 1000 /
			/// 30).
			/// </summary>
			public int time;             // ポーズキ時間（ミリ秒）
		}

		private struct SelectedElem
		{
			/// <summary>
			/// Index into the current animation's face_keys. It goes stale whenever that list is
			/// sorted or shrunk, so the code that sorts or removes keys remaps or clears these
			/// entries.
			/// </summary>
			public int index;
		}

		public class RangeSelect
		{
			/// <summary>
			/// Returned by GetMouseOverFace: index is the hit key's position in face_keys, and
			/// start is the key's left x in panel pixels at the current scroll and zoom.
			/// </summary>
			public int index;
			public int start;
		}

		/// <summary>
		/// Pixels per millisecond, indexed by plot_scale. Index 0 is the most zoomed in. At the
		/// default index 7 the scale is 1/3, so 3000 ms covers 1000 px.
		/// </summary>
		public static float[] tbl_scale = { 4.0f, 3.0f, 2.0f, 1.5f, 1.0f, 2.0f / 3, 0.5f, 1.0f / 3, 0.25f, 1.0f / 8, 1.0f / 12, 1.0f / 16, };
		/// <summary>
		/// Each row pairs with tbl_scale at the same index: major tick spacing and minor tick
		/// spacing, both in ms. At index 7 there is a labelled tick every 250 ms and a small tick
		/// every 25 ms.
		/// </summary>
		public static int[][] tbl_ruler = { // [1メモリの時間][補助線の時間の間隔] 
			new int[] { 50,  5, },
			new int[] { 50,  5, },
			new int[] { 50,  5, },
			new int[] { 100, 10, },
			new int[] { 100, 10, },
			new int[] { 100, 10, },
			new int[] { 250, 25, },
			new int[] { 250, 25, },
			new int[] { 250, 25, },
			new int[] { 1000, 100, },
			new int[] { 1000, 100, },
			new int[] { 1000, 100, },
		};

		#region メンバ変数

		/// <summary>
		/// The eight neighbouring one-pixel offsets. DrawFaceKeyIcon draws a key's name in white at
		/// each of them, then draws it in dark text at the centre, which gives an outline.
		/// </summary>
		public static Point[] tbl_font_pos = {
			new Point(-1,-1),  new Point( 0,-1),  new Point( 1,-1),
			new Point(-1, 0),                     new Point( 1, 0),
			new Point(-1, 1),  new Point( 0, 1),  new Point( 1, 1),
		};
		#endregion

		private ProjectManager project;
		/// <summary>
		/// Indexes both animations and labels, so the label at the same index supplies the length
		/// of the animation being edited.
		/// </summary>
		private int animation_id; // 編集中アニメーション
		/// <summary>
		/// Working copies built in the constructor. Every editing path reads and writes these, and
		/// only ButtonOk_Click copies them back into the project.
		/// </summary>
		private ProjectManager.ProjectCharacterAnimation[] animations;

		/// <summary>
		/// Set once the view manager has been opened in ViewManagerInitialize. It gates stage
		/// camera drags and is passed to DrawHwnd.
		/// </summary>
		private bool is_loaded;
		private bool is_stage_drag;
		private int stage_drag_old_x;
		private int stage_drag_old_y;

		/// <summary>
		/// Filled only when IsUsePose is true at construction. The paint code draws a pose image
		/// for each key inside the label's range.
		/// </summary>
		ArrayList pose_keys = new ArrayList();  // ポーズキフレームデータのコレクション
		
		/// <summary>
		/// One entry per animation, in the same order as animations. Each gives the top and end of
		/// its range and the name shown in the animation combo box.
		/// </summary>
		ArrayList labels = new ArrayList();

		CameraControl camera = new CameraControl();

		private bool is_drag;
		private bool is_drag_pos;				// 時間シークバー全体を移動ドラッグ操作中フラグ
		/// <summary>
		/// Set by DragMove when a key drag actually changes a time. Mouse-up uses it so that
		/// releasing a right-button drag does not also open the context menu.
		/// </summary>
		private bool is_drag_move;				// ドラック操作で項目を移動したフラグ
		/// <summary>
		/// Horizontal offset of the cursor inside the pressed key box, so the box keeps its grab
		/// point while it follows the mouse.
		/// </summary>
		private int drag_start;				// ドラッグ開始位置
		private RangeSelect drag_face;
		private DragType drag_type = DragType.NONE;

		/// <summary>
		/// Index into tbl_scale and tbl_ruler. The zoom buttons keep it within 0 and
		/// tbl_scale.Length - 1.
		/// </summary>
		int plot_scale            = 7;		// 表示項目の縮小拡大指標
		bool is_playing;
		/// <summary>
		/// Clamped by SetPlayPosition to 0 through the last millisecond of the current label.
		/// Timer_Tick writes it directly while playing.
		/// </summary>
		int play_position;						// プレビュー再生位置（ms単位）
		/// <summary>
		/// Holds SelectedElem values. A single-selection list is what enables part replacement from
		/// the context menu, and an empty list is what enables paste.
		/// </summary>
		private ArrayList selected_faces;
		/// <summary>
		/// Copied keys whose times are stored relative to the earliest copied key; paste adds
		/// play_position to each.
		/// </summary>
		private ArrayList clipped_items;
		/// <summary>
		/// Panel point of the last press or right-click release. The context menu uses it to decide
		/// whether the click was inside the face row.
		/// </summary>
		private Point popup_pos;

		private Stopwatch stop_watch = new System.Diagnostics.Stopwatch();
		/// <summary>
		/// While playing, play_position = play_start_time + stop_watch elapsed ms. SetPlayPosition
		/// resets both together so a seek continues from the new point.
		/// </summary>
		private int play_start_time;			// プレビューを再生開始した位置

		#endregion

		#region ﾌｫｰﾑ処理

		/// <summary>
		/// Layout is sized from IsUsePose before the view manager is initialized. After that come
		/// the pose keys, labels and the copied animations. UpdateControls runs next and needs
		/// labels and selected_faces to exist, and only then does the redraw timer start.
		/// </summary>
		public FormAnimation(ProjectManager project, int animation_id)
		{
			InitializeComponent();

			this.project = project;
			this.animation_id = animation_id;
			// フォーム初期設定
			PanelPose.Enabled = IsUsePose();
			PanelPose.Top = GetPosPose();
			PanelFace.Top = GetPosFace();
			PanelEditFrame.Height = GetPlotAreaEnd() + HScrollBarTimeline.Height;

			ViewManagerInitialize();

			// Character index 0 is the only character this form reads or writes.
			int n = 0;

			object o;
			o = project.character.characters[n].motions[0];
			ProjectManager.ProjectCharacterMotion motion;
			motion = (ProjectManager.ProjectCharacterMotion)o;

			if (IsUsePose())
			{
				int count = MXViewManagerWrapper.MXView.CabinetGetPoseKeyTotal(motion.handle);
				for (int i = 0; i < count; i++)
				{
					PoseKey key;
					// Pose key tops come in 1/30 s units. For example, 45 * 1000 / 30 = 1500 ms.
					key.time = MXViewManagerWrapper.MXView.CabinetGetPoseKeyTop(motion.handle, i) * 1000 / 30;
					pose_keys.Add(key);
				}
			}

			labels = this.project.GetCabinetLabelList(ProjectManager.ProjectCharacterID.ONE);

			// アニメーションのコピー作成
			int num_animations = this.project.character.characters[n].animations.Count;
			// Each new animation gets a new ArrayList holding the source's key entries, so adding,
			// removing or sorting keys here leaves the project's lists untouched until OK.
			animations = new ProjectManager.ProjectCharacterAnimation[num_animations];
			for (int anime_id = 0; anime_id < num_animations; anime_id++)
			{
				o = this.project.character.characters[n].animations[anime_id];
				ProjectManager.ProjectCharacterAnimation src_anime;
				src_anime = (ProjectManager.ProjectCharacterAnimation)o;
				animations[anime_id] = new ProjectManager.ProjectCharacterAnimation();
				animations[anime_id].name = src_anime.name;
				animations[anime_id].face_keys = new ArrayList();
				for (int i = 0; i < src_anime.face_keys.Count; i++)
					animations[anime_id].face_keys.Add(src_anime.face_keys[i]);
			}

			selected_faces = new ArrayList();
			clipped_items = new ArrayList();

			UpdateControls();
			// Timer redraws the stage on every tick even when stopped, so seeks and face edits
			// show without an explicit stage refresh.
			Timer.Start();
		}

		private void PanelLineInfo_Paint(object sender, PaintEventArgs e)
		{
			// Draws the one-pixel divider on the right edge of the row-label column.
			Pen border_pen = new Pen(Color.FromArgb(0, 0, 0));
			e.Graphics.DrawLine(border_pen,
				PanelLineInfo.Width - 1, 0,
				PanelLineInfo.Width - 1, PanelLineInfo.Height);
		}

		private void PanelStage_Resize(object sender, EventArgs e)
		{
			PanelStage.Refresh();
		}

		private void FormAnimation_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Stops the redraw timer so no further tick reaches the stage once the form closes.
			Timer.Stop();
			Timer.Enabled = false;
		}

		/// <summary>
		/// Repaints the whole timeline from state on every call: background, ruler ticks,
		/// out-of-range shading, pose row, face key boxes, then icons on top, then the playhead.
		/// Boxes for every key are drawn before any icon so a long box never covers a neighbour's
		/// icon.
		/// </summary>
		private void PanelTimeline_Paint(object sender, PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			int panel_width = PanelTimeline.Width;
			int panel_height = PanelTimeline.Height; // これは不要

			#region レイアウト定義
			//
			// プロットエリア表示ピッチ
			//
			int ruler_len    = PLOTAREA_RULER_LEN;
			int ruler_pos    = GetPosRuler();
			int pose_len     = PLOTAREA_POSE_LEN;
			int pose_pos     = GetPosPose();
			int face_len     = PLOTAREA_FACE_LEN;
			int face_pos     = GetPosFace();
			int plot_area_end = GetPlotAreaEnd();
			#endregion

			// 
			// 表示クリア
			//
			g.Clear(Color.FromArgb(192, 192, 192));
			Pen line = new Pen(Color.FromArgb(0, 0, 0));
			SolidBrush textBrush = new SolidBrush(Color.FromArgb(0, 0, 0));

			g.DrawLine(line, 0, ruler_pos + ruler_len, panel_width, ruler_pos + ruler_len); // ruler
			g.FillRectangle(
				new SolidBrush(Color.FromArgb(255, 255, 255)),
				0, ruler_pos,
				panel_width, ruler_len);

			//
			// ルーラーのスケール作成
			//
			g.DrawLine(line, 0, ruler_pos + 2, panel_width, ruler_pos + 2); // ruler
			g.DrawLine(line, 0, ruler_pos + 17, panel_width, ruler_pos + 17); // ruler
			Font font = new Font("MS Gothic", 9);
			// Tick spacing follows zoom, so at coarse zoom the labels do not crowd together.
			int scale_num = tbl_ruler[plot_scale][0];
			int hint_num = tbl_ruler[plot_scale][1];
			// メモリ表示
			for (int i = 0; ; i += scale_num)
			{
				// The first tick is aligned to a multiple of scale_num in timeline time. Shifting
				// by the scroll value modulo the spacing keeps ticks fixed to times rather than to
				// pixels.
				int p = i - HScrollBarTimeline.Value % scale_num;
				p = (int)(p * tbl_scale[plot_scale]);
				// Ticks left of the panel are skipped. The loop has no bound and ends only through
				// the break once p passes the panel width.
				if (p < 0)
					continue;
				if (p > PanelTimeline.Width)
					break;
				g.DrawLine(line, p, ruler_pos, p, ruler_pos + ruler_len - 1);

				int n = HScrollBarTimeline.Value % scale_num;
				// Recovers the absolute time of this tick. With Value = 1100 and scale_num = 250,
				// n = 100 and i = 250 gives s = 1250.
				int s = (i + HScrollBarTimeline.Value - n);
				int sec = s / 1000 / 1;
				int hun = (s / 10) % 100;

				// Shows seconds and hundredths: 1250 ms gives sec 1 and hun 25, so "1:25".
				String str = String.Format("{0:D1}:{1:D2}", sec, hun);

				g.DrawString(str, font, textBrush,
				 new PointF(p, ruler_pos + 4));
			}

			// 補助メモリ表示
			for (int i = 0; ; i += hint_num)
			{
				// Same alignment as the major ticks, using the finer hint_num spacing. These ticks
				// only mark the top and bottom edges of the ruler.
				int p = i - HScrollBarTimeline.Value % hint_num;
				p = (int)(p * tbl_scale[plot_scale]);
				if (p < 0)
					continue;
				if (p > PanelTimeline.Width)
					break;

				g.DrawLine(line, p, ruler_pos, p, ruler_pos + 2); // head
				g.DrawLine(line, p, ruler_pos + ruler_len - 3, p, ruler_pos + ruler_len - 1); // head
			}

			SolidBrush shadow = new SolidBrush(Color.FromArgb(128, 128, 128));

			g.FillRectangle(
				new SolidBrush(Color.FromArgb(224, 224, 224)),
				0, face_pos,
				panel_width, face_len);

			ProjectManager.LabelInfo label = (ProjectManager.LabelInfo)labels[animation_id];
			// Converts the label's top to ms and adds the scroll value. label_end is then a pixel
			// x that is compared with the panel width.
			int label_time = label.top * 1000 / 30 + HScrollBarTimeline.Value;
			int label_end = (int)((label.end * 1000 / 30 - label_time) * tbl_scale[plot_scale]);
			// Shades from label_end to the panel's right edge when label_end lands inside the
			// panel.
			if (label_end >= 0 && label_end < panel_width)
			{
				g.FillRectangle(
					shadow,
					label_end, GetPosPose(),
					panel_width - label_end, GetPlotAreaEnd() );
			}

			// ポーズテーブル
			if (IsUsePose())
			{
				// The scroll value in pixels. Starting the dot row at 10 - pos_pixel % 10 keeps
				// the 10 px dot grid fixed to the timeline while scrolling.
				int pos_pixel = (int)((HScrollBarTimeline.Value) * tbl_scale[plot_scale]);

				for (int i = 10 - pos_pixel % 10; i < label_end && i < panel_width; i += 10)
				{
					g.FillRectangle(
						shadow,
						i - 2, pose_pos + pose_len / 2 - 2,
						4, 4);
				}
				for (int f = 0; f < pose_keys.Count; f++)
				{
					PoseKey posekey = ((PoseKey)pose_keys[f]);
					// Only pose keys inside the label's top..end window (in ms) are drawn. Each is
					// placed relative to label_time.
					if (posekey.time >= label.top * 1000 / 30 && posekey.time < label.end * 1000 / 30)
					{
						int posex = (int)((posekey.time - label_time) * tbl_scale[plot_scale]);
						// Images are 70 px wide, so a key up to 70 px left of the panel still
						// shows its right part.
						if (posex >= -70 && posex <= panel_width)
							g.DrawImage(ImageListPose.Images[0], posex, pose_pos + 1, 70, 77);
					}
				}
			}

			// 表情セット
			for (var i = 0; i < animations[animation_id].face_keys.Count; ++i)
			{
				// DrawFaceKeyBox needs the next key's time, so these boxes depend on face_keys
				// being sorted by time.
				DrawFaceKeyBox(g, HScrollBarTimeline.Value, i);
			}
			// 表情セット Icon/Name
			for (var i = 0; i < animations[animation_id].face_keys.Count; ++i)
			{
				DrawFaceKeyIcon(g, HScrollBarTimeline.Value, i);
			}

			// タイムバーの現在位置表示
			int px = play_position - HScrollBarTimeline.Value;
			px = (int)(px * tbl_scale[plot_scale]);
			if (px >= 0 && px <= panel_width)
			{
				Pen redPen = new Pen(Color.FromArgb(255, 0, 0), 2.0f);
				g.DrawLine(redPen, px, 0, px, plot_area_end - 1);
			}
			// The time box follows play_position on every repaint, including repaints caused by
			// Timer during playback.
			ToolStripTextBoxTime.Text = Public.GetTimeString((uint)play_position);
		}

		private void ButtonOk_Click(object sender, EventArgs e)
		{
			int n = 0;

			// アニメーションの編集結果を採用する
			for (int i = 0; i < animations.Length; i++)
			{
				// Replaces every project animation with the edited copy at the same index. Cancel
				// skips this, so its edits are lost.
				this.project.character.characters[n].animations[i] = animations[i];
			}

			Close();
		}

		private void ButtonCancel_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void HScrollBarTimeline_ValueChanged(object sender, EventArgs e)
		{
			PanelTimeline.Refresh();
		}

		private void ToolStripButtonZoomIn_Click(object sender, EventArgs e)
		{
			// Lower indices mean more pixels per ms. After the change the scrollbar is recomputed
			// and moved to the playhead.
			if (plot_scale > 0)
				plot_scale--;
			UpdateScrollBar(play_position);
			PanelTimeline.Refresh();
		}

		private void ToolStripButtonZoomOut_Click(object sender, EventArgs e)
		{
			// The upper bound keeps plot_scale a valid index into both tables.
			if (plot_scale < tbl_scale.Length - 1)
				plot_scale++;
			UpdateScrollBar(play_position);
			PanelTimeline.Refresh();
		}

		private void PanelTimeline_MouseDown(object sender, MouseEventArgs e)
		{
			// Stored first because the right-click branch below may return early, and the context
			// menu's Opening handler reads this point.
			popup_pos = new Point(e.X, e.Y);  // 右クリックしたときのメニューを開くのに使うので右クリックの判定前にいれておくこと

			// With several keys selected a right press leaves the selection alone, so the context
			// menu applies to the whole selection.
			bool is_multi = (selected_faces.Count > 1);

			// range drag
			if (e.Button == MouseButtons.Left
			 || (e.Button == MouseButtons.Right && !is_multi))
			{

				// face drag
				drag_face = GetMouseOverFace(e.X, e.Y);
				if (drag_face != null)
				{
					// Shift extends the selection from the last selected index to the clicked one.
					// Ctrl toggles the clicked key.
					bool shift = (ModifierKeys & Keys.Shift) == Keys.Shift;
					bool ctrl = (ModifierKeys & Keys.Control) == Keys.Control;
					bool already_selected = false;
					// シフトキーを押しながらクリックした場合、範囲選択する
					if (shift && selected_faces.Count > 0)
					{
						SelectedElem curr = (SelectedElem)selected_faces[selected_faces.Count - 1];
						// Selects every index between the two ends. For example, last selected 5
						// and clicked 2 adds 2, 3, 4, 5 without clearing existing entries.
						int s = (curr.index < drag_face.index) ? curr.index : drag_face.index;
						int t = (curr.index < drag_face.index) ? drag_face.index : curr.index;
						for (int i = s; i <= t; ++i)
						{
							SelectFace(i, false, true);
						}
					}
					else
					{
						// True only when Ctrl removed an already-selected key. In that case no
						// drag starts.
						already_selected = SelectFace(drag_face.index, ctrl, false);
						PanelTimeline.Refresh();
					}
					if (already_selected)
						return;
					// DragMove subtracts this offset from later cursor x values, so the box's left
					// edge follows the mouse.
					drag_start = e.X - drag_face.start;
					is_drag = true;
					is_drag_move = false;
					drag_type = DragType.FACE;
				}
				else
				{
					// A press off any key clears the selection. It then falls through to seeking
					// the playhead to the clicked x, which starts a playhead drag.
					SelectFace(-1, false, false);
					is_drag = false;
				}
				// range drag
				if (is_drag)
					return;
				SetPlayPositionFromPixel(e.X);
				is_drag_pos = true;
			}
			PanelTimeline.Refresh();
		}

		private void PanelTimeline_MouseMove(object sender, MouseEventArgs e)
		{
			// Skips move events at the exact point of the press, so a right-click does not run
			// drag handling.
			if (popup_pos.X == e.X && popup_pos.Y == e.Y)
				return;

			// Outside the panel, TimerDrag_Tick drives DragMove instead and scrolls the view.
			if (e.X >= 0 && e.X < PanelTimeline.Width)
				DragMove(e.X, e.Y, e.Button);
		}

		private void PanelTimeline_MouseUp(object sender, MouseEventArgs e)
		{
			if(is_drag && drag_type == DragType.FACE)
			{
				// Keeps references to the selected key objects before sorting. After the sort each
				// SelectedElem is re-pointed to its object's new position with IndexOf.
				ArrayList array = animations[animation_id].face_keys;
				object[] objects = new object[selected_faces.Count];
				for (int i = 0; i < selected_faces.Count; ++i)
				{
					SelectedElem curr = (SelectedElem)selected_faces[i];
					objects[i] = array[curr.index];
				}

				array.Sort(new FaceCompare(array));

				ProjectManager.LabelInfo label = (ProjectManager.LabelInfo)labels[animation_id];
				// Last valid ms of the label. Keys dragged outside 0..end are removed, walking
				// backwards so RemoveAt does not shift entries still to be visited.
				int end = (label.end - label.top) * 1000 / 30 - 1;

				for (int i = selected_faces.Count - 1; i >= 0; --i)
				{
					SelectedElem curr = (SelectedElem)selected_faces[i];
					curr.index = array.IndexOf(objects[i]);
					selected_faces[i] = curr;
					object o = array[curr.index];
					ProjectManager.ProjectCharacterFaceKey faceKey = (ProjectManager.ProjectCharacterFaceKey)o;

					if (faceKey.time < 0 || faceKey.time > end)
					{
						array.Remove(o);
						selected_faces.RemoveAt(i);
					}
				}
			}

			//メニューを作る
			if (!is_drag || !is_drag_move)
			{
				// A right release opens the menu only if no key was actually moved. The Opening
				// handler refills the emptied item list.
				if (e.Button == MouseButtons.Right)
				{
					popup_pos = new Point(e.X, e.Y);

					ContextMenuStripFace.Items.Clear();
					//それをポップアップ表示する
					ContextMenuStripFace.Show(System.Windows.Forms.Control.MousePosition);
				}
			}

			// Both drag flags drop here, which also stops TimerDrag_Tick from scrolling.
			is_drag = false;
			is_drag_pos = false;
			PanelTimeline.Refresh();
		}




		/// <summary>
		/// True when the view manager reports a meta score for the first motion of character 0.
		/// That decides whether the pose row exists and whether pose keys are loaded.
		/// </summary>
		private bool IsUsePose()
		{
			int n = 0;
			
			object o;
			o = project.character.characters[n].motions[0];
			ProjectManager.ProjectCharacterMotion motion;
			motion = (ProjectManager.ProjectCharacterMotion)o;

			if (!MXViewManagerWrapper.MXView.CabinetIsMetaScore(motion.handle))
			{
				return false;
			}
			return true;
		}
		private int GetPosRuler()
		{
			return PLOTAREA_TOP;
		}
		private int GetPosPose()
		{
			// The +1 leaves room for the line drawn under the ruler. With the pose row present,
			// the face row starts at 21 + 80 = 101.
			return GetPosRuler() + PLOTAREA_RULER_LEN + 1;
		}
		private int GetPosFace()
		{
			return GetPosPose() + (IsUsePose() ? PLOTAREA_POSE_LEN : 0);
		}
		private int GetPlotAreaEnd()
		{
			return GetPosFace() + PLOTAREA_FACE_LEN;
		}
		// 現在の時刻におけるベース表情を取得する
		private int GetCurrentFace(int time)
		{
			// Scans from the last key back, so the result is the latest key at or before time.
			// That relies on face_keys being sorted by time.
			int n = 0;
			for (int i = animations[animation_id].face_keys.Count - 1; i >= 0; --i)
			{
				object o = animations[animation_id].face_keys[i];
				ProjectManager.ProjectCharacterFaceKey key = (ProjectManager.ProjectCharacterFaceKey)o;
				if (key.time <= time)
				{
					// number stores part index + 1, so 0 marks an unset key. Such a key falls back
					// to the character's face_select part.
					if (key.number > 0)
						return key.number - 1;
					else
						return project.character.characters[n].face_select;
				}
			}
			// Reached only when no key lies at or before time.
			return 0;
		}
		// 表情を変更する（metascoreのみ）
		private void ChangeFaceParts(int number)
		{
			// Turns off the parts for every face index first, then turns on only the parts for the
			// requested number, so exactly one face shows on stage.
			int n = 0;
			IntPtr handle = project.character.characters[n].handle;
			for (int i = 0; i < GetPartCount(); ++i)
			{
				//素体を全て隠す
				MXViewManagerWrapper.MXView.SetPlayControlChangePartsOff(0, MXViewManagerWrapper.MXView.CabinetGetFaceIndex(handle, i), false);
			}
			byte[] metaScoreTextureTable = new byte[1024];
			int textureTableSize = metaScoreTextureTable.Length;
			byte[] metaScorePartConfig = new byte[4096];
			int metaScorePartConfigSize = metaScorePartConfig.Length;
			// Fills the texture table and part config buffers for the face. The returned value is
			// then passed as the size argument when turning the parts on.
			int result = MXViewManagerWrapper.MXView.CabinetGetFaceTexture(handle, number, metaScoreTextureTable, textureTableSize, metaScorePartConfig, metaScorePartConfigSize);
			int faceIndex = MXViewManagerWrapper.MXView.CabinetGetFaceIndex(handle, number);
			// 表情パーツを表示
			MXViewManagerWrapper.MXView.SetPlayControlChangePartsOn(0, faceIndex, metaScoreTextureTable, result, metaScorePartConfig, false);
		}

		private bool SetPlayPositionFromPixel(int pos)
		{
			int before = play_position;
			// Converts a panel x to ms: at scale 1/3 and scroll 600, x = 300 gives 600 + 900 =
			// 1500. It returns whether the position changed, which DragMove uses to decide on a
			// stage redraw.
			SetPlayPosition((int)(HScrollBarTimeline.Value + pos / tbl_scale[plot_scale]));
			return before != play_position;
		}

		private void SetPlayPosition(int pos)
		{
			ProjectManager.LabelInfo label = (ProjectManager.LabelInfo)labels[animation_id];
			// Frames to ms minus one. For example, a label spanning 90 units gives 90 * 1000 / 30
			// - 1 = 2999 as the last valid ms.
			int end = (label.end - label.top) * 1000 / 30 - 1;

			play_position = pos;
			if (play_position < 0)
			{
				play_position = 0;
			}
			if (play_position > end)
			{
				play_position = end;
			}

			// While stopped only the position changes. While playing, the stopwatch restarts from
			// the new point so Timer_Tick does not jump back.
			if (is_playing == false)
				return;

			play_start_time = play_position;
			stop_watch.Reset();
			stop_watch.Start();
		}

		private RangeSelect GetMouseOverFace(int x, int y)
		{
			// Only the face row is hit-testable. Outside it there is never a key hit.
			if (y < GetPosFace() || y > GetPosFace() + PLOTAREA_FACE_LEN)
				return null;

			// Searches from the last key backwards, so where boxes overlap the later key wins. The
			// hit area runs from 3 to 71 px right of the key's start, matching the 68 px icon box
			// drawn at x0 = 3.
			for (int i = animations[animation_id].face_keys.Count - 1; i >= 0; --i)
			{
				object o = animations[animation_id].face_keys[i];
				ProjectManager.ProjectCharacterFaceKey face = (ProjectManager.ProjectCharacterFaceKey)o;

				int x_s = (int)((face.time - HScrollBarTimeline.Value) * tbl_scale[plot_scale]);

				if (x < x_s + 3)
					continue;
				if (x > x_s + 68 + 3)
					continue;
				RangeSelect range = new RangeSelect();
				range.index = i;
				range.start = x_s;
				return range;
			}
			return null;
		}

		/// <summary>
		/// Returns true only when is_add is set and index was already selected, after removing it.
		/// An already-selected index without is_add leaves the whole selection untouched, so a
		/// press on a selected key can drag the group.
		/// </summary>
		private bool SelectFace(int index, bool is_add, bool is_range)
		{
			// already exist
			for (int i = 0; i < selected_faces.Count; ++i)
			{
				SelectedElem elem = (SelectedElem)selected_faces[i];
				if (elem.index == index)
				{
					if (is_add)
					{
						// remove
						selected_faces.RemoveAt(i);
						return true;
					}
					return false;
				}
			}
			// not exist 
			if (!is_add && !is_range)
			{
				// clear b4 select it
				selected_faces.Clear();
			}
			if (index < 0)
			{
				return false;
			}
			SelectedElem selected = new SelectedElem();
			selected.index = index;
			selected_faces.Add(selected);
			return false;
		}

		private int GetPartCount()
		{
			int n = 0;
			ProjectManager.ProjectCharacterElem body = project.character.characters[n];
			ArrayList faces = body.parts[(int)ProjectManager.ProjectCharacterPartID.FACE];
			return faces.Count;
		}

		private ProjectManager.ProjectCharacterPart GetPart(int index)
		{
			int n = 0;
			ProjectManager.ProjectCharacterElem body = project.character.characters[n];
			ArrayList faces = body.parts[(int)ProjectManager.ProjectCharacterPartID.FACE];
			return ((ProjectManager.ProjectCharacterPart)faces[index]);
		}
		private int GetNamedPartIndex(string name)
		{
			for (int i = 0; i < GetPartCount(); ++i)
			{
				if (GetPart(i).part_name == name)
				{
					return i;
				}
			}
			return -1;
		}
		/// <summary>
		/// The new key gets number = part index + 1, or 0 when no part has that name. It is
		/// appended at the end, so callers sort afterwards to keep face_keys ordered by time.
		/// </summary>
		private ProjectManager.ProjectCharacterFaceKey AddFace(string name, int time)
		{
			ProjectManager.ProjectCharacterFaceKey added;
			added = new ProjectManager.ProjectCharacterFaceKey();
			added.time = time;
			added.name = name;
			added.number = GetNamedPartIndex(name) + 1;
			animations[animation_id].face_keys.Add(added);
			return added;
		}

		/// <summary>
		/// After a Yes answer, every key in every working animation whose name equals search_name
		/// gets the new name and number. Each edited key is written back into its list.
		/// </summary>
		private void ChangeSameNameFaces(string search_name, string change_name, int number)
		{
			MessageBoxButtons buttons = MessageBoxButtons.YesNo;
			MessageBoxIcon icon = MessageBoxIcon.Question;
			string title = "表情の入れ替え";
			string message = "同じ名前の表情を全て入れ替えますか？";
			DialogResult result = MessageBox.Show(message, title, buttons, icon);
			if (result == DialogResult.Yes)
			{
				for (int m = 0; m < animations.Length; m++)
				{
					ProjectManager.ProjectCharacterAnimation anime = animations[m];
					for (int i = 0; i < anime.face_keys.Count; ++i)
					{
						object o = anime.face_keys[i];
						ProjectManager.ProjectCharacterFaceKey face = (ProjectManager.ProjectCharacterFaceKey)o;
						if (face.name != search_name)
							continue;
						face.name = change_name;
						face.number = number;
						anime.face_keys[i] = face;
					}
				}
			}
		}

		/// <summary>
		/// Called from mouse moves and from TimerDrag_Tick. It moves the selected keys by the same
		/// delta during a key drag, updates the hover cursor otherwise, and seeks the playhead
		/// while the button is held with nothing selected and no key drag.
		/// </summary>
		private void DragMove(int x, int y, MouseButtons button)
		{
			bool need_refresh = false;

			RangeSelect mouseOverFace = null;

			bool is_multi = (selected_faces.Count > 1);

			// index > 0 means the first key can never be dragged; it stays the animation's
			// starting key.
			if (is_drag && drag_type == DragType.FACE && drag_face.index > 0
				&& (button == MouseButtons.Left
					|| (button == MouseButtons.Right && !is_multi)))
			{
				int moved = x - drag_start;
				// moved is the new left pixel of the grabbed box, converted to a time and clamped
				// to 0..end.
				int new_time = (int)(HScrollBarTimeline.Value + moved / tbl_scale[plot_scale]);
				ProjectManager.LabelInfo label = (ProjectManager.LabelInfo)labels[animation_id];
				int end = (label.end - label.top) * 1000 / 30 - 1;
				if (new_time < 0)
					new_time = 0;
				if (new_time > end)
					new_time = end;

				object o = animations[animation_id].face_keys[drag_face.index];
				ProjectManager.ProjectCharacterFaceKey edit = (ProjectManager.ProjectCharacterFaceKey)o;
				int net_time = new_time - edit.time;
				need_refresh = true;
				if (net_time != 0) is_drag_move = true;
				// 一部が左右にはみ出さないように修正
				for (int i = 0; i < selected_faces.Count; ++i)
				{
					SelectedElem selected = (SelectedElem)selected_faces[i];
					// Index 0 is skipped here and in the move below, so the first key never moves
					// even when it is in a multi-selection.
					if (selected.index == 0)
						continue;
					o = animations[animation_id].face_keys[selected.index];
					edit = (ProjectManager.ProjectCharacterFaceKey)o;
					if (edit.time + net_time < 0)
						net_time = -edit.time;
					if (edit.time + net_time > end)
						net_time = end - edit.time;
				}
				// 移動反映
				for (int i = 0; i < selected_faces.Count; ++i)
				{
					SelectedElem selected = (SelectedElem)selected_faces[i];
					if (selected.index == 0)
						continue;
					o = animations[animation_id].face_keys[selected.index];
					edit = (ProjectManager.ProjectCharacterFaceKey)o;
					edit.time = edit.time + net_time;
					animations[animation_id].face_keys[selected.index] = edit;
				}
			}
			else
			{
				mouseOverFace = GetMouseOverFace(x, y);
				// The hand cursor marks keys that can be dragged, which excludes index 0.
				if (mouseOverFace != null && mouseOverFace.index > 0)
				{
					PanelTimeline.Cursor = Cursors.Hand;
				}
				else
					PanelTimeline.Cursor = Cursors.Arrow;
			}
			if (!is_drag)
				if (button == MouseButtons.Left
					|| button == MouseButtons.Right)
				{
					// With any key selected, a plain drag does not seek, so dragging off a key
					// does not also move the playhead.
					if (selected_faces.Count == 0 && SetPlayPositionFromPixel(x))
					{
						StageDraw();
						need_refresh = true;
					}
				}

			if (need_refresh)
				PanelTimeline.Refresh();
		}

// 画面表示を描き替え
public void UpdateControls()
{
	// Rebuilds the face list and its image list together. Image 0 is a dimmed copy of the
	// face_select part's icon, and part i goes to image i + 1, matching face_key.number = part
	// index + 1.
	ListViewFace.SuspendLayout();

	ListViewFace.Items.Clear();
	ImageListFace.Images.Clear();

	int n = 0;

	int body = project.character.characters[n].face_select; // 当初用意したイメージリストのアイテム数を増やさないために、リストの先頭アイテム数を０とし、常に描画ボディの代表となるため、未設定なら当初編集に使用したアイテムの位置から取得する

	ProjectManager.ProjectCharacterPart part;

	part = GetPart(body);

	Bitmap bitmap = new Bitmap(64, 64);
	Graphics g = Graphics.FromImage(bitmap);

	// Multiplies red, green and blue by 0.5 and keeps alpha, giving the darker icon used for unset
	// keys (number 0).
	ColorMatrix matrix = new ColorMatrix(new float[][]{
					new float[]{ 0.5f, 0.0f, 0.0f, 0.0f, 0.0f },
					new float[]{ 0.0f, 0.5f, 0.0f, 0.0f, 0.0f },
					new float[]{ 0.0f, 0.0f, 0.5f, 0.0f, 0.0f },
					new float[]{ 0.0f, 0.0f, 0.0f, 1.0f, 0.0f },
					new float[]{ 0.0f, 0.0f, 0.0f, 0.0f, 1.0f },
				});
	ImageAttributes attributes = new ImageAttributes();
	attributes.SetColorMatrix(matrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);

	g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
	Rectangle rect = new Rectangle(0, 0, 64, 64);
	int w = part.icon_image.Width;
	int h = part.icon_image.Height;
	g.DrawImage(part.icon_image, rect, 0, 0, w, h, GraphicsUnit.Pixel, attributes);
	g.Dispose();

	ImageListFace.Images.Add(bitmap);
	for (int i = 0; i < GetPartCount(); ++i)
	{
		part = GetPart(i);

		ListViewItem item = new ListViewItem(part.part_name);
		item.Tag = i;
		item.ImageIndex = i + 1;
		item.Group = ListViewFace.Groups[0];
		Bitmap m = new Bitmap(64, 64);
		g = Graphics.FromImage(m);
		g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
		g.DrawImage(part.icon_image, 0, 0, 64, 64);
		g.Dispose();
		ImageListFace.Images.Add(m);
		ListViewFace.Items.Add(item);
	}

	ListViewFace.ResumeLayout();
	// Resets the scroll position to 0 and refreshes the animation combo box after the images are
	// rebuilt.
	UpdateControlsChangeAnimation(0);
}

		// アニメーションが変更されたので更新
		public void UpdateControlsChangeAnimation(int position)
		{
			// Unhooked while refilling, because setting SelectedIndex would otherwise call the
			// handler, which in turn calls this method.
			ToolStripComboBoxAnimation.SelectedIndexChanged -= ToolStripComboBoxAnimation_SelectedIndexChanged;
			ToolStripComboBoxAnimation.Items.Clear();
			for (int i = 0; i < labels.Count; i++)
			{
				ProjectManager.LabelInfo label = (ProjectManager.LabelInfo)labels[i];
				ToolStripComboBoxAnimation.Items.Add(label.label);
			}
			ToolStripComboBoxAnimation.SelectedIndex = animation_id;
			ToolStripComboBoxAnimation.SelectedIndexChanged += ToolStripComboBoxAnimation_SelectedIndexChanged;

			// Indices in the selection belong to the previous animation's key list, so they are
			// dropped.
			selected_faces.Clear();
			UpdateScrollBar(position);
		}

		public void UpdateScrollBar(int position)
		{

			ProjectManager.LabelInfo label = (ProjectManager.LabelInfo)labels[animation_id];
			// Rounds the label length in ms up, minus one. For example, 90 units gives (90000 +
			// 29) / 30 - 1 = 2999.
			int end = ((label.end - label.top) * 1000 + 30 - 1) / 30 - 1;
			// Milliseconds visible in the panel. At width 927 and scale 1/3 that is 2781 ms.
			int len = (int)(PanelTimeline.Width / tbl_scale[plot_scale]);
			// A margin of one percent: 2999 becomes 3028. With len 2781 the largest allowed Value
			// becomes 247.
			HScrollBarTimeline.Maximum = end + end / 100; // 1% safe zone
			if (len > HScrollBarTimeline.Maximum)
			{
				len = HScrollBarTimeline.Maximum;
			}
			HScrollBarTimeline.LargeChange = len;
			int max_value = HScrollBarTimeline.Maximum - HScrollBarTimeline.LargeChange;
			if (max_value < 0)
			{
				max_value = 0;
			}
			if (position > max_value)
			{
				position = max_value;
			}
			HScrollBarTimeline.Value = position;
			// Scrolling is disabled when the whole label fits in the panel.
			HScrollBarTimeline.Enabled = (end - len > 0);
		}

		private bool IsSelectedElem(ArrayList selected_elems, int index)
		{
			for (int i = 0; i < selected_elems.Count; i++)
			{
				SelectedElem selected = (SelectedElem)selected_elems[i];
				if (index == selected.index)
					return true;
			}
			return false;
		}

		private void DrawFaceKeyIcon(Graphics g, int position, int index)
		{
			object o = animations[animation_id].face_keys[index];
			ProjectManager.ProjectCharacterFaceKey face = (ProjectManager.ProjectCharacterFaceKey)o;
			// Pixel x of the key's start. Icons more than 72 px left of the panel, or past its
			// right edge, are skipped.
			int front = (int)((face.time - position) * tbl_scale[plot_scale]);
			if (front + 72 < 0 || front > PanelTimeline.Width)
				return;

			// 表情
			{
				int x0 = 3;
				int ewidth = 68;
				int width0 = 64;
				int height0 = 60;

				SolidBrush expression_brush = new SolidBrush(Color.FromArgb(220, 228, 250));
				g.FillRectangle(expression_brush, front + x0, GetPosFace() + 6, ewidth, ewidth);

				{
					RectangleF rect;
					
					// Image index equals face.number: 0 is the dimmed default and n is part n-1,
					// as laid out by UpdateControls.
					g.DrawImage(ImageListFace.Images[face.number],
						front + x0 + 2, GetPosFace() + 8, 64, 64);

					Font font = new Font("MS Gothic", 9);

					// 描画
					SolidBrush outline_brush = new SolidBrush(Color.FromArgb(255, 255, 255));
					SolidBrush textBrush = new SolidBrush(Color.FromArgb(40, 40, 40));
					for (int i = 0; i < tbl_font_pos.Length; ++i)
					{
						rect = new RectangleF(
							front + x0 + 2, GetPosFace() + 10,
							width0, height0);
						rect.X += tbl_font_pos[i].X;
						rect.Y += tbl_font_pos[i].Y;
						g.DrawString(face.name, font, outline_brush, rect);
					}
					rect = new RectangleF(
						front + x0 + 2, GetPosFace() + 10,
						width0, height0);
					g.DrawString(face.name, font, textBrush, rect);
				}
			}
		}

		private void DrawFaceKeyBox(Graphics g, int position, int index)
		{
			object o = animations[animation_id].face_keys[index];
			ProjectManager.ProjectCharacterFaceKey face = (ProjectManager.ProjectCharacterFaceKey)o;
			int s, e;
			s = face.time;
			ProjectManager.LabelInfo label = (ProjectManager.LabelInfo)labels[animation_id];
			// A key's box runs to the next key's time, and the last key's box runs to the label's
			// last millisecond.
			if (index + 1 < animations[animation_id].face_keys.Count)
			{
				o = animations[animation_id].face_keys[index + 1];
				e = ((ProjectManager.ProjectCharacterFaceKey)o).time;
			}
			else
			{
				//この辺はキャラの表情だからこれでいい
				e = (label.end - label.top) * 1000 / 30 - 1;
			}

			int x0 = (int)((s - position) * tbl_scale[plot_scale]);
			int x1 = (int)((e - position) * tbl_scale[plot_scale]);
			if (x1 < 0 || x0 > PanelTimeline.Width)
				return;

			bool is_selected = IsSelectedElem(selected_faces, index);
			

			// 表情
			{
				SolidBrush exp_s_brush = new SolidBrush(Color.FromArgb(173,185,213));
				SolidBrush exp_e_brush = new SolidBrush(Color.FromArgb(255,255,160));
				Pen exp_outline_pen = new Pen(Color.FromArgb(127,135,155), 2);
				int expy = GetPosFace();
				int expy2 = PLOTAREA_FACE_LEN;
				SolidBrush exp_brush = is_selected ? exp_e_brush : exp_s_brush;
				// Three pixels are trimmed from the width, leaving a gap between adjacent boxes.
				// Selected keys are filled yellow, the others blue.
				g.FillRectangle(exp_brush, x0, expy + 3, x1 - x0 - 3, expy2 - 6);
				g.DrawRectangle(exp_outline_pen, x0, expy + 3, x1 - x0 - 3, expy2 - 6);
			}
		}

		private void StageDraw()
		{
			ProjectManager.LabelInfo label = (ProjectManager.LabelInfo)labels[animation_id];

			// Converts play_position back to label units: 1500 ms * 30 / 1000 = 45, added to
			// label.top.
			int time = label.top + play_position * 30 / 1000;

			// Looping from time to time holds the stage on a single frame. The face for that
			// moment is applied afterwards.
			MXViewManagerWrapper.MXView.SetPlayControlModeLoop(0, time, time);

			ChangeFaceParts(GetCurrentFace(play_position));
			Size size = ProjectManager.GetScreenModeSize(project.screen_mode.mode_id);
			// Offset that centres the screen-mode image horizontally in the stage panel. h clamps
			// the height to the panel, and y centres it vertically.
			int w = (size.Width - PanelStage.Width) / 2;
			int h = (PanelStage.Height > size.Height) ? size.Height : PanelStage.Height;
			int y = (PanelStage.Height - h) / 2;

			MXViewManagerWrapper.MXView.DrawHwnd(is_loaded, PanelStage.Handle, w, 0, 0, y, PanelStage.Width, h);
		}

		/// <summary>
		/// ビューマネージャの初期化
		/// </summary>
		private void ViewManagerInitialize()
		{
			// Opens in skip mode and only then marks the view as loaded, before the camera and
			// character parts are set up.
			int n = 0;

			MXViewManagerWrapper.MXView.PlayerShowCabinetCollision(n, new int[1], 0, 0);

			// スキップモードでオープンする
			MXViewManagerWrapper.MXView.SetPlayControlModeSkip(0, 0, 0);
			is_loaded = true;

			camera.Initialize(project);

			project.ShowCharacterParts(ProjectManager.ProjectCharacterID.ONE);
		}

		private void ListViewFace_ItemDrag(object sender, ItemDragEventArgs e)
		{
			//ドラッグを開始する
			this.DoDragDrop(e.Item, DragDropEffects.All);
		}

		private void PanelTimeline_DragOver(object sender, DragEventArgs e)
		{
			// Drop feedback is allowed only inside the face row and before the label's last ms. A
			// hovered key is selected so the user sees which key a drop would replace.
			Point p = PanelTimeline.PointToClient(new Point(e.X, e.Y));
			if (p.Y >= GetPosFace() && p.Y < GetPosFace() + PLOTAREA_FACE_LEN)
			{
				ProjectManager.LabelInfo label = (ProjectManager.LabelInfo)labels[animation_id];
				int end = (label.end - label.top) * 1000 / 30 - 1;
				int pos = (int)(HScrollBarTimeline.Value + p.X / tbl_scale[plot_scale]);
				if (pos >= 0 && pos < end)
				{
					RangeSelect r = GetMouseOverFace(p.X, p.Y);
					SelectFace(r == null ? -1 : r.index, false, false);
					e.Effect = DragDropEffects.Copy;
				}
				else
				{
					e.Effect = DragDropEffects.None;
				}
				PanelTimeline.Refresh();
			}
			else
			{
				e.Effect = DragDropEffects.None;
			}
		}

		private void PanelTimeline_DragDrop(object sender, DragEventArgs e)
		{
			Point p = PanelTimeline.PointToClient(new Point(e.X, e.Y));
			// Acts only on drops that DragOver accepted as Copy.
			if (e.Data.GetDataPresent(typeof(ListViewItem)) && e.Effect == DragDropEffects.Copy)
			{
				ProjectManager.LabelInfo label = (ProjectManager.LabelInfo)labels[animation_id];
				ListViewItem item = (ListViewItem)e.Data.GetData(typeof(ListViewItem));
				int pos = (int)(HScrollBarTimeline.Value + p.X / tbl_scale[plot_scale]);
				int end = (label.end - label.top) * 1000 / 30 - 1;
				if (pos >= 0 && pos < end)
				{
					ProjectManager.ProjectCharacterPart part = GetPart((int)item.Tag);
					RangeSelect r = GetMouseOverFace(p.X, p.Y);
					ArrayList array = animations[animation_id].face_keys;
					// Dropping on a key replaces its face. Shift, or replacing an unset key
					// (number 0), first asks whether to rename every key sharing the old name.
					if (r != null)
					{
						object o = array[r.index];
						ProjectManager.ProjectCharacterFaceKey edit = (ProjectManager.ProjectCharacterFaceKey)o;
						String oldName = edit.name;
						int oldNumber = edit.number;
						edit.name = part.part_name;
						edit.number = GetNamedPartIndex(part.part_name) + 1;
						if ((ModifierKeys & Keys.Shift) == Keys.Shift || oldNumber == 0)
						{
							ChangeSameNameFaces(oldName, edit.name, edit.number);
						}
						array[r.index] = edit;
					}
					else
					{
						// Dropping on empty space adds a key at the drop time, then sorts the
						// list.
						AddFace(part.part_name, pos);
						array.Sort(new FaceCompare(array));
					}
					PanelTimeline.Refresh();
				}
			}
		}
		/// <summary>
		/// Orders face keys by time. When two distinct keys both sit at time 0, whichever one is
		/// currently at list index 0 sorts first, so sorting never displaces the starting key.
		/// </summary>
		public class FaceCompare : IComparer
		{
			private ArrayList face_keys;
			public FaceCompare(ArrayList face_keys)
			{
				this.face_keys = face_keys;
			}
			int IComparer.Compare(Object src, Object dst)
			{
				ProjectManager.ProjectCharacterFaceKey srcF = (ProjectManager.ProjectCharacterFaceKey)src;
				ProjectManager.ProjectCharacterFaceKey dstF = (ProjectManager.ProjectCharacterFaceKey)dst;
				if (
					!srcF.Equals(dstF)
					&& srcF.time == 0
					&& dstF.time == 0)
				{
					if (face_keys.IndexOf(srcF) == 0)
						return -1;
					if (face_keys.IndexOf(dstF) == 0)
						return 1;
				}
				// Subtraction is used as the comparison. Key times stay within 0..end ms, so the
				// difference stays small.
				return srcF.time - dstF.time;
			}

		}
		private void PanelStage_MouseDown(object sender, MouseEventArgs e)
		{
			is_stage_drag = true;
			stage_drag_old_x = e.X;
			stage_drag_old_y = e.Y;
		}

		private void PanelStage_MouseMove(object sender, MouseEventArgs e)
		{
			if (!is_stage_drag)
				return;

			if (!is_loaded)
				return;

			// Sends per-event deltas, not totals, to the camera, then stores the new point for the
			// next move.
			int addx = e.X - stage_drag_old_x;
			stage_drag_old_x = e.X;
			int addy = e.Y - stage_drag_old_y;
			stage_drag_old_y = e.Y;

			if (e.Button == MouseButtons.Left || e.Button == MouseButtons.Right)
				camera.Update(addx, addy);
		}

		private void PanelStage_MouseUp(object sender, MouseEventArgs e)
		{
			is_stage_drag = false;
		}

		private void ContextMenuStripFace_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Cancelled first and re-enabled only at the end, so a right-click outside the face
			// row shows no menu.
			e.Cancel = true;

			ContextMenuStripFace.Items.Clear();
			// 表情エリアの外で右クリックされたときは何もしない
			if (popup_pos.Y <= GetPosFace() || popup_pos.Y >= GetPosFace() + PLOTAREA_FACE_LEN)
			{
				return;
			}

			ContextMenuStripFace.Items.Add("閉じる");

			bool has_selection = (selected_faces.Count > 0);
			bool has_clipped = (clipped_items.Count > 0);

			bool is_only_unset_key = false;
			// True when the only key left is an unset first key. Cut and Delete are disabled for
			// it.
			if (animations[animation_id].face_keys.Count == 1 && selected_faces.Count == 1)
			{
				SelectedElem elem = (SelectedElem)selected_faces[0];
				if (elem.index == 0)
				{
					object o = animations[animation_id].face_keys[elem.index];
					ProjectManager.ProjectCharacterFaceKey faceKey = (ProjectManager.ProjectCharacterFaceKey)o;
					if (faceKey.number == 0)
						is_only_unset_key = true;
				}
			}

			ToolStripMenuItem copyfaceToolStripMenu = new ToolStripMenuItem();
			copyfaceToolStripMenu.Text = "コピー(&C)";
			ToolStripMenuItem cutfaceToolStripMenu = new ToolStripMenuItem();
			cutfaceToolStripMenu.Text = "切り取り(&X)";
			ToolStripMenuItem pastefaceToolStripMenu = new ToolStripMenuItem();
			pastefaceToolStripMenu.Text = "貼り付け(&V)";
			ToolStripMenuItem deletefaceToolStripMenu = new ToolStripMenuItem();
			deletefaceToolStripMenu.Text = "削除(&D)";

			copyfaceToolStripMenu.Click += new EventHandler(ToolStripMenuItemFaceCopy_Click);
			cutfaceToolStripMenu.Click += new EventHandler(ToolStripMenuItemFaceCut_Click);
			pastefaceToolStripMenu.Click += new EventHandler(ToolStripMenuItemFacePaste_Click);
			deletefaceToolStripMenu.Click += new EventHandler(ToolStripMenuItemFaceDelete_Click);

			ContextMenuStripFace.Items.Add("-");
			ContextMenuStripFace.Items.Add(copyfaceToolStripMenu);
			ContextMenuStripFace.Items.Add(cutfaceToolStripMenu);
			ContextMenuStripFace.Items.Add(pastefaceToolStripMenu);
			ContextMenuStripFace.Items.Add(deletefaceToolStripMenu);

			copyfaceToolStripMenu.Enabled = has_selection;
			cutfaceToolStripMenu.Enabled = (has_selection && !is_only_unset_key);
			deletefaceToolStripMenu.Enabled = (has_selection && !is_only_unset_key);
			// Paste needs an empty selection and a non-empty clipboard. The pasted keys land at
			// play_position.
			pastefaceToolStripMenu.Enabled = has_selection ? false : has_clipped;


			// The part list replaces the one selected key's face, or adds a key at the playhead
			// when nothing is selected. Because of that it is shown only for zero or one selected
			// keys.
			if (selected_faces.Count <= 1)
			{
				ContextMenuStripFace.Items.Add("-");

				for (int i = 0; i < GetPartCount(); i++)
				{
					ProjectManager.ProjectCharacterPart part = GetPart(i);
					ToolStripMenuItem menuItem = new ToolStripMenuItem();
					menuItem.Click += new EventHandler(ToolStripMenuItemFace_Click);
					menuItem.Text = part.part_name;
					menuItem.Tag = i;
					ContextMenuStripFace.Items.Add(menuItem);
				}
			}
			e.Cancel = false;
		}

		private void ToolStripMenuItemFaceCopy_Click(object sender, EventArgs e)
		{
			ProjectManager.LabelInfo label = (ProjectManager.LabelInfo)labels[animation_id];
			int end = (label.end - label.top) * 1000 / 30 - 1;
			// end starts at the label's last ms and becomes the earliest selected time. Copied
			// times are then rebased: keys at 400 and 700 become 0 and 300.
			clipped_items.Clear();
			for (int i = 0; i < selected_faces.Count; ++i)
			{
				int index = ((SelectedElem)selected_faces[i]).index;
				object o = animations[animation_id].face_keys[index];
				ProjectManager.ProjectCharacterFaceKey face = (ProjectManager.ProjectCharacterFaceKey)o;
				if (face.time < end)
					end = face.time;
				clipped_items.Add(o);
			}
			for (int i = 0; i < clipped_items.Count; ++i)
			{
				object o = clipped_items[i];
				ProjectManager.ProjectCharacterFaceKey face = (ProjectManager.ProjectCharacterFaceKey)o;
				face.time = face.time - end;
				clipped_items[i] = face;
			}
		}

		private void ToolStripMenuItemFaceCut_Click(object sender, EventArgs e)
		{
			// Copy must run first, because Delete clears selected_faces.
			ToolStripMenuItemFaceCopy_Click(sender, e);
			ToolStripMenuItemFaceDelete_Click(sender, e);
		}

		private void ToolStripMenuItemFacePaste_Click(object sender, EventArgs e)
		{
			ProjectManager.LabelInfo label = (ProjectManager.LabelInfo)labels[animation_id];
			int end = (label.end - label.top) * 1000 / 30 - 1;
			ArrayList array = animations[animation_id].face_keys;
			ArrayList paste_items = new ArrayList();
			for (int i = 0; i < clipped_items.Count; ++i)
			{
				object o = clipped_items[i];
				ProjectManager.ProjectCharacterFaceKey face = (ProjectManager.ProjectCharacterFaceKey)o;
				// Keys landing at or past the label's last ms are dropped. Those that fit are
				// added, sorted, and selected through their new indices.
				if (play_position + face.time < end)
					paste_items.Add(AddFace(face.name, play_position + face.time));
			}
			array.Sort(new FaceCompare(array));
			selected_faces.Clear();
			for (int i = 0; i < paste_items.Count; ++i)
			{
				SelectedElem s = new SelectedElem();
				s.index = array.IndexOf(paste_items[i]);
				selected_faces.Add(s);
			}
			PanelTimeline.Refresh();
		}

		private void ToolStripMenuItemFaceDelete_Click(object sender, EventArgs e)
		{
			// Keys are looked up by object rather than by index, since each Remove shifts the
			// later indices.
			object[] objs = new object[selected_faces.Count];
			for (int i = 0; i < selected_faces.Count; ++i)
			{
				int index = ((SelectedElem)selected_faces[i]).index;
				objs[i] = animations[animation_id].face_keys[index];
			}

			for (int i = 0; i < selected_faces.Count; ++i)
			{
				animations[animation_id].face_keys.Remove(objs[i]);
			}
			// After deletion the new first key is forced to time 0. If the list became empty, an
			// unset key is added at 0, so an animation never loses its starting key.
			if (animations[animation_id].face_keys.Count > 0)
			{
				object o = animations[animation_id].face_keys[0];
				ProjectManager.ProjectCharacterFaceKey face = (ProjectManager.ProjectCharacterFaceKey)o;
				face.time = 0;
				animations[animation_id].face_keys[0] = face;
			}
			else
			{
				AddFace("未設定", 0);
			}
			selected_faces.Clear();
			PanelTimeline.Refresh();
		}

		private void ToolStripMenuItemFace_Click(object sender, EventArgs e)
		{
			ToolStripMenuItem target = (ToolStripMenuItem)sender;
			ProjectManager.ProjectCharacterPart part = GetPart((int)target.Tag);
			ArrayList array = animations[animation_id].face_keys;
			if (selected_faces.Count == 1)
			{
				int index = ((SelectedElem)selected_faces[0]).index;
				object o = array[index];
				ProjectManager.ProjectCharacterFaceKey edit = (ProjectManager.ProjectCharacterFaceKey)o;
				String oldName = edit.name;
				int oldNumber = edit.number;
				edit.name = part.part_name;
				// Uses the menu item's Tag (part index) + 1. Shift, or replacing an unset key,
				// offers the same-name replacement across animations.
				edit.number = (int)target.Tag + 1;
				if ((ModifierKeys & Keys.Shift) == Keys.Shift || oldNumber == 0)
				{
					ChangeSameNameFaces(oldName, edit.name, edit.number);
				}
				array[index] = edit;

			}
			else if (selected_faces.Count == 0)
			{
				AddFace(part.part_name, play_position);
				array.Sort(new FaceCompare(array));
			}
			PanelTimeline.Refresh();
		}

		#endregion

		#region ﾘﾎﾞﾝｺﾝﾄﾛｰﾙ

		private void ToolStripComboBoxAnimation_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Seeks to 0 before the controls are rebuilt, so play_position is re-clamped against
			// the new label's length.
			animation_id = ToolStripComboBoxAnimation.SelectedIndex;
			SetPlayPosition(0);
			UpdateControlsChangeAnimation(0);
			PanelTimeline.Refresh();
		}

		private void ToolStripButtonTop_Click(object sender, EventArgs e)
		{
			SetPlayPosition(0);
			UpdateScrollBar(0);
			PanelTimeline.Refresh();
		}

		private void ToolStripButtonPrev_Click(object sender, EventArgs e)
		{
			ProjectManager.LabelInfo label = (ProjectManager.LabelInfo)labels[animation_id];
			int end = (label.end - label.top) * 1000 / 30 - 1;

			bool is_key_found = false;
			// Walks backwards for the nearest key before the playhead. During playback a key must
			// be more than 500 ms behind, so a key just passed is skipped. With no such key it
			// goes to the top.
			for (int i = animations[animation_id].face_keys.Count - 1; i >= 0; --i)
			{
				object o = animations[animation_id].face_keys[i];
				ProjectManager.ProjectCharacterFaceKey faceKey = (ProjectManager.ProjectCharacterFaceKey)o;
				if (faceKey.time < 0 || faceKey.time > end)
					continue;
				if (play_position > faceKey.time + (is_playing ? 500 : 0))
				{
					is_key_found = true;
					SetPlayPosition(faceKey.time);
					break;
				}
			}
			if (!is_key_found)
			{
				ToolStripButtonTop_Click(sender, e);
			}
			else
			{
				// Scrolls so the jumped-to key starts at the left edge, within the scrollbar's
				// limits.
				int new_time = play_position;
				if (new_time > HScrollBarTimeline.Maximum)
				{
					new_time = HScrollBarTimeline.Maximum;
				}
				UpdateScrollBar(new_time);
			}
			PanelTimeline.Refresh();
		}

		private void ToolStripButtonPlayAndStop_Click(object sender, EventArgs e)
		{
			if (is_playing)
			{
				ToolStripButtonPlayAndStop.Image = global::SoundNovelLiner.Properties.Resources._21_再生一時停止;
				stop_watch.Stop();
				is_playing = false;
			}
			else
			{
				ToolStripButtonPlayAndStop.Image = global::SoundNovelLiner.Properties.Resources._22_停止;
				ProjectManager.LabelInfo label = (ProjectManager.LabelInfo)labels[animation_id];
				int end = (label.end - label.top) * 1000 / 30 - 1;
				// Starting at or past the end restarts from 0. is_playing must be set before
				// SetPlayPosition so it resets the stopwatch base.
				if (play_position >= end)
				{
					play_position = 0;
				}
				int value = play_position;
				if (value > HScrollBarTimeline.Maximum)
				{
					value = HScrollBarTimeline.Maximum;
				}
				HScrollBarTimeline.Value = value;
				is_playing = true;
				SetPlayPosition(play_position);
			}
		}

		private void ToolStripButtonNext_Click(object sender, EventArgs e)
		{
			ProjectManager.LabelInfo label = (ProjectManager.LabelInfo)labels[animation_id];
			int end = (label.end - label.top) * 1000 / 30 - 1;

			bool is_key_found = false;
			// Walks forward for the first key after the playhead. With no such key it goes to the
			// end.
			for (int i = 0; i < animations[animation_id].face_keys.Count; ++i)
			{
				object o = animations[animation_id].face_keys[i];
				ProjectManager.ProjectCharacterFaceKey faceKey = (ProjectManager.ProjectCharacterFaceKey)o;
				if (faceKey.time < 0 || faceKey.time > end)
					continue;
				if (play_position < faceKey.time)
				{
					is_key_found = true;
					SetPlayPosition(faceKey.time);
					break;
				}
			}
			if (!is_key_found)
			{
				ToolStripButtonEnd_Click(sender, e);
			}
			else
			{
				int new_time = play_position;
				if (new_time > HScrollBarTimeline.Maximum)
				{
					new_time = HScrollBarTimeline.Maximum;
				}
				UpdateScrollBar(new_time);
			}
			PanelTimeline.Refresh();
		}

		private void ToolStripButtonEnd_Click(object sender, EventArgs e)
		{
			ProjectManager.LabelInfo label = (ProjectManager.LabelInfo)labels[animation_id];
			SetPlayPosition((label.end - label.top) * 1000 / 30 - 1);
			int new_time = play_position;
			if (new_time > HScrollBarTimeline.Maximum)
			{
				new_time = HScrollBarTimeline.Maximum;
			}
			UpdateScrollBar(new_time);
			PanelTimeline.Refresh();
		}

		#endregion

		/// <summary>
		/// When stopped, it just redraws the stage. When playing, it advances play_position from
		/// the stopwatch, stops at the last ms, scrolls when the playhead leaves the view, and
		/// redraws the timeline and the stage.
		/// </summary>
		private void Timer_Tick(object sender, EventArgs e)
		{
			if (!is_playing)
			{
				StageDraw();
				return;
			}
			ProjectManager.LabelInfo label = (ProjectManager.LabelInfo)labels[animation_id];
			int end = (label.end - label.top) * 1000 / 30 - 1;

			int old_time = play_position;
			play_position = play_start_time + (int)(stop_watch.ElapsedMilliseconds);
			if (play_position > end)
			{
				play_position = end;
				// Toggles playback off. is_playing is already true here, so the call takes the
				// stop branch.
				ToolStripButtonPlayAndStop_Click(sender, e); // stop
			}

			int old_time_pp = old_time - HScrollBarTimeline.Value;
			int new_time_pp = play_position - HScrollBarTimeline.Value;
			old_time_pp = (int)(old_time_pp * tbl_scale[plot_scale]);
			new_time_pp = (int)(new_time_pp * tbl_scale[plot_scale]);

			// The playhead crossed the left edge. The view scrolls so it sits 10 px inside the
			// right edge.
			if (old_time_pp > 0 && new_time_pp <= 0)
			{
				int position = (int)((PanelTimeline.Width - 10) / tbl_scale[plot_scale]);
				position = play_position - position;
				if (position < 0) position = 0;
				UpdateScrollBar(position);
			}
			// The playhead crossed the right edge. The view scrolls so it sits 10 px from the
			// left: at scale 1/3 that is 30 ms before play_position.
			if (old_time_pp < PanelTimeline.Width && new_time_pp >= PanelTimeline.Width)
			{
				int position = (int)(play_position - 10.0f / tbl_scale[plot_scale]);
				if (position < 0) position = 0;
				if (position > HScrollBarTimeline.Maximum)
				{
					position = HScrollBarTimeline.Maximum;
				}
				UpdateScrollBar(position);
			}
			PanelTimeline.Refresh();
			StageDraw();
		}

		// ドラッグ操作中スクロール関連
		private void TimerDrag_Tick(object sender, EventArgs e)
		{
			// Runs every 20 ms from form creation but acts only during a key drag or playhead
			// drag.
			if (!is_drag && !is_drag_pos)  // ドラック操作していないとき
				return;
			System.Drawing.Point p = PanelTimeline.PointToClient(Cursor.Position);
			int position = HScrollBarTimeline.Value;
			// Unhooked so the scroll changes here do not each trigger a repaint. DragMove repaints
			// instead when something changed.
			HScrollBarTimeline.ValueChanged -= HScrollBarTimeline_ValueChanged;
			if (p.X > PanelTimeline.Width)
			{
				// Scroll speed grows with the distance past the edge: 10% of the visible span per
				// 100 px. At 2781 visible ms and 50 px past, each tick moves 139 ms.
				float ratio = (p.X - PanelTimeline.Width) / 100.0f;
				position += (int)(PanelTimeline.Width / tbl_scale[plot_scale] * 0.1f * ratio);
				if (position > HScrollBarTimeline.Maximum - HScrollBarTimeline.LargeChange)
				{
					position = HScrollBarTimeline.Maximum - HScrollBarTimeline.LargeChange;
				}
				UpdateScrollBar(position);
				DragMove(p.X, p.Y, MouseButtons);
			}
			else if (p.X < 0)
			{
				float ratio = (0 - p.X) / 100.0f;
				position -= (int)(PanelTimeline.Width / tbl_scale[plot_scale] * 0.1f * ratio);
				if (position < 0) position = 0;
				UpdateScrollBar(position);
				// x is pinned to 0 so the dragged key or the playhead tracks the left edge while
				// scrolling.
				DragMove(0, p.Y, MouseButtons);
			}
			HScrollBarTimeline.ValueChanged += HScrollBarTimeline_ValueChanged;
		}

		private void FormAnimation_Resize(object sender, EventArgs e)
		{
			// The visible span depends on the panel width, so the scrollbar range is rebuilt and
			// kept at the playhead.
			UpdateScrollBar(play_position);
		}

		#region Windows フォーム デザイナで生成されたコード

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Panel PanelFooter;
		private System.Windows.Forms.Panel PanelEditFrame;
		private System.Windows.Forms.Panel PanelLineInfo;
		/// <summary>
		/// Drawn entirely by PanelTimeline_Paint. All other handlers change state and then call
		/// Refresh.
		/// </summary>
		private AudioNovelMaker.DoubleBufferedPanel PanelTimeline;
		private System.Windows.Forms.ImageList ImageListFace;
		private System.Windows.Forms.HScrollBar HScrollBarTimeline;
		private System.Windows.Forms.Panel PanelRuler;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Panel PanelFace;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.Panel PanelPose;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.ImageList ImageListPose;
		private System.Windows.Forms.Panel panel5;
		private System.Windows.Forms.Button ButtonOk;
		private System.Windows.Forms.Button ButtonCancel;
		private System.Windows.Forms.Timer Timer;
		private System.Windows.Forms.ContextMenuStrip ContextMenuStripFace;
		private System.Windows.Forms.Timer TimerDrag;
		private System.Windows.Forms.ToolStrip ToolStripPlayControl;
		private System.Windows.Forms.ToolStripLabel toolStripLabel1;
		private System.Windows.Forms.ToolStripComboBox ToolStripComboBoxAnimation;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripTextBox ToolStripTextBoxTime;
		private System.Windows.Forms.ToolStripButton ToolStripButtonTop;
		private System.Windows.Forms.ToolStripButton ToolStripButtonPrev;
		private System.Windows.Forms.ToolStripButton ToolStripButtonPlayAndStop;
		private System.Windows.Forms.ToolStripButton ToolStripButtonNext;
		private System.Windows.Forms.ToolStripButton ToolStripButtonEnd;
		private System.Windows.Forms.ToolStripButton ToolStripButtonZoomIn;
		private System.Windows.Forms.ToolStripButton ToolStripButtonZoomOut;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
		/// <summary>
		/// Preview target: StageDraw renders into this panel's window handle.
		/// </summary>
		private AudioNovelMaker.DoubleBufferedPanel PanelStage;
		private System.Windows.Forms.ListView ListViewFace;

		/// <summary>
		/// Disposes the designer components container, which owns the image lists, both timers and
		/// the context menu.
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
		/// Builds the controls and wires each handler used above. Timer runs every 20 ms once the
		/// constructor starts it, while TimerDrag is enabled here and ticks every 20 ms from the
		/// start.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormAnimation));
			System.Windows.Forms.ListViewGroup listViewGroup1 = new System.Windows.Forms.ListViewGroup("表情セット", System.Windows.Forms.HorizontalAlignment.Left);
			System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem("表情１");
			this.PanelFooter = new System.Windows.Forms.Panel();
			this.panel5 = new System.Windows.Forms.Panel();
			this.ButtonOk = new System.Windows.Forms.Button();
			this.ButtonCancel = new System.Windows.Forms.Button();
			this.PanelEditFrame = new System.Windows.Forms.Panel();
			this.PanelTimeline = new AudioNovelMaker.DoubleBufferedPanel();
			this.HScrollBarTimeline = new System.Windows.Forms.HScrollBar();
			this.PanelLineInfo = new System.Windows.Forms.Panel();
			this.PanelFace = new System.Windows.Forms.Panel();
			this.label7 = new System.Windows.Forms.Label();
			this.label12 = new System.Windows.Forms.Label();
			this.label13 = new System.Windows.Forms.Label();
			this.label14 = new System.Windows.Forms.Label();
			this.PanelPose = new System.Windows.Forms.Panel();
			this.label2 = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.label10 = new System.Windows.Forms.Label();
			this.PanelRuler = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.ImageListFace = new System.Windows.Forms.ImageList(this.components);
			this.ImageListPose = new System.Windows.Forms.ImageList(this.components);
			this.Timer = new System.Windows.Forms.Timer(this.components);
			this.ContextMenuStripFace = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.TimerDrag = new System.Windows.Forms.Timer(this.components);
			this.ToolStripPlayControl = new System.Windows.Forms.ToolStrip();
			this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
			this.ToolStripComboBoxAnimation = new System.Windows.Forms.ToolStripComboBox();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.ToolStripTextBoxTime = new System.Windows.Forms.ToolStripTextBox();
			this.ToolStripButtonTop = new System.Windows.Forms.ToolStripButton();
			this.ToolStripButtonPrev = new System.Windows.Forms.ToolStripButton();
			this.ToolStripButtonPlayAndStop = new System.Windows.Forms.ToolStripButton();
			this.ToolStripButtonNext = new System.Windows.Forms.ToolStripButton();
			this.ToolStripButtonEnd = new System.Windows.Forms.ToolStripButton();
			this.ToolStripButtonZoomIn = new System.Windows.Forms.ToolStripButton();
			this.ToolStripButtonZoomOut = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.ListViewFace = new System.Windows.Forms.ListView();
			this.PanelStage = new AudioNovelMaker.DoubleBufferedPanel();
			this.PanelFooter.SuspendLayout();
			this.panel5.SuspendLayout();
			this.PanelEditFrame.SuspendLayout();
			this.PanelLineInfo.SuspendLayout();
			this.PanelFace.SuspendLayout();
			this.PanelPose.SuspendLayout();
			this.PanelRuler.SuspendLayout();
			this.ToolStripPlayControl.SuspendLayout();
			this.SuspendLayout();
			// 
			// PanelFooter
			// 
			this.PanelFooter.Controls.Add(this.panel5);
			this.PanelFooter.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.PanelFooter.Location = new System.Drawing.Point(0, 661);
			this.PanelFooter.Name = "PanelFooter";
			this.PanelFooter.Size = new System.Drawing.Size(1016, 35);
			this.PanelFooter.TabIndex = 3;
			// 
			// panel5
			// 
			this.panel5.Controls.Add(this.ButtonOk);
			this.panel5.Controls.Add(this.ButtonCancel);
			this.panel5.Dock = System.Windows.Forms.DockStyle.Right;
			this.panel5.Location = new System.Drawing.Point(789, 0);
			this.panel5.Name = "panel5";
			this.panel5.Size = new System.Drawing.Size(227, 35);
			this.panel5.TabIndex = 0;
			// 
			// ButtonOk
			// 
			this.ButtonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.ButtonOk.Location = new System.Drawing.Point(9, 6);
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
			this.ButtonCancel.Location = new System.Drawing.Point(115, 6);
			this.ButtonCancel.Name = "ButtonCancel";
			this.ButtonCancel.Size = new System.Drawing.Size(100, 23);
			this.ButtonCancel.TabIndex = 17;
			this.ButtonCancel.Text = "キャンセル(&C)";
			this.ButtonCancel.UseVisualStyleBackColor = true;
			this.ButtonCancel.Click += new System.EventHandler(this.ButtonCancel_Click);
			// 
			// PanelEditFrame
			// 
			this.PanelEditFrame.Controls.Add(this.PanelTimeline);
			this.PanelEditFrame.Controls.Add(this.HScrollBarTimeline);
			this.PanelEditFrame.Controls.Add(this.PanelLineInfo);
			this.PanelEditFrame.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.PanelEditFrame.Location = new System.Drawing.Point(0, 462);
			this.PanelEditFrame.Name = "PanelEditFrame";
			this.PanelEditFrame.Size = new System.Drawing.Size(1016, 199);
			this.PanelEditFrame.TabIndex = 16;
			// 
			// PanelTimeline
			// 
			this.PanelTimeline.AllowDrop = true;
			this.PanelTimeline.BackColor = System.Drawing.SystemColors.ControlDark;
			this.PanelTimeline.Dock = System.Windows.Forms.DockStyle.Fill;
			this.PanelTimeline.Location = new System.Drawing.Point(89, 0);
			this.PanelTimeline.Margin = new System.Windows.Forms.Padding(3, 3, 8, 3);
			this.PanelTimeline.Name = "PanelTimeline";
			this.PanelTimeline.Size = new System.Drawing.Size(927, 182);
			this.PanelTimeline.TabIndex = 1;
			this.PanelTimeline.Paint += new System.Windows.Forms.PaintEventHandler(this.PanelTimeline_Paint);
			this.PanelTimeline.DragOver += new System.Windows.Forms.DragEventHandler(this.PanelTimeline_DragOver);
			this.PanelTimeline.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PanelTimeline_MouseMove);
			this.PanelTimeline.DragDrop += new System.Windows.Forms.DragEventHandler(this.PanelTimeline_DragDrop);
			this.PanelTimeline.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PanelTimeline_MouseDown);
			this.PanelTimeline.MouseUp += new System.Windows.Forms.MouseEventHandler(this.PanelTimeline_MouseUp);
			// 
			// HScrollBarTimeline
			// 
			this.HScrollBarTimeline.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.HScrollBarTimeline.LargeChange = 100;
			this.HScrollBarTimeline.Location = new System.Drawing.Point(89, 182);
			this.HScrollBarTimeline.Name = "HScrollBarTimeline";
			this.HScrollBarTimeline.Size = new System.Drawing.Size(927, 17);
			this.HScrollBarTimeline.TabIndex = 2;
			this.HScrollBarTimeline.ValueChanged += new System.EventHandler(this.HScrollBarTimeline_ValueChanged);
			// 
			// PanelLineInfo
			// 
			this.PanelLineInfo.BackColor = System.Drawing.Color.White;
			this.PanelLineInfo.Controls.Add(this.PanelFace);
			this.PanelLineInfo.Controls.Add(this.PanelPose);
			this.PanelLineInfo.Controls.Add(this.PanelRuler);
			this.PanelLineInfo.Dock = System.Windows.Forms.DockStyle.Left;
			this.PanelLineInfo.Location = new System.Drawing.Point(0, 0);
			this.PanelLineInfo.Name = "PanelLineInfo";
			this.PanelLineInfo.Padding = new System.Windows.Forms.Padding(4, 2, 4, 4);
			this.PanelLineInfo.Size = new System.Drawing.Size(89, 199);
			this.PanelLineInfo.TabIndex = 0;
			this.PanelLineInfo.Paint += new System.Windows.Forms.PaintEventHandler(this.PanelLineInfo_Paint);
			// 
			// PanelFace
			// 
			this.PanelFace.BackColor = System.Drawing.SystemColors.Control;
			this.PanelFace.Controls.Add(this.label7);
			this.PanelFace.Controls.Add(this.label12);
			this.PanelFace.Controls.Add(this.label13);
			this.PanelFace.Controls.Add(this.label14);
			this.PanelFace.Location = new System.Drawing.Point(4, 103);
			this.PanelFace.Name = "PanelFace";
			this.PanelFace.Padding = new System.Windows.Forms.Padding(4);
			this.PanelFace.Size = new System.Drawing.Size(81, 77);
			this.PanelFace.TabIndex = 2;
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.ForeColor = System.Drawing.Color.Black;
			this.label7.Location = new System.Drawing.Point(26, 34);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(29, 12);
			this.label7.TabIndex = 0;
			this.label7.Text = "表情";
			// 
			// label12
			// 
			this.label12.AutoSize = true;
			this.label12.Location = new System.Drawing.Point(53, 138);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(29, 12);
			this.label12.TabIndex = 2;
			this.label12.Text = "表情";
			// 
			// label13
			// 
			this.label13.AutoSize = true;
			this.label13.Location = new System.Drawing.Point(36, 117);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(49, 12);
			this.label13.TabIndex = 2;
			this.label13.Text = "モーション";
			// 
			// label14
			// 
			this.label14.AutoSize = true;
			this.label14.Location = new System.Drawing.Point(36, 93);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(53, 12);
			this.label14.TabIndex = 1;
			this.label14.Text = "再生時間";
			// 
			// PanelPose
			// 
			this.PanelPose.BackColor = System.Drawing.SystemColors.Control;
			this.PanelPose.Controls.Add(this.label2);
			this.PanelPose.Controls.Add(this.label8);
			this.PanelPose.Controls.Add(this.label9);
			this.PanelPose.Controls.Add(this.label10);
			this.PanelPose.Location = new System.Drawing.Point(4, 22);
			this.PanelPose.Name = "PanelPose";
			this.PanelPose.Padding = new System.Windows.Forms.Padding(4);
			this.PanelPose.Size = new System.Drawing.Size(81, 77);
			this.PanelPose.TabIndex = 1;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.ForeColor = System.Drawing.Color.Black;
			this.label2.Location = new System.Drawing.Point(16, 29);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(49, 12);
			this.label2.TabIndex = 0;
			this.label2.Text = "モーション";
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Location = new System.Drawing.Point(53, 138);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(29, 12);
			this.label8.TabIndex = 3;
			this.label8.Text = "表情";
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.Location = new System.Drawing.Point(36, 117);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(49, 12);
			this.label9.TabIndex = 2;
			this.label9.Text = "モーション";
			// 
			// label10
			// 
			this.label10.AutoSize = true;
			this.label10.Location = new System.Drawing.Point(36, 93);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(53, 12);
			this.label10.TabIndex = 1;
			this.label10.Text = "再生時間";
			// 
			// PanelRuler
			// 
			this.PanelRuler.BackColor = System.Drawing.SystemColors.Control;
			this.PanelRuler.Controls.Add(this.label1);
			this.PanelRuler.Controls.Add(this.label4);
			this.PanelRuler.Controls.Add(this.label5);
			this.PanelRuler.Controls.Add(this.label6);
			this.PanelRuler.Dock = System.Windows.Forms.DockStyle.Top;
			this.PanelRuler.Location = new System.Drawing.Point(4, 2);
			this.PanelRuler.Name = "PanelRuler";
			this.PanelRuler.Padding = new System.Windows.Forms.Padding(4);
			this.PanelRuler.Size = new System.Drawing.Size(81, 16);
			this.PanelRuler.TabIndex = 0;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.ForeColor = System.Drawing.Color.Black;
			this.label1.Location = new System.Drawing.Point(14, 2);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(53, 12);
			this.label1.TabIndex = 0;
			this.label1.Text = "再生時間";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(53, 138);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(29, 12);
			this.label4.TabIndex = 3;
			this.label4.Text = "表情";
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(36, 117);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(49, 12);
			this.label5.TabIndex = 2;
			this.label5.Text = "モーション";
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(36, 93);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(53, 12);
			this.label6.TabIndex = 1;
			this.label6.Text = "再生時間";
			// 
			// ImageListFace
			// 
			this.ImageListFace.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListFace.ImageStream")));
			this.ImageListFace.TransparentColor = System.Drawing.Color.Transparent;
			this.ImageListFace.Images.SetKeyName(0, "noimage.png");
			// 
			// ImageListPose
			// 
			this.ImageListPose.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListPose.ImageStream")));
			this.ImageListPose.TransparentColor = System.Drawing.Color.Transparent;
			this.ImageListPose.Images.SetKeyName(0, "posekey.png");
			// 
			// Timer
			// 
			this.Timer.Interval = 20;
			this.Timer.Tick += new System.EventHandler(this.Timer_Tick);
			// 
			// ContextMenuStripFace
			// 
			this.ContextMenuStripFace.Name = "ContextMenuStripFace";
			this.ContextMenuStripFace.Size = new System.Drawing.Size(61, 4);
			this.ContextMenuStripFace.Opening += new System.ComponentModel.CancelEventHandler(this.ContextMenuStripFace_Opening);
			// 
			// TimerDrag
			// 
			this.TimerDrag.Enabled = true;
			this.TimerDrag.Interval = 20;
			this.TimerDrag.Tick += new System.EventHandler(this.TimerDrag_Tick);
			// 
			// ToolStripPlayControl
			// 
			this.ToolStripPlayControl.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.ToolStripPlayControl.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.ToolStripPlayControl.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.toolStripLabel1,
			this.ToolStripComboBoxAnimation,
			this.toolStripSeparator1,
			this.ToolStripTextBoxTime,
			this.ToolStripButtonTop,
			this.ToolStripButtonPrev,
			this.ToolStripButtonPlayAndStop,
			this.ToolStripButtonNext,
			this.ToolStripButtonEnd,
			this.ToolStripButtonZoomIn,
			this.ToolStripButtonZoomOut,
			this.toolStripSeparator2,
			this.toolStripSeparator3});
			this.ToolStripPlayControl.Location = new System.Drawing.Point(0, 437);
			this.ToolStripPlayControl.Name = "ToolStripPlayControl";
			this.ToolStripPlayControl.Padding = new System.Windows.Forms.Padding(8, 0, 1, 0);
			this.ToolStripPlayControl.Size = new System.Drawing.Size(1016, 25);
			this.ToolStripPlayControl.TabIndex = 2;
			this.ToolStripPlayControl.Text = "再生制御";
			// 
			// toolStripLabel1
			// 
			this.toolStripLabel1.Name = "toolStripLabel1";
			this.toolStripLabel1.Size = new System.Drawing.Size(90, 22);
			this.toolStripLabel1.Text = "編集アニメーション";
			// 
			// ToolStripComboBoxAnimation
			// 
			this.ToolStripComboBoxAnimation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ToolStripComboBoxAnimation.Name = "ToolStripComboBoxAnimation";
			this.ToolStripComboBoxAnimation.Size = new System.Drawing.Size(150, 25);
			this.ToolStripComboBoxAnimation.SelectedIndexChanged += new System.EventHandler(this.ToolStripComboBoxAnimation_SelectedIndexChanged);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
			// 
			// ToolStripTextBoxTime
			// 
			this.ToolStripTextBoxTime.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(80)))));
			this.ToolStripTextBoxTime.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold);
			this.ToolStripTextBoxTime.ForeColor = System.Drawing.SystemColors.InactiveCaption;
			this.ToolStripTextBoxTime.Name = "ToolStripTextBoxTime";
			this.ToolStripTextBoxTime.ReadOnly = true;
			this.ToolStripTextBoxTime.ShortcutsEnabled = false;
			this.ToolStripTextBoxTime.Size = new System.Drawing.Size(100, 25);
			this.ToolStripTextBoxTime.Text = "00:00:00'000";
			this.ToolStripTextBoxTime.TextBoxTextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// ToolStripButtonTop
			// 
			this.ToolStripButtonTop.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.ToolStripButtonTop.Image = global::SoundNovelLiner.Properties.Resources._23_先頭に戻る;
			this.ToolStripButtonTop.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.ToolStripButtonTop.Name = "ToolStripButtonTop";
			this.ToolStripButtonTop.Size = new System.Drawing.Size(23, 22);
			this.ToolStripButtonTop.Text = "先頭に移動";
			this.ToolStripButtonTop.Click += new System.EventHandler(this.ToolStripButtonTop_Click);
			// 
			// ToolStripButtonPrev
			// 
			this.ToolStripButtonPrev.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.ToolStripButtonPrev.Image = global::SoundNovelLiner.Properties.Resources._24_前へ;
			this.ToolStripButtonPrev.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.ToolStripButtonPrev.Name = "ToolStripButtonPrev";
			this.ToolStripButtonPrev.Size = new System.Drawing.Size(23, 22);
			this.ToolStripButtonPrev.Text = "前の表情へ";
			this.ToolStripButtonPrev.Click += new System.EventHandler(this.ToolStripButtonPrev_Click);
			// 
			// ToolStripButtonPlayAndStop
			// 
			this.ToolStripButtonPlayAndStop.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.ToolStripButtonPlayAndStop.Image = global::SoundNovelLiner.Properties.Resources._21_再生一時停止;
			this.ToolStripButtonPlayAndStop.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.ToolStripButtonPlayAndStop.Name = "ToolStripButtonPlayAndStop";
			this.ToolStripButtonPlayAndStop.Size = new System.Drawing.Size(23, 22);
			this.ToolStripButtonPlayAndStop.Text = "再生/停止";
			this.ToolStripButtonPlayAndStop.Click += new System.EventHandler(this.ToolStripButtonPlayAndStop_Click);
			// 
			// ToolStripButtonNext
			// 
			this.ToolStripButtonNext.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.ToolStripButtonNext.Image = global::SoundNovelLiner.Properties.Resources._25_次へ;
			this.ToolStripButtonNext.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.ToolStripButtonNext.Name = "ToolStripButtonNext";
			this.ToolStripButtonNext.Size = new System.Drawing.Size(23, 22);
			this.ToolStripButtonNext.Text = "次の表情へ";
			this.ToolStripButtonNext.Click += new System.EventHandler(this.ToolStripButtonNext_Click);
			// 
			// ToolStripButtonEnd
			// 
			this.ToolStripButtonEnd.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.ToolStripButtonEnd.Image = global::SoundNovelLiner.Properties.Resources._26_末尾に進む;
			this.ToolStripButtonEnd.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.ToolStripButtonEnd.Name = "ToolStripButtonEnd";
			this.ToolStripButtonEnd.Size = new System.Drawing.Size(23, 22);
			this.ToolStripButtonEnd.Text = "最後に移動";
			this.ToolStripButtonEnd.Click += new System.EventHandler(this.ToolStripButtonEnd_Click);
			// 
			// ToolStripButtonZoomIn
			// 
			this.ToolStripButtonZoomIn.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.ToolStripButtonZoomIn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.ToolStripButtonZoomIn.Image = global::SoundNovelLiner.Properties.Resources._27_表示を拡大する;
			this.ToolStripButtonZoomIn.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.ToolStripButtonZoomIn.Name = "ToolStripButtonZoomIn";
			this.ToolStripButtonZoomIn.Size = new System.Drawing.Size(23, 22);
			this.ToolStripButtonZoomIn.Text = "タイムラインの表示を拡大します。";
			this.ToolStripButtonZoomIn.Click += new System.EventHandler(this.ToolStripButtonZoomIn_Click);
			// 
			// ToolStripButtonZoomOut
			// 
			this.ToolStripButtonZoomOut.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.ToolStripButtonZoomOut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.ToolStripButtonZoomOut.Image = global::SoundNovelLiner.Properties.Resources._28_表示を縮小する;
			this.ToolStripButtonZoomOut.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.ToolStripButtonZoomOut.Name = "ToolStripButtonZoomOut";
			this.ToolStripButtonZoomOut.Size = new System.Drawing.Size(23, 22);
			this.ToolStripButtonZoomOut.Text = "タイムラインの表示を縮小します。";
			this.ToolStripButtonZoomOut.Click += new System.EventHandler(this.ToolStripButtonZoomOut_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
			// 
			// ListViewFace
			// 
			this.ListViewFace.Dock = System.Windows.Forms.DockStyle.Fill;
			listViewGroup1.Header = "表情セット";
			listViewGroup1.Name = "ListViewGroupFaceSet";
			this.ListViewFace.Groups.AddRange(new System.Windows.Forms.ListViewGroup[] {
			listViewGroup1});
			this.ListViewFace.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			listViewItem1.Group = listViewGroup1;
			this.ListViewFace.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
			listViewItem1});
			this.ListViewFace.LargeImageList = this.ImageListFace;
			this.ListViewFace.Location = new System.Drawing.Point(320, 0);
			this.ListViewFace.MultiSelect = false;
			this.ListViewFace.Name = "ListViewFace";
			this.ListViewFace.Size = new System.Drawing.Size(696, 437);
			this.ListViewFace.TabIndex = 1;
			this.ListViewFace.UseCompatibleStateImageBehavior = false;
			this.ListViewFace.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.ListViewFace_ItemDrag);
			// 
			// PanelStage
			// 
			this.PanelStage.BackColor = System.Drawing.Color.Black;
			this.PanelStage.Dock = System.Windows.Forms.DockStyle.Left;
			this.PanelStage.Location = new System.Drawing.Point(0, 0);
			this.PanelStage.Margin = new System.Windows.Forms.Padding(3, 3, 8, 3);
			this.PanelStage.Name = "PanelStage";
			this.PanelStage.Size = new System.Drawing.Size(320, 437);
			this.PanelStage.TabIndex = 0;
			this.PanelStage.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PanelStage_MouseMove);
			this.PanelStage.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PanelStage_MouseDown);
			this.PanelStage.Resize += new System.EventHandler(this.PanelStage_Resize);
			this.PanelStage.MouseUp += new System.Windows.Forms.MouseEventHandler(this.PanelStage_MouseUp);
			// 
			// FormAnimation
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(1016, 696);
			this.Controls.Add(this.ListViewFace);
			this.Controls.Add(this.PanelStage);
			this.Controls.Add(this.ToolStripPlayControl);
			this.Controls.Add(this.PanelEditFrame);
			this.Controls.Add(this.PanelFooter);
			this.MinimumSize = new System.Drawing.Size(1024, 730);
			this.Name = "FormAnimation";
			this.ShowIcon = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "アニメーション表情設定";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormAnimation_FormClosing);
			this.PanelFooter.ResumeLayout(false);
			this.panel5.ResumeLayout(false);
			this.PanelEditFrame.ResumeLayout(false);
			this.PanelLineInfo.ResumeLayout(false);
			this.PanelFace.ResumeLayout(false);
			this.PanelFace.PerformLayout();
			this.PanelPose.ResumeLayout(false);
			this.PanelPose.PerformLayout();
			this.PanelRuler.ResumeLayout(false);
			this.PanelRuler.PerformLayout();
			this.ToolStripPlayControl.ResumeLayout(false);
			this.ToolStripPlayControl.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
			// Attached after the layout: scaling to the font size resizes the form before labels exist.
			this.Resize += new System.EventHandler(this.FormAnimation_Resize);

		}

		#endregion

	}
}
