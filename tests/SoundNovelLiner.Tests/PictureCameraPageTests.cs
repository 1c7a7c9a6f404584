/*
 * Drives the picture page and the camera page of a main window and checks the project fields, the
 * page controls and the shown scene description each action must produce. Picture writes blank
 * test images of any size in a format chosen by extension, and the size-limit tests are built on
 * it. The camera tests change values through sliders, text boxes, mouse drags and the page's
 * setters, and one test saves and reopens the work to show the values persist.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using MXViewManagerWrapper;
using Xunit;

namespace SoundNovelLiner.Tests
{
	public class PictureCameraPageTests
	{
		// A picture of the given size, written in the format its extension names.
		static string Picture(string name, int width, int height)
		{
			string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(dir);
			string path = Path.Combine(dir, name);
			// Any name that ends in neither .png nor .jpg is saved as BMP.
			ImageFormat format = name.EndsWith(".png") ? ImageFormat.Png : name.EndsWith(".jpg") ? ImageFormat.Jpeg : ImageFormat.Bmp;
			using (Bitmap bitmap = new Bitmap(width, height))
				bitmap.Save(path, format);
			return path;
		}

		static string Last()
		{
			return Ui.messages[Ui.messages.Count - 1];
		}

		[Fact]
		public void SetTitlePictureShowsPathThumbnailAndTitleLayer()
		{
			Ui.Run(() =>
			{
				FormMain main = Ui.NewMain();
				// The picture page is page index 4, and the camera page used later is index 1.
				FormPicture page = Ui.Page<FormPicture>(main, 4);
				string title = Picture("title.png", 64, 48);
				Ui.Answer(new[] { title });
				Ui.Click(page, "ButtonTitle_Click");
				Assert.Equal(title, Ui.Get<TextBox>(page, "TextBoxTitle").Text);
				Assert.Equal(64, Ui.Get<PictureBox>(page, "PictureBoxTitle").Image.Width);
				// The title is shown on layer 1 as picture 1, with its file name and size.
				Assert.Contains("layer 1: picture 1 title 64x48 alpha 255", Ui.Shown());

				// 1100 pixels wide is over the 1024 limit, so the picture is refused and the text
				// box keeps the previous title.
				Ui.Answer(new[] { Picture("huge.bmp", 1100, 10) });
				Ui.Click(page, "ButtonTitle_Click");
				Assert.Contains("読み込み可能な画像サイズは1024x1024までです", Last());
				Assert.Equal(title, Ui.Get<TextBox>(page, "TextBoxTitle").Text);

				// 600 pixels tall is over 512 but under 1024, so it only warns and is still loaded
				// and shown.
				string large = Picture("large.jpg", 10, 600);
				Ui.Answer(new[] { large });
				Ui.Click(page, "ButtonTitle_Click");
				Assert.Contains("推奨サイズは320x480です", Last());
				Assert.Equal(large, Ui.Get<TextBox>(page, "TextBoxTitle").Text);
				Assert.Contains("layer 1: picture 1 large 10x600 alpha 255", Ui.Shown());
				Ui.Close(main);
			});
		}

		[Fact]
		public void SetBackgroundPictureShowsPathThumbnailAndBackgroundLayer()
		{
			Ui.Run(() =>
			{
				FormMain main = Ui.NewMain();
				FormPicture page = Ui.Page<FormPicture>(main, 4);
				string bg = Picture("bg.bmp", 32, 40);
				Ui.Answer(new[] { bg });
				Ui.Click(page, "ButtonBg_Click");
				Assert.Equal(bg, Ui.Get<TextBox>(page, "TextBoxBg").Text);
				Assert.Equal(40, Ui.Get<PictureBox>(page, "PictureBoxBg").Image.Height);
				// The background goes to layer 0 as picture 2, and the title layer is hidden.
				Assert.Contains("layer 0: picture 2 bg 32x40 alpha 255", Ui.Shown());
				Assert.Contains("layer 1: hidden", Ui.Shown());
				Ui.Close(main);
			});
		}

		[Fact]
		public void PreviewButtonsSwitchBetweenTitleAndBackground()
		{
			Ui.Run(() =>
			{
				FormMain main = Ui.NewMain();
				FormPicture page = Ui.Page<FormPicture>(main, 4);
				// A title and then a background are chosen. The preview buttons must then switch
				// between showing layer 1 and showing layer 0 alone.
				Ui.Answer(new[] { Picture("t.png", 20, 30) }, new[] { Picture("b.png", 30, 20) });
				Ui.Click(page, "ButtonTitle_Click");
				Ui.Click(page, "ButtonBg_Click");
				Ui.Click(page, "ButtonTitlePreview_Click");
				Assert.Contains("layer 1: picture 1 t 20x30 alpha 255", Ui.Shown());
				Ui.Click(page, "ButtonBgPreview_Click");
				Assert.Contains("layer 0: picture 2 b 30x20 alpha 255", Ui.Shown());
				Assert.Contains("layer 1: hidden", Ui.Shown());
				Ui.Close(main);
			});
		}

		[Fact]
		public void AddSelectAndRemovePicturesKeepsSubtitleReferencesInStep()
		{
			Ui.Run(() =>
			{
				FormMain main = Ui.NewMain();
				FormPicture page = Ui.Page<FormPicture>(main, 4);
				ProjectManager project = main.project;
				// Four files chosen at once are added in order. In the shown scene, list pictures
				// are numbered from 3, so p1 is picture 3 and p3 is picture 5.
				Ui.Answer(new[] { Picture("p1.png", 8, 8), Picture("p2.bmp", 9, 9), Picture("p3.jpg", 10, 10), Picture("p4.png", 11, 11) });
				Ui.Click(page, "ButtonAddPicture_Click");
				ListView list = Ui.Get<ListView>(page, "ListViewPicture");
				Assert.Equal(4, list.Items.Count);
				Assert.Equal("p3.jpg", list.Items[2].Text);
				Assert.Contains("layer 0: picture 3 p1 8x8 alpha 255", Ui.Shown());

				list.SelectedItems.Clear();
				list.Items[2].Selected = true;
				Ui.Click(page, "ListViewPicture_SelectedIndexChanged");
				// Selecting list item 2 shows p3 in the thumbnail and on layer 0.
				Assert.Equal(10, Ui.Get<PictureBox>(page, "PictureBoxPicture").Image.Width);
				Assert.Contains("layer 0: picture 5 p3 10x10 alpha 255", Ui.Shown());

				// subtitle entries show pictures 0..3 (the first, -1, shows none)
				for (int i = 0; i < 4; i++)
				{
					ProjectManager.ProjectSubtitlePicture entry = new ProjectManager.ProjectSubtitlePicture();
					entry.picture_id = i;
					entry.top_time = (uint)(1000 * (i + 1));
					project.subtitle.pictures.Add(entry);
				}
				// Deleting pictures 1 and 3 drops the subtitle entries that used them (2000 and
				// 4000). Picture 2 is renumbered to 1 and keeps its time of 3000, and the existing
				// -1 entry at 0 is untouched.
				list.SelectedItems.Clear();
				list.Items[1].Selected = true;
				list.Items[3].Selected = true;
				Ui.Click(page, "ButtonDelPicture_Click");
				Assert.Equal(new[] { "p1.png", "p3.jpg" }, new[] { list.Items[0].Text, list.Items[1].Text });
				Assert.Equal(2, project.picture.pictures.Count);
				List<string> left = new List<string>();
				foreach (ProjectManager.ProjectSubtitlePicture entry in project.subtitle.pictures)
					left.Add(entry.picture_id + "@" + entry.top_time);
				Assert.Equal(new[] { "-1@0", "0@1000", "1@3000" }, left);
				Ui.Close(main);
			});
		}

		[Fact]
		public void MoreThanTwentyPicturesWarnAndSameNameReplacesInPlace()
		{
			Ui.Run(() =>
			{
				FormMain main = Ui.NewMain();
				FormPicture page = Ui.Page<FormPicture>(main, 4);
				string[] files = new string[20];
				for (int i = 0; i < files.Length; i++)
					files[i] = Picture("n" + i + ".png", 4, 4);
				Ui.Answer(files);
				Ui.Click(page, "ButtonAddPicture_Click");
				// Twenty pictures fit without a warning.
				Assert.Empty(Ui.messages);

				// A file with the same name as n3 replaces entry 3 in place, so the count stays 20
				// and the new width of 6 shows.
				Ui.Answer(new[] { Picture("n3.png", 6, 6) });
				Ui.Click(page, "ButtonAddPicture_Click");
				Assert.Empty(Ui.messages);
				Assert.Equal(20, main.project.picture.pictures.Count);
				Assert.Equal(6, ((ProjectManager.ProjectPictureElem)main.project.picture.pictures[3]).bitmap.Width);

				// The twenty-first picture triggers a warning but is still added.
				Ui.Answer(new[] { Picture("n20.png", 4, 4) });
				Ui.Click(page, "ButtonAddPicture_Click");
				Assert.Contains("20枚を超えました", Last());
				Assert.Equal(21, main.project.picture.pictures.Count);
				Ui.Close(main);
			});
		}

		[Fact]
		public void PictureSizeLimitsRefuseOver1024AndWarnOver512OnEitherSide()
		{
			Ui.Run(() =>
			{
				Ui.messages.Clear();
				// CheckPictureSize returns true only when it refuses a picture. A side over 512
				// only warns, and a side over 1024 refuses.
				Func<int, int, bool> check = (w, h) => { using (Bitmap b = new Bitmap(w, h)) return ProjectManager.CheckPictureSize(b, "x.png"); };
				Assert.False(check(512, 512));
				Assert.Empty(Ui.messages);
				Assert.False(check(513, 1));
				Assert.False(check(1, 1024));
				Assert.All(Ui.messages, m => Assert.Contains("推奨サイズ", m));
				Assert.True(check(1025, 1));
				Assert.True(check(1, 1025));
				Assert.Null(ProjectManager.LoadPicture(Picture("big.png", 1, 1025)));
				// The count is two warnings, two refusals and the refusal from LoadPicture, which
				// returns null for 1x1025.
				Assert.Equal(5, Ui.messages.Count);
				Assert.Contains("1024x1024まで", Last());
			});
		}

		[Fact]
		public void CameraPageSetsFacingHeightAndDistanceThatSurviveSaveAndReopen()
		{
			Ui.Run(() =>
			{
				// The rotation slider must be enabled here; the test below shows it disabled when
				// there is no character.
				FormMain main = Ui.Loaded();
				FormCamera page = Ui.Page<FormCamera>(main, 1);
				ProjectManager project = main.project;
				TrackBar rot = Ui.Get<TrackBar>(page, "TrackBarRotCharacter");
				Assert.True(rot.Enabled);
				rot.Value = 90;
				Ui.Click(page, "TrackBarRotCharacter_Scroll");
				Ui.Get<TrackBar>(page, "TrackBarZoomCamera").Value = 300;
				Ui.Click(page, "TrackBarZoomCamera_Scroll");
				TextBox height = Ui.Get<TextBox>(page, "TextBoxHeightCamera");
				height.Text = "120.5";
				Ui.Call(page, "TextBoxHeightCamera_Leave", height, EventArgs.Empty);
				// The slider shows the height truncated to 120, while the camera position keeps
				// 120.5.
				Assert.Equal(120, Ui.Get<TrackBar>(page, "TrackBarHeightCamera").Value);

				// a left drag 50 px to the right turns the character 5 degrees back
				Ui.Call(page, "PanelStage_MouseDown", null, new MouseEventArgs(MouseButtons.Left, 1, 100, 100, 0));
				// Each pixel of drag is 0.1 degree, subtracted from the angle: 50 px gives 5
				// degrees, so 90 becomes 85. The text box shows four decimals.
				MouseEventArgs to = new MouseEventArgs(MouseButtons.Left, 0, 150, 100, 0);
				Ui.Call(page, "PanelStage_MouseMove", null, to);
				Ui.Call(page, "PanelStage_MouseUp", null, to);
				Assert.Equal(85f, project.character.characters[0].rotation.y);
				Assert.Equal("85.0000", Ui.Get<TextBox>(page, "TextBoxRotCharacter").Text);
				Assert.Contains("track 0: rot x 0 y 85", Ui.Shown());
				// Track 4 is the camera, and its z is the zoom value negated, so 300 becomes -300.
				Assert.Contains("track 4: rot x 0 y 0, pos y 120.5 z -300", Ui.Shown());

				string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".ycproj");
				// The same path serves the Save As dialog and the Open dialog.
				Ui.Answer(new[] { file }, new[] { file });
				Ui.Click(main, "MenuItemSaveAs_Click");
				Ui.Click(main, "MenuItemNew_Click");
				Ui.Click(main, "MenuItemOpen_Click");
				project = main.project;
				// Opening a work replaces both the project and the page, so both are fetched
				// again.
				page = Ui.Get<FormCamera>(main, "page");
				Assert.False(project.is_edited);
				Assert.Equal(85f, project.character.characters[0].rotation.y);
				Assert.Equal(new[] { 120.5f, -300f }, new[] { project.setting.camera.position.y, project.setting.camera.position.z });
				Assert.Equal("300.0000", Ui.Get<TextBox>(page, "TextBoxZoomCamera").Text);
				Assert.Contains("track 4: rot x 0 y 0, pos y 120.5 z -300", Ui.Shown());
				Ui.Close(main);
			});
		}

		[Fact]
		public void CameraControlsAreDisabledWithoutACharacter()
		{
			Ui.Run(() =>
			{
				FormMain main = Ui.NewMain();
				FormCamera page = Ui.Page<FormCamera>(main, 1);
				// Every rotation, height and zoom control must be disabled, and building the page
				// must not mark the work edited.
				foreach (string name in new[] { "TrackBarRotCharacter", "TextBoxRotCharacter", "TrackBarHeightCamera", "TextBoxHeightCamera", "TrackBarZoomCamera", "TextBoxZoomCamera" })
					Assert.False(Ui.Get<Control>(page, name).Enabled, name);
				Assert.False(main.project.is_edited);
				Ui.Close(main);
			});
		}

		[Fact]
		public void CameraSettersWrapTheAngleAndKeepHeightAndDistanceInTheSliderRanges()
		{
			Ui.Run(() =>
			{
				FormMain main = Ui.Loaded();
				FormCamera page = Ui.Page<FormCamera>(main, 1);
				ProjectManager project = main.project;
				TextBox rot = Ui.Get<TextBox>(page, "TextBoxRotCharacter");
				// Sets the text, fires Leave and reads the rotation back. -90 wraps to 270 and 725
				// to 5 (725 minus 720), while text that is not a number leaves 5.
				Func<string, float> rot_text = text => { rot.Text = text; Ui.Call(page, "TextBoxRotCharacter_Leave", rot, null); return project.character.characters[0].rotation.y; };
				Assert.Equal(270f, rot_text("-90"));
				Assert.Equal(5f, rot_text("725"));
				Assert.Equal(5f, rot_text("abc"));
				// 5 minus 10 gives -5, which wraps to 355. Then 355 plus 15 gives 370, which wraps
				// to 10, and the slider follows.
				Ui.Call(page, "AddCharacterRotY", -10f);
				Assert.Equal(355f, project.character.characters[0].rotation.y);
				Ui.Call(page, "AddCharacterRotY", 15f);
				Assert.Equal(10f, project.character.characters[0].rotation.y);
				Assert.Equal(10, Ui.Get<TrackBar>(page, "TrackBarRotCharacter").Value);

				// Shift+drag: 0.1 per pixel on the height, clamped to -200..200
				Ui.Call(page, "AddCameraPosY", 5f);
				Assert.Equal(85f, project.setting.camera.position.y);
				// Heights are clamped to 200 above and -200 below, whether set by adding or by
				// setting directly.
				Ui.Call(page, "AddCameraPosY", 500f);
				Assert.Equal(200f, project.setting.camera.position.y);
				Ui.Call(page, "SetCameraPosY", -900f, true);
				Assert.Equal(-200f, project.setting.camera.position.y);

				// Ctrl+drag: dragging down brings the camera nearer, the distance stays in 100..400
				Ui.Call(page, "AddCameraPosZ", 10f);
				// z holds the distance negated. Adding moves the camera nearer, stopping at -100,
				// and SetCameraPosZ(5000) ends at -400, the far end.
				Assert.Equal(-240f, project.setting.camera.position.z);
				Ui.Call(page, "AddCameraPosZ", 1000f);
				Assert.Equal(-100f, project.setting.camera.position.z);
				Ui.Call(page, "SetCameraPosZ", 5000f, true);
				Assert.Equal(-400f, project.setting.camera.position.z);
				// Any of these setter calls marks the work edited.
				Assert.True(project.is_edited);
				Ui.Close(main);
			});
		}
	}
}
