/*
 * Drives the settings page of a fresh main form and checks the project behind it. Typed title,
 * creator and version mark the work edited and come back after save-as and reopen. The W384 radio
 * switches the screen mode and the size named once another page is shown. A lower noise border
 * after the load warning re-times the lines without raising a new message. Each test builds its
 * own main form and closes it before returning.
 */
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace SoundNovelLiner.Tests
{
	public class SettingPageTests
	{
		[Fact]
		public void TitleCreatorAndVersionComeBackAfterSaveAndReopen()
		{
			Ui.Run(() =>
			{
				FormMain main = Ui.NewMain();
				FormSetting page = Ui.Page<FormSetting>(main, 5);
				// Checked first so the asterisk asserted below can only come from the three text
				// edits.
				Assert.False(main.project.is_edited);
				Ui.Get<TextBox>(page, "TextBoxTitle").Text = "雨上がり";
				Ui.Get<TextBox>(page, "TextBoxCreator").Text = "作者";
				Ui.Get<TextBox>(page, "TextBoxVersion").Text = "2.0";
				Assert.Contains("*", main.Text);

				string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".ycproj");
				Ui.Answer(new[] { path });
				Ui.Click(main, "MenuItemSaveAs_Click");
				Assert.True(File.Exists(path));
				Ui.Close(main);

				// A second main form, so the values read back can only come from the saved file.
				main = Ui.NewMain();
				Ui.Answer(new[] { path });
				Ui.Click(main, "MenuItemOpen_Click");
				page = Ui.Page<FormSetting>(main, 5);
				Assert.Equal("雨上がり", Ui.Get<TextBox>(page, "TextBoxTitle").Text);
				Assert.Equal("作者", Ui.Get<TextBox>(page, "TextBoxCreator").Text);
				Assert.Equal("2.0", Ui.Get<TextBox>(page, "TextBoxVersion").Text);
				Ui.Close(main);
			});
		}

		[Fact]
		public void ScreenSizeSwitchRebuildsThePreviewsAtTheOtherSize()
		{
			Ui.Run(() =>
			{
				FormMain main = Ui.NewMain();
				main.project.LoadCharacter(Path.Combine(Ui.data, "character.ccr"), ProjectManager.ProjectCharacterID.ONE);
				Ui.Page<FormPicture>(main, 4);
				Assert.Contains("320x480", Ui.Shown());

				Ui.Get<RadioButton>(Ui.Page<FormSetting>(main, 5), "RadioButtonW384").Checked = true;
				Assert.Equal(ProjectManager.ProjectScreenModeID.W384xH512, main.project.screen_mode.mode_id);
				// The mode change clears is_drawable; the 384x512 check is made only after another
				// page has been shown.
				Assert.False(main.project.is_drawable);
				Ui.Page<FormCharacter>(main, 0);
				Assert.Contains("384x512", Ui.Shown());
				Ui.Close(main);
			});
		}

		[Fact]
		public void LoweringTheNoiseBorderAfterTheWarningGivesTheLinesTimes()
		{
			Ui.Run(() =>
			{
				FormMain main = Ui.NewMain();
				ProjectManager project = main.project;
				project.LoadReading(Path.Combine(Ui.data, "reading.mp3"), false);
				string text = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".txt");
				File.WriteAllText(text, "雨が止んだ。\n夜明けだった。\n窓を開けた。\n鳥が歌っていた。\n静かな朝だった。\n", Encoding.UTF8);
				project.LoadSubtitle(text);
				Assert.Contains(Ui.messages, m => m.Contains("ノイズとして扱う空白時間"));

				// Cleared so the empty check below sees only messages raised by the border change.
				Ui.messages.Clear();
				FormSetting page = Ui.Page<FormSetting>(main, 5);
				Ui.Get<NumericUpDown>(page, "NumericUpDownNoiseBorder").Value = 100;
				Assert.Equal(100u, project.setting.noise_border);
				Assert.Empty(Ui.messages);
				// Each line must start at or after the previous line's end and last at least 1 ms;
				// end starts at 0 for the first line.
				uint end = 0;
				foreach (ProjectManager.ProjectSubtitleLine line in project.subtitle.lines)
				{
					Assert.True(line.top_time >= end && line.end_time > line.top_time);
					end = line.end_time;
				}
				Ui.Close(main);
			});
		}
	}
}
