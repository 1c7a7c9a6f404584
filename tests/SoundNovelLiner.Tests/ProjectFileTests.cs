/*
 * Checks how works are created, saved, opened and partly imported through FormMain's file menu and
 * ProjectManager's load and save calls. Build loads every kind of material into a project from
 * copies in one temporary folder, so every section of a saved work has content. Labels and Lines
 * turn project contents into string arrays that can be compared across a save and reopen. Xml and
 * Blob open a saved .ycproj archive so its setting.xml sections and resource.dat blobs can be
 * compared between two saves. The last test checks reading analysis on a plain and an encrypted
 * sound file.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using EXAudioManagerWrapper;
using Ionic.Zip;
using Xunit;
using PM = SoundNovelLiner.ProjectManager;

namespace SoundNovelLiner.Tests
{
	public class ProjectFileTests
	{
		/// <summary>
		/// Text fixtures are written as Shift_JIS, the encoding LoadSubtitle is fed.
		/// </summary>
		static readonly Encoding sjis = Encoding.GetEncoding("shift_jis");

		/// <summary>A work holding every section, built through ProjectManager's own load calls; returns its folder.</summary>
		static string Build(ProjectManager project)
		{
			// Every fixture is copied next to the character file, so the whole work sits in one
			// folder, which the caller also uses for saving.
			string dir = Path.GetDirectoryName(Ui.Copy("character.ccr"));
			Func<string, string> at = name => Path.Combine(dir, name);
			foreach (string name in new[] { "motion.mxo", "reading.mp3", "bgm.mp3", "se1.mp3", "se2.mp3" })
				File.Copy(Path.Combine(Ui.data, name), at(name));
			File.WriteAllText(at("text.txt"), "今日は良い天気です。散歩に行きましょう。\r\n「こんにちは。元気？」と彼は言った。\r\nさようなら。\r\n", sjis);
			// The red channel goes 60, 120 and 180 for title, background and picture, so the
			// reopened extra picture must read 180.
			int shade = 0;
			foreach (string name in new[] { "title.png", "bg.png", "pic.png" })
				using (Bitmap bitmap = new Bitmap(32, 48))
				{
					using (Graphics g = Graphics.FromImage(bitmap))
						g.Clear(Color.FromArgb(255, shade += 60, 100, 200));
					bitmap.Save(at(name), ImageFormat.Png);
				}

			project.LoadCharacter(at("character.ccr"), PM.ProjectCharacterID.ONE);
			project.LoadMotion(at("motion.mxo"), PM.ProjectCharacterID.ONE, false);
			project.LoadReading(at("reading.mp3"), false);
			project.LoadBgm(at("bgm.mp3"), false);
			project.LoadSubtitle(at("text.txt"));
			project.LoadTitle(at("title.png"));
			project.LoadBackground(at("bg.png"));
			// as FormPicture and FormSoundEffect add them
			PM.ProjectPictureElem picture = new PM.ProjectPictureElem();
			// The extra picture is loaded through LoadPicture and added by hand.
			picture.picture_name = at("pic.png");
			picture.bitmap = PM.LoadPicture(picture.picture_name);
			project.picture.pictures.Add(picture);
			foreach (string name in new[] { "se1.mp3", "se2.mp3" })
			{
				PM.ProjectSoundEffect effect = new PM.ProjectSoundEffect();
				// LoadSoundEffect fills the effect through ref and must report success before the
				// effect is added.
				Assert.True(PM.LoadSoundEffect(ref effect, at(name), false));
				project.sound.effects.Add(effect);
			}
			return dir;
		}

		static string[] Labels(ProjectManager project)
		{
			// Label names of character ONE, in cabinet order.
			return project.GetCabinetLabelList(PM.ProjectCharacterID.ONE).Cast<PM.LabelInfo>().Select(x => x.label).ToArray();
		}

		static string[] Lines(ProjectManager project)
		{
			// Each line becomes text@top-end, so text and timing are compared together.
			return project.subtitle.lines.Cast<PM.ProjectSubtitleLine>().Select(x => x.line + "@" + x.top_time + "-" + x.end_time).ToArray();
		}

		static void AssertNoProgress()
		{
			Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), x => x is FormProgress);	// shown while it works, closed after
		}

		[Fact]
		public void NewWorkLoadsThePresetMotion()
		{
			Ui.Run(() =>
			{
				FormMain main = Ui.NewMain();
				main.project.is_edited = true;
				ProjectManager old = main.project;
				// Cancel at the unsaved-work question keeps the same project. No then discards it,
				// so two questions appear in all.
				Ui.Answer(DialogResult.Cancel);
				Ui.Click(main, "MenuItemNew_Click");
				Assert.Same(old, main.project);

				Ui.Answer(DialogResult.No);
				Ui.Click(main, "MenuItemNew_Click");
				Assert.NotSame(old, main.project);
				Assert.Equal(2, Ui.messages.Count);
				// A new work's first motion must be the preset one, with its three labels, and the
				// title must not be marked edited.
				PM.ProjectCharacterMotion motion = (PM.ProjectCharacterMotion)main.project.character.characters[0].motions[0];
				Assert.True(motion.is_preset);
				Assert.EndsWith("男女モーション.mxo", motion.motion_name);
				Assert.Equal(new[] { "立ち", "うなずき", "歩く" }, Labels(main.project));
				Assert.DoesNotContain("*", main.Text);

				// no preset motion where the installer put it: the code's own error, a work without motion
				main.setting.install_path = Path.GetDirectoryName(Ui.Copy("bgm.mp3")) + "\\";
				// With the install path pointed at a folder that has no preset, New must show the
				// preset error and leave the character's motion unedited.
				Ui.Click(main, "MenuItemNew_Click");
				Assert.Equal("プリセットアニメーション素材が読み込めませんでした。", Ui.messages[2]);
				Assert.False(main.project.character.characters[0].is_motion_edited);
				Ui.Close(main);
			});
		}

		[Fact]
		public void SaveAsThenOpenBringsTheWorkBack()
		{
			Ui.Run(() =>
			{
				FormMain main = Ui.NewMain();
				string dir = Build(main.project);
				ProjectManager before = main.project;
				PM.ProjectCharacterElem a = before.character.characters[0];
				string[] labels = Labels(before);
				string path = Path.Combine(dir, "作品.ycproj");
				// Snapshot of the temp folder, taken to show the saves leave no files behind.
				string[] temp = Directory.GetFiles(Path.GetTempPath());
				Ui.Answer(new[] { path });
				Ui.Click(main, "MenuItemSaveAs_Click");
				Ui.Click(main, "MenuItemSave_Click");
				AssertNoProgress();
				Assert.True(File.Exists(path));
				Assert.Equal(temp, Directory.GetFiles(Path.GetTempPath()));	// no archive or resource copy left behind
				Assert.StartsWith("作品.ycproj - ", main.Text);

				Ui.Click(main, "MenuItemNew_Click");
				Ui.Answer(new[] { path });
				Ui.Click(main, "MenuItemOpen_Click");
				AssertNoProgress();
				Assert.Empty(Ui.messages);
				ProjectManager after = main.project;
				PM.ProjectCharacterElem b = after.character.characters[0];
				Assert.NotSame(before, after);
				Assert.Equal(path, after.setting.project_name);
				Assert.False(after.is_edited);
				// The reopened work must start on the character page.
				Assert.IsType<FormCharacter>(Ui.Get<UserControl>(main, "page"));

				Assert.True(after.character.is_edited && b.is_motion_edited);
				Assert.Equal(a.ccr_data, b.ccr_data);
				Assert.Equal(labels, Labels(after));
				// Part counts per group must come back as 2, 3, 3 and 4.
				Assert.Equal(new[] { 2, 3, 3, 4 }, b.parts.Select(x => x.Count).ToArray());
				Assert.Equal(a.acce_select.ToArray(), b.acce_select.ToArray());
				Assert.Equal(before.reading.wave_data, after.reading.wave_data);
				Assert.Equal(before.reading.exist_data, after.reading.exist_data);
				Assert.Equal(Lines(before), Lines(after));
				Assert.Equal(before.sound.bgm_time, after.sound.bgm_time);
				// Effects are compared by name, data length and play time.
				Func<ProjectManager, string[]> effects = p => p.sound.effects.Cast<PM.ProjectSoundEffect>().Select(x => x.sound_name + x.sound_data.Length + "/" + x.sound_info.play_time).ToArray();
				Assert.Equal(effects(before), effects(after));
				Assert.Equal(before.picture.title.bitmap.GetPixel(3, 3), after.picture.title.bitmap.GetPixel(3, 3));
				Assert.Equal(before.picture.bg.bitmap.GetPixel(3, 3), after.picture.bg.bitmap.GetPixel(3, 3));
				// The extra picture's shade of 180 comes from Build.
				Assert.Equal(Color.FromArgb(255, 180, 100, 200), ((PM.ProjectPictureElem)after.picture.pictures[0]).bitmap.GetPixel(3, 3));
				Ui.Close(main);
			});
		}

		[Fact]
		public void OpeningAFileThatIsNotAWorkShowsTheErrorAndKeepsTheWork()
		{
			Ui.Run(() =>
			{
				FormMain main = Ui.NewMain();
				ProjectManager old = main.project;
				// text is a copy of motion.mxo, fake holds the same bytes under .ycproj, and gone
				// is never created.
				string text = Ui.Copy("motion.mxo"), fake = Path.ChangeExtension(text, ".ycproj"), gone = Path.ChangeExtension(text, ".gone.ycproj");
				File.Copy(text, fake);
				Ui.Answer(new[] { text });
				Ui.Click(main, "MenuItemOpen_Click");
				// An unsupported extension is refused before the file is read.
				Assert.Equal(new[] { "未対応の拡張子のため、読み込むことが出来ません。" }, Ui.messages);
				Assert.Same(old, main.project);

				// a .ycproj that is no zip, and a listed work that is gone
				Ui.Answer(new[] { fake });
				Ui.Click(main, "MenuItemOpen_Click");
				Assert.Equal("ファイル「" + fake + "」が開けませんでした。", Ui.messages[1]);
				AssertNoProgress();
				main.setting.AddRecentProjectEntry(gone);
				// Choosing a recent entry whose file is gone reports it and removes it from the
				// list.
				Ui.Call(main, "MenuItemRecentProject_Click", new ToolStripMenuItem(gone), EventArgs.Empty);
				Assert.Equal("ファイル「" + gone + "」が見つかりません。", Ui.messages[2]);
				Assert.DoesNotContain(gone, main.setting.GetRecentProjectEntry());

				Assert.Same(old, main.project);
				Assert.True(old.character.characters[0].is_motion_edited);
				Ui.Close(main);
			});
		}

		[Fact]
		public void OpenReadingSetChangesOnlyReadingTextAndTiming()
		{
			Ui.Run(() =>
			{
				// the other work: another reading and text, its own title, picture and borders
				ProjectManager other = new ProjectManager();
				string dir = Path.GetDirectoryName(Ui.Copy("bgm.mp3"));
				File.WriteAllText(Path.Combine(dir, "other.txt"), "おはよう。\r\n", sjis);
				// A border value the current work does not have, so its import can be seen.
				other.setting.space_border = 9;
				other.LoadReading(Path.Combine(dir, "bgm.mp3"), false);
				other.LoadSubtitle(Path.Combine(dir, "other.txt"));
				other.setting.project_title = "別の作品";
				other.sound.bgm_volume = 10;
				string path = Path.Combine(dir, "other.ycproj");
				other.SaveProject(path);

				FormMain main = Ui.NewMain();
				Build(main.project);
				ProjectManager work = main.project;
				work.subtitle.motions.Add(new PM.ProjectSubtitleMotion { motion_id = 1, top_time = 500 });
				// The handle, title bitmap and BGM data are kept to show the import leaves them
				// alone.
				IntPtr handle = work.character.characters[0].handle;
				Bitmap title = work.picture.title.bitmap;
				byte[] bgm = work.sound.bgm_data;
				Ui.Answer(new[] { path });
				Ui.Click(main, "MenuItemOpenReadingSet_Click");
				AssertNoProgress();
				Assert.Empty(Ui.messages);

				// Importing a reading set changes the open project in place and does not replace
				// it.
				Assert.Same(work, main.project);
				Assert.Equal(Path.Combine(dir, "bgm.mp3"), work.reading.sound_name);
				Assert.Equal(other.reading.wave_data, work.reading.wave_data);
				Assert.Equal(other.reading.exist_data, work.reading.exist_data);
				Assert.Equal(Lines(other), Lines(work));
				Assert.Equal(9u, work.setting.space_border);
				// Subtitle pictures go back to a single entry and subtitle motions are emptied,
				// since their timings belonged to the old reading.
				Assert.Single(work.subtitle.pictures);
				Assert.Empty(work.subtitle.motions);
				Assert.True(work.is_edited);

				// The other work's title and BGM volume are not taken over.
				Assert.Equal("Untitled", work.setting.project_title);
				Assert.Equal(100, work.sound.bgm_volume);
				Assert.Same(bgm, work.sound.bgm_data);
				Assert.Same(title, work.picture.title.bitmap);
				Assert.Equal(2, work.sound.effects.Count);
				Assert.Equal(handle, work.character.characters[0].handle);
				Assert.NotNull(Ui.Get<UserControl>(main, "page"));

				// a saved work without a reading empties it, and that is an edit
				string empty = Path.Combine(dir, "empty.ycproj");
				new ProjectManager().SaveProject(empty);
				work.is_edited = false;
				Ui.Answer(new[] { empty });
				Ui.Click(main, "MenuItemOpenReadingSet_Click");
				// The reading becomes unedited, yet the import itself counts as an edit, shown by
				// the title.
				Assert.False(work.reading.is_edited);
				Assert.Contains(" *", main.Text);
				Ui.Close(main);
			});
		}

		[Fact]
		public void SaveAsOfAnUneditedWorkIntoAMissingFolderFailsAndListsNothing()
		{
			Ui.Run(() =>
			{
				FormMain main = Ui.NewMain();
				// The random folder is never created, so the save has to fail.
				string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "作品.ycproj");
				Ui.Answer(new[] { path });
				Ui.Click(main, "MenuItemSaveAs_Click");
				Assert.Equal("作品ファイル「" + path + "」の保存に失敗しました。", Ui.messages[0]);
				Assert.DoesNotContain(path, main.setting.GetRecentProjectEntry());
				Ui.Close(main);
			});
		}

		[Fact]
		public void SavedWorkHeadsTheRecentListAndChoosingItOpensIt()
		{
			Ui.Run(() =>
			{
				FormMain main = Ui.NewMain();
				// An older entry exists, so the new save has to go ahead of it.
				main.setting.AddRecentProjectEntry(Path.Combine(Path.GetTempPath(), "older.ycproj"));
				main.project.setting.project_title = "最近の作品";
				main.project.is_edited = true;
				string path = Path.Combine(Path.GetDirectoryName(Ui.Copy("se2.mp3")), "recent.ycproj");
				Ui.Answer(new[] { path });
				// The work has no name yet, so Save asks for one.
				Ui.Click(main, "MenuItemSave_Click");	// an untitled work asks for a name
				Ui.Click(main, "MenuItemNew_Click");

				Ui.Call(main, "MenuItemFile_DropDownOpening", null, EventArgs.Empty);
				ToolStripMenuItem recent = Ui.Get<ToolStripMenuItem>(main, "MenuItemRecent");
				Assert.True(recent.Enabled);
				Assert.Equal(path, recent.DropDownItems[0].Text);
				Ui.Call(main, "MenuItemRecentProject_Click", recent.DropDownItems[0], EventArgs.Empty);
				Assert.Equal(path, main.project.setting.project_name);
				Assert.Equal("最近の作品", main.project.setting.project_title);
				Assert.Empty(Ui.messages);
				Ui.Close(main);

				// the list outlives the window
				FormMain again = Ui.NewMain();
				Assert.Equal(path, again.setting.GetRecentProjectEntry()[0]);
				Ui.Close(again);
			});
		}

		/// <summary>
		/// pos is "offset,length" into resource.dat.
		/// </summary>
		static byte[] Blob(byte[] resource, string pos)
		{
			string[] values = pos.Split(',');
			return resource.Skip(int.Parse(values[0])).Take(int.Parse(values[1])).ToArray();
		}

		static XElement Xml(string path, out byte[] resource)
		{
			using (ZipFile zip = ZipFile.Read(path))
			{
				MemoryStream xml = new MemoryStream(), dat = new MemoryStream();
				zip["setting.xml"].Extract(xml);
				zip["resource.dat"].Extract(dat);
				resource = dat.ToArray();
				// Extraction leaves the stream at its end, so it is rewound before parsing.
				xml.Position = 0;
				return XDocument.Load(xml).Root;
			}
		}

		[Fact]
		public void EverySectionOfSettingXmlComesBackAfterARoundTrip()
		{
			Ui.Run(() =>
			{
				Ui.messages.Clear();
				ProjectManager project = new ProjectManager();
				string dir = Build(project);
				// values the pages set, none of them defaults
				project.screen_mode.mode_id = PM.ProjectScreenModeID.W384xH512;
				project.setting.noise_border = 300;
				project.setting.project_title = "題名";
				project.setting.camera.rotation.y = -20.25f;
				project.sound.bgm_volume = 40;
				// The line is read, changed and stored back so the change reaches the list; the
				// same happens for the character below.
				PM.ProjectSubtitleLine line = (PM.ProjectSubtitleLine)project.subtitle.lines[1];
				line.reader_id = PM.ProjectReaderID.TWO;
				project.subtitle.lines[1] = line;
				project.subtitle.pictures.Add(new PM.ProjectSubtitlePicture { picture_id = 0, top_time = 1000, end_time = 3000 });
				project.subtitle.motions.Add(new PM.ProjectSubtitleMotion { motion_id = 2, top_time = 2030 });
				PM.ProjectCharacterElem elem = project.character.characters[0];
				elem.body_select = 2;
				elem.collisions[2].size = 77;
				elem.stand_events[1].rate = 50;
				elem.events[3][4] = new PM.ProjectCharacterEvent { label_id = 3, se_id = 2, rate = 30 };
				elem.reading_event_v.label_id = 4;
				project.character.characters[0] = elem;

				string first = Path.Combine(dir, "first.ycproj"), second = Path.Combine(dir, "second.ycproj");
				project.SaveProject(first);
				ProjectManager loaded = new ProjectManager();
				// The second file is saved from the reloaded project, so any field lost in loading
				// shows up as a difference.
				Assert.True(loaded.LoadProject(first, false));
				loaded.SaveProject(second);
				AssertNoProgress();
				Assert.Empty(Ui.messages);

				byte[] resource1, resource2;
				// Each section must match as text. Blob positions taken from the first file then
				// serve both files, which holds only because the sections match. Bitmaps are
				// compared with alpha masked off, and zero-length entries ending in ",0" are
				// skipped.
				XElement xml1 = Xml(first, out resource1), xml2 = Xml(second, out resource2);
				foreach (string name in new[] { "ScreenMode", "Setting", "Picture", "Sound", "Reading", "Subtitle", "Character" })
					Assert.Equal(xml1.Element(name).ToString(), xml2.Element(name).ToString());
				// blobs come back byte for byte, pictures (BMP through the platform's codec) pixel for pixel
				foreach (XAttribute attr in xml1.Descendants().Attributes().Where(x => x.Name.LocalName.EndsWith("_data") || x.Name.LocalName == "bitmap" || x.Name.LocalName == "icon_image"))
					if (attr.Name.LocalName.EndsWith("_data"))
						Assert.Equal(Blob(resource1, attr.Value), Blob(resource2, attr.Value));
					else if (!attr.Value.EndsWith(",0"))
						using (Bitmap a = new Bitmap(new MemoryStream(Blob(resource1, attr.Value))), b = new Bitmap(new MemoryStream(Blob(resource2, attr.Value))))
							Assert.Equal(a.GetPixel(1, 1).ToArgb() & 0xFFFFFF, b.GetPixel(1, 1).ToArgb() & 0xFFFFFF);
				string saved = xml1.ToString();
				// Each value changed above must appear in the first save.
				foreach (string value in new[] { "mode_id=\"0\"", "noise_border=\"300\"", "rotation_y=\"-20.25\"", "bgm_volume=\"40\"", "reader_id=\"1\"", "motion_id=\"2\"", "size=\"77\"", "label_id=\"4\"", "rate=\"30\"" })
					Assert.Contains(value, saved);
				// Both projects release their cabinets explicitly at the end.
				project.ReleaseCabinet();
				loaded.ReleaseCabinet();
			});
		}

		[Fact]
		public void ReadingGivesPlayTimeAndTwoBytesPerMsAndAnEncryptedCopyLoadsTheSame()
		{
			Ui.Run(() =>
			{
				Ui.messages.Clear();
				string mp3 = Ui.Copy("reading.mp3");
				ProjectManager plain = new ProjectManager();
				Assert.True(plain.LoadReading(mp3, false));
				// The reading lasts 7079 ms. wave_data holds two bytes per ms (14158) and
				// exist_data one byte per ms.
				Assert.Equal(7079, plain.reading.sound_info.play_time);
				Assert.Equal(2 * 7079, plain.reading.wave_data.Length);
				Assert.Equal(7079, plain.reading.exist_data.Length);

				string sound = Path.ChangeExtension(mp3, ".sound");
				File.Copy(mp3, sound);
				// EncryptMp3 works on the file in place and returns 0 on success.
				Assert.Equal(0, EXAudio.EncryptMp3(sound));
				byte[] encrypted = File.ReadAllBytes(sound);
				ProjectManager secret = new ProjectManager();
				// With the flag set, the reading is decrypted in memory, so sound_data equals the
				// plain MP3 bytes and the analysis matches the plain load.
				Assert.True(secret.LoadReading(sound, true));
				Assert.Equal(File.ReadAllBytes(mp3), secret.reading.sound_data);
				Assert.Equal(plain.reading.wave_data, secret.reading.wave_data);
				Assert.Equal(plain.reading.sound_info, secret.reading.sound_info);
				Assert.Equal(encrypted, File.ReadAllBytes(sound));	// the work's file stays as it was
				Assert.Empty(Ui.messages);
			});
		}
	}
}
