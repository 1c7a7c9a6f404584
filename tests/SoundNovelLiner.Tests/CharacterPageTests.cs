/*
 * Drives the character page of the main form and its parts and face-key dialogs by calling their
 * event handlers by name, then checks the preview parts, the player frame and the data the project
 * keeps. Parts reads the preview's part lines, Hold writes modifier keys straight into Mono's X11
 * keyboard table, and Render advances the preview one TimerRender_Tick per count. Each test builds
 * its own main form, most from Ui.Loaded and a few from Ui.NewMain, and closes it before it ends.
 * The last two tests also call AnimationManager and a bare ProjectManager directly to check frame
 * stepping and face-key timing.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MXViewManagerWrapper;
using Xunit;
using Animation = SoundNovelLiner.ProjectManager.ProjectCharacterAnimation;
using FaceKey = SoundNovelLiner.ProjectManager.ProjectCharacterFaceKey;
using ID = SoundNovelLiner.ProjectManager.ProjectCharacterID;

namespace SoundNovelLiner.Tests
{
	public class CharacterPageTests
	{
		/// <summary>
		/// Covers private and static members alike, as Hold needs for the X11 type's static
		/// Keyboard field and that object's private key table.
		/// </summary>
		const BindingFlags ANY = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;

		/// <summary>The parts the preview shows, as "kind name" joined by commas.</summary>
		static string Parts()
		{
			// Keeps only lines that begin with "part " and takes what follows the first ": " on
			// each, so parts come out in the order they appear; a line without ": " would give
			// IndexOf -1 and keep all but its first character.
			return string.Join(",", Ui.Shown().Split('\n').Where(l => l.StartsWith("part ")).Select(l => l.Substring(l.IndexOf(": ") + 2)));
		}

		/// <summary>Holds Shift or Control down for Control.ModifierKeys (Mono's X11 keyboard state).</summary>
		static void Hold(Keys key)
		{
			// Reflects into Mono's XplatUIX11 type, so this runs only under that backend;
			// elsewhere GetType returns null and the next call throws.
			object keyboard = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUIX11").GetField("Keyboard", ANY).GetValue(null);
			byte[] table = (byte[])keyboard.GetType().GetField("key_state_table", ANY).GetValue(keyboard);
			// Both entries are written every time, so at most one of Shift and Control is down,
			// and Keys.None releases both.
			table[0x10] = (byte)(key == Keys.Shift ? 0x80 : 0);
			table[0x11] = (byte)(key == Keys.Control ? 0x80 : 0);
		}

		static FormCharacter Page(FormMain main)
		{
			// The character page is page 0 of the main form.
			return Ui.Page<FormCharacter>(main, 0);
		}

		static void Load(FormCharacter page, string handler, string path)
		{
			Ui.Answer((object)new[] { path });
			Ui.Click(page, handler);
		}

		static void Select(FormCharacter page, int index)
		{
			ListView list = Ui.Get<ListView>(page, "ListViewAnimations");
			// Clears first so exactly one item ends up selected; without it the previous item
			// would stay selected too.
			list.SelectedItems.Clear();
			list.Items[index].Selected = true;
		}

		static void Render(FormCharacter page, int count)
		{
			// The tests expect one frame of advance per tick, so five ticks from a label top at 90
			// give frame 95.
			for (int i = 0; i < count; i++)
				Ui.Click(page, "TimerRender_Tick");
		}

		[Fact]
		public void LoadCharacterShowsItsPathAndPartsAndEnablesParts()
		{
			Ui.Run(() =>
			{
				FormMain main = Ui.NewMain();
				FormCharacter page = Page(main);
				string ccr = Ui.Copy("character.ccr");
				Load(page, "ButtonCharacter_Click", ccr);
				// Loading a valid CCR must leave Ui.messages empty.
				Assert.Empty(Ui.messages);
				Assert.Equal(ccr, Ui.Get<TextBox>(page, "TextBoxCharacter").Text);
				Assert.True(Ui.Get<Button>(page, "ButtonEditParts").Enabled);
				Assert.Equal("body 制服,hair ロング,face 通常,accessory 眼鏡,accessory リボン", Parts());
				// The first character's four collision sizes, as read from character.ccr.
				Assert.Equal(new[] { 32, 40, 40, 32 }, Array.ConvertAll(main.project.character.characters[0].collisions, c => c.size));

				// ChangeExtension only computes a path, so WriteAllText creates a new .ccr file
				// beside the copied motion, holding text that is not a model.
				string bad = Path.ChangeExtension(Ui.Copy("nolabel.mxo"), ".ccr");
				File.WriteAllText(bad, "not a model");
				Load(page, "ButtonCharacter_Click", bad);
				Assert.Contains("キャラクターファイル(CCR)ではありません", Ui.messages[0]);
				Ui.Close(main);
			});
		}

		[Fact]
		public void LoadMotionFillsTheAnimationList()
		{
			Ui.Run(() =>
			{
				FormMain main = Ui.Loaded();
				FormCharacter page = Page(main);
				ListView list = Ui.Get<ListView>(page, "ListViewAnimations");
				Assert.True(list.Enabled);
				// Labels in the order of the loaded motion; these four names are indices 0 to 3 in
				// the later tests.
				Assert.Equal(new[] { "待機", "お辞儀", "手を振る", "笑う" }, Array.ConvertAll(new ArrayList(list.Items).ToArray(), i => ((ListViewItem)i).Text));
				Assert.True(Ui.Get<Button>(page, "ButtonEditFace").Enabled);

				// A motion file without labels is refused with a message.
				Load(page, "ButtonCabinet_Click", Ui.Copy("nolabel.mxo"));
				Assert.Contains("アニメーション情報が含まれていません", Ui.messages[0]);
				Ui.Close(main);
			});
		}

		[Fact]
		public void SelectedAnimationPlaysAndTheFaceFollowsItsKeys()
		{
			Ui.Run(() =>
			{
				FormMain main = Ui.Loaded();
				FormCharacter page = Page(main);
				Select(page, 1);	// お辞儀 90-150: 笑顔 at 100, 通常 at 140
				// Five ticks from the label top at 90 give frame 95, still before the 笑顔 key at
				// 100, so the face is 通常.
				Render(page, 5);
				Assert.Equal(95, MXView.PlayerGetCurrentFrame(0));
				Assert.Contains("face 通常", Parts());
				Render(page, 10);
				// Fifteen ticks in all reach 105, past the key at 100.
				Assert.Equal(105, MXView.PlayerGetCurrentFrame(0));
				Assert.Contains("face 笑顔", Parts());
				Ui.Close(main);
			});
		}

		[Fact]
		public void AMotionWithFewerAnimationsStopsTheChosenOneAndItsOwnPlays()
		{
			Ui.Run(() =>
			{
				FormMain main = Ui.Loaded();
				FormCharacter page = Page(main);
				// Index 3 is chosen so a selection exists that the one-label motion below has no
				// row for.
				Select(page, 3);
				Render(page, 2);
				string one = Ui.Copy("nolabel.mxo");
				// Overwrites the copy with a stub motion holding a single label, 歩く, whose frames
				// start at 30.
				File.WriteAllText(one, "MXSTUB\nbones standard\nlabel 歩く 30 90\nfacekey 通常 0\nposekey 0\n");
				Load(page, "ButtonCabinet_Click", one);
				Render(page, 2);
				ListView list = Ui.Get<ListView>(page, "ListViewAnimations");
				Assert.Equal(new[] { "歩く" }, Array.ConvertAll(new ArrayList(list.Items).ToArray(), i => ((ListViewItem)i).Text));
				Select(page, 0);
				Render(page, 5);
				// 30 plus five ticks: the new label plays from its own top, not from the old
				// selection.
				Assert.Equal(35, MXView.PlayerGetCurrentFrame(0));
				Ui.Close(main);
			});
		}

		[Fact]
		public void DragOnThePreviewTurnsRaisesAndMovesTheCamera()
		{
			Ui.Run(() =>
			{
				FormMain main = Ui.Loaded();
				FormCharacter page = Page(main);
				try
				{
					// A plain drag, then one with Shift, then one with Control; each moves the
					// mouse by +10 in x and +20 in y.
					foreach (Keys key in new[] { Keys.None, Keys.Shift, Keys.Control })
					{
						Hold(key);
						Ui.Call(page, "PanelStage_MouseDown", null, new MouseEventArgs(MouseButtons.Left, 1, 100, 100, 0));
						Ui.Call(page, "PanelStage_MouseMove", null, new MouseEventArgs(MouseButtons.Left, 0, 110, 120, 0));
						Ui.Call(page, "PanelStage_MouseUp", null, new MouseEventArgs(MouseButtons.Left, 1, 110, 120, 0));
					}
				}
				finally
				{
					// Releases the modifiers even when an assertion fails, since the key table is
					// static and a held key would carry into later tests.
					Hold(Keys.None);
				}
				// the character turns by -10 and -20 degrees, the camera rises by 10 and comes 10 nearer
				Assert.Contains("track 0: rot x 340 y 350, pos y 0 z 0\ntrack 4: rot x 0 y 0, pos y 90 z -240", Ui.Shown());
				Ui.Close(main);
			});
		}

		static void Check(Form form, string panel, int index, bool on)
		{
			// Checked is set through reflection, so the helper works without naming the button
			// type the panel holds.
			Control button = Ui.Get<FlowLayoutPanel>(form, panel).Controls[index];
			button.GetType().GetProperty("Checked").SetValue(button, on);
		}

		[Fact]
		public void PartsDialogOkKeepsThePartsThroughSaveAndCancelRestoresThem()
		{
			Ui.Run(() =>
			{
				FormMain main = Ui.Loaded();
				FormCharacter page = Page(main);
				// Checking body 2, hair 1, face 2 and accessory 1 and clearing accessory 0 gives
				// this list; リボン, the other accessory, stays on from the character.
				string chosen = "body 水着,hair ショート,face 怒り,accessory 帽子,accessory リボン";
				Ui.InDialog<FormChangeParts>(() => Ui.Click(page, "ButtonEditParts_Click"), form =>
				{
					Check(form, "FlowLayoutPanelBody", 2, true);
					Check(form, "FlowLayoutPanelHair", 1, true);
					Check(form, "FlowLayoutPanelFace", 2, true);
					Check(form, "FlowLayoutPanelAccessory", 0, false);
					Check(form, "FlowLayoutPanelAccessory", 1, true);
					// The preview follows each check at once, before OK.
					Assert.Equal(chosen, Parts());
					Ui.Get<Button>(form, "ButtonOk").PerformClick();
				});
				Assert.Equal(chosen, Parts());
				Ui.InDialog<FormChangeParts>(() => Ui.Click(page, "ButtonEditParts_Click"), form =>
				{
					Check(form, "FlowLayoutPanelBody", 0, true);
					Check(form, "FlowLayoutPanelAccessory", 2, false);
					// Accessory 2 is リボン; the preview again changes while the dialog is open.
					Assert.Equal("body 制服,hair ショート,face 怒り,accessory 帽子", Parts());
					Ui.Get<Button>(form, "ButtonCancel").PerformClick();
				});
				// Cancel puts back the parts that stood when the dialog opened, which are those
				// chosen with OK, not the character's own.
				Assert.Equal(chosen, Parts());

				// The project file goes into the same directory as a copied data file.
				string path = Path.Combine(Path.GetDirectoryName(Ui.Copy("se2.mp3")), "work.ycproj");
				Ui.Answer((object)new[] { path });
				Ui.Click(main, "MenuItemSaveAs_Click");
				Ui.Answer((object)new[] { path });
				Ui.Click(main, "MenuItemOpen_Click");
				// Reopening the saved project shows the parts chosen with OK, so they are kept in
				// the project file.
				Assert.Equal(chosen, Parts());
				Ui.Close(main);
			});
		}

		static void Mouse(Form form, string handler, int x)
		{
			// y 130 lies on the face row of the timeline.
			Ui.Call(form, "PanelTimeline_" + handler, null, new MouseEventArgs(MouseButtons.Left, 1, x, 130, 0));
		}

		/// <summary>A click on the face row at x (1/3 px per ms at the start): selects the key there or moves the playhead.</summary>
		static void Press(Form form, int x)
		{
			Mouse(form, "MouseDown", x);
			Mouse(form, "MouseUp", x);
		}

		static string FaceKeys(ArrayList keys)
		{
			// Formats keys as name@time, time in ms, so a whole key list compares as one string.
			return string.Join(",", Array.ConvertAll(keys.ToArray(), k => ((FaceKey)k).name + "@" + ((FaceKey)k).time));
		}

		[Fact]
		public void FaceDialogEditsKeysPlaysAndOkStoresThem()
		{
			Ui.Run(() =>
			{
				FormMain main = Ui.Loaded();
				FormCharacter page = Page(main);
				Select(page, 1);
				Ui.InDialog<FormAnimation>(() => Ui.Click(page, "ButtonEditFace_Click"), form =>
				{
					// keys is the dialog's own list for animation 0, so edits show here before OK;
					// the check after the dialog closes reads the project's list instead.
					ArrayList keys = Ui.Get<Animation[]>(form, "animations")[0].face_keys;
					Ui.Get<ToolStripComboBox>(form, "ToolStripComboBoxAnimation").SelectedIndex = 0;	// 待機, 3000 ms
					Point at = Ui.Get<Control>(form, "PanelTimeline").PointToScreen(new Point(100, 130));	// 300 ms
					// Item 3 of the face list dropped at panel x 100 becomes a 驚き key at 300 ms;
					// the drop point is given in screen coordinates.
					DragEventArgs drag = new DragEventArgs(new DataObject(Ui.Get<ListView>(form, "ListViewFace").Items[3]), 1, at.X, at.Y, DragDropEffects.All, DragDropEffects.None);
					Ui.Call(form, "PanelTimeline_DragOver", null, drag);
					Ui.Call(form, "PanelTimeline_DragDrop", null, drag);
					Assert.Equal("通常@0,驚き@300", FaceKeys(keys));

					// Pressing at 110 takes the key drawn at 100, and moving 50 px shifts it by
					// 150 ms to 450; copying it and pasting after a press at 500 px (1500 ms) adds
					// a second 驚き.
					Mouse(form, "MouseDown", 110);
					Mouse(form, "MouseMove", 160);
					Mouse(form, "MouseUp", 160);
					Ui.Click(form, "ToolStripMenuItemFaceCopy_Click");
					Press(form, 500);
					Ui.Click(form, "ToolStripMenuItemFacePaste_Click");
					Assert.Equal("通常@0,驚き@450,驚き@1500", FaceKeys(keys));
					// Cut, a paste at 800 px (2400 ms) and a delete after pressing 160 px, near
					// the key at 450 ms, leave only two keys.
					Ui.Click(form, "ToolStripMenuItemFaceCut_Click");
					Press(form, 800);
					Ui.Click(form, "ToolStripMenuItemFacePaste_Click");
					Press(form, 160);
					Ui.Click(form, "ToolStripMenuItemFaceDelete_Click");
					Assert.Equal("通常@0,驚き@2400", FaceKeys(keys));

					// At 1/3 px per ms the 2400 ms key is drawn near x 800, so 805 hits it; after
					// one zoom-in it is expected near 1200, which is 1/2 px per ms.
					Ui.Click(form, "ToolStripButtonTop_Click");
					Assert.NotNull(Ui.Call(form, "GetMouseOverFace", 805, 130));
					Ui.Click(form, "ToolStripButtonZoomIn_Click");
					Assert.Null(Ui.Call(form, "GetMouseOverFace", 805, 130));
					Assert.NotNull(Ui.Call(form, "GetMouseOverFace", 1205, 130));
					Ui.Click(form, "ToolStripButtonZoomOut_Click");

					// The playhead at 790 px is 2370 ms, just before the 2400 ms key, so after
					// about 150 ms of play the face must be 驚き; the frame range allows for timing
					// slack.
					Press(form, 790);
					Ui.Click(form, "ToolStripButtonPlayAndStop_Click");
					System.Threading.Thread.Sleep(150);
					Ui.Click(form, "Timer_Tick");
					Assert.InRange(MXView.PlayerGetCurrentFrame(0), 75, 89);
					Assert.Contains("face 驚き", Parts());
					// After stop, a further tick must leave play_position where it was.
					Ui.Click(form, "ToolStripButtonPlayAndStop_Click");
					int stopped = Ui.Get<int>(form, "play_position");
					System.Threading.Thread.Sleep(50);
					Ui.Click(form, "Timer_Tick");
					Assert.Equal(stopped, Ui.Get<int>(form, "play_position"));
					Ui.Get<Button>(form, "ButtonOk").PerformClick();
				});
				Assert.Equal("通常@0,驚き@2400", FaceKeys(((Animation)main.project.character.characters[0].animations[0]).face_keys));
				Select(page, 0);
				// 72 ticks from the top of label 0 are expected to reach the 2400 ms key, so the
				// stored keys drive the page preview too.
				Render(page, 72);
				Assert.Contains("face 驚き", Parts());
				Ui.Close(main);
			});
		}

		[Fact]
		public void FaceDialogOkKeepsTheAnimationNamesThroughSaveAndReopen()
		{
			Ui.Run(() =>
			{
				FormMain main = Ui.Loaded();
				FormCharacter page = Page(main);
				Select(page, 1);
				// The dialog is opened and confirmed with no edits; the animation names must
				// survive that OK, a save and a reopen.
				Ui.InDialog<FormAnimation>(() => Ui.Click(page, "ButtonEditFace_Click"), form => Ui.Get<Button>(form, "ButtonOk").PerformClick());
				string path = Path.Combine(Path.GetDirectoryName(Ui.Copy("bgm.mp3")), "names.ycproj");
				Ui.Answer(new[] { path });
				Ui.Click(main, "MenuItemSaveAs_Click");
				// A new project comes first so the names read back come from the file, not from
				// the open project.
				Ui.Click(main, "MenuItemNew_Click");
				Ui.Answer(new[] { path });
				Ui.Click(main, "MenuItemOpen_Click");
				Assert.Equal(new[] { "待機", "お辞儀", "手を振る", "笑う" }, main.project.character.characters[0].animations.Cast<Animation>().Select(a => a.name).ToArray());
				Ui.Close(main);
			});
		}

		[Fact]
		public void AnimationLoopsHoldsOrSeeks()
		{
			Ui.Run(() =>
			{
				FormMain main = Ui.Loaded();
				// Labels of the first character's cabinet, which every Update call is given.
				ArrayList labels = main.project.GetCabinetLabelList(ID.ONE);
				AnimationManager animation = new AnimationManager();
				// Runs Update count times and returns the player frame after them.
				Func<int, int> update = count =>
				{
					for (int i = 0; i < count; i++)
						animation.Update(main.project, labels);
					return MXView.PlayerGetCurrentFrame(0);
				};
				animation.Play(1, 57, AnimationManager.PlayMode.LOOP);	// お辞儀 90-150
				// Position 57 in the 60-frame label: each Update advances one before the frame is
				// read, giving 148 and 149, and the next step wraps to the label top 90.
				Assert.Equal(new[] { 148, 149, 90 }, new[] { update(1), update(1), update(1) });
				// ONCE from 58: the first Update gives 149 and the second holds there instead of
				// wrapping.
				animation.Play(1, 58, AnimationManager.PlayMode.ONCE);
				Assert.Equal(149, update(2));
				animation.Play(2, 10, AnimationManager.PlayMode.SEEK);	// 手を振る 150-240, 驚き at 160
				// SEEK stays at position 10, 150 + 10 = 160, across both Updates and sets the face
				// keyed there.
				Assert.Equal(160, update(2));
				Assert.Contains("face 驚き", Parts());
				// Label -1 plays nothing and leaves the player at frame 0.
				animation.Play(-1, 0, AnimationManager.PlayMode.ONCE);
				Assert.Equal(0, update(1));
				Ui.Close(main);
			});
		}

		[Fact]
		public void FaceKeysAreTimedFromTheLabelTopAndFoundByTheFrameWithinIt()
		{
			Ui.Run(() =>
			{
				FormMain main = Ui.NewMain();
				Load(Page(main), "ButtonCharacter_Click", Ui.Copy("character.ccr"));
				main.project.character.characters[0].face_select = 2;	// the preset motion has no face keys: the selected face
				Assert.Equal(2, main.project.GetCharacterFaceFromFrame(ID.ONE, 0, 30));
				Ui.Close(main);

				// the motion first, then the character: the faces are read when the character comes
				ProjectManager project = new ProjectManager();
				project.LoadMotion(Ui.Copy("motion.mxo"), ID.ONE, false);
				project.LoadCharacter(Ui.Copy("character.ccr"), ID.ONE);
				ArrayList animations = project.character.characters[0].animations;
				// Times are ms from each label's top; label 0 has only the default key and label 3
				// starts on 笑顔.
				Assert.Equal(new[] { "通常@0", "通常@0,笑顔@333,通常@1666", "通常@0,驚き@333", "笑顔@0" }, Array.ConvertAll(animations.ToArray(), a => FaceKeys(((Animation)a).face_keys)));
				Func<int, int, int> face = (label, frame) => project.GetCharacterFaceFromFrame(ID.ONE, label, frame);
				// Faces by index, 通常 0, 笑顔 1, 驚き 3: the 333 ms key takes effect at frame 10 and
				// the 1666 ms key at frame 50, both counted within the label, so frame 9 and frame
				// 49 still show the earlier face.
				Assert.Equal(new[] { 0, 1, 1, 0, 0, 3, 1 }, new[] { face(1, 9), face(1, 10), face(1, 49), face(1, 50), face(2, 9), face(2, 10), face(3, 59) });
				project.ReleaseCabinet();
			});
		}
	}
}
