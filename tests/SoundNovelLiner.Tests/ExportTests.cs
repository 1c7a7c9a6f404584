/*
 * Exercises export on a saved work through FormExport and checks the packages it writes, then
 * tests two ProjectManager export helpers without any window. SavedWork loads and saves a complete
 * work, and Open shows the export dialog over it with a folder and the two package checkboxes set.
 * After OK is clicked, the tests reopen each package with Ionic.Zip. Package, Names, Bytes,
 * FirstLine, CheckUpload and CheckSound each read one part of an open package: entry names,
 * runtime headers, upload.xml values or the stored sounds. The last two tests use bare
 * ProjectManager instances to check subtitle wrapping and reference counting.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Ionic.Zip;
using Xunit;
using PM = SoundNovelLiner.ProjectManager;

namespace SoundNovelLiner.Tests
{
	public class ExportTests
	{
		/// <summary>
		/// Package file names. The tests use them to find the outputs in the export folder and to
		/// check which packages a message names.
		/// </summary>
		const string pc = "作品(PC_Tablet).ycfp";
		const string sp = "作品(SmartPhone).ycfs";

		/// <summary>
		/// Each call makes a new empty folder under the temp path, so no test sees another test's
		/// files.
		/// </summary>
		static string NewDir()
		{
			string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(dir);
			return dir;
		}

		/// <summary>
		/// Fills the whole bitmap with one colour and saves it as PNG. Using different colours for
		/// the picture and any padding lets the thumbnail check tell them apart.
		/// </summary>
		static string Picture(string dir, string name, int width, int height, Color color)
		{
			string path = Path.Combine(dir, name);
			using (Bitmap bitmap = new Bitmap(width, height))
			{
				using (Graphics g = Graphics.FromImage(bitmap))
					g.Clear(color);
				bitmap.Save(path, System.Drawing.Imaging.ImageFormat.Png);
			}
			return path;
		}

		/// <summary>A complete work loaded as the pages load it and saved as 作品.ycproj from the main window.</summary>
		static FormMain SavedWork(string dir)
		{
			// Each load call takes a fixture from the shared data folder, except the subtitle text
			// and the two pictures, which are made here inside dir.
			FormMain main = Ui.NewMain();
			PM project = main.project;
			project.LoadCharacter(Path.Combine(Ui.data, "character.ccr"), PM.ProjectCharacterID.ONE);
			project.LoadMotion(Path.Combine(Ui.data, "motion.mxo"), PM.ProjectCharacterID.ONE, false);
			project.LoadReading(Path.Combine(Ui.data, "reading.mp3"), false);
			project.LoadBgm(Path.Combine(Ui.data, "bgm.mp3"), false);
			string text = Path.Combine(dir, "text.txt");
			File.WriteAllText(text, "こんにちは。今日はいい天気ですね。\r\nさようなら。また明日。\r\n", Encoding.GetEncoding("shift_jis"));
			project.LoadSubtitle(text);
			project.LoadTitle(Picture(dir, "title.png", 480, 320, Color.Red));
			project.LoadBackground(Picture(dir, "bg.png", 320, 480, Color.Blue));
			// The work is saved into dir, so the export dialog later proposes dir as its default
			// folder.
			Ui.Answer(new[] { Path.Combine(dir, "作品.ycproj") });
			Ui.Click(main, "MenuItemSaveAs_Click");
			// The save must finish with no message and clear the edited flag, so every export test
			// starts from a saved work.
			Assert.Empty(Ui.messages);
			Assert.False(project.is_edited);
			return main;
		}

		static FormExport Open(FormMain main, string folder, bool pc_checked, bool sp_checked)
		{
			// CheckBoxMspp selects the PC package and CheckBoxMsps the smartphone package, as the
			// file names the tests expect show. The caller clicks OK afterwards.
			FormExport form = new FormExport(main.project);
			form.Show();
			Ui.Get<TextBox>(form, "TextBoxFolder").Text = folder;
			Ui.Get<CheckBox>(form, "CheckBoxMspp").Checked = pc_checked;
			Ui.Get<CheckBox>(form, "CheckBoxMsps").Checked = sp_checked;
			return form;
		}

		static ZipFile Package(string path)
		{
			// Entry names are read as Shift_JIS.
			return ZipFile.Read(path, new ReadOptions { Encoding = Encoding.GetEncoding("shift_jis") });
		}

		static string[] Names(ZipFile zip)
		{
			string[] names = new string[zip.Count];
			zip.EntryFileNames.CopyTo(names, 0);
			// Sorting ordinally makes the comparison with fixed name arrays independent of the
			// order of entries in the archive.
			Array.Sort(names, StringComparer.Ordinal);
			return names;
		}

		static byte[] Bytes(ZipEntry entry)
		{
			// Extracts the whole entry into memory. Callers parse the bytes as XML or a bitmap, or
			// compare them raw.
			MemoryStream stream = new MemoryStream();
			entry.Extract(stream);
			return stream.ToArray();
		}

		/// <summary>
		/// Each node's text is compared as a string. The time is the decimal form of the reading's
		/// play time in milliseconds.
		/// </summary>
		static void CheckUpload(ZipFile zip, string type, string width, string height, int time)
		{
			XmlDocument xml = new XmlDocument();
			xml.Load(new MemoryStream(Bytes(zip["upload.xml"])));
			Assert.Equal(type, xml.SelectSingleNode("/item/type").InnerText);
			Assert.Equal(time.ToString(), xml.SelectSingleNode("/item/time").InnerText);
			Assert.Equal(width, xml.SelectSingleNode("/item/resolution/width").InnerText);
			Assert.Equal(height, xml.SelectSingleNode("/item/resolution/height").InnerText);
		}

		/// <summary>
		/// The packaged copy is written to dir as "x-" plus the name. It must differ from the
		/// source file, and DecryptMp3 must return 0 and restore the exact source bytes, so the
		/// package has to hold an encrypted but lossless copy.
		/// </summary>
		static void CheckSound(ZipFile zip, string name, string dir)
		{
			byte[] original = File.ReadAllBytes(Path.Combine(Ui.data, name));
			string path = Path.Combine(dir, "x-" + name);
			File.WriteAllBytes(path, Bytes(zip[name]));
			Assert.NotEqual(original, File.ReadAllBytes(path));
			Assert.Equal(0, EXAudioManagerWrapper.EXAudio.DecryptMp3(path));
			Assert.Equal(original, File.ReadAllBytes(path));
		}

		/// <summary>
		/// Decodes the entry as ASCII and keeps the text before the first '\n'. An entry with no
		/// newline makes Substring throw, which fails the test.
		/// </summary>
		static string FirstLine(ZipEntry entry)
		{
			string text = Encoding.ASCII.GetString(Bytes(entry));
			return text.Substring(0, text.IndexOf('\n'));
		}

		[Fact]
		public void ExportBothPackagesOfACompleteWork()
		{
			Ui.Run(() =>
			{
				string dir = NewDir();
				string folder = NewDir();
				FormMain main = Ui.NewMain();
				// The File menu's opening handler runs before each check of MenuItemExport. An
				// empty new work must leave Export disabled, and the saved complete work must
				// enable it.
				Ui.Call(main, "MenuItemFile_DropDownOpening", null, EventArgs.Empty);
				Assert.False(Ui.Get<ToolStripMenuItem>(main, "MenuItemExport").Enabled);
				Ui.Close(main);

				main = SavedWork(dir);
				Ui.Call(main, "MenuItemFile_DropDownOpening", null, EventArgs.Empty);
				Assert.True(Ui.Get<ToolStripMenuItem>(main, "MenuItemExport").Enabled);
				// A newly built dialog must propose the folder of the saved work, which is dir.
				FormExport form = new FormExport(main.project);
				Assert.Equal(dir, Ui.Get<TextBox>(form, "TextBoxFolder").Text);
				form.Dispose();

				form = Open(main, folder, true, true);
				// Yes answers the confirmation question. Only two messages may appear in all, that
				// question and the completion notice, and both the progress form and the dialog
				// must be disposed.
				Ui.Answer(DialogResult.Yes);
				Ui.Click(form, "ButtonOk_Click");
				Assert.True(Ui.Get<FormProgress>(form, "form_progress").IsDisposed);
				Assert.True(form.IsDisposed);
				Assert.Contains("出力が完了しました。", Ui.messages[Ui.messages.Count - 1]);
				Assert.Equal(2, Ui.messages.Count);

				// The band allows for the length of reading.mp3, which ProjectFileTests pins at
				// 7079 ms.
				int time = main.project.reading.sound_info.play_time;
				Assert.InRange(time, 7000, 7100);
				using (ZipFile zip = Package(Path.Combine(folder, pc)))
				{
					// The PC package holds seven entries, including three runtime files with
					// pc-runtime, android and iphone headers.
					Assert.Equal(new[] { "bgm.mp3", "mxcontents.mxr", "mxcontents.mxrac", "mxcontents.mxric", "reading.mp3", "thumbnail.bmp", "upload.xml" },
						Names(zip));
					Assert.Contains("pc-runtime", FirstLine(zip["mxcontents.mxr"]));
					Assert.Contains("android", FirstLine(zip["mxcontents.mxrac"]));
					Assert.Contains("iphone", FirstLine(zip["mxcontents.mxric"]));
					// A 480x320 red title fitted into 240x240 at half scale becomes 240x160. That
					// leaves 40-pixel white bands above and below, so row 20 must be white and row
					// 120 red.
					using (Bitmap thumbnail = new Bitmap(new MemoryStream(Bytes(zip["thumbnail.bmp"]))))
					{
						Assert.Equal(new Size(240, 240), thumbnail.Size);
						Assert.Equal(Color.White.ToArgb(), thumbnail.GetPixel(120, 20).ToArgb());
						Assert.Equal(Color.Red.ToArgb(), thumbnail.GetPixel(120, 120).ToArgb());
					}
					// CheckUpload(zip, type, width, height, time) expects type 211 and resolution
					// 384 by 512 for the PC package.
					CheckUpload(zip, "211", "384", "512", time);
					CheckSound(zip, "reading.mp3", dir);
					CheckSound(zip, "bgm.mp3", dir);
				}
				using (ZipFile zip = Package(Path.Combine(folder, sp)))
				{
					// The smartphone package has the same entries without mxcontents.mxr, six in
					// all, with type 212 and resolution 320 by 480.
					Assert.Equal(new[] { "bgm.mp3", "mxcontents.mxrac", "mxcontents.mxric", "reading.mp3", "thumbnail.bmp", "upload.xml" },
						Names(zip));
					CheckUpload(zip, "212", "320", "480", time);
					CheckSound(zip, "reading.mp3", dir);
				}
				Ui.Close(main);
			});
		}

		[Fact]
		public void ExportOnlyTheSmartphonePackage()
		{
			Ui.Run(() =>
			{
				string folder = NewDir();
				FormMain main = SavedWork(NewDir());
				FormExport form = Open(main, folder, false, true);
				Ui.Answer(DialogResult.Yes);
				Ui.Click(form, "ButtonOk_Click");
				// With only the smartphone box checked, the first message names only that package,
				// and no PC file may appear in the folder.
				Assert.DoesNotContain(pc, Ui.messages[0]);
				Assert.Contains(sp, Ui.messages[0]);
				Assert.Contains("出力が完了しました。", Ui.messages[1]);
				Assert.False(File.Exists(Path.Combine(folder, pc)));
				using (ZipFile zip = Package(Path.Combine(folder, sp)))
				{
					Assert.Equal(6, zip.Count);
					CheckUpload(zip, "212", "320", "480", main.project.reading.sound_info.play_time);
				}
				Ui.Close(main);
			});
		}

		[Fact]
		public void ExportRefusesNothingCheckedAndMissingFolderAndAsksBeforeOverwriting()
		{
			Ui.Run(() =>
			{
				string folder = NewDir();
				FormMain main = SavedWork(NewDir());
				// With both boxes unchecked, OK is refused before the folder is checked at all.
				FormExport form = Open(main, folder, false, false);
				Ui.Click(form, "ButtonOk_Click");
				Assert.Equal("出力するファイルを指定してください。", Ui.messages[0]);

				Ui.Get<CheckBox>(form, "CheckBoxMspp").Checked = true;
				// A folder that does not exist is refused, and the dialog stays open for another
				// try.
				Ui.Get<TextBox>(form, "TextBoxFolder").Text = Path.Combine(folder, "none");
				Ui.Click(form, "ButtonOk_Click");
				Assert.Equal("フォルダが存在しません。", Ui.messages[1]);
				Assert.False(form.IsDisposed);

				// A stale PC package is put in the folder, while the smartphone package is still
				// absent.
				string old = Path.Combine(folder, pc);
				File.WriteAllText(old, "old");
				Ui.Get<TextBox>(form, "TextBoxFolder").Text = folder;
				Ui.Get<CheckBox>(form, "CheckBoxMsps").Checked = true;
				// Yes answers the confirmation (messages[2]) and No declines the overwrite
				// question (messages[3]), which names only the file that exists. Declining writes
				// neither package, so the old file keeps its text and no smartphone file appears.
				Ui.Answer(DialogResult.Yes, DialogResult.No);
				Ui.Click(form, "ButtonOk_Click");
				Assert.Contains("上書きしますか", Ui.messages[3]);
				Assert.Contains(pc, Ui.messages[3]);
				Assert.DoesNotContain(sp, Ui.messages[3]);
				Assert.Equal(4, Ui.messages.Count);
				Assert.Equal("old", File.ReadAllText(old));
				Assert.False(File.Exists(Path.Combine(folder, sp)));

				// Answering Yes to both questions adds messages 4 and 5, and the completion notice
				// follows at index 6. The stale file is replaced by a real seven-entry package.
				Ui.Answer(DialogResult.Yes, DialogResult.Yes);
				Ui.Click(form, "ButtonOk_Click");
				Assert.Contains("出力が完了しました。", Ui.messages[6]);
				using (ZipFile zip = Package(old))
					Assert.Equal(7, zip.Count);
				Assert.True(File.Exists(Path.Combine(folder, sp)));
				Ui.Close(main);
			});
		}

		[Fact]
		public void SplitTextWrapsLinesDoublesQuotesAndKeepsTimings()
		{
			// A bare ProjectManager is enough here, with no window.
			PM project = new PM();
			project.subtitle.lines.Add(new PM.ProjectSubtitleLine { line = "あいう。え", top_time = 100, end_time = 900 });
			project.subtitle.lines.Add(new PM.ProjectSubtitleLine { line = "it's a'b", top_time = 1000, end_time = 2000 });
			// With width 3, "あいう。え" becomes "あい" and "う。え". "it's a'b" becomes "it''", "s a" and
			// "''b": every apostrophe is doubled, while the pieces are cut at three characters of
			// the original text.
			PM.SplitText split = project.CreateSplitText(3);
			Assert.Equal(new[] { "あい", "う。え", "it''", "s a", "''b" }, split.strings.ToArray(typeof(string)));
			PM.SplitTextTiming first = (PM.SplitTextTiming)split.timings[0];
			PM.SplitTextTiming second = (PM.SplitTextTiming)split.timings[1];
			// The first subtitle line covers strings 0 and 1, so end_line is 2, one past its last
			// piece. The second covers strings 2 to 4, so end_line is 5. Both keep their top and
			// end times unchanged.
			Assert.Equal(new[] { 0, 2, 100, 900 }, new[] { first.top_line, first.end_line, first.top_time, first.end_time });
			Assert.Equal(new[] { 2, 5, 1000, 2000 }, new[] { second.top_line, second.end_line, second.top_time, second.end_time });
		}

		[Fact]
		public void ReferencesCountOnlyUsedSoundsAndPictures()
		{
			// Three sound effects and three pictures, so each reference array has three slots.
			PM project = new PM();
			for (int i = 0; i < 3; i++)
			{
				project.sound.effects.Add(new PM.ProjectSoundEffect());
				project.picture.pictures.Add(new PM.ProjectPictureElem());
			}
			PM.ProjectCharacterElem elem = project.character.characters[0];
			SetSound(elem.events[(int)PM.ProjectEventParts.HEAD], 0, 3);
			SetSound(elem.events[(int)PM.ProjectEventParts.LEG], 4, 3);
			SetSound(elem.events[(int)PM.ProjectEventParts.BREAST], 2, 1);
			elem.stand_events[0].se_id = 2;
			// GetSoundReferences gives a use count per effect. The indices number the used entries
			// from 0 in order and give -1 to unused ones, and the total is how many entries are
			// used.
			Assert.Equal(new[] { 1, 0, 2 }, project.GetSoundReferences());
			Assert.Equal(new[] { 0, -1, 1 }, project.GetSoundReferencesIndices());
			Assert.Equal(2, project.GetSoundReferencesTotal());

			// Picture ids are zero-based and -1 means none. Id 2 appears twice, id 0 once and id 1
			// never, which gives counts {1,0,2}, indices {0,-1,1} and a total of 2.
			foreach (int id in new[] { 2, 0, 2, -1 })
				project.subtitle.pictures.Add(new PM.ProjectSubtitlePicture { picture_id = id });
			Assert.Equal(new[] { 1, 0, 2 }, project.GetPictureReferences());
			Assert.Equal(new[] { 0, -1, 1 }, project.GetPictureReferencesIndices());
			Assert.Equal(2, project.GetPictureReferencesTotal());
		}

		/// <summary>
		/// The event is read from the ArrayList, changed and stored back, so the change reaches the
		/// list even if the event is a value type.
		/// </summary>
		static void SetSound(ArrayList events, int index, int se_id)
		{
			PM.ProjectCharacterEvent ev = (PM.ProjectCharacterEvent)events[index];
			ev.se_id = se_id;
			events[index] = ev;
		}
	}
}
