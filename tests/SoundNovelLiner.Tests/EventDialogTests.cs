/*
 * Tests the basic-event, touch-event and sound-effect dialogs through their handlers, and
 * EventControl directly, checking how five motion rows share a 100 % rate and what the project
 * stores. Rows binds the motions and rates fields to a dialog's five combo boxes and number boxes,
 * while Slots builds such controls itself and wires them to a new EventControl over a 200 px
 * graph. Rates reads the number boxes, so Rows or Slots must run first. SetEvent and AssertEvent
 * write and check one event of the first character, given as part, row, label, sound and rate.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using EXAudioManagerWrapper;
using Xunit;

namespace SoundNovelLiner.Tests
{
	public class EventDialogTests
	{
		/// <summary>
		/// Set by Rows or Slots and read by Rates and the tests; each test sets them before use.
		/// </summary>
		ComboBox[] motions;
		NumericUpDown[] rates;

		void Rows(Form form, string motion, string rate)
		{
			// The dialogs' controls are numbered 1 to 5, hence the range from 1.
			motions = Enumerable.Range(1, 5).Select(i => Ui.Get<ComboBox>(form, motion + i)).ToArray();
			rates = Enumerable.Range(1, 5).Select(i => Ui.Get<NumericUpDown>(form, rate + i)).ToArray();
		}

		int[] Rates()
		{
			return rates.Select(x => (int)x.Value).ToArray();
		}

		static MouseEventArgs Mouse(int x)
		{
			return new MouseEventArgs(MouseButtons.Left, 1, x, 10, 0);
		}

		static ProjectManager.ProjectSoundEffect Sound(string path)
		{
			ProjectManager.ProjectSoundEffect sound = new ProjectManager.ProjectSoundEffect();
			// Fails the test if the sound file cannot be loaded.
			Assert.True(ProjectManager.LoadSoundEffect(ref sound, path, false));
			return sound;
		}

		static void SetEvent(ProjectManager project, int part, int row, int label, int se, int rate)
		{
			// events is indexed by part, then row; se_id 0 stands for no sound, matching "-" at
			// the top of the sound boxes.
			project.character.characters[0].events[part][row] = new ProjectManager.ProjectCharacterEvent { label_id = label, se_id = se, rate = rate };
		}

		static void AssertEvent(ProjectManager project, int part, int row, int label, int se, int rate)
		{
			ProjectManager.ProjectCharacterEvent evt = (ProjectManager.ProjectCharacterEvent)project.character.characters[0].events[part][row];
			Assert.Equal(new[] { label, se, rate }, new[] { evt.label_id, evt.se_id, evt.rate });
		}

		/// <summary>Five slots over four motions and a 200 px graph, wired as the dialogs wire theirs.</summary>
		EventControl Slots()
		{
			// Tag holds each control's row index as a string.
			ComboBox[] m = motions = Enumerable.Range(0, 5).Select(i => new ComboBox { Tag = i.ToString() }).ToArray();
			NumericUpDown[] r = rates = Enumerable.Range(0, 5).Select(i => new NumericUpDown { Tag = i.ToString() }).ToArray();
			ArrayList labels = new ArrayList(new[] { "a", "b", "c", "d" }.Select(x => new ProjectManager.LabelInfo { label = x }).ToArray());
			// Declared before the lambda so it can capture the variable and reach the control once
			// the constructor has set it.
			EventControl control = null;
			// A number box change passes its row, found by its place in r, and its new value to
			// GetRateElementMovePosition, and the result is applied.
			EventHandler moved = (s, e) => control.SetRateElement(control.GetRateElementMovePosition(Array.IndexOf(r, s), (int)((NumericUpDown)s).Value, false));
			control = new EventControl(labels, m, r, new Panel { Width = 200 }, moved);
			for (int i = 0; i < 5; i++)
			{
				// Filled before the handlers are attached, so any change the fill makes fires none
				// of them.
				control.SetMotionToComboBox(m[i], 0, true);
				m[i].SelectedIndexChanged += (s, e) => control.MotionComboBoxChanged((ComboBox)s);
				r[i].ValueChanged += moved;
			}
			return control;
		}

		[Fact]
		public void BasicEventStoresReadingAndIdleMotions()
		{
			Ui.Run(() =>
			{
				FormMain main = Ui.Loaded();
				UserControl page = Ui.Page<FormCharacter>(main, 0);
				// Cleared so the final check proves that OK marks the project edited.
				main.project.is_edited = false;
				Ui.InDialog<FormBasicEvent>(() => Ui.Click(page, "ButtonEditBasicEvent_Click"), form =>
				{
					Rows(form, "ComboBoxMotionStand", "NumericUpDownMotionStand");
					Ui.Get<ComboBox>(form, "ComboBoxMotionReadingV").SelectedIndex = 3;
					Ui.Get<ComboBox>(form, "ComboBoxMotionReadingN").SelectedIndex = 1;
					motions[0].SelectedIndex = 1;
					motions[1].SelectedIndex = 2;
					motions[2].SelectedIndex = 4;
					// Rows 0, 1 and 2 chosen in turn split 100 into 50, 25, 25.
					Assert.Equal(new[] { 50, 25, 25, 0, 0 }, Rates());
					rates[0].Value = 70;
					// Raising row 0 by 20 takes the 20 from row 1, its right neighbour: 25 becomes
					// 5.
					Assert.Equal(new[] { 70, 5, 25, 0, 0 }, Rates());
					// drag the edge between the second and third bars to 90 %
					Panel graph = Ui.Get<Panel>(form, "PanelGraphArea");
					// 75 % is the edge after rows 0 and 1 (70 + 5); dropping it at 90 % grows row
					// 1 to 20 and shrinks row 2 to 10.
					Ui.Call(form, "PanelGraphArea_MouseDown", graph, Mouse(graph.Width * 75 / 100));
					Ui.Call(form, "PanelGraphArea_MouseMove", graph, Mouse(graph.Width * 9 / 10 + 1));
					Ui.Call(form, "PanelGraphArea_MouseUp", graph, Mouse(graph.Width * 9 / 10 + 1));
					Assert.Equal(new[] { 70, 20, 10, 0, 0 }, Rates());

					Ui.Click(form, "ButtonMotionReadingVPreview_Click");
					// play_animation is one below the combo index: V at index 3 plays 2.
					Assert.Equal(2, Ui.Get<int>(Ui.Get<EventControl>(form, "event_control"), "play_animation"));
					Ui.Get<Button>(form, "ButtonOk").PerformClick();
				});
				ProjectManager.ProjectCharacterElem c = main.project.character.characters[0];
				Assert.Equal(new[] { 3, 1 }, new[] { c.reading_event_v.label_id, c.reading_event_n.label_id });
				Assert.Equal(new[] { 1, 2, 4, 0, 0 }, c.stand_events.Select(x => x.label_id));
				Assert.Equal(new[] { 70, 20, 10, 0, 0 }, c.stand_events.Select(x => x.rate));
				Assert.True(main.project.is_edited);

				// opened again, the dialog shows what was stored
				Ui.InDialog<FormBasicEvent>(() => Ui.Click(page, "ButtonEditBasicEvent_Click"), form =>
				{
					Rows(form, "ComboBoxMotionStand", "NumericUpDownMotionStand");
					Assert.Equal(new[] { 70, 20, 10, 0, 0 }, Rates());
					Assert.Equal(3, Ui.Get<ComboBox>(form, "ComboBoxMotionReadingV").SelectedIndex);
				});
				Ui.Close(main);
			});
		}

		[Fact]
		public void TouchEventStoresRowsPerPartAndStageClickPlaysOneWithItsSound()
		{
			Ui.Run(() =>
			{
				FormMain main = Ui.Loaded();
				UserControl page = Ui.Page<FormCharacter>(main, 0);
				main.project.sound.effects.Add(Sound(Ui.Copy("se1.mp3")));
				Ui.InDialog<FormTouchEvent>(() => Ui.Click(page, "ButtonEditTouchEvent_Click"), form =>
				{
					ComboBox target = Ui.Get<ComboBox>(form, "ComboBoxTarget");
					ComboBox[] sounds = Enumerable.Range(1, 5).Select(i => Ui.Get<ComboBox>(form, "ComboBoxSound" + i)).ToArray();
					Rows(form, "ComboBoxMotion", "NumericUpDownMotion");
					motions[0].SelectedIndex = 2;
					// Row 0 of part 0 gets motion 2 and se1, the only sound added.
					sounds[0].SelectedIndex = 1;

					// Part 3 starts empty: all rates 0 and the sound box disabled while no motion
					// is chosen.
					target.SelectedIndex = 3;
					Assert.Equal(new[] { 0, 0, 0, 0, 0 }, Rates());
					Assert.False(sounds[0].Enabled);
					motions[0].SelectedIndex = 3;
					motions[1].SelectedIndex = 4;
					sounds[1].SelectedIndex = 1;
					// Row 0 has a motion but rate 0, so row 1 holds the whole 100.
					rates[1].Value = 100;
					Assert.Equal(new[] { 0, 100, 0, 0, 0 }, Rates());

					// a click on the stage (no drag) plays the row picked by rate, with its sound
					Panel stage = Ui.Get<Panel>(form, "PanelStage");
					Ui.Call(form, "PanelStage_MouseDown", stage, Mouse(100));
					Ui.Call(form, "PanelStage_MouseUp", stage, Mouse(100));
					// Row 1 at 100 % is the only candidate; its motion index 4 plays animation 3,
					// and its sound, se1, runs 365 ms.
					Assert.Equal(3, Ui.Get<int>(Ui.Get<EventControl>(form, "event_control"), "play_animation"));
					AudioManager audio = Ui.Get<AudioManager>(form, "audio");
					Assert.Equal(AudioManager.Status.PLAY, audio.MediaGetStatus());
					Assert.Equal(365u, audio.MediaGetDuration());

					target.SelectedIndex = 0;
					// Part 0's row is kept while part 3 is edited.
					Assert.Equal(new[] { 2, 1, 100 }, new[] { motions[0].SelectedIndex, sounds[0].SelectedIndex, (int)rates[0].Value });
					sounds[0].SelectedIndex = 0;
					Ui.Get<Button>(form, "ButtonOk").PerformClick();
				});
				// The cleared sound leaves part 0's se_id at 0.
				AssertEvent(main.project, 0, 0, 2, 0, 100);
				AssertEvent(main.project, 3, 0, 3, 0, 0);
				AssertEvent(main.project, 3, 1, 4, 1, 100);
				Ui.Close(main);
			});
		}

		[Fact]
		public void SoundListAddsPreviewsRemovesAndTouchRowsAreRemapped()
		{
			Ui.Run(() =>
			{
				FormMain main = Ui.Loaded();
				UserControl page = Ui.Page<FormCharacter>(main, 0);
				ProjectManager project = main.project;
				string se2 = Ui.Copy("se2.mp3");
				project.sound.effects.Add(Sound(Ui.Copy("se1.mp3")));
				project.sound.effects.Add(Sound(se2));
				// Events point at se1 (id 1) and se2 (id 2); removing se1 below must remap them.
				SetEvent(project, 0, 0, 1, 1, 50);
				SetEvent(project, 0, 1, 2, 2, 50);
				SetEvent(project, 3, 0, 3, 2, 100);
				string voice = Path.Combine(Path.GetDirectoryName(se2), "voice.sound");
				// voice.sound is se1's audio run through EncryptMp3, which must return 0.
				File.Copy(Path.Combine(Ui.data, "se1.mp3"), voice);
				Assert.Equal(0, EXAudio.EncryptMp3(voice));
				// bad has an .mp3 name but CCR content; its .wav sibling is only a path and is
				// never created.
				string bad = Path.ChangeExtension(voice, ".mp3");
				File.Copy(Path.Combine(Ui.data, "character.ccr"), bad);

				Ui.InDialog<FormTouchEvent>(() => Ui.Click(page, "ButtonEditTouchEvent_Click"), form =>
				{
					Ui.InDialog<FormSoundEffect>(() => Ui.Click(form, "ButtonAddSound_Click"), list =>
					{
						ListView view = Ui.Get<ListView>(list, "ListViewSounds");
						// several files at once: se2.mp3 is listed already, the last two are no MP3
						Ui.Answer(new[] { Ui.Copy("bgm.mp3"), voice, se2, bad, Path.ChangeExtension(bad, ".wav") });
						Ui.Click(list, "ButtonAdd_Click");
						Assert.Contains("サポートしている音声ファイル(MP3)ではありません", Ui.messages[0]);
						// Errors come in file order, so the .wav path gives the last message.
						Assert.Contains("未対応の拡張子", Ui.messages.Last());
						// se2 is not added twice, and the encrypted file is accepted.
						Assert.Equal(new[] { "se1.mp3", "se2.mp3", "bgm.mp3", "voice.sound" }, view.Items.Cast<ListViewItem>().Select(x => x.Text));

						view.Items[3].Focused = true;
						Ui.Click(list, "ButtonPreview_Click");
						AudioManager audio = Ui.Get<AudioManager>(list, "audio");
						Assert.Equal(AudioManager.Status.PLAY, audio.MediaGetStatus());
						// Previewing the focused voice.sound reports 365 ms, the length of se1 it
						// was made from.
						Assert.Equal(365u, audio.MediaGetDuration());

						view.Items[0].Selected = true;
						// Removes se1, the first item.
						Ui.Click(list, "ButtonRemove_Click");
						Ui.Get<Button>(list, "ButtonOk").PerformClick();
					});
					ComboBox[] sounds = { Ui.Get<ComboBox>(form, "ComboBoxSound1"), Ui.Get<ComboBox>(form, "ComboBoxSound2") };
					// Sound boxes list "-" and then the remaining sounds.
					Assert.Equal(new[] { "-", "se2.mp3", "bgm.mp3", "voice.sound" }, sounds[0].Items.Cast<string>());
					// Row 0's se1 became none (0) and row 1's se2 moved from 2 to 1.
					Assert.Equal(new[] { 0, 1 }, sounds.Select(x => x.SelectedIndex));
					Ui.Get<Button>(form, "ButtonOk").PerformClick();
				});
				Assert.Equal(new[] { "se2.mp3", "bgm.mp3", "voice.sound" }, project.sound.effects.Cast<ProjectManager.ProjectSoundEffect>().Select(x => Path.GetFileName(x.sound_name)));
				// The third effect, voice.sound, keeps its encrypted flag.
				Assert.True(((ProjectManager.ProjectSoundEffect)project.sound.effects[2]).is_encrypted);
				AssertEvent(project, 0, 0, 1, 0, 50);
				AssertEvent(project, 0, 1, 2, 1, 50);
				AssertEvent(project, 3, 0, 3, 1, 100);
				Ui.Close(main);
			});
		}

		[Fact]
		public void ChosenMotionTakesHalfOfTheNearestRateAndClearingGivesItBack()
		{
			Slots();
			int[] picks = { 0, 2, 1, 4, 3 };
			// Each pick takes half of the nearest row that has a rate, the lower index winning
			// ties: row 1 sits between 0 and 2 at 50 each and takes from 0; row 3 takes from row
			// 2, which keeps the odd 13.
			int[][] expected = { new[] { 100, 0, 0, 0, 0 }, new[] { 50, 0, 50, 0, 0 }, new[] { 25, 25, 50, 0, 0 }, new[] { 25, 25, 25, 0, 25 }, new[] { 25, 25, 13, 12, 25 } };
			for (int i = 0; i < 5; i++)
			{
				motions[picks[i]].SelectedIndex = 1;
				Assert.Equal(expected[i], Rates());
			}
			// Clearing row 0 hands its 25 to row 1 and disables its number box.
			motions[0].SelectedIndex = 0;
			Assert.Equal(new[] { 0, 50, 13, 12, 25 }, Rates());
			Assert.False(rates[0].Enabled);
			// Row 3's 12 goes back to row 2: 13 + 12 = 25.
			motions[3].SelectedIndex = 0;
			Assert.Equal(new[] { 0, 50, 25, 0, 25 }, Rates());
		}

		[Fact]
		public void NumberBoxKeepsTheTotalTakingFromTheRightOrElseFromTheNearest()
		{
			Slots();
			motions[0].SelectedIndex = 1;
			motions[1].SelectedIndex = 2;
			motions[2].SelectedIndex = 3;
			// From 50, 25, 25: lowering row 0 by 10 gives the 10 to row 1.
			rates[0].Value = 40;
			Assert.Equal(new[] { 40, 35, 25, 0, 0 }, Rates());
			// Raising row 0 by 40 drains row 1's 35 and takes the last 5 from row 2.
			rates[0].Value = 80;
			Assert.Equal(new[] { 80, 0, 20, 0, 0 }, Rates());
			// Row 2 has nothing with a rate to its right, so its 30 comes from row 0; row 1 at 0
			// is passed over.
			rates[2].Value = 50;
			Assert.Equal(new[] { 50, 0, 50, 0, 0 }, Rates());
			// Row 1 takes row 2's 50 on its right, then the other 50 from row 0.
			rates[1].Value = 100;
			Assert.Equal(new[] { 0, 100, 0, 0, 0 }, Rates());
			// The 70 freed by row 1 goes to row 0, the lower of its two empty neighbours.
			rates[1].Value = 30;
			Assert.Equal(new[] { 70, 30, 0, 0, 0 }, Rates());
		}

		[Fact]
		public void GraphEdgesAreFoundWithinFivePixelsAndDragsStayInsideTheGraph()
		{
			EventControl control = Slots();
			motions[0].SelectedIndex = 1;
			motions[1].SelectedIndex = 2;
			motions[2].SelectedIndex = 3;
			// rates 50, 25, 25: edges at 100 and 150 px; the last one (200) is not draggable
			Assert.Equal(new[] { 0, 1, -1, -1 }, new[] { 104, 147, 125, 198 }.Select(x => control.GetMouseOverRateElement(Mouse(x))));
			// Edge 0 dragged to 190 px is 95 %: row 0 takes row 1's 25 and 20 of row 2's 25.
			control.SetRateElement(control.GetRateElementDragPosition(0, 190));
			Assert.Equal(new[] { 95, 0, 5, 0, 0 }, Rates());
			// 260 px is past the 200 px graph and counts as 100 %: edge 1 moves to the end and
			// empties row 2.
			control.SetRateElement(control.GetRateElementDragPosition(1, 260));
			Assert.Equal(new[] { 95, 5, 0, 0, 0 }, Rates());
			// A negative position counts as 0: row 0's 95 goes to row 1.
			control.SetRateElement(control.GetRateElementDragPosition(0, -30));
			Assert.Equal(new[] { 0, 100, 0, 0, 0 }, Rates());
		}
	}
}
