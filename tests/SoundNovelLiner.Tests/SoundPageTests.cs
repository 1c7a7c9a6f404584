/*
 * Exercises the audio page of the main form and the MCI device behind its previews. Files are
 * loaded by handing a path over and calling the page's click handlers by name. The tests then read
 * the page's text boxes, buttons and seek bars, the project's reading and sound fields, and the
 * collected messages. Playback checks rely on Pump, which runs the window message loop so timer
 * ticks can move the seek bars while the test waits. Loading, encrypted .sound files, refused
 * files, preview play and seek, volume saving and the bare MciAudioManager are all covered.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace SoundNovelLiner.Tests
{
	public class SoundPageTests
	{
		/// <summary>
		/// Order matters here: the path is given first, and only then does the named handler run.
		/// </summary>
		static void Load(FormAudio page, string handler, string path)
		{
			Ui.Answer(new[] { path });
			Ui.Click(page, handler);
		}

		/// <summary>
		/// Checks done every 20 ms while Application.DoEvents processes pending window messages,
		/// including Windows Forms timer ticks, on this thread. It calls done() once more at the
		/// end, so false means the condition never held within ms milliseconds. With done fixed to
		/// false it is a plain pumped wait, used to show that a seek bar stands still.
		/// </summary>
		static bool Pump(Func<bool> done, int ms)
		{
			DateTime end = DateTime.Now.AddMilliseconds(ms);
			while (!done() && DateTime.Now < end)
			{
				Application.DoEvents();
				Thread.Sleep(20);
			}
			return done();
		}

		/// <summary>
		/// Left button, one click, at (10, 10) with a null sender; the drag tests set the seek bar
		/// value themselves between down and up.
		/// </summary>
		static void Mouse(FormAudio page, string handler)
		{
			Ui.Call(page, handler, null, new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0));
		}

		[Fact]
		public void LoadReadingShowsItsInfoAndEnablesPlayAndSeek()
		{
			Ui.Run(() =>
			{
				FormMain main = Ui.NewMain();
				FormAudio page = Ui.Page<FormAudio>(main, 2);
				// Play stays disabled until a reading is loaded.
				Assert.False(Ui.Get<Button>(page, "ButtonPlayStopReading").Enabled);
				string path = Ui.Copy("reading.mp3");
				Load(page, "ButtonReading_Click", path);

				Assert.Equal(path, Ui.Get<TextBox>(page, "TextBoxReading").Text);
				ProjectManager.SoundInfo info = main.project.reading.sound_info;
				string text = Ui.Get<TextBox>(page, "TextBoxInfoReading").Text;
				Assert.Contains("チャンネル数: " + info.channels, text);
				Assert.Contains("サンプリングレート: " + info.sampling_rate + "Hz", text);
				Assert.Contains("ビットレート: " + info.bit_rate + "KB/s", text);
				// The shown length is 7079 ms in hours:minutes:seconds'milliseconds form, the same
				// number the seek bar maximum takes in the other tests.
				Assert.Contains("再生時間: 00:00:07'079", text);
				Assert.True(info.channels > 0 && info.sampling_rate > 0 && info.bit_rate > 0);
				Assert.True(Ui.Get<Button>(page, "ButtonPlayStopReading").Enabled);
				Assert.True(Ui.Get<TrackBar>(page, "TrackBarReading").Enabled);
				// The seek bar range is the reading time in milliseconds.
				Assert.Equal((int)main.project.GetReadingTime(), Ui.Get<TrackBar>(page, "TrackBarReading").Maximum);
				Assert.Contains("*", main.Text);
				Ui.Close(main);
			});
		}

		[Fact]
		public void LoadEncryptedReadingGivesTheSameAsThePlainMp3()
		{
			Ui.Run(() =>
			{
				FormMain main = Ui.NewMain();
				FormAudio page = Ui.Page<FormAudio>(main, 2);
				string plain = Ui.Copy("reading.mp3");
				// The copy is renamed from .mp3 to .sound and then encrypted in place, with 0 as
				// the success result.
				string sound = Path.ChangeExtension(Ui.Copy("reading.mp3"), ".sound");
				File.Move(Path.ChangeExtension(sound, ".mp3"), sound);
				Assert.Equal(0, EXAudioManagerWrapper.EXAudio.EncryptMp3(sound));

				// The plain file is loaded first only to capture its info text for comparison with
				// the encrypted one.
				Load(page, "ButtonReading_Click", plain);
				string info = Ui.Get<TextBox>(page, "TextBoxInfoReading").Text;
				Load(page, "ButtonReading_Click", sound);

				Assert.Empty(Ui.messages);
				Assert.Equal(sound, Ui.Get<TextBox>(page, "TextBoxReading").Text);
				Assert.Equal(info, Ui.Get<TextBox>(page, "TextBoxInfoReading").Text);
				Assert.True(main.project.reading.is_encrypted);
				// The decrypted bytes held in memory must equal the plain MP3 byte for byte.
				Assert.Equal(File.ReadAllBytes(plain), main.project.reading.sound_data);
				Assert.True(Ui.Get<Button>(page, "ButtonPlayStopReading").Enabled);
				Assert.Equal(7079, Ui.Get<TrackBar>(page, "TrackBarReading").Maximum);
				Ui.Close(main);
			});
		}

		[Fact]
		public void ASoundThatDoesNotDecryptStaysWhereItWasAndNoDecryptedCopyIsLeft()
		{
			Ui.Run(() =>
			{
				FormMain main = Ui.NewMain();
				FormAudio page = Ui.Page<FormAudio>(main, 2);
				// Listing of the temp directory taken before any copy and compared at the end: no
				// file may be added to it during the test.
				string[] temp = Directory.GetFiles(Path.GetTempPath());
				string plain = Ui.Copy("reading.mp3");
				// Plain MP3 bytes under the .sound extension, so decryption cannot give a valid
				// sound: an open error follows, the file is kept and the reading is left unedited.
				string bad = Path.ChangeExtension(plain, ".sound");
				File.Copy(plain, bad);
				Load(page, "ButtonReading_Click", bad);
				Assert.Contains("が開けませんでした", Ui.messages[0]);
				Assert.True(File.Exists(bad));
				Assert.False(main.project.reading.is_edited);

				string bgm = Path.ChangeExtension(Ui.Copy("bgm.mp3"), ".sound");
				File.Move(Path.ChangeExtension(bgm, ".mp3"), bgm);
				Assert.Equal(0, EXAudioManagerWrapper.EXAudio.EncryptMp3(bgm));
				Load(page, "ButtonBgm_Click", bgm);
				ProjectManager.ProjectSoundEffect effect = new ProjectManager.ProjectSoundEffect();
				// The static loader reads the same encrypted BGM directly and succeeds too.
				Assert.True(ProjectManager.LoadSoundEffect(ref effect, bgm, true));
				Assert.True(main.project.sound.is_edited);
				// Only the message from the bad reading is present; the encrypted BGM adds none.
				Assert.Single(Ui.messages);
				Assert.Equal(temp, Directory.GetFiles(Path.GetTempPath()));
				Ui.Close(main);
			});
		}

		[Fact]
		public void ARefusedSoundKeepsTheLoadedReadingAndBgmThroughSaveAndReopen()
		{
			string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".ycproj");
			Ui.Run(() =>
			{
				FormMain main = Ui.NewMain();
				FormAudio page = Ui.Page<FormAudio>(main, 2);
				string voice = Ui.Copy("reading.mp3"), bgm = Ui.Copy("bgm.mp3");
				// Text content behind an .mp3 name, so it passes the extension check and must fail
				// on its content.
				string broken = Path.Combine(Path.GetDirectoryName(voice), "broken.mp3");
				File.WriteAllText(broken, "not a sound");
				Load(page, "ButtonReading_Click", voice);
				Load(page, "ButtonBgm_Click", bgm);
				Load(page, "ButtonReading_Click", broken);
				Load(page, "ButtonBgm_Click", broken);
				// Four messages after the four loads, the third carrying the not-supported-MP3
				// text; the play and stop below must add none.
				Assert.Equal(4, Ui.messages.Count);
				Assert.Contains("サポートしている音声ファイル(MP3)ではありません", Ui.messages[2]);
				// Play still works after the refusals, so the earlier reading stayed loaded.
				Ui.Click(page, "ButtonPlayStopReading_Click");
				Assert.True(Ui.Get<bool>(page, "is_r_playing"));
				Ui.Click(page, "ButtonPlayStopReading_Click");
				Assert.Equal(4, Ui.messages.Count);

				Ui.Answer(new[] { path });
				Ui.Click(main, "MenuItemSaveAs_Click");
				Ui.Close(main);
				main = Ui.NewMain();
				Ui.Answer(new[] { path });
				Ui.Click(main, "MenuItemOpen_Click");
				// After reopening, the reading path and its 7079 ms, the BGM bytes and its 1567 ms
				// all come from the first loads, not from the broken file.
				Assert.Equal(voice, main.project.reading.sound_name);
				Assert.Equal(7079, main.project.reading.sound_info.play_time);
				Assert.Equal(File.ReadAllBytes(bgm), main.project.sound.bgm_data);
				Assert.Equal(1567u, main.project.sound.bgm_time);
				Ui.Close(main);
			});
		}

		[Fact]
		public void LoadBgmShowsItsInfoAndEnablesPlayAndSeek()
		{
			Ui.Run(() =>
			{
				FormMain main = Ui.NewMain();
				FormAudio page = Ui.Page<FormAudio>(main, 2);
				string path = Ui.Copy("bgm.mp3");
				Load(page, "ButtonBgm_Click", path);

				Assert.Equal(path, Ui.Get<TextBox>(page, "TextBoxBgm").Text);
				// 1567 ms shows as 00:00:01'567 and is also the seek bar maximum.
				Assert.Contains("再生時間: 00:00:01'567", Ui.Get<TextBox>(page, "TextBoxInfoBgm").Text);
				Assert.True(Ui.Get<Button>(page, "ButtonPlayStopBgm").Enabled);
				Assert.Equal(1567, Ui.Get<TrackBar>(page, "TrackBarBgm").Maximum);
				Assert.Equal(path, main.project.sound.bgm_name);
				Ui.Close(main);
			});
		}

		[Fact]
		public void ReadingPreviewMovesTheSeekBarAndStopsWhenThePageIsLeft()
		{
			Ui.Run(() =>
			{
				FormMain main = Ui.NewMain();
				FormAudio page = Ui.Page<FormAudio>(main, 2);
				Load(page, "ButtonReading_Click", Ui.Copy("reading.mp3"));
				Button play = Ui.Get<Button>(page, "ButtonPlayStopReading");
				TrackBar bar = Ui.Get<TrackBar>(page, "TrackBarReading");
				// Two images: the button shows index 0 while stopped and index 1 while playing.
				Assert.Equal(2, Ui.Get<ImageList>(page, "ImageListPlayStop").Images.Count);

				Ui.Click(page, "ButtonPlayStopReading_Click");
				Assert.Equal(1, play.ImageIndex);
				Assert.NotNull(play.Image);
				// Waits up to 3 s for the tick to carry the bar past 300 ms.
				Assert.True(Pump(() => bar.Value >= 300, 3000));
				Ui.Click(page, "ButtonPlayStopReading_Click");
				Assert.Equal(0, play.ImageIndex);
				Assert.False(Ui.Get<bool>(page, "is_r_playing"));
				// The stop position is kept: 300 ms of pumping must not move the bar.
				int stopped = bar.Value;
				Pump(() => false, 300);
				Assert.Equal(stopped, bar.Value);

				Ui.Click(page, "ButtonPlayStopReading_Click");
				// Play resumes from the stopped position rather than from zero, so the bar must
				// pass stopped + 200.
				Assert.True(Pump(() => bar.Value > stopped + 200, 3000));
				// The file named by mci_reading_name exists while playing; leaving for the
				// subtitle page must stop playback and delete it.
				string temp = Ui.Get<string>(page, "mci_reading_name");
				Assert.True(File.Exists(temp));
				Ui.Page<FormSubtitle>(main, 3);
				Assert.False(Ui.Get<bool>(page, "is_r_playing"));
				Assert.False(File.Exists(temp));
				Ui.Close(main);
			});
		}

		[Fact]
		public void PreviewsPlayToTheEndAndReturnToZero()
		{
			Ui.Run(() =>
			{
				FormMain main = Ui.NewMain();
				FormAudio page = Ui.Page<FormAudio>(main, 2);
				Load(page, "ButtonBgm_Click", Ui.Copy("bgm.mp3"));
				Load(page, "ButtonReading_Click", Ui.Copy("reading.mp3"));
				TrackBar bgm = Ui.Get<TrackBar>(page, "TrackBarBgm");
				TrackBar reading = Ui.Get<TrackBar>(page, "TrackBarReading");

				Ui.Click(page, "ButtonPlayStopBgm_Click");
				Assert.Equal(1, Ui.Get<Button>(page, "ButtonPlayStopBgm").ImageIndex);
				Assert.True(Pump(() => bgm.Value > 0, 2000));
				// The 1567 ms BGM is given 4 s to finish; at its end the bar returns to 0, the
				// button to the stopped image, and Timer is disabled.
				Assert.True(Pump(() => !Ui.Get<bool>(page, "is_b_playing"), 4000));
				Assert.Equal(0, bgm.Value);
				Assert.Equal(0, Ui.Get<Button>(page, "ButtonPlayStopBgm").ImageIndex);
				Assert.False(Ui.Get<System.Windows.Forms.Timer>(page, "Timer").Enabled);

				// Starting 400 ms before the end keeps the reading run short; the bar must pass
				// Maximum - 300 before the end resets it to 0.
				reading.Value = reading.Maximum - 400;
				Ui.Click(page, "ButtonPlayStopReading_Click");
				Assert.True(Pump(() => reading.Value > reading.Maximum - 300, 2000));
				Assert.True(Pump(() => !Ui.Get<bool>(page, "is_r_playing"), 3000));
				Assert.Equal(0, reading.Value);
				Ui.Close(main);
			});
		}

		[Fact]
		public void DraggingTheSeekBarPlaysFromWhereItIsDropped()
		{
			Ui.Run(() =>
			{
				FormMain main = Ui.NewMain();
				FormAudio page = Ui.Page<FormAudio>(main, 2);
				Load(page, "ButtonReading_Click", Ui.Copy("reading.mp3"));
				TrackBar bar = Ui.Get<TrackBar>(page, "TrackBarReading");

				// stopped: dropping the thumb starts play there
				Mouse(page, "TrackBarReading_MouseDown");
				// The value is set between the down and up handlers, as a drag would leave it.
				bar.Value = 5000;
				Mouse(page, "TrackBarReading_MouseUp");
				Assert.True(Ui.Get<bool>(page, "is_r_playing"));
				Assert.True(Pump(() => bar.Value > 5100, 2000));
				// Up to 2 s of pumping after the drop at 5000 leaves the bar past 5100 and no
				// later than 6500, so play started at the drop.
				Assert.InRange(bar.Value, 5100, 6500);

				// playing: the tick leaves the dragged thumb alone, play goes on from the drop
				Mouse(page, "TrackBarReading_MouseDown");
				bar.Value = 1000;
				Pump(() => false, 300);
				// While the button is down the tick leaves Value at 1000, even though play goes
				// on.
				Assert.Equal(1000, bar.Value);
				Mouse(page, "TrackBarReading_MouseUp");
				Assert.True(Pump(() => bar.Value > 1100, 2000));
				// After the drop play continues from 1000, so the bar lies between 1100 and 2500.
				Assert.InRange(bar.Value, 1100, 2500);

				// dropping at 0 stops
				Mouse(page, "TrackBarReading_MouseDown");
				bar.Value = 0;
				Mouse(page, "TrackBarReading_MouseUp");
				Assert.False(Ui.Get<bool>(page, "is_r_playing"));
				Ui.Close(main);
			});
		}

		[Fact]
		public void VolumeSlidersAreSavedWithTheWorkAndMarkItEdited()
		{
			string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".ycproj");
			Ui.Run(() =>
			{
				FormMain main = Ui.NewMain();
				FormAudio page = Ui.Page<FormAudio>(main, 2);
				// Setting Value from code does not raise Scroll in Windows Forms, so each Scroll
				// handler is called explicitly.
				Ui.Get<TrackBar>(page, "TrackBarVolumeReading").Value = 30;
				Ui.Click(page, "TrackBarVolumeReading_Scroll");
				Ui.Get<TrackBar>(page, "TrackBarVolumeBgm").Value = 70;
				Ui.Click(page, "TrackBarVolumeBgm_Scroll");
				Assert.Equal(30, main.project.sound.reading_volume);
				Assert.Equal(70, main.project.sound.bgm_volume);
				Ui.Page<FormSubtitle>(main, 3);
				Assert.Contains("*", main.Text);

				Ui.Answer(new[] { path });
				Ui.Click(main, "MenuItemSaveAs_Click");
				// Saving clears the edited mark from the title.
				Assert.DoesNotContain("*", main.Text);
				Ui.Close(main);

				main = Ui.NewMain();
				Ui.Answer(new[] { path });
				Ui.Click(main, "MenuItemOpen_Click");
				Assert.Equal(30, main.project.sound.reading_volume);
				Assert.Equal(70, main.project.sound.bgm_volume);
				page = Ui.Page<FormAudio>(main, 2);
				// The reopened values reach both the project and the sliders once the audio page
				// is shown again.
				Assert.Equal(30, Ui.Get<TrackBar>(page, "TrackBarVolumeReading").Value);
				Assert.Equal(70, Ui.Get<TrackBar>(page, "TrackBarVolumeBgm").Value);
				Ui.Close(main);
			});
		}

		[Fact]
		public void FileThatIsNotMp3OrSoundGivesTheExtensionError()
		{
			string text = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".txt");
			File.WriteAllText(text, "x");
			Ui.Run(() =>
			{
				FormMain main = Ui.NewMain();
				FormAudio page = Ui.Page<FormAudio>(main, 2);
				Load(page, "ButtonReading_Click", text);
				Load(page, "ButtonBgm_Click", text);
				// Both buttons give the same extension message for .txt, and neither reading nor
				// sound is marked edited.
				Assert.Equal(new[] { "未対応の拡張子のため、読み込むことが出来ません。", "未対応の拡張子のため、読み込むことが出来ません。" }, Ui.messages.ToArray());
				Assert.False(main.project.reading.is_edited);
				Assert.False(main.project.sound.is_edited);
				Assert.False(Ui.Get<Button>(page, "ButtonPlayStopReading").Enabled);
				Ui.Close(main);
			});
		}

		[Fact]
		public void MciDeviceOpensOnlyFilesThereAndReportsTheReadingLength()
		{
			Ui.Run(() =>
			{
				// Cleared first because the exact list of messages is asserted below.
				Ui.messages.Clear();
				MciAudioManager audio = new MciAudioManager();
				// A missing file fails to open; the device then reports not playable, ERROR status
				// and a failed play, with a single device message for the whole sequence.
				Assert.False(audio.MediaOpen(Path.Combine(Ui.data, "missing.mp3"), "test"));
				Assert.False(audio.MediaIsPlayable());
				Assert.Equal(AudioManager.Status.ERROR, audio.MediaGetStatus());
				Assert.False(audio.MediaPlay(0));
				Assert.Equal(new[] { "サウンドデバイスが無効なため、音声が再生出来ません。" }, Ui.messages.ToArray());

				string path = Ui.Copy("reading.mp3");
				ProjectManager project = new ProjectManager();
				project.LoadReading(path, false);
				Assert.True(audio.MediaOpen(path, "test"));
				Assert.True(audio.MediaIsPlayable());
				// The duration from the device must equal the project's own reading time for the
				// same file, and a fresh open is stopped at position 0.
				Assert.Equal(project.GetReadingTime(), audio.MediaGetDuration());
				Assert.Equal(AudioManager.Status.STOP, audio.MediaGetStatus());
				Assert.Equal(0u, audio.MediaGetPosition());
				audio.MediaClose();
				Assert.False(audio.MediaIsPlayable());
				// Opening again under the same alias after MediaClose must succeed.
				Assert.True(audio.MediaOpen(path, "test"));
				audio.MediaClose();
			});
		}
	}
}
