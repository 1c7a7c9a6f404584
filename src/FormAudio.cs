/*
 * Previews a project's narration audio, BGM and stage inside one user control. The file buttons
 * load a chosen file into the project and then re-read the project's state into the controls. Each
 * play click writes the loaded sound bytes to a new temporary mp3 and opens it in its own MCI
 * manager; stopping closes the media and deletes that file. One shared Timer keeps both seek bars
 * in step with playback, and TimerRender redraws the stage every 20 ms, with mouse drags on the
 * stage driving the camera. Exit must be called before the control goes away so that both
 * temporary files are removed and rendering stops.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using AudioNovelMaker;
using MXViewManagerWrapper;

namespace SoundNovelLiner
{
	/// <summary>
	/// プレビューコントロール
	/// </summary>
	public class FormAudio : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// MCI用マルチメディアマネージャー
		/// </summary>
		AudioManager reading_audio = new MciAudioManager();

		/// <summary>
		/// MCI用マルチメディアマネージャー
		/// </summary>
		AudioManager bgm_audio = new MciAudioManager();

		/// <summary>
		/// カメラコントロール
		/// </summary>
		CameraControl camera = new CameraControl();

		/// <summary>
		/// プロジェクトマネージャー
		/// <remarks>プロジェクトコントロールへ更新情報を送る</remarks>
		/// </summary>
		ProjectManager project;

		/// <summary>
		/// 音声を再生中かを示す
		/// </summary>
		bool is_r_playing;

		/// <summary>
		/// BGMを再生中かを示す
		/// </summary>
		bool is_b_playing;

		/// <summary>
		/// 朗読音声再生箇所
		/// </summary>
		int r_play_position;

		/// <summary>
		/// BGM再生箇所
		/// </summary>
		int b_play_position;

		/// <summary>
		/// 一時的に作る朗読音声ファイル名
		/// </summary>
		string mci_reading_name = null;

		/// <summary>
		/// 一時的に作るBGMファイル名
		/// </summary>
		string mci_bgm_name = null;

		/// <summary>
		/// キャラクターコントロール
		/// </summary>
		EventControl event_control;

		/// <summary>
		/// キャラクター標準状態アニメーション送り率
		/// </summary>
		int[] stand_rates;

		/// <summary>
		/// キャラクター標準状態アニメーションインデックス
		/// </summary>
		int[] stand_indices;

		/// <summary>
		/// 正しく読み込めたかを示す
		/// </summary>
		bool is_loaded;

		/// <summary>
		/// フォームが閉じたかを示す
		/// </summary>
		bool is_closed;

		/// <summary>
		/// ドラッグしているかを示す
		/// </summary>
		bool is_drag;

		/// <summary>
		/// ドラッグ中のマウスの古いx座標
		/// </summary>
		int drag_old_x;

		/// <summary>
		/// ドラッグ中のマウスの古いy座標
		/// </summary>
		int drag_old_y;

		/// <summary>
		/// 設計時の必須変数
		/// </summary>
		private System.ComponentModel.IContainer components;

		#region デザイナ－
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.TextBox TextBoxInfoReading;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Timer Timer;
		private System.Windows.Forms.OpenFileDialog OpenFileDialogReading;
		private System.Windows.Forms.OpenFileDialog OpenFileDialogBgm;
		private System.Windows.Forms.ImageList ImageListPlayStop;
		private System.Windows.Forms.Panel PanelPreviewArea;
        private System.Windows.Forms.GroupBox GroupBoxPreviewArea;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		private AudioNovelMaker.DoubleBufferedPanel PanelStage;
		private System.Windows.Forms.Panel panel5;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button ButtonPlayStopReading;
		private System.Windows.Forms.TrackBar TrackBarReading;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.TextBox TextBoxReading;
		private System.Windows.Forms.Panel panel9;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Panel panel4;
		private System.Windows.Forms.Button ButtonReading;
		private System.Windows.Forms.TextBox TextBoxInfoBgm;
		private System.Windows.Forms.Panel panel12;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Panel panel11;
		private System.Windows.Forms.Button ButtonPlayStopBgm;
		private System.Windows.Forms.TrackBar TrackBarBgm;
		private System.Windows.Forms.Panel panel7;
		private System.Windows.Forms.TextBox TextBoxBgm;
		private System.Windows.Forms.Panel panel8;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Panel panel10;
		private System.Windows.Forms.Button ButtonBgm;
		private System.Windows.Forms.Panel panel6;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Panel panel13;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TrackBar TrackBarVolumeReading;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.TrackBar TrackBarVolumeBgm;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.ToolTip ToolTipMain;
		private System.Windows.Forms.Timer TimerRender;
		#endregion

		/// <summary>
		/// ボリューム値をデシベルに変換する
		/// </summary>
		/// <param name="volume">ボリューム値</param>
		/// <returns>デシベル</returns>
		private int GetDecibelVolume(int volume)
		{
			// log10(0) is negative infinity, so zero maps straight to -10000.
			if(volume == 0)
				return -10000;
			
			// 100 gives 0, 50 gives 2000 × log10(0.5) ≈ -602.06, which truncates to -602, and 10
			// gives -2000.
			return (int)(2000 * Math.Log10((double)volume / 100.0));
		}

		/// <summary>
		/// 各コントロールの状態を更新する
		/// </summary>
		private void UpdateControls()
		{
			// Only the file-name part of the project path is passed to GetCheckedPath, together
			// with each stored sound name.
			string project_name = Path.GetFileName(project.setting.project_name);

			// テキストボックス
			TextBoxReading.Text = Public.GetCheckedPath(project_name, project.reading.sound_name);
			TextBoxBgm.Text = Public.GetCheckedPath(project_name, project.sound.bgm_name);

			// トラックバー
			ButtonPlayStopReading.Enabled = project.reading.is_edited;
			TrackBarReading.Enabled = project.reading.is_edited;
			TextBoxInfoReading.Enabled = project.reading.is_edited;

			ButtonPlayStopBgm.Enabled = project.sound.is_edited;
			TrackBarBgm.Enabled = project.sound.is_edited;
			TextBoxInfoBgm.Enabled = project.sound.is_edited;

			// The designer limits the volume bars to 0..100, and a TrackBar throws
			// ArgumentOutOfRangeException for any value outside its range.
			TrackBarVolumeReading.Value = project.sound.reading_volume;
			TrackBarVolumeBgm.Value = project.sound.bgm_volume;
			
			if(project.reading.is_edited)
			{
				// This maximum bounds the seek bar, and Timer_Tick clamps both the reported
				// duration and the position to it, so the end of playback is detected against this
				// value.
				TrackBarReading.Maximum = (int)project.GetReadingTime();

				ProjectManager.SoundInfo info = project.reading.sound_info;

				string time = Public.GetTimeString((uint)info.play_time);

				string info_text = "";
				TextBoxInfoReading.Clear();
				info_text = "チャンネル数: " +
					info.channels + Environment.NewLine;
				info_text += "サンプリングレート: " +
					info.sampling_rate + "Hz" + Environment.NewLine;
				info_text += "ビットレート: " +
					info.bit_rate + "KB/s" + Environment.NewLine;
				info_text += "再生時間: " + time + Environment.NewLine;
				TextBoxInfoReading.Text = info_text;
			}

			if(project.sound.is_edited)
			{
				// Same bound for BGM, taken from bgm_time instead of a method call.
				TrackBarBgm.Maximum = (int)project.sound.bgm_time;

				ProjectManager.SoundInfo info = project.sound.bgm_info;

				string time = Public.GetTimeString((uint)info.play_time);

				string info_text = "";
				TextBoxInfoBgm.Clear();
				info_text = "チャンネル数: " +
					info.channels + Environment.NewLine;
				info_text += "サンプリングレート: " +
					info.sampling_rate + "Hz" + Environment.NewLine;
				info_text += "ビットレート: " +
					info.bit_rate + "KB/s" + Environment.NewLine;
				info_text += "再生時間: " + time + Environment.NewLine;
				TextBoxInfoBgm.Text = info_text;
			}
			
			// キャラクター
			if(project.character.is_edited)
				project.InitializePreview(
					FormMain.self.Handle, project.screen_mode.mode_id);
			
			// event_control, stand_rates and stand_indices are set only inside this branch.
			// StageDraw uses them under the identical condition, so the two checks must stay the
			// same.
			if(project.IsCharacterMotionEnabled(
				ProjectManager.ProjectCharacterID.ONE, false))
			{
				ArrayList labels = project.GetCabinetLabelList(
					ProjectManager.ProjectCharacterID.ONE);

				stand_indices = project.GetCharacterStandMotionIndices(
					ProjectManager.ProjectCharacterID.ONE);
				
				stand_rates = project.GetCharacterStandMotionRates(
					ProjectManager.ProjectCharacterID.ONE);
				
				// Each refresh builds a new EventControl and starts its stand animation again,
				// replacing the previous instance.
				event_control = new EventControl(labels, null, null, null, null);
				event_control.StartAnimation(stand_rates, stand_indices);
			}

			// カメラ
			camera.Initialize(this.project);
			
			// ステージ
			is_loaded = project.is_drawable;

			// The stage height equals the screen-mode height, and the surrounding panel and group
			// box grow by fixed offsets. For a 320×480 mode the preview panel becomes 364 wide and
			// the group box 352×594.
			Size size = ProjectManager.GetScreenModeSize(project.screen_mode.mode_id);

			// プレビューエリアのサイズを調整
			PanelPreviewArea.Width = size.Width + 44;
			GroupBoxPreviewArea.Width = size.Width + 32;
			GroupBoxPreviewArea.Height = size.Height + 114;
			PanelStage.Height = size.Height;
		}

		/// <summary>
		/// 朗読音声の再生を用意する
		/// </summary>
		public void ReadyAudioReading()
		{
			if(!project.reading.is_edited)
				return;

			// Each call picks a new random name in the temp folder. The previous file has already
			// been deleted by ReleaseAudioReading when playback stopped.
			mci_reading_name =
				Path.GetTempPath() + Path.GetRandomFileName() + ".mp3";

			// When there is no sound data, CreateTemporaryMp3 returns false and nothing is opened.
			if(CreateTemporaryMp3(project.reading.sound_data, mci_reading_name))
			{
				// Any media still open is closed before reopening under the same "reading" alias.
				if(reading_audio.MediaIsPlayable())
					reading_audio.MediaClose();

				reading_audio.MediaOpen(mci_reading_name, "reading");
			}
		}

		/// <summary>
		/// BGMの再生を用意する
		/// </summary>
		public void ReadyAudioBgm()
		{
			if(!project.sound.is_edited)
				return;

			mci_bgm_name =
				Path.GetTempPath() + Path.GetRandomFileName() + ".mp3";

			if(CreateTemporaryMp3(project.sound.bgm_data, mci_bgm_name))
			{
				if(bgm_audio.MediaIsPlayable())
					bgm_audio.MediaClose();

				bgm_audio.MediaOpen(mci_bgm_name, "bgm");
			}
		}

		/// <summary>
		/// 朗読音声の再生を終了する
		/// </summary>
		public void ReleaseAudioReading()
		{
			// The media is stopped and closed before the file is deleted, so it no longer refers
			// to the file when the file is removed.
			if(is_r_playing)
				reading_audio.MediaStop();

			if(reading_audio.MediaIsPlayable())
				reading_audio.MediaClose();

			// 一時的に作った朗読音声を削除
			if(project.reading.is_edited && mci_reading_name != null &&
				File.Exists(mci_reading_name))
			{
				// mci_reading_name is kept after deletion; the File.Exists check is what makes
				// repeated release calls harmless.
				File.Delete(mci_reading_name);
			}
		}

		/// <summary>
		/// BGMの再生を終了する
		/// </summary>
		public void ReleaseAudioBgm()
		{
			if(is_b_playing)
				bgm_audio.MediaStop();

			if(bgm_audio.MediaIsPlayable())
				bgm_audio.MediaClose();

			// 一時的に作ったBGMを削除
			if(project.sound.is_edited && mci_bgm_name != null &&
				File.Exists(mci_bgm_name))
			{
				// As with narration, the BGM name stays set, and File.Exists guards repeated
				// calls.
				File.Delete(mci_bgm_name);
			}
		}

		/// <summary>
		/// 一時的なmp3ファイルを作る
		/// </summary>
		/// <param name="data">データ配列</param>
		/// <param name="name">ファイル名</param>
		public bool CreateTemporaryMp3(byte[] data, string name)
		{
			// A null array writes nothing and returns false. An empty array still creates a
			// zero-length file and returns true.
			if(data == null)
				return false;
			
			// FileMode.Create overwrites any existing file of that name.
			using(FileStream write = new FileStream(name, FileMode.Create))
			{
				write.Write(data, 0, data.Length);
				write.Close();
			}

			return true;
		}
		
		/// <summary>
		/// 舞台を描画する
		/// </summary>
		private void StageDraw()
		{
			// This must match the condition in UpdateControls, which is the only place
			// event_control and the stand arrays are set.
			if(project.IsCharacterMotionEnabled(
				ProjectManager.ProjectCharacterID.ONE, false))
			{
				event_control.UpdateStandAnimation(project, stand_rates, stand_indices);
			}

			Size sz = ProjectManager.GetScreenModeSize(project.screen_mode.mode_id);
			// These are offsets that center the panel on the screen-mode area. A 320-wide mode in
			// a 300-wide panel gives x = 10, and equal sizes give 0.
			int x = (sz.Width - PanelStage.Width) / 2;
			int y = (sz.Height - PanelStage.Height) / 2;

			MXView.DrawHwnd(is_loaded,
				PanelStage.Handle, x, y, 0, 0, PanelStage.Width, PanelStage.Height);
		}

		/// <summary>
		/// Controls must exist before UpdateControls reads and writes them. StageDraw runs once
		/// here so the stage shows before TimerRender's first tick.
		/// </summary>
		public FormAudio(ProjectManager project)
		{
			InitializeComponent();

			this.project = project;
			
			// ツールチップ
			string[] messages = new string[]
			{
				"ファイルを選択して、朗読音声ファイルを読み込みます。",
				"ファイルを選択して、BGMファイルを読み込みます。",
				"再生/停止",
				"再生/停止"
			};
			
			ToolTipMain.SetToolTip(ButtonReading, messages[0]);
			ToolTipMain.SetToolTip(ButtonBgm, messages[1]);
			ToolTipMain.SetToolTip(ButtonPlayStopReading, messages[2]);
			ToolTipMain.SetToolTip(ButtonPlayStopBgm, messages[3]);

			// コントロールの状態を更新
			UpdateControls();
			TimerRender.Start();

			// 最初にここでStageDraw()を呼ぶ。
			StageDraw();
		}

		/// <summary>
		/// Stopping goes through the click handlers so the flags, button icons and shared Timer are
		/// reset exactly as they are on a user click.
		/// </summary>
		public void ForceStop()
		{
			if(this.is_r_playing)
				ButtonPlayStopReading_Click(null, null);

			if(this.is_b_playing)
				ButtonPlayStopBgm_Click(null, null);
		}

		public void Exit()
		{
			// is_closed makes both seek-bar MouseUp handlers ignore events that arrive after exit.
			this.is_closed = true;
			ReleaseAudioReading();
			ReleaseAudioBgm();

			TimerRender.Stop();
			TimerRender.Enabled = false;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void TimerRender_Tick(object sender, System.EventArgs e)
		{
			// With the designer's 20 ms interval this redraws about 50 times per second.
			StageDraw();
		}

		private void ButtonReading_Click(object sender, System.EventArgs e)
		{
			// LeaveModal is called on both the cancel path and the normal path.
			FormMain.EnterModal();

			if(OpenFileDialogReading.ShowDialog() != DialogResult.OK)
			{
				FormMain.LeaveModal();
				return;
			}

			// 朗読音声の再生を終了
			if(is_r_playing)
				ButtonPlayStopReading_Click(sender, e);

			// Assigning Value raises ValueChanged, which writes r_play_position again with the
			// same 0.
			this.r_play_position = 0;
			this.TrackBarReading.Value = 0;

			TextBoxReading.Text = OpenFileDialogReading.FileName;
			
			// 表示を更新
			FormMain.NotifyRefresh();

			Refresh();
			Cursor = Cursors.WaitCursor;

			// The extension is lower-cased, so ".SOUND" also sets is_encrypted. Any other
			// extension, including ".mp3", passes false.
			string ext = Path.GetExtension(TextBoxReading.Text).ToLower();
			bool is_encrypted = (ext == ".sound");

			// 朗読音声ファイルを読み込み
			project.LoadReading(TextBoxReading.Text, is_encrypted);

			// 編集を通知
			FormMain.NotifyEdit();

			Cursor = Cursors.Arrow;
			
			// Re-reads the project to refresh the path, info text, enabled states and seek
			// maximum.
			UpdateControls();

			FormMain.LeaveModal();
		}

		private void ButtonBgm_Click(object sender, System.EventArgs e)
		{
			FormMain.EnterModal();

			if(OpenFileDialogBgm.ShowDialog() != DialogResult.OK)
			{
				FormMain.LeaveModal();
				return;
			}

			// BGM再生を終了
			if(is_b_playing)
				ButtonPlayStopBgm_Click(sender, e);

			// BGM follows the same steps as narration, using its own dialog, position and loader.
			b_play_position = 0;
			TrackBarBgm.Value = 0;

			TextBoxBgm.Text = OpenFileDialogBgm.FileName;
			
			// 表示を更新
			FormMain.NotifyRefresh();

			Refresh();
			Cursor = Cursors.WaitCursor;

			string ext = Path.GetExtension(TextBoxBgm.Text).ToLower();
			bool is_encrypted = (ext == ".sound");

			// BGMファイルを読み込み
			project.LoadBgm(TextBoxBgm.Text, is_encrypted);

			// 編集を通知
			FormMain.NotifyEdit();
			
			Cursor = Cursors.Arrow;

			UpdateControls();

			FormMain.LeaveModal();
		}

		private void ButtonPlayStopReading_Click(object sender, System.EventArgs e)
		{
			if(is_r_playing == false)
			{
				// 再生前の準備
				ReadyAudioReading();

				// The stored volume is applied before playback begins.
				reading_audio.MediaSetVolume(project.sound.reading_volume);

				// If play fails, the media and its temp file are released, the state stays
				// stopped and neither the icon nor the Timer changes.
				if(!reading_audio.MediaPlay(r_play_position))
				{
					ReleaseAudioReading();
					return;
				}

				// Image 1 is the stop icon and image 0 the play icon, matching the order in
				// ImageListPlayStop.
				ButtonPlayStopReading.ImageIndex = 1;
				// One Timer serves both tracks, so it is switched off only when the other track is
				// also stopped.
				Timer.Enabled = true;
				is_r_playing = true;
			}
			else
			{
				ReleaseAudioReading();

				ButtonPlayStopReading.ImageIndex = 0;
				is_r_playing = false;

				if(is_b_playing == false)
					Timer.Enabled = false;
			}
		}

		private void ButtonPlayStopBgm_Click(object sender, System.EventArgs e)
		{
			if(is_b_playing == false)
			{
				// 再生前の準備
				ReadyAudioBgm();

				bgm_audio.MediaSetVolume(project.sound.bgm_volume);

				if(!bgm_audio.MediaPlay(b_play_position))
				{
					ReleaseAudioBgm();
					return;
				}
			
				ButtonPlayStopBgm.ImageIndex = 1;
				Timer.Enabled = true;
				is_b_playing = true;
			}
			else
			{
				ReleaseAudioBgm();

				is_b_playing = false;
				ButtonPlayStopBgm.ImageIndex = 0;

				if(is_r_playing == false)
					Timer.Enabled = false;
			}
		}

		private void Timer_Tick(object sender, System.EventArgs e)
		{
			// A paused track is skipped. Pausing happens between MouseDown and MouseUp on its seek
			// bar, so the user's drag position is not overwritten.
			if(is_r_playing &&
				reading_audio.MediaGetStatus() != AudioManager.Status.PAUSED)
			{
				r_play_position = (int)reading_audio.MediaGetPosition();
				int dur = (int)reading_audio.MediaGetDuration();

				// Both values are clamped so the Value assignment stays in range. With position
				// 61000, duration 60500 and Maximum 60000, both become 60000, which counts as the
				// end.
				if(dur > TrackBarReading.Maximum)
					dur = TrackBarReading.Maximum;

				if(r_play_position < 0)
					r_play_position = 0;

				if(r_play_position > dur)
					r_play_position = dur;

				// The handler is detached so this programmatic update does not fire ValueChanged;
				// r_play_position already holds the value.
				TrackBarReading.ValueChanged -=
					new EventHandler(this.TrackBarReading_ValueChanged);
				TrackBarReading.Value = r_play_position;
				TrackBarReading.ValueChanged +=
					new EventHandler(this.TrackBarReading_ValueChanged);
				
				// At the end the position is reset and the click handler takes its stop branch,
				// because is_r_playing is still true. The Value = 0 assignment fires ValueChanged,
				// which writes 0 again.
				if(r_play_position == dur)
				{
					r_play_position = 0;
					TrackBarReading.Value = 0;
					ButtonPlayStopReading_Click(sender, e);
				}
			}

			// The BGM path mirrors the narration path with its own bar, position and player.
			if(is_b_playing &&
				bgm_audio.MediaGetStatus() != AudioManager.Status.PAUSED)
			{
				b_play_position = (int)bgm_audio.MediaGetPosition();
				int dur = (int)bgm_audio.MediaGetDuration();

				if(dur > TrackBarBgm.Maximum)
					dur = TrackBarBgm.Maximum;

				if(b_play_position < 0)
					b_play_position = 0;

				if(b_play_position > dur)
					b_play_position = dur;
				
				TrackBarBgm.ValueChanged -=
					new EventHandler(this.TrackBarBgm_ValueChanged);
				TrackBarBgm.Value = b_play_position;
				TrackBarBgm.ValueChanged +=
					new EventHandler(this.TrackBarBgm_ValueChanged);

				if(b_play_position == dur)
				{
					b_play_position = 0;
					TrackBarBgm.Value = 0;
					ButtonPlayStopBgm_Click(sender, e);
				}
			}
		}

		private void TrackBarReading_MouseDown(
			object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Pausing lets Timer_Tick leave the bar alone while it is dragged; ValueChanged tracks
			// the new position.
			if(is_r_playing)
				reading_audio.MediaPause();
		}

		private void TrackBarReading_MouseUp(
			object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(is_closed)
				return;

			// Dropping the thumb at 0 stops playback if it is running and never starts it.
			if(TrackBarReading.Value == 0)
			{
				if(is_r_playing)
					ButtonPlayStopReading_Click(sender, e);

				return;
			}

			// While playing, playback resumes from the position dragged to. When stopped, the
			// click handler starts playback from that same position.
			if(is_r_playing)
				reading_audio.MediaPlay(r_play_position);
			else
				ButtonPlayStopReading_Click(sender, e);
		}

		private void TrackBarReading_ValueChanged(object sender, System.EventArgs e)
		{
			// 再生位置
			r_play_position = TrackBarReading.Value;
		}

		private void TrackBarBgm_MouseDown(
			object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// The BGM seek bar behaves the same as the narration bar.
			if(is_b_playing)
				bgm_audio.MediaPause();
		}

		private void TrackBarBgm_MouseUp(
			object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(is_closed)
				return;

			if(TrackBarBgm.Value == 0)
			{
				if(is_b_playing)
					ButtonPlayStopBgm_Click(sender, e);
				
				return;
			}
			
			if(is_b_playing)
				bgm_audio.MediaPlay(b_play_position);
			else
				ButtonPlayStopBgm_Click(sender, e);
		}

		private void TrackBarBgm_ValueChanged(object sender, System.EventArgs e)
		{
			// 再生位置
			b_play_position = TrackBarBgm.Value;
		}

		private void PanelStage_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// ドラッグ開始
			this.is_drag = true;
			// Any mouse button starts a drag. The start point is the reference for the first
			// delta.
			this.drag_old_x = e.X;
			this.drag_old_y = e.Y;
		}
		
		private void PanelStage_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(is_drag == false || is_loaded == false)
				return;

			// Deltas are measured from the previous move, and the reference point updates on every
			// move. Only a left-button drag changes the camera, and nothing happens until the
			// stage is drawable.
			int dx = e.X - drag_old_x;
			drag_old_x = e.X;
			int dy = e.Y - drag_old_y;
			drag_old_y = e.Y;
			
			// 通常
			if(e.Button == MouseButtons.Left)
				this.camera.Update(dx, dy);
		}

		private void PanelStage_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// ドラッグ終了
			is_drag = false;
		}

		private void TrackBarVolumeReading_Scroll(object sender, System.EventArgs e)
		{
			// The new volume is stored in the project and the project is marked edited even when
			// nothing is playing. It is applied live only while media is open.
			project.sound.reading_volume = TrackBarVolumeReading.Value;
			project.is_edited = true;
			
			if(!reading_audio.MediaIsPlayable())
				return;

			reading_audio.MediaSetVolume(project.sound.reading_volume);
		}

		private void TrackBarVolumeBgm_Scroll(object sender, System.EventArgs e)
		{
			// BGM volume follows the same rule: it is stored and marked edited, then applied only
			// when bgm_audio has media open.
			project.sound.bgm_volume = TrackBarVolumeBgm.Value;
			project.is_edited = true;

			if(!bgm_audio.MediaIsPlayable())
				return;

			bgm_audio.MediaSetVolume(project.sound.bgm_volume);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。
		/// このメソッドの内容をコード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormAudio));
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.TextBoxInfoBgm = new System.Windows.Forms.TextBox();
			this.panel12 = new System.Windows.Forms.Panel();
			this.label3 = new System.Windows.Forms.Label();
			this.panel11 = new System.Windows.Forms.Panel();
			this.ButtonPlayStopBgm = new System.Windows.Forms.Button();
			this.ImageListPlayStop = new System.Windows.Forms.ImageList(this.components);
			this.TrackBarBgm = new System.Windows.Forms.TrackBar();
			this.panel7 = new System.Windows.Forms.Panel();
			this.TextBoxBgm = new System.Windows.Forms.TextBox();
			this.panel8 = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.panel10 = new System.Windows.Forms.Panel();
			this.ButtonBgm = new System.Windows.Forms.Button();
			this.panel6 = new System.Windows.Forms.Panel();
			this.TextBoxInfoReading = new System.Windows.Forms.TextBox();
			this.panel5 = new System.Windows.Forms.Panel();
			this.label2 = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.ButtonPlayStopReading = new System.Windows.Forms.Button();
			this.TrackBarReading = new System.Windows.Forms.TrackBar();
			this.panel3 = new System.Windows.Forms.Panel();
			this.TextBoxReading = new System.Windows.Forms.TextBox();
			this.panel9 = new System.Windows.Forms.Panel();
			this.label8 = new System.Windows.Forms.Label();
			this.panel4 = new System.Windows.Forms.Panel();
			this.ButtonReading = new System.Windows.Forms.Button();
			this.Timer = new System.Windows.Forms.Timer(this.components);
			this.OpenFileDialogReading = new System.Windows.Forms.OpenFileDialog();
			this.OpenFileDialogBgm = new System.Windows.Forms.OpenFileDialog();
			this.PanelPreviewArea = new System.Windows.Forms.Panel();
			this.GroupBoxPreviewArea = new System.Windows.Forms.GroupBox();
			this.panel2 = new System.Windows.Forms.Panel();
			this.label5 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.PanelStage = new AudioNovelMaker.DoubleBufferedPanel();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.label13 = new System.Windows.Forms.Label();
			this.label14 = new System.Windows.Forms.Label();
			this.label15 = new System.Windows.Forms.Label();
			this.label12 = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.label10 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.TrackBarVolumeBgm = new System.Windows.Forms.TrackBar();
			this.label4 = new System.Windows.Forms.Label();
			this.TrackBarVolumeReading = new System.Windows.Forms.TrackBar();
			this.panel13 = new System.Windows.Forms.Panel();
			this.ToolTipMain = new System.Windows.Forms.ToolTip(this.components);
			this.TimerRender = new System.Windows.Forms.Timer(this.components);
			this.groupBox1.SuspendLayout();
			this.panel11.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.TrackBarBgm)).BeginInit();
			this.panel7.SuspendLayout();
			this.panel10.SuspendLayout();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.TrackBarReading)).BeginInit();
			this.panel3.SuspendLayout();
			this.panel4.SuspendLayout();
			this.PanelPreviewArea.SuspendLayout();
			this.GroupBoxPreviewArea.SuspendLayout();
			this.panel2.SuspendLayout();
			this.groupBox2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.TrackBarVolumeBgm)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.TrackBarVolumeReading)).BeginInit();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.TextBoxInfoBgm);
			this.groupBox1.Controls.Add(this.panel12);
			this.groupBox1.Controls.Add(this.label3);
			this.groupBox1.Controls.Add(this.panel11);
			this.groupBox1.Controls.Add(this.panel7);
			this.groupBox1.Controls.Add(this.panel6);
			this.groupBox1.Controls.Add(this.TextBoxInfoReading);
			this.groupBox1.Controls.Add(this.panel5);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.panel1);
			this.groupBox1.Controls.Add(this.panel3);
			this.groupBox1.Dock = System.Windows.Forms.DockStyle.Top;
			this.groupBox1.Location = new System.Drawing.Point(376, 12);
			this.groupBox1.Margin = new System.Windows.Forms.Padding(0, 0, 0, 20);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Padding = new System.Windows.Forms.Padding(16);
			this.groupBox1.Size = new System.Drawing.Size(542, 408);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "サウンド指定";
			// 
			// TextBoxInfoBgm
			// 
			this.TextBoxInfoBgm.BackColor = System.Drawing.Color.White;
			this.TextBoxInfoBgm.Dock = System.Windows.Forms.DockStyle.Fill;
			this.TextBoxInfoBgm.Location = new System.Drawing.Point(16, 322);
			this.TextBoxInfoBgm.Multiline = true;
			this.TextBoxInfoBgm.Name = "TextBoxInfoBgm";
			this.TextBoxInfoBgm.ReadOnly = true;
			this.TextBoxInfoBgm.Size = new System.Drawing.Size(510, 70);
			this.TextBoxInfoBgm.TabIndex = 1;
			// 
			// panel12
			// 
			this.panel12.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel12.Location = new System.Drawing.Point(16, 318);
			this.panel12.Name = "panel12";
			this.panel12.Size = new System.Drawing.Size(510, 4);
			this.panel12.TabIndex = 34;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Dock = System.Windows.Forms.DockStyle.Top;
			this.label3.Location = new System.Drawing.Point(16, 306);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(63, 12);
			this.label3.TabIndex = 33;
			this.label3.Text = "ファイル情報";
			// 
			// panel11
			// 
			this.panel11.Controls.Add(this.ButtonPlayStopBgm);
			this.panel11.Controls.Add(this.TrackBarBgm);
			this.panel11.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel11.Location = new System.Drawing.Point(16, 263);
			this.panel11.Name = "panel11";
			this.panel11.Size = new System.Drawing.Size(510, 43);
			this.panel11.TabIndex = 32;
			// 
			// ButtonPlayStopBgm
			// 
			this.ButtonPlayStopBgm.ImageIndex = 0;
			this.ButtonPlayStopBgm.ImageList = this.ImageListPlayStop;
			this.ButtonPlayStopBgm.Location = new System.Drawing.Point(0, 0);
			this.ButtonPlayStopBgm.Name = "ButtonPlayStopBgm";
			this.ButtonPlayStopBgm.Size = new System.Drawing.Size(40, 25);
			this.ButtonPlayStopBgm.TabIndex = 0;
			this.ButtonPlayStopBgm.UseVisualStyleBackColor = true;
			this.ButtonPlayStopBgm.Click += new System.EventHandler(this.ButtonPlayStopBgm_Click);
			// 
			// ImageListPlayStop
			// 
			this.ImageListPlayStop.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListPlayStop.ImageStream")));
			this.ImageListPlayStop.TransparentColor = System.Drawing.Color.Transparent;
			this.ImageListPlayStop.Images.SetKeyName(0, "21_再生一時停止.png");
			this.ImageListPlayStop.Images.SetKeyName(1, "22_停止.png");
			// 
			// TrackBarBgm
			// 
			this.TrackBarBgm.AutoSize = false;
			this.TrackBarBgm.Location = new System.Drawing.Point(46, 0);
			this.TrackBarBgm.Name = "TrackBarBgm";
			this.TrackBarBgm.Size = new System.Drawing.Size(300, 31);
			this.TrackBarBgm.TabIndex = 1;
			this.TrackBarBgm.TickFrequency = 0;
			this.TrackBarBgm.ValueChanged += new System.EventHandler(this.TrackBarBgm_ValueChanged);
			this.TrackBarBgm.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TrackBarBgm_MouseDown);
			this.TrackBarBgm.MouseUp += new System.Windows.Forms.MouseEventHandler(this.TrackBarBgm_MouseUp);
			// 
			// panel7
			// 
			this.panel7.Controls.Add(this.TextBoxBgm);
			this.panel7.Controls.Add(this.panel8);
			this.panel7.Controls.Add(this.label1);
			this.panel7.Controls.Add(this.panel10);
			this.panel7.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel7.Location = new System.Drawing.Point(16, 216);
			this.panel7.Name = "panel7";
			this.panel7.Size = new System.Drawing.Size(510, 47);
			this.panel7.TabIndex = 31;
			// 
			// TextBoxBgm
			// 
			this.TextBoxBgm.BackColor = System.Drawing.Color.White;
			this.TextBoxBgm.Dock = System.Windows.Forms.DockStyle.Top;
			this.TextBoxBgm.Location = new System.Drawing.Point(0, 16);
			this.TextBoxBgm.Margin = new System.Windows.Forms.Padding(3, 3, 3, 20);
			this.TextBoxBgm.Name = "TextBoxBgm";
			this.TextBoxBgm.ReadOnly = true;
			this.TextBoxBgm.Size = new System.Drawing.Size(464, 19);
			this.TextBoxBgm.TabIndex = 0;
			// 
			// panel8
			// 
			this.panel8.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel8.Location = new System.Drawing.Point(0, 12);
			this.panel8.Name = "panel8";
			this.panel8.Size = new System.Drawing.Size(464, 4);
			this.panel8.TabIndex = 27;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Dock = System.Windows.Forms.DockStyle.Top;
			this.label1.Location = new System.Drawing.Point(0, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(68, 12);
			this.label1.TabIndex = 5;
			this.label1.Text = "BGM ファイル";
			// 
			// panel10
			// 
			this.panel10.Controls.Add(this.ButtonBgm);
			this.panel10.Dock = System.Windows.Forms.DockStyle.Right;
			this.panel10.Location = new System.Drawing.Point(464, 0);
			this.panel10.Name = "panel10";
			this.panel10.Size = new System.Drawing.Size(46, 47);
			this.panel10.TabIndex = 17;
			// 
			// ButtonBgm
			// 
			this.ButtonBgm.Image = global::SoundNovelLiner.Properties.Resources.bt_016;
			this.ButtonBgm.Location = new System.Drawing.Point(6, 13);
			this.ButtonBgm.Name = "ButtonBgm";
			this.ButtonBgm.Size = new System.Drawing.Size(40, 25);
			this.ButtonBgm.TabIndex = 0;
			this.ButtonBgm.UseVisualStyleBackColor = true;
			this.ButtonBgm.Click += new System.EventHandler(this.ButtonBgm_Click);
			// 
			// panel6
			// 
			this.panel6.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel6.Location = new System.Drawing.Point(16, 204);
			this.panel6.Name = "panel6";
			this.panel6.Size = new System.Drawing.Size(510, 12);
			this.panel6.TabIndex = 30;
			// 
			// TextBoxInfoReading
			// 
			this.TextBoxInfoReading.BackColor = System.Drawing.Color.White;
			this.TextBoxInfoReading.Dock = System.Windows.Forms.DockStyle.Top;
			this.TextBoxInfoReading.Location = new System.Drawing.Point(16, 134);
			this.TextBoxInfoReading.Multiline = true;
			this.TextBoxInfoReading.Name = "TextBoxInfoReading";
			this.TextBoxInfoReading.ReadOnly = true;
			this.TextBoxInfoReading.Size = new System.Drawing.Size(510, 70);
			this.TextBoxInfoReading.TabIndex = 0;
			// 
			// panel5
			// 
			this.panel5.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel5.Location = new System.Drawing.Point(16, 130);
			this.panel5.Name = "panel5";
			this.panel5.Size = new System.Drawing.Size(510, 4);
			this.panel5.TabIndex = 29;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Dock = System.Windows.Forms.DockStyle.Top;
			this.label2.Location = new System.Drawing.Point(16, 118);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(63, 12);
			this.label2.TabIndex = 19;
			this.label2.Text = "ファイル情報";
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.ButtonPlayStopReading);
			this.panel1.Controls.Add(this.TrackBarReading);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(16, 75);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(510, 43);
			this.panel1.TabIndex = 28;
			// 
			// ButtonPlayStopReading
			// 
			this.ButtonPlayStopReading.ImageIndex = 0;
			this.ButtonPlayStopReading.ImageList = this.ImageListPlayStop;
			this.ButtonPlayStopReading.Location = new System.Drawing.Point(0, 0);
			this.ButtonPlayStopReading.Name = "ButtonPlayStopReading";
			this.ButtonPlayStopReading.Size = new System.Drawing.Size(40, 25);
			this.ButtonPlayStopReading.TabIndex = 0;
			this.ButtonPlayStopReading.UseVisualStyleBackColor = true;
			this.ButtonPlayStopReading.Click += new System.EventHandler(this.ButtonPlayStopReading_Click);
			// 
			// TrackBarReading
			// 
			this.TrackBarReading.AutoSize = false;
			this.TrackBarReading.Location = new System.Drawing.Point(46, 0);
			this.TrackBarReading.Name = "TrackBarReading";
			this.TrackBarReading.Size = new System.Drawing.Size(300, 31);
			this.TrackBarReading.TabIndex = 1;
			this.TrackBarReading.TickFrequency = 0;
			this.TrackBarReading.ValueChanged += new System.EventHandler(this.TrackBarReading_ValueChanged);
			this.TrackBarReading.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TrackBarReading_MouseDown);
			this.TrackBarReading.MouseUp += new System.Windows.Forms.MouseEventHandler(this.TrackBarReading_MouseUp);
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this.TextBoxReading);
			this.panel3.Controls.Add(this.panel9);
			this.panel3.Controls.Add(this.label8);
			this.panel3.Controls.Add(this.panel4);
			this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel3.Location = new System.Drawing.Point(16, 28);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(510, 47);
			this.panel3.TabIndex = 22;
			// 
			// TextBoxReading
			// 
			this.TextBoxReading.BackColor = System.Drawing.Color.White;
			this.TextBoxReading.Dock = System.Windows.Forms.DockStyle.Top;
			this.TextBoxReading.Location = new System.Drawing.Point(0, 16);
			this.TextBoxReading.Margin = new System.Windows.Forms.Padding(3, 3, 3, 20);
			this.TextBoxReading.Name = "TextBoxReading";
			this.TextBoxReading.ReadOnly = true;
			this.TextBoxReading.Size = new System.Drawing.Size(464, 19);
			this.TextBoxReading.TabIndex = 0;
			// 
			// panel9
			// 
			this.panel9.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel9.Location = new System.Drawing.Point(0, 12);
			this.panel9.Name = "panel9";
			this.panel9.Size = new System.Drawing.Size(464, 4);
			this.panel9.TabIndex = 27;
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Dock = System.Windows.Forms.DockStyle.Top;
			this.label8.Location = new System.Drawing.Point(0, 0);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(63, 12);
			this.label8.TabIndex = 5;
			this.label8.Text = "朗読ファイル";
			// 
			// panel4
			// 
			this.panel4.Controls.Add(this.ButtonReading);
			this.panel4.Dock = System.Windows.Forms.DockStyle.Right;
			this.panel4.Location = new System.Drawing.Point(464, 0);
			this.panel4.Name = "panel4";
			this.panel4.Size = new System.Drawing.Size(46, 47);
			this.panel4.TabIndex = 17;
			// 
			// ButtonReading
			// 
			this.ButtonReading.Image = global::SoundNovelLiner.Properties.Resources.bt_016;
			this.ButtonReading.Location = new System.Drawing.Point(6, 13);
			this.ButtonReading.Name = "ButtonReading";
			this.ButtonReading.Size = new System.Drawing.Size(40, 25);
			this.ButtonReading.TabIndex = 0;
			this.ButtonReading.UseVisualStyleBackColor = true;
			this.ButtonReading.Click += new System.EventHandler(this.ButtonReading_Click);
			// 
			// Timer
			// 
			this.Timer.Tick += new System.EventHandler(this.Timer_Tick);
			// 
			// OpenFileDialogReading
			// 
			this.OpenFileDialogReading.DefaultExt = "mp3";
			this.OpenFileDialogReading.Filter = "mp3ファイル, よみキャラ音声ファイル(*.mp3; *.sound)|*.mp3; *.sound|全てのファイル(*.*)" +
    "|*.*";
			this.OpenFileDialogReading.Title = "朗読音声ファイルの読み込み";
			// 
			// OpenFileDialogBgm
			// 
			this.OpenFileDialogBgm.DefaultExt = "mp3";
			this.OpenFileDialogBgm.Filter = "mp3ファイル, よみキャラ音声ファイル(*.mp3; *.sound)|*.mp3; *.sound|全てのファイル(*.*)" +
    "|*.*";
			this.OpenFileDialogBgm.Title = "BGMファイルの読み込み";
			// 
			// PanelPreviewArea
			// 
			this.PanelPreviewArea.Controls.Add(this.GroupBoxPreviewArea);
			this.PanelPreviewArea.Dock = System.Windows.Forms.DockStyle.Left;
			this.PanelPreviewArea.Location = new System.Drawing.Point(12, 12);
			this.PanelPreviewArea.Name = "PanelPreviewArea";
			this.PanelPreviewArea.Size = new System.Drawing.Size(364, 616);
			this.PanelPreviewArea.TabIndex = 17;
			// 
			// GroupBoxPreviewArea
			// 
			this.GroupBoxPreviewArea.Controls.Add(this.panel2);
			this.GroupBoxPreviewArea.Controls.Add(this.PanelStage);
			this.GroupBoxPreviewArea.Location = new System.Drawing.Point(0, 0);
			this.GroupBoxPreviewArea.Margin = new System.Windows.Forms.Padding(0);
			this.GroupBoxPreviewArea.Name = "GroupBoxPreviewArea";
			this.GroupBoxPreviewArea.Padding = new System.Windows.Forms.Padding(16);
			this.GroupBoxPreviewArea.Size = new System.Drawing.Size(352, 590);
			this.GroupBoxPreviewArea.TabIndex = 0;
			this.GroupBoxPreviewArea.TabStop = false;
			this.GroupBoxPreviewArea.Text = "プレビュー";
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.label5);
			this.panel2.Controls.Add(this.label6);
			this.panel2.Controls.Add(this.label7);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel2.Location = new System.Drawing.Point(16, 508);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(320, 66);
			this.panel2.TabIndex = 1;
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(3, 52);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(159, 12);
			this.label5.TabIndex = 2;
			this.label5.Text = "前後移動：Control+上下ドラッグ";
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(3, 36);
			this.label6.Margin = new System.Windows.Forms.Padding(3, 0, 3, 4);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(146, 12);
			this.label6.TabIndex = 1;
			this.label6.Text = "上下移動：Shift+上下ドラッグ";
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(3, 20);
			this.label7.Margin = new System.Windows.Forms.Padding(3, 0, 3, 4);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(116, 12);
			this.label7.TabIndex = 0;
			this.label7.Text = "回転：上下左右ドラッグ";
			// 
			// PanelStage
			// 
			this.PanelStage.BackColor = System.Drawing.Color.Black;
			this.PanelStage.Dock = System.Windows.Forms.DockStyle.Top;
			this.PanelStage.Location = new System.Drawing.Point(16, 28);
			this.PanelStage.Margin = new System.Windows.Forms.Padding(0, 0, 0, 20);
			this.PanelStage.Name = "PanelStage";
			this.PanelStage.Size = new System.Drawing.Size(320, 480);
			this.PanelStage.TabIndex = 0;
			this.PanelStage.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PanelStage_MouseMove);
			this.PanelStage.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PanelStage_MouseDown);
			this.PanelStage.MouseUp += new System.Windows.Forms.MouseEventHandler(this.PanelStage_MouseUp);
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.label13);
			this.groupBox2.Controls.Add(this.label14);
			this.groupBox2.Controls.Add(this.label15);
			this.groupBox2.Controls.Add(this.label12);
			this.groupBox2.Controls.Add(this.label11);
			this.groupBox2.Controls.Add(this.label10);
			this.groupBox2.Controls.Add(this.label9);
			this.groupBox2.Controls.Add(this.TrackBarVolumeBgm);
			this.groupBox2.Controls.Add(this.label4);
			this.groupBox2.Controls.Add(this.TrackBarVolumeReading);
			this.groupBox2.Dock = System.Windows.Forms.DockStyle.Top;
			this.groupBox2.Location = new System.Drawing.Point(376, 432);
			this.groupBox2.Margin = new System.Windows.Forms.Padding(0);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Padding = new System.Windows.Forms.Padding(16);
			this.groupBox2.Size = new System.Drawing.Size(542, 133);
			this.groupBox2.TabIndex = 1;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "ボリュームバランス";
			// 
			// label13
			// 
			this.label13.AutoSize = true;
			this.label13.Location = new System.Drawing.Point(433, 103);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(29, 12);
			this.label13.TabIndex = 42;
			this.label13.Text = "100%";
			// 
			// label14
			// 
			this.label14.AutoSize = true;
			this.label14.Location = new System.Drawing.Point(262, 103);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(23, 12);
			this.label14.TabIndex = 41;
			this.label14.Text = "50%";
			// 
			// label15
			// 
			this.label15.AutoSize = true;
			this.label15.Location = new System.Drawing.Point(83, 103);
			this.label15.Name = "label15";
			this.label15.Size = new System.Drawing.Size(17, 12);
			this.label15.TabIndex = 40;
			this.label15.Text = "0%";
			// 
			// label12
			// 
			this.label12.AutoSize = true;
			this.label12.Location = new System.Drawing.Point(433, 54);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(29, 12);
			this.label12.TabIndex = 39;
			this.label12.Text = "100%";
			// 
			// label11
			// 
			this.label11.AutoSize = true;
			this.label11.Location = new System.Drawing.Point(262, 54);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(23, 12);
			this.label11.TabIndex = 38;
			this.label11.Text = "50%";
			// 
			// label10
			// 
			this.label10.AutoSize = true;
			this.label10.Location = new System.Drawing.Point(83, 54);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(17, 12);
			this.label10.TabIndex = 37;
			this.label10.Text = "0%";
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.Location = new System.Drawing.Point(37, 76);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(30, 12);
			this.label9.TabIndex = 36;
			this.label9.Text = "BGM";
			// 
			// TrackBarVolumeBgm
			// 
			this.TrackBarVolumeBgm.AutoSize = false;
			this.TrackBarVolumeBgm.Location = new System.Drawing.Point(73, 69);
			this.TrackBarVolumeBgm.Maximum = 100;
			this.TrackBarVolumeBgm.Name = "TrackBarVolumeBgm";
			this.TrackBarVolumeBgm.Size = new System.Drawing.Size(400, 31);
			this.TrackBarVolumeBgm.TabIndex = 1;
			this.TrackBarVolumeBgm.TickFrequency = 50;
			this.TrackBarVolumeBgm.Value = 100;
			this.TrackBarVolumeBgm.Scroll += new System.EventHandler(this.TrackBarVolumeBgm_Scroll);
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(14, 28);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(53, 12);
			this.label4.TabIndex = 34;
			this.label4.Text = "朗読音声";
			// 
			// TrackBarVolumeReading
			// 
			this.TrackBarVolumeReading.AutoSize = false;
			this.TrackBarVolumeReading.Location = new System.Drawing.Point(73, 20);
			this.TrackBarVolumeReading.Maximum = 100;
			this.TrackBarVolumeReading.Name = "TrackBarVolumeReading";
			this.TrackBarVolumeReading.Size = new System.Drawing.Size(400, 31);
			this.TrackBarVolumeReading.TabIndex = 0;
			this.TrackBarVolumeReading.TickFrequency = 50;
			this.TrackBarVolumeReading.Value = 100;
			this.TrackBarVolumeReading.Scroll += new System.EventHandler(this.TrackBarVolumeReading_Scroll);
			// 
			// panel13
			// 
			this.panel13.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel13.Location = new System.Drawing.Point(376, 420);
			this.panel13.Name = "panel13";
			this.panel13.Size = new System.Drawing.Size(542, 12);
			this.panel13.TabIndex = 28;
			// 
			// ToolTipMain
			// 
			this.ToolTipMain.ShowAlways = true;
			// 
			// TimerRender
			// 
			this.TimerRender.Interval = 20;
			this.TimerRender.Tick += new System.EventHandler(this.TimerRender_Tick);
			// 
			// FormAudio
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(247)))), ((int)(((byte)(252)))));
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.panel13);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.PanelPreviewArea);
			this.Name = "FormAudio";
			this.Padding = new System.Windows.Forms.Padding(12);
			this.Size = new System.Drawing.Size(930, 640);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.panel11.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.TrackBarBgm)).EndInit();
			this.panel7.ResumeLayout(false);
			this.panel7.PerformLayout();
			this.panel10.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.TrackBarReading)).EndInit();
			this.panel3.ResumeLayout(false);
			this.panel3.PerformLayout();
			this.panel4.ResumeLayout(false);
			this.PanelPreviewArea.ResumeLayout(false);
			this.GroupBoxPreviewArea.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.panel2.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.TrackBarVolumeBgm)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.TrackBarVolumeReading)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
