/*
 * Drives a table of event slots, each pairing a combo box that chooses an animation label with an
 * up-down that holds its percent rate. Combo index 0 is "-", meaning no label. The rates pick the
 * stand animation at random and are drawn as a stacked bar in graph_panel, whose boundaries can be
 * dragged. rate_backup is the snapshot every move computation starts from: BackupRateElement fills
 * it from the up-downs, the Get…Position methods derive a new rate array from it without touching
 * any control, and SetRateElement writes such an array back and refreshes the snapshot.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using MXViewManagerWrapper;

namespace SoundNovelLiner
{
	public class EventControl
	{
		#region private variable
		ArrayList labels;
		Panel graph_panel;
		ComboBox[] tbl_combo;
		NumericUpDown[] tbl_updown;
		EventHandler handler;
		SolidBrush[] tbl_brush = new SolidBrush[]
		{
			new SolidBrush(Color.FromArgb(255, 128, 128)),
			new SolidBrush(Color.FromArgb(255, 192, 128)),
			new SolidBrush(Color.FromArgb(255, 255, 128)),
			new SolidBrush(Color.FromArgb(128, 255, 128)),
			new SolidBrush(Color.FromArgb(128, 128, 255)),
		};
		int play_index;
		int play_animation;
		AnimationManager animation = new AnimationManager();
		Random rand = new Random();
		/// <summary>
		/// Set when an animation is started from outside the update loop. The next
		/// UpdateStandAnimation skips its end-of-label check once and clears the flag, so the new
		/// animation is not swapped out on that same call.
		/// </summary>
		bool is_seek;
		int[] rate_backup = new int[ProjectManager.PROJECT_EVENT_TOTAL];
		#endregion
		public EventControl(ArrayList labels, ComboBox[] tbl_combo, NumericUpDown[] tbl_updown, Panel graph_panel, EventHandler handler)
		{
			this.labels = labels;
			this.tbl_combo = tbl_combo;
			this.tbl_updown = tbl_updown;
			this.graph_panel = graph_panel;
			this.handler = handler;
		}
		/// <summary>
		/// Picks a slot by cumulative rate over 0..99. With rates 50, 30, 20 a roll of 65 returns
		/// 1. Returns -1 when the rates sum to no more than the roll, e.g. all zero.
		/// </summary>
		public int SelectRateElement(int[] elements)
		{
			int value = rand.Next(100);
			int sum = 0;
			int element = -1;
			for (int i = 0; i < elements.Length; i++)
			{
				sum += elements[i];
				if (value < sum)
				{
					element = i;
					break;
				}
			}
			return element;
		}
		/// <summary>
		/// When no slot wins the roll, this falls back to the first label, or to -1 when there are
		/// no labels; the returned slot index is -1 in that case.
		/// </summary>
		public int StartAnimation(int[] elements, int[] indices)
		{
			play_index = SelectRateElement(elements);
			if (play_index < 0)
				play_animation = (labels.Count > 0) ? 0 : -1;
			else play_animation = indices[play_index];

			animation.Play(play_animation, 0, AnimationManager.PlayMode.ONCE);
			is_seek = true;
			return play_index;
		}
		public void UpdateStandAnimation(ProjectManager project, int[] elements, int[] indices)
		{
			int frame = MXView.PlayerGetCurrentFrame(1);
			// アニメーションが最終フレームに到達しているかどうか
			bool change = false;

			// A negative play_animation means nothing is playing, so a new pick is always tried.
			// Otherwise, a label ending at frame 120 counts as finished once track 1 reaches frame
			// 119.
			if ( play_animation < 0 )
				change = true;
			else
			if ( !is_seek )
			{
				// 1フレーム前ならループ終了
				ProjectManager.LabelInfo info = (ProjectManager.LabelInfo)labels[play_animation];
				if ( frame >= info.end - 1  )
					change = true;
			}

			is_seek = false;

			// ループ終了なら
			if ( change )
			{
				// 次をランダム選出
				play_index = SelectRateElement(elements);
				// A failed roll leaves play_animation and the running animation as they are, so
				// the check repeats on the next call.
				if ( play_index >= 0 )
				{
					play_animation = indices[play_index];
					// ループ開始
					animation.Play(play_animation, 0, AnimationManager.PlayMode.ONCE);
				}
			}

			// アニメーション動作
			animation.Update(project, labels);
		}
		public void SetMotionToComboBox(ComboBox control, int label_id, bool is_update_dropdown)
		{
			if (is_update_dropdown)
			{
				// コンボボックスにラベル名を登録
				control.Items.Clear();
				control.Items.Add("-");
				// Item 0 is "-", so label i sits at item i + 1 and label_id is a combo index, with
				// 0 meaning no label.
				for (int i = 0; i < labels.Count; i++)
				{
					ProjectManager.LabelInfo info = (ProjectManager.LabelInfo)labels[i];
					control.Items.Add(info.label);

				}
			}
			control.SelectedIndex = label_id;
		}
		public void ShowPreview( int label_id )
		{
			if ( label_id <= 0 )
				return;
			// Converts a combo index back into a labels index; values of 0 ("-") and below are
			// ignored.
			play_animation = label_id - 1;
			is_seek = true;
			animation.Play( play_animation, 0, AnimationManager.PlayMode.ONCE );
		}
		public int GetMouseOverRateElement(MouseEventArgs e)
		{
			// end is the last slot that has a label. Its right edge is the end of the bar, so
			// hitting it returns -1 rather than a draggable slot.
			int end = ProjectManager.PROJECT_EVENT_TOTAL - 1;
			for ( ; end >= 0; end-- )
			{
				if ( tbl_combo[end].SelectedIndex > 0 )
					break;
			}
			int sum = 0;
			for (int i = 0; i < ProjectManager.PROJECT_EVENT_TOTAL; i++)
			{
				if (tbl_combo[i].SelectedIndex != 0)
				{
					// This is the right edge of slot i in pixels, with a hit zone of 4 pixels on
					// each side. With width 200 and rates 30 and 70 the first edge is at 60, so x
					// = 57 picks slot 0.
					int pos = graph_panel.Width * (sum + Decimal.ToInt32(tbl_updown[i].Value)) / 100;
					if ((e.X > pos - 5) && (e.X < pos + 5))
					{
						if (i != end)
							return i;
						else return -1;
					}
					sum += Decimal.ToInt32(tbl_updown[i].Value);
				}
			}
			return -1;
		}
		public int[] GetRateElementDragPosition(int select, int pos)
		{
			int offset = 0;
			for ( int i = 0; i < select; i++ )
				offset += Decimal.ToInt32( tbl_updown[i].Value );
			// Converts pixels to a percent clamped to 0..100, then subtracts the rates to the left
			// to get the slot's new rate. With width 200 and pos 120 the percent is 60; with 30 to
			// the left, the slot asks for 30.
			pos = 100 * pos / graph_panel.Width;
			if ( pos < 0 ) pos = 0;
			if ( pos > 100 ) pos = 100;
			return GetRateElementMovePosition( select, pos - offset, true );
		}
		public int[] GetRateElementMovePosition(int select, int pos, bool is_drag)
		{
			int[] dst = new int[ProjectManager.PROJECT_EVENT_TOTAL];
			bool move_all = true;
			Array.Copy(rate_backup, 0, dst, 0, rate_backup.Length);

			// sign is the requested change in the slot's rate. The rest of the method hands the
			// opposite amount to other slots, so the total stays the same.
			int sign = pos - rate_backup[select];
			int diff;
			// True when the rate grows or stays.
			bool is_growing = sign >= 0;
			int start = select;
			// 右側に、変更されていいイベントは、一つでもあるか？
			for ( int i= select + 1; i < ProjectManager.PROJECT_EVENT_TOTAL; i++ )
			{
				// 通常は、０でない比率のイベントを対象とし
				// ドラッグの場合は、常に全対象
				if (is_drag == false || is_growing)
				{
					if (rate_backup[i] <= 0)
						continue;
				}
				else
				{
					if (tbl_combo[i].SelectedIndex <= 0)
						continue;
				}
				move_all = false;
				break;
			}

			if (move_all)
			{
				// 全く対象がない場合は、移動可能な範囲を狭める
				select = GetNearestRateElement(select, is_growing);
				if ( select <= -1 )
					return dst;
				dst[start] = pos;
				sign = -sign;
			}

			int sel_value;

			diff = sign;
			dst[select] = sel_value = rate_backup[select] + diff;
			// 操作した要素が、マイナスにならないかどうか
			if ( sel_value < 0 )
			{
				// The slot cannot go below 0. diff becomes the shortfall still to remove, and it
				// is taken from eligible slots to the left, nearest first.
				dst[select] = 0;
				diff += rate_backup[select];
				// 特に右に移動した場合、左の要素からシュリンクする
				for ( int i = select - 1; i >= 0; i-- )
				{
					dst[i] = rate_backup[i];

					if ( (i != start) && (is_drag == false) && is_growing )
					{
						// ０でない値の検出
						if ( rate_backup[i] == 0 )
							continue;
					}
					else
					if ( tbl_combo[i].SelectedIndex == 0 )
						continue;
					if ( dst[i] > Math.Abs(diff) )
					{
						dst[i] -= Math.Abs(diff);
						diff = 0;
					}
					else
					if ( Math.Abs(diff) > 0 )
					{
						diff += dst[i];
						dst[i] = 0;
					}
				}
				// 操作要素の右側に移動する場合は、右にロールバック
				for ( int i = start + 1; move_all && i < ProjectManager.PROJECT_EVENT_TOTAL; i++ )
				{
					dst[i] = rate_backup[i];
				}
				// 操作要素が一番左に移動した
				if ( move_all )
					return dst;
			}

			// 右方向にシュリンク
			for ( int i = select + 1; i < ProjectManager.PROJECT_EVENT_TOTAL; i++ )
			{
				// Takes sign from the first eligible slot on the right that can cover it, zeroing
				// smaller slots and carrying the rest; a negative sign is simply added to the
				// first eligible slot. For example, not dragging, with every slot labelled and
				// rates 50, 30, 20: setting slot 0 to 60 gives 60, 20, 20, and setting it to 40
				// gives 40, 40, 20.
				dst[i] = rate_backup[i];

				if ( (i != start) && (is_drag == false) && is_growing )
				{
					// ０でない値の検出
					if ( rate_backup[i] == 0 )
						continue;
				}
				else
				if ( tbl_combo[i].SelectedIndex == 0 )
					continue;
				if ( dst[i] > sign )
				{
					dst[i] -= sign;
					sign = 0;
				}
				else
				if ( sign > 0 )
				{
					sign -= dst[i];
					dst[i] = 0;
				}
			}

			// 左方向にシュリンク
			for ( int i = select - 1; is_drag == false && i >= 0; i-- )
			{
				// Runs only when not dragging. Whatever the right side could not absorb is taken
				// from the left, nearest slot first.
				dst[i] = rate_backup[i];

				if ( (i != start) && (is_drag == false) && is_growing )
				{
					// ０でない値の検出
					if ( rate_backup[i] == 0 )
						continue;
				}
				else
				if ( tbl_combo[i].SelectedIndex == 0 )
					continue;
				if ( dst[i] > sign )
				{
					dst[i] -= sign;
					sign = 0;
				}
				else
				if ( sign > 0 )
				{
					sign -= dst[i];
					dst[i] = 0;
				}
			}

			return dst;
		}
		public void DisableComboBoxHandler(EventHandler handler)
		{
			for ( int i = 0; i < ProjectManager.PROJECT_EVENT_TOTAL; i++ )
				tbl_combo[i].SelectedValueChanged -= handler;
		}
		public void EnableComboBoxHandler(EventHandler handler)
		{
			for ( int i = 0; i < ProjectManager.PROJECT_EVENT_TOTAL; i++ )
				tbl_combo[i].SelectedValueChanged += handler;
		}
		public int[] GetRateIndices()
		{
			int[] indices = new int[tbl_combo.Length];
			for ( int i = 0; i < indices.Length; i++ )
				indices[i] = tbl_combo[i].SelectedIndex - 1;
			return indices;
		}
		public int[] GetRateElement()
		{
			// Returns rate_backup itself, so a later backup changes the array the caller holds.
			BackupRateElement();
			return rate_backup;
		}
		public void SetRateElement(int[] values)
		{
			// The handler is detached while values are written, so these changes do not raise
			// ValueChanged. Only values that differ are set.
			for ( int i = 0; i < ProjectManager.PROJECT_EVENT_TOTAL; i++ )
				tbl_updown[i].ValueChanged -= handler;
			for ( int i = 0; i < ProjectManager.PROJECT_EVENT_TOTAL; i++ )
			{
				if ( Decimal.ToInt32(tbl_updown[i].Value) != values[i] )
					tbl_updown[i].Value = (Decimal)values[i];
			}
			for ( int i = 0; i < ProjectManager.PROJECT_EVENT_TOTAL; i++ )
				tbl_updown[i].ValueChanged += handler;
			BackupRateElement();
		}
		public void BackupRateElement()
		{
			for ( int i = 0; i < ProjectManager.PROJECT_EVENT_TOTAL; i++ )
				rate_backup[i] = Decimal.ToInt32(tbl_updown[i].Value);
		}
		/// <summary>
		/// With is_value true this looks for a nonzero rate; with false, for a chosen label. The
		/// whole left side is searched before the right, so for index 2 with candidates at 0 and 3
		/// it returns 0. It returns -1 when none is found.
		/// </summary>
		public int GetNearestRateElement(int index, bool is_value)
		{
			int nearest = -1;
			// 左から見て、一番近いもの
			for ( int i = index - 1; i >= 0; i-- )
			{
				if ( is_value )
				{
					if ( Decimal.ToInt32(tbl_updown[i].Value) <= 0 )
						continue;
					nearest = i;
					break;
				}
				else
				{
					if ( tbl_combo[i].SelectedIndex > 0 )
					{
						nearest = i;
						break;
					}
				}
			}
			// 右から見て、一番近いもの
			for ( int i = index + 1; nearest < 0 && i < ProjectManager.PROJECT_EVENT_TOTAL; i++ )
			{
				if ( is_value )
				{
					if ( Decimal.ToInt32(tbl_updown[i].Value) <= 0 )
						continue;
					nearest = i;
					break;
				}
				else
				{
					if ( tbl_combo[i].SelectedIndex > 0 )
					{
						nearest = i;
						break;
					}
				}
			}
			return nearest;
		}
		public void UpdateUpDownEnabled()
		{
			for ( int i = 0; i < ProjectManager.PROJECT_EVENT_TOTAL; i++ )
				tbl_updown[i].Enabled = ( tbl_combo[i].SelectedIndex == 0 ) ? false: true;
		}
		public void MotionComboBoxChanged(ComboBox self)
		{
			// 操作したインデックスを取得
			int index = int.Parse(self.Tag.ToString());

			// タグ付きのコンボボックスが更新された時に
			// 自動で値を増減させるためのルーチン
			int select = -1;
			int[] dst = new int[ProjectManager.PROJECT_EVENT_TOTAL];
			Array.Copy(rate_backup, 0, dst, 0, rate_backup.Length);

			// コンボボックスで"-"を選択し、比率がゼロでない場合
			if ( (self.SelectedIndex == 0) && (dst[index] > 0) )
			{
				// 対象コンボボックスの左から見て一番近い、
				// もしくは右から見て一番近いコンボボックスを対象にする
				// もしくは操作可能コンボボックスが存在しない場合は、自らを減らす
				select = GetNearestRateElement(index, false);
				if ( select >= 0 )
					dst[select] += dst[index];
				dst[index] = 0;
			}
			else if ( (self.SelectedIndex > 0) && (dst[index] == 0) )
			{
				// 比率の動く対象を検索する
				if ( (select = GetNearestRateElement(index, true)) < 0 )
				{
					// 操作只中のコンボボックスしかない場合はリセットする
					dst[index] = 100;
				}
				else
				{
					// 対象要素を減らして、操作対象を増やす
					int element = dst[select] / 2;
					// A newly labelled zero-rate slot takes half of the nearest nonzero rate,
					// rounded down: 35 gives 17 here and leaves 18. If there is no nonzero slot,
					// it gets 100.
					dst[index] = element;
					dst[select] = dst[select] - element;
				}
			}
			SetRateElement(dst);
			UpdateUpDownEnabled();
		}
		public void Paint(Graphics g)
		{
			// Each edge comes from the running percent total, so rounding errors never add up into
			// gaps. Width 200 with rates 30 and 70 fills 0..60 and 60..200.
			int x1 = 0, x2;
			int total = 0;
			for ( int i = 0; i < ProjectManager.PROJECT_EVENT_TOTAL; i++ )
			{
				x1 = graph_panel.Width * total / 100;
				x2 = graph_panel.Width * ( total + Decimal.ToInt32(tbl_updown[i].Value) ) / 100;

				g.FillRectangle( tbl_brush[i], x1, 0, x2 - x1, graph_panel.Height );

				total += Decimal.ToInt32( tbl_updown[i].Value );
			}
		}
	}
}
