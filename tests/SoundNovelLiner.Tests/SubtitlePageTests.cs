/*
 * Tests the subtitle page and the ProjectManager timing it drives: lines of text are timed against
 * the voiced spans of a reading, and line edges, pictures and motions are moved on the timeline.
 * Page tests load reading.mp3 and call handlers by name, using TimeToX to turn milliseconds into
 * panel x positions. Model tests build a voice by hand with Voice, set lines with SetLines and
 * check them with Times. Voice keeps two wave samples and one voiced flag per millisecond, the
 * layout that CreateReadingBorder, the prediction, the edge setters and WavePlotter read here.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace SoundNovelLiner.Tests
{
	public class SubtitlePageTests
	{
		/// <summary>
		/// One line per voiced span of reading.mp3, as the expected times in the first test show.
		/// </summary>
		const string four_lines = "雨が止んだ。\n夜明けだった。\n窓を開けた。\n鳥が歌っていた。\n";
		// the middle line takes the second and third voiced spans of reading.mp3
		const string three_lines = "雨が止んだ。\n夜明け、窓を開けた。\n鳥が歌っていた朝だった。\n";

		/// <summary>
		/// UTF-8 text under a random temp name; the extension can be changed to test refusals.
		/// </summary>
		static string Write(string text, string ext = ".txt")
		{
			string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ext);
			File.WriteAllText(path, text, Encoding.UTF8);
			return path;
		}

		/// <summary>
		/// The reading is loaded before the text so that the load can time the lines against the
		/// voice.
		/// </summary>
		static FormSubtitle LoadText(FormMain main, string text)
		{
			main.project.LoadReading(Ui.Copy("reading.mp3"), false);
			FormSubtitle page = Ui.Page<FormSubtitle>(main, 3);
			Ui.Answer(new[] { Write(text) });
			Ui.Click(page, "ButtonLoadSubtitle_Click");
			return page;
		}

		/// <summary>
		/// Cast because lines hands back untyped items.
		/// </summary>
		static ProjectManager.ProjectSubtitleLine Line(ProjectManager project, int i)
		{
			return (ProjectManager.ProjectSubtitleLine)project.subtitle.lines[i];
		}

		/// <summary>
		/// Allows 5 ms either way around expected.
		/// </summary>
		static void Near(uint expected, uint actual)
		{
			Assert.InRange(actual, expected - 5, expected + 5);
		}

		// band 0 = waveform, 1 = pictures, 2 = motions
		static void Mouse(FormSubtitle page, uint from, uint to, int band)
		{
			// Band 0 is hit 30 px from the top, band 1 30 px above the bottom and band 2 10 px
			// above it. MouseDown fires at from, then MouseMove and MouseUp both fire at to; equal
			// from and to make a click.
			Panel panel = Ui.Get<Panel>(page, "PanelTimeline");
			int y = band == 0 ? 30 : panel.ClientSize.Height - (band == 1 ? 30 : 10);
			Ui.Call(page, "PanelTimeline_MouseDown", panel, new MouseEventArgs(MouseButtons.Left, 1, (int)Ui.Call(page, "TimeToX", from), y, 0));
			MouseEventArgs up = new MouseEventArgs(MouseButtons.Left, 0, (int)Ui.Call(page, "TimeToX", to), y, 0);
			foreach (string handler in new[] { "PanelTimeline_MouseMove", "PanelTimeline_MouseUp" })
				Ui.Call(page, handler, panel, up);
		}

		/// <summary>
		/// Spans are half-open [start, end) pairs in milliseconds: Voice(1000, 50, 200) sets
		/// samples -20 and 20 and flag 1 for ms 50 to 199, and leaves the rest silent at 0.
		/// </summary>
		static ProjectManager Voice(int length, params int[] spans)
		{
			ProjectManager project = new ProjectManager();
			project.reading.wave_data = new sbyte[length * 2];
			project.reading.exist_data = new byte[length];
			for (int s = 0; s < spans.Length; s += 2)
				for (int i = spans[s]; i < spans[s + 1]; i++)
				{
					project.reading.wave_data[i * 2] = -20;
					project.reading.wave_data[i * 2 + 1] = 20;
					project.reading.exist_data[i] = 1;
				}
			return project;
		}

		/// <summary>
		/// Takes top and end pairs, one line per pair, each with text a.
		/// </summary>
		static void SetLines(ProjectManager project, params uint[] times)
		{
			project.subtitle.lines.Clear();
			for (int i = 0; i < times.Length; i += 2)
			{
				ProjectManager.ProjectSubtitleLine line = new ProjectManager.ProjectSubtitleLine();
				line.line = "a";
				line.top_time = times[i];
				line.end_time = times[i + 1];
				project.subtitle.lines.Add(line);
			}
		}

		/// <summary>
		/// Compares top-end as one string so that a failure shows both values; pair k checks line
		/// first + k.
		/// </summary>
		static void Times(ProjectManager project, int first, params uint[] times)
		{
			for (int i = 0; i < times.Length; i += 2)
				Assert.Equal(times[i] + "-" + times[i + 1], Line(project, first + i / 2).top_time + "-" + Line(project, first + i / 2).end_time);
		}

		/// <summary>
		/// Pictures as id@top-end, then motions as id@top, each followed by a space, in list order.
		/// </summary>
		static string Timeline(ProjectManager project)
		{
			StringBuilder text = new StringBuilder();
			foreach (ProjectManager.ProjectSubtitlePicture pic in project.subtitle.pictures)
				text.AppendFormat("{0}@{1}-{2} ", pic.picture_id, pic.top_time, pic.end_time);
			foreach (ProjectManager.ProjectSubtitleMotion motion in project.subtitle.motions)
				text.AppendFormat("{0}@{1} ", motion.motion_id, motion.top_time);
			return text.ToString();
		}

		[Fact]
		public void LoadedTextShowsItsLinesTimedOverTheWaveform()
		{
			Ui.Run(() =>
			{
				FormMain main = Ui.NewMain();
				FormSubtitle page = LoadText(main, four_lines);
				ProjectManager project = main.project;
				ListView list = Ui.Get<ListView>(page, "ListViewSubtitle");
				Assert.Equal(4, list.Items.Count);
				Assert.Equal("窓を開けた。", list.Items[2].SubItems[1].Text);
				// Four lines against four voiced spans, 92-1321, 2030-3134, 3833-4802 and
				// 5510-7078, each within 5 ms.
				uint[] times = { 92, 1321, 2030, 3134, 3833, 4802, 5510, 7078 };
				for (int i = 0; i < 8; i++)
					Near(times[i], i % 2 == 0 ? Line(project, i / 2).top_time : Line(project, i / 2).end_time);
				Assert.Empty(Ui.messages);

				// the line bands over the waveform: line 2 at 2.5 s, none in the pause at 1.7 s
				Panel panel = Ui.Get<Panel>(page, "PanelTimeline");
				Bitmap bitmap = new Bitmap(panel.ClientSize.Width, panel.ClientSize.Height);
				Graphics g = Graphics.FromImage(bitmap);
				g.Clear(Color.White);
				Ui.Call(page, "PanelTimeline_Paint", panel, new PaintEventArgs(g, panel.ClientRectangle));
				Assert.Equal(Color.Orange.ToArgb(), bitmap.GetPixel((int)Ui.Call(page, "TimeToX", 2500u), 10).ToArgb());
				Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel((int)Ui.Call(page, "TimeToX", 1700u), 10).ToArgb());

				// A fifth line still loads, giving five rows, but raises the too-long warning.
				Ui.Answer(new[] { Write(four_lines + "静かな朝だった。\n") });
				Ui.Click(page, "ButtonLoadSubtitle_Click");
				Assert.Equal(5, list.Items.Count);
				Assert.Contains(Ui.messages, m => m.StartsWith("再生時間に対して朗読テキストが長すぎるため"));
				Ui.Close(main);
			});
		}

		[Fact]
		public void DraggingALineEndIntoTheNextLineMovesThatStartToTheNextVoice()
		{
			Ui.Run(() =>
			{
				FormMain main = Ui.NewMain();
				FormSubtitle page = LoadText(main, three_lines);
				ProjectManager project = main.project;
				Near(2030, Line(project, 1).top_time);
				Near(4802, Line(project, 1).end_time);

				Mouse(page, Line(project, 0).end_time, 2500, 0);
				Assert.Equal(2500u, Line(project, 0).end_time);
				Near(3833, Line(project, 1).top_time);
				Assert.Contains("*", main.Text);

				// past the last voice start there is no voice left for the next line
				uint end = Line(project, 1).end_time, top = Line(project, 2).top_time;
				Mouse(page, end, 6000, 0);
				Assert.Equal(end, Line(project, 1).end_time);
				Assert.Equal(top, Line(project, 2).top_time);
				Ui.Close(main);
			});
		}

		[Fact]
		public void SplittingALineAndJoiningItBack()
		{
			Ui.Run(() =>
			{
				FormMain main = Ui.NewMain();
				FormSubtitle page = LoadText(main, four_lines);
				ProjectManager project = main.project;
				ListView list = Ui.Get<ListView>(page, "ListViewSubtitle");
				ProjectManager.ProjectSubtitleLine org = Line(project, 1);
				list.Items[1].Selected = true;
				TextBox box = Ui.Get<TextBox>(page, "TextBoxLine");
				Assert.Equal("夜明けだった。", box.Text);

				// A CRLF in the edited text splits the line in two at its time midpoint; for a
				// line at 2030-3134 that is 2030 + 1104 / 2 = 2582.
				box.Text = "夜明け\r\nだった。";
				Ui.Click(page, "ButtonEditLine_Click");
				Assert.Equal(5, list.Items.Count);
				Assert.Equal("だった。", list.Items[2].SubItems[1].Text);
				uint mid = org.top_time + (org.end_time - org.top_time) / 2;
				Times(project, 1, org.top_time, mid, mid, org.end_time);

				list.Items[2].Selected = true;
				// Merging the selected row 2 joins it onto row 1, which restores the text and the
				// original top and end.
				Ui.Click(page, "ButtonMergeLine_Click");
				Assert.Equal(4, list.Items.Count);
				Assert.Equal("夜明けだった。", Line(project, 1).line);
				Times(project, 1, org.top_time, org.end_time);
				Ui.Close(main);
			});
		}

		[Fact]
		public void PicturesAndMotionsStayInTimeOrderAndGoIntoTheSaveAndTheExport()
		{
			Ui.Run(() =>
			{
				FormMain main = Ui.NewMain();
				main.project.LoadReading(Ui.Copy("reading.mp3"), false);
				// Write is used only to find the temp directory; the two 8x8 PNGs go beside its
				// empty file.
				string dir = Path.GetDirectoryName(Write(""));
				string[] files = { Path.Combine(dir, "a.png"), Path.Combine(dir, "b.png") };
				foreach (string file in files)
					using (Bitmap bitmap = new Bitmap(8, 8))
						bitmap.Save(file, ImageFormat.Png);
				Ui.Page<FormPicture>(main, 4);
				Ui.Answer(files);
				Ui.Click(Ui.Get<FormPicture>(main, "page"), "ButtonAddPicture_Click");

				FormSubtitle page = Ui.Page<FormSubtitle>(main, 3);
				ComboBox pictures = Ui.Get<ComboBox>(page, "ComboBoxPicture"), motions = Ui.Get<ComboBox>(page, "ComboBoxMotion");
				// Item 2 is b.png, so one entry comes before a.png; the expected timeline shows
				// picture ids one below the chosen index and motion ids equal to it.
				Assert.Equal("b.png", pictures.Items[2]);
				foreach (uint i in new uint[] { 1, 2 })
				{
					// Round i clicks the picture band at i*2000 ms and adds item i, then clicks
					// the motion band 500 ms later and adds motion item i: pictures land at 2000
					// and 4000, motions at 2500 and 4500.
					Mouse(page, i * 2000u, i * 2000u, 1);
					pictures.SelectedIndex = (int)i;
					Ui.Click(page, "ButtonAddPicture_Click");
					Mouse(page, i * 2000u + 500, i * 2000u + 500, 2);
					motions.SelectedIndex = (int)i;
					Ui.Click(page, "ButtonAddMotion_Click");
				}
				// The drags from 4500 move the later picture to 1000 and the later motion to 1500,
				// and both lists come out sorted by time.
				Mouse(page, 4500, 1000, 1);
				Mouse(page, 4500, 1500, 2);

				// Each picture ends where the next begins and the last ends at 7079, the reading
				// length; the span before the first picture holds id -1.
				string timeline = "-1@0-1000 1@1000-2000 0@2000-7079 2@1500 1@2500 ";
				Assert.Equal(timeline, Timeline(main.project));
				string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".ycproj");
				Ui.Answer(new[] { path });
				Ui.Click(main, "MenuItemSaveAs_Click");
				Ui.Close(main);
				main = Ui.NewMain();
				// The subtitle page is shown before the open and then shown again after it.
				Ui.Page<FormSubtitle>(main, 3);
				Ui.Answer(new[] { path });
				Ui.Click(main, "MenuItemOpen_Click");
				Assert.Equal(timeline, Timeline(main.project));
				// the page shown again draws the reopened voice with its voiced spans
				Assert.Contains((byte)1, Ui.Get<WavePlotter>(Ui.Page<FormSubtitle>(main, 3), "plotter").plot_exist);

				// Both exports share one writer: 16 bytes for each of the three pictures, then 12
				// for each of the two motions, 48 + 24 = 72.
				MemoryStream info = new MemoryStream();
				BinaryWriter writer = new BinaryWriter(info);
				main.project.WriteMXViewBackground(writer, new MemoryStream());
				Assert.Equal(3 * 16, info.Length);
				main.project.WriteMXViewAnimation(writer, new MemoryStream());
				Assert.Equal(3 * 16 + 2 * 12, info.Length);
				Ui.Close(main);
			});
		}

		[Fact]
		public void ATextThatIsNotTxtIsRefused()
		{
			Ui.Run(() =>
			{
				FormMain main = Ui.NewMain();
				FormSubtitle page = Ui.Page<FormSubtitle>(main, 3);
				Ui.Answer(new[] { Write(four_lines, ".csv") });
				Ui.Click(page, "ButtonLoadSubtitle_Click");
				// .csv is refused with the extension message alone, and no line is loaded.
				Assert.Equal(new[] { "未対応の拡張子のため、読み込むことが出来ません。" }, Ui.messages);
				Assert.Empty(main.project.subtitle.lines);
				Ui.Close(main);
			});
		}

		[Fact]
		public void ReadingBorderFillsOnlySilencesShorterThanTheNoiseBorder()
		{
			// voiced 50-200, 250-400, 500-600, 800-950 of 1000 ms
			ProjectManager project = Voice(1000, 50, 200, 250, 400, 500, 600, 800, 950);
			// below the space border in both channels at 10 ms, at it in one channel at 550 ms
			sbyte[] wave = project.reading.wave_data;
			wave[20] = 4;
			wave[21] = -4;
			wave[1100] = 0;
			wave[1101] = -5;
			// Space border 5, noise border 100. The 50 ms gap at 200-250 is filled, but the 100 ms
			// gap at 400-500 is not, since only shorter gaps are. The 50 ms after 950 is filled,
			// while the 50 ms before 50 is not. Ms 10 with samples 4 and -4 stays silent, and ms
			// 550 with -5 counts as voiced.
			project.CreateReadingBorder(5, 100);
			byte[] exist = project.reading.exist_data;
			Assert.Equal(1000u, project.GetReadingTime());
			// The edges alternate silent and voiced: 0-49 silent, 50-399 voiced, 400-499 silent,
			// 500-599 voiced, 600-799 silent, 800-999 voiced.
			int[] edges = { 0, 50, 400, 500, 600, 800, 1000 };
			for (int e = 0; e + 1 < edges.Length; e++)
				for (int i = edges[e]; i < edges[e + 1]; i++)
					Assert.True(exist[i] == e % 2, "ms " + i);
		}

		[Fact]
		public void PredictionGivesEachLineItsShareOfTheVoice()
		{
			Ui.Run(() =>
			{
				// spans of 900, 800 and 700 ms for lines weighing 9, 8 and 7
				ProjectManager project = Voice(3000, 100, 1000, 1200, 2000, 2200, 2900);
				project.LoadSubtitle(Write("aaaaaaaaa\naaaaaaaa\naaaaaaa"));
				// Each line's share equals its span, so each line ends 1 ms before its span's end.
				Assert.False(project.PredictSubtitleTime());
				Times(project, 0, 100, 999, 1200, 1999, 2200, 2899);

				// a share reaching a little into the next span ends at the silence before it
				project = Voice(2100, 100, 1000, 1200, 2000);
				// Weights 10 and 7 share 1700 ms of voice; the first line needs 1000 ms, 100 ms
				// more than its 900 ms span, so it ends at 1000, the silence before the next span.
				project.LoadSubtitle(Write("aaaaaaaaaa\naaaaaaa"));
				Assert.False(project.PredictSubtitleTime());
				Times(project, 0, 100, 1000, 1200, 1999);

				// a kana weighs 2 and a kanji 3: four kana and four kanji share 800 and 1200 ms
				project = Voice(2400, 100, 900, 1100, 2300);
				// 8 and 12 weight units get 800 and 1200 of the 2000 voiced ms, one span each.
				project.LoadSubtitle(Write("かなかな\n漢字漢字"));
				Assert.False(project.PredictSubtitleTime());
				Times(project, 0, 100, 899, 1100, 2299);
			});
		}

		[Fact]
		public void MovingALineEdgePushesTheNeighbourToAVoiceEdgeOrIsRefused()
		{
			ProjectManager project = Voice(4000, 100, 1000, 1200, 2000, 2200, 2900, 3100, 3900);
			// Three lines: 100-999, 1200-2899 and 3100-3899.
			SetLines(project, 100, 999, 1200, 2899, 3100, 3899);

			Assert.False(project.SetSentenceEndTime(0, 1500));
			Times(project, 0, 100, 1500, 2200, 2899, 3100, 3899);
			// These four calls return true and change nothing, as the repeated Times check shows.
			Assert.True(project.SetSentenceEndTime(1, 3500));
			Assert.True(project.SetSentenceTopTime(1, 50));
			Assert.True(project.SetSentenceTopTime(0, 0));
			Assert.True(project.SetSentenceEndTime(2, 4000));
			Times(project, 0, 100, 1500, 2200, 2899, 3100, 3899);

			// the previous line's end goes back to the silence before, and that line's start with it
			Assert.False(project.SetSentenceTopTime(2, 2500));
			Times(project, 0, 100, 1000, 1200, 2000, 2500, 3899);
			Assert.False(project.SetSentenceEndTime(2, 2400));
			Times(project, 2, 2200, 2400);
			// a start past its own end pushes every later line to the next voice
			Assert.False(project.SetSentenceTopTime(0, 1800));
			Times(project, 0, 1800, 2000, 2200, 2900, 3100, 3900);
		}

		[Fact]
		public void EditSplitsTheTimeEvenlyAndMergeJoinsTheChosenLine()
		{
			Ui.Run(() =>
			{
				ProjectManager project = new ProjectManager();
				SetLines(project, 100, 400, 400, 401);
				// Splitting 100-400 into three lines gives 100 ms each; the line after keeps
				// 400-401.
				project.EditSubtitle(new[] { "x", "y", "z" }, 0);
				Assert.Equal("z", Line(project, 2).line);
				Times(project, 0, 100, 200, 200, 300, 300, 400, 400, 401);
				// A 1 ms line split in two: the midpoint 400 + 1 / 2 is 400 in integer division,
				// so the first half is empty.
				project.EditSubtitle(new[] { "b", "c" }, 3);
				Times(project, 0, 100, 200, 200, 300, 300, 400, 400, 400, 400, 401);
				project.EditSubtitle(new string[0], 0);
				Assert.Equal(4, project.subtitle.lines.Count);

				// a text loaded before the voice has no times, so equal lines are equal values
				project.LoadSubtitle(Write("はい。\nそうです。\nはい。\n"));
				project.MergePreviousSubtitle(2);
				Assert.Equal("はい。|そうです。はい。", Line(project, 0).line + "|" + Line(project, 1).line);
			});
		}

		[Fact]
		public void PlotterColumnsTakeTheMinMaxAndVoiceOfTheirMilliseconds()
		{
			ProjectManager project = Voice(100, 10, 30);
			for (int i = 0; i < 100; i++)
			{
				project.reading.wave_data[i * 2] = (sbyte)(-i);
				project.reading.wave_data[i * 2 + 1] = (sbyte)i;
			}
			WavePlotter plotter = new WavePlotter(project, 4);
			// At 1/10 each column covers 10 ms. Column 0 holds ms 0-9, with min -9 and max 9, and
			// only columns 1 and 2 fall in the voiced 10-29.
			plotter.Update(0, 1.0f / 10);
			Assert.Equal(new sbyte[] { -9, -19, -29, -39 }, plotter.plot_min);
			Assert.Equal(new sbyte[] { 9, 19, 29, 39 }, plotter.plot_max);
			Assert.Equal(new byte[] { 0, 1, 1, 0 }, plotter.plot_exist);
			// From 95 only ms 95-99 remain, so column 0 gets -99 and 99, and the columns past the
			// 100 ms end stay 0.
			plotter.Update(95, 1.0f / 10);
			Assert.Equal(new sbyte[] { -99, 0, 0, 0 }, plotter.plot_min);
			Assert.Equal(new sbyte[] { 99, 0, 0, 0 }, plotter.plot_max);
			// At 1/50 a column covers 50 ms, giving maxima 49 and 99 and then nothing.
			plotter.Update(0, 1.0f / 50);
			Assert.Equal(new sbyte[] { 49, 99, 0, 0 }, plotter.plot_max);
		}
	}
}
