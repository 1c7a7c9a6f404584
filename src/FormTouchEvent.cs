/*
 * Edits the touch events of the project's first character. For each body-part target picked in
 * ComboBoxTarget, it edits five slots, and each slot holds a motion label, a sound effect and a
 * rate. The constructor copies the character's event lists and the project's sound effects into
 * working copies, and writes each effect's bytes to a temporary mp3 so the audio manager can play
 * it. Switching target writes the controls back into the previous target's entries, whose index is
 * kept in ComboBoxTarget.Tag, and then loads the new target. OK copies the working entries back
 * into the project, while Cancel only closes. A timer redraws the stage through MXView, a stage
 * drag moves the camera, a stage click starts an animation with its sound, and closing deletes the
 * temporary files.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using MXViewManagerWrapper;
using EXAudioManagerWrapper;

namespace SoundNovelLiner
{
    public class FormTouchEvent : Form
    {
        /// <summary>
        /// The project being edited; its event lists and effect list are written only in
        /// ButtonOk_Click.
        /// </summary>
        private ProjectManager project;
        /// <summary>
        /// Set to character ONE in the constructor and used there to pick which event lists are
        /// copied.
        /// </summary>
        private int character_id;

        /// <summary>
        /// Working events, one ArrayList per event part, indexed like ComboBoxTarget; entries 0 to
        /// 4 of each list belong to the five slots.
        /// </summary>
        private ArrayList[] events;
        /// <summary>
        /// Working sound effect list; sound combo item k (k &gt;= 1) stands for sounds[k - 1], and
        /// item 0 is "-".
        /// </summary>
        private ArrayList sounds;
        /// <summary>
        /// Temporary mp3 paths, parallel to sounds; an entry is "" where that effect had no data.
        /// </summary>
        private String[] sound_names;
        private EventControl event_control;
        /// <summary>
        /// The five sound combo boxes in slot order, so a slot index from a Tag or from
        /// StartAnimation selects the matching box.
        /// </summary>
        private ComboBox[] tbl_sound;
        /// <summary>
        /// Rates of the character's stand events, filled in the Load handler and handed to the
        /// animation on every render tick.
        /// </summary>
        private int[] stand_rates;
        /// <summary>
        /// Zero-based motion indices of the stand events, parallel to stand_rates.
        /// </summary>
        private int[] stand_indices;
        /// <summary>
        /// Set true at the end of the constructor; it gates stage dragging and is passed to
        /// DrawHwnd.
        /// </summary>
        private bool is_loaded;
        private bool drag_is_active;
        /// <summary>
        /// Index of the graph element under the mouse at press; it is only used while
        /// drag_is_active is true.
        /// </summary>
        private int drag_select;
        private bool is_stage_drag;
        /// <summary>
        /// Set on the first non-zero mouse movement after a stage press, so the release can tell a
        /// click from a camera drag.
        /// </summary>
        private bool is_stage_drag_move;
        /// <summary>
        /// Last pointer position seen on the stage; each move is measured against it.
        /// </summary>
        private int stage_drag_old_x;
        private int stage_drag_old_y;

        /// <summary>
        /// Holds the tooltip and timer so Dispose releases them.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button ButtonOk;
        private System.Windows.Forms.Button ButtonCancel;
        private System.Windows.Forms.ComboBox ComboBoxMotion1;
        private System.Windows.Forms.NumericUpDown NumericUpDownMotion1;
        private System.Windows.Forms.Button ButtonMotion1Preview;
        private System.Windows.Forms.ComboBox ComboBoxMotion2;
        private System.Windows.Forms.NumericUpDown NumericUpDownMotion2;
        private System.Windows.Forms.Button ButtonMotion2Preview;
        private System.Windows.Forms.ComboBox ComboBoxMotion3;
        private System.Windows.Forms.NumericUpDown NumericUpDownMotion3;
        private System.Windows.Forms.Button ButtonMotion3Preview;
        private System.Windows.Forms.ComboBox ComboBoxMotion4;
        private System.Windows.Forms.NumericUpDown NumericUpDownMotion4;
        private System.Windows.Forms.Button ButtonMotion4Preview;
        private System.Windows.Forms.ComboBox ComboBoxMotion5;
        private System.Windows.Forms.NumericUpDown NumericUpDownMotion5;
        private System.Windows.Forms.Button ButtonMotion5Preview;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Panel panel7;
        private AudioNovelMaker.DoubleBufferedPanel PanelGraphArea;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Panel panel8;
        private System.Windows.Forms.Panel panel9;
        private System.Windows.Forms.Panel panel10;
        private System.Windows.Forms.Panel panel11;
        private System.Windows.Forms.Panel panel12;
        private System.Windows.Forms.GroupBox groupBox1;
        private AudioNovelMaker.DoubleBufferedPanel PanelStage;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox ComboBoxSound2;
        private System.Windows.Forms.ComboBox ComboBoxSound1;
        private System.Windows.Forms.Button ButtonAddSound;
        private System.Windows.Forms.ComboBox ComboBoxSound5;
        private System.Windows.Forms.ComboBox ComboBoxSound4;
        private System.Windows.Forms.ComboBox ComboBoxSound3;
        private System.Windows.Forms.ComboBox ComboBoxTarget;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ToolTip ToolTipMain;
        private System.Windows.Forms.Timer TimerRender;

        /// <summary>
        /// Remaps the se_id of every stored event of every target through a map from old combo
        /// index to new combo index. Events whose se_id is not a key keep it. For example, with
        /// {3:1, 2:0}, se_id 3 becomes 1, se_id 2 becomes 0 ("-") and se_id 1 stays.
        /// </summary>
        public void ModifySoundComboBox(Hashtable modifies)
        {
            for (int i = 0; i < events.Length; i++)
            {
                for (int j = 0; j < events[i].Count; j++)
                {
                    Object o = events[i][j];
                    ProjectManager.ProjectCharacterEvent evt = (ProjectManager.ProjectCharacterEvent)o;

                    // Keys are boxed ints, and Hashtable compares boxed ints by value, so a plain
                    // se_id finds its key.
                    if (modifies.Contains(evt.se_id))
                    {
                        evt.se_id = (int)modifies[evt.se_id];
                        events[i][j] = evt;
                    }
                }
            }
        }

        /// <summary>
        /// Index 0 is "-", which plays nothing. Otherwise any open media is closed and the
        /// temporary file of the selected effect is played at the project's reading volume;
        /// SelectedIndex 2 plays sound_names[1].
        /// </summary>
        public void PlaySoundComboBox(ComboBox control)
        {
            if (control.SelectedIndex == 0)
            {
                return;
            }
            if (audio.MediaIsPlayable())
            {
                audio.MediaClose();
            }
            audio.MediaOpen(sound_names[control.SelectedIndex - 1], "effect");
            audio.MediaSetVolume(project.sound.reading_volume);
            audio.MediaPlay(0);
        }

        /// <summary>
        /// With is_update_dropdown, the items are rebuilt as "-" followed by the file name of each
        /// entry in sounds, in order, which keeps item k aligned with sounds[k - 1]. The selection
        /// is then set to se_id, which must lie between -1 and the item count minus one.
        /// </summary>
        public void SetSeToComboBox(ComboBox control, int se_id, bool is_update_dropdown)
        {
            if (is_update_dropdown)
            {
                control.SelectedIndex = -1;
                control.Items.Clear();
                control.Items.Add("-");
                for (int j = 0; j < sounds.Count; j++)
                {
                    Object o = sounds[j];
                    ProjectManager.ProjectSoundEffect sound = (ProjectManager.ProjectSoundEffect)o;

                    control.Items.Add(System.IO.Path.GetFileName(sound.sound_name));
                }
            }
            // A change of index raises SelectedIndexChanged, so ComboBoxSound_SelectedIndexChanged
            // stops any playing sound.
            control.SelectedIndex = se_id;
        }

        /// <summary>
        /// Copies the five slots' control state into entries 0 to 4 of events[index]: motion index
        /// to label_id, sound index to se_id, and up-down value to rate. It is the reverse of
        /// UpdateControls. It must run before the controls are loaded for another target, or the
        /// edits made on screen are lost.
        /// </summary>
        public void RestoreControls(int index)
        {
            Object o0 = events[index][0];
            Object o1 = events[index][1];
            Object o2 = events[index][2];
            Object o3 = events[index][3];
            Object o4 = events[index][4];
            ProjectManager.ProjectCharacterEvent evt0 = (ProjectManager.ProjectCharacterEvent)o0;
            ProjectManager.ProjectCharacterEvent evt1 = (ProjectManager.ProjectCharacterEvent)o1;
            ProjectManager.ProjectCharacterEvent evt2 = (ProjectManager.ProjectCharacterEvent)o2;
            ProjectManager.ProjectCharacterEvent evt3 = (ProjectManager.ProjectCharacterEvent)o3;
            ProjectManager.ProjectCharacterEvent evt4 = (ProjectManager.ProjectCharacterEvent)o4;
            evt0.label_id = ComboBoxMotion1.SelectedIndex;
            evt1.label_id = ComboBoxMotion2.SelectedIndex;
            evt2.label_id = ComboBoxMotion3.SelectedIndex;
            evt3.label_id = ComboBoxMotion4.SelectedIndex;
            evt4.label_id = ComboBoxMotion5.SelectedIndex;
            evt0.se_id = ComboBoxSound1.SelectedIndex;
            evt1.se_id = ComboBoxSound2.SelectedIndex;
            evt2.se_id = ComboBoxSound3.SelectedIndex;
            evt3.se_id = ComboBoxSound4.SelectedIndex;
            evt4.se_id = ComboBoxSound5.SelectedIndex;
            evt0.rate = (int)NumericUpDownMotion1.Value;
            evt1.rate = (int)NumericUpDownMotion2.Value;
            evt2.rate = (int)NumericUpDownMotion3.Value;
            evt3.rate = (int)NumericUpDownMotion4.Value;
            evt4.rate = (int)NumericUpDownMotion5.Value;
            // Entries are read, changed and stored back into the list, so the list always ends up
            // holding the changed values.
            events[index][0] = evt0;
            events[index][1] = evt1;
            events[index][2] = evt2;
            events[index][3] = evt3;
            events[index][4] = evt4;
        }

        /// <summary>
        /// Loads entries 0 to 4 of events[index] into the five slots. Motions go through
        /// event_control and sounds through SetSeToComboBox, and a sound box is disabled where its
        /// motion index is 0. The target index is then recorded in ComboBoxTarget.Tag.
        /// </summary>
        public void UpdateControls(int index, bool is_update_dropdown)
        {
            Object o0 = events[index][0];
            Object o1 = events[index][1];
            Object o2 = events[index][2];
            Object o3 = events[index][3];
            Object o4 = events[index][4];
            ProjectManager.ProjectCharacterEvent evt0 = (ProjectManager.ProjectCharacterEvent)o0;
            ProjectManager.ProjectCharacterEvent evt1 = (ProjectManager.ProjectCharacterEvent)o1;
            ProjectManager.ProjectCharacterEvent evt2 = (ProjectManager.ProjectCharacterEvent)o2;
            ProjectManager.ProjectCharacterEvent evt3 = (ProjectManager.ProjectCharacterEvent)o3;
            ProjectManager.ProjectCharacterEvent evt4 = (ProjectManager.ProjectCharacterEvent)o4;
            event_control.SetMotionToComboBox(ComboBoxMotion1, evt0.label_id, is_update_dropdown);
            event_control.SetMotionToComboBox(ComboBoxMotion2, evt1.label_id, is_update_dropdown);
            event_control.SetMotionToComboBox(ComboBoxMotion3, evt2.label_id, is_update_dropdown);
            event_control.SetMotionToComboBox(ComboBoxMotion4, evt3.label_id, is_update_dropdown);
            event_control.SetMotionToComboBox(ComboBoxMotion5, evt4.label_id, is_update_dropdown);
            SetSeToComboBox(ComboBoxSound1, evt0.se_id, is_update_dropdown);
            SetSeToComboBox(ComboBoxSound2, evt1.se_id, is_update_dropdown);
            SetSeToComboBox(ComboBoxSound3, evt2.se_id, is_update_dropdown);
            SetSeToComboBox(ComboBoxSound4, evt3.se_id, is_update_dropdown);
            SetSeToComboBox(ComboBoxSound5, evt4.se_id, is_update_dropdown);
            // A changed Value raises ValueChanged, so NumericUpDownMotion_ValueChanged also moves
            // that slot's element in the graph.
            NumericUpDownMotion1.Value = evt0.rate;
            NumericUpDownMotion2.Value = evt1.rate;
            NumericUpDownMotion3.Value = evt2.rate;
            NumericUpDownMotion4.Value = evt3.rate;
            NumericUpDownMotion5.Value = evt4.rate;
            ComboBoxSound1.Enabled = (ComboBoxMotion1.SelectedIndex == 0 ? false : true);
            ComboBoxSound2.Enabled = (ComboBoxMotion2.SelectedIndex == 0 ? false : true);
            ComboBoxSound3.Enabled = (ComboBoxMotion3.SelectedIndex == 0 ? false : true);
            ComboBoxSound4.Enabled = (ComboBoxMotion4.SelectedIndex == 0 ? false : true);
            ComboBoxSound5.Enabled = (ComboBoxMotion5.SelectedIndex == 0 ? false : true);
            event_control.UpdateUpDownEnabled();
            // RestoreControls reads this Tag in the target-change and OK handlers to know which
            // target the controls currently show.
            ComboBoxTarget.Tag = index.ToString();
        }

        /// <summary>
        /// Writes the bytes to a randomly named .mp3 in the temp folder and returns its path. Null
        /// data returns "" and creates no file, although the path is still computed.
        /// </summary>
        public String CreateTemporaryMp3(byte[] data)
        {
            String path = System.IO.Path.GetTempPath() + System.IO.Path.GetRandomFileName() + ".mp3";
            if (data == null)
            {
                return "";
            }
            // FileMode.Create makes a new file or truncates an existing one.
            System.IO.FileStream stream = new System.IO.FileStream(path, System.IO.FileMode.Create);
            stream.Write(data, 0, data.Length);
            stream.Close();
            return path;
        }

        /// <summary>
        /// Stops and closes any open media, then deletes every existing file listed in sound_names.
        /// </summary>
        public void RemoveAllTemporaryMp3()
        {
            // Media is stopped and closed first, because the open file may be one of the files
            // being deleted.
            if (audio.MediaIsPlayable())
            {
                audio.MediaStop();
                audio.MediaClose();
            }
            for (int i = 0; i < sound_names.Length; i++)
            {
                // The "" entries left for effects without data fail File.Exists and are skipped.
                if (System.IO.File.Exists(sound_names[i]))
                {
                    System.IO.File.Delete(sound_names[i]);
                }
            }
        }

        private CameraControl camera = new CameraControl();
        /// <summary>
        /// A single audio manager serves every preview and stage playback; each new play closes
        /// whatever was open before.
        /// </summary>
        private AudioManager audio = new MciAudioManager();

        /// <summary>
        /// The order matters here. Controls are created first; then working copies of events and
        /// sounds are made, the slot tables and EventControl are built, the collision display and
        /// camera are set up, and the render timer is started last.
        /// </summary>
        public FormTouchEvent(ProjectManager project)
        {
            this.InitializeComponent();

            this.project = project;
            this.character_id = (int)ProjectManager.ProjectCharacterID.ONE;
            // The first tip goes on the add-sound button and the second on each of the five
            // preview buttons.
            String[] tips = {"作品に使用する音声ファイルを追加・削除します。", "イベントを再生します。"};
            ToolTipMain.SetToolTip(ButtonAddSound, tips[0]);
            ToolTipMain.SetToolTip(ButtonMotion1Preview, tips[1]);
            ToolTipMain.SetToolTip(ButtonMotion2Preview, tips[1]);
            ToolTipMain.SetToolTip(ButtonMotion3Preview, tips[1]);
            ToolTipMain.SetToolTip(ButtonMotion4Preview, tips[1]);
            ToolTipMain.SetToolTip(ButtonMotion5Preview, tips[1]);

            // New ArrayLists are built here, so the stores made by RestoreControls change only
            // these lists; the project's lists receive entries only when OK copies them.
            this.events = new ArrayList[(int)ProjectManager.ProjectEventParts.TOTAL];
            for (int i = 0; i < this.events.Length; i++)
            {
                this.events[i] = new ArrayList();
                ArrayList project_events = this.project.character.characters[this.character_id].events[i];
                for (int j = 0; j < project_events.Count; j++)
                {
                    ProjectManager.ProjectCharacterEvent evt = (ProjectManager.ProjectCharacterEvent)project_events[j];
                    this.events[i].Add(evt);
                }
            }

            this.sounds = new ArrayList();
            // sound_names is sized to the effect count so that sound_names[i] stays the file for
            // sounds[i].
            this.sound_names = new String[this.project.sound.effects.Count];
            for (int i = 0; i < this.project.sound.effects.Count; i++)
            {
                Object o = this.project.sound.effects[i];
                ProjectManager.ProjectSoundEffect sound = (ProjectManager.ProjectSoundEffect)o;
                this.sounds.Add(sound);
                this.sound_names[i] = CreateTemporaryMp3(sound.sound_data);
            }

            // The tables follow slot order 0 to 4, which matches the Tag strings given to the
            // motion, up-down and preview controls in InitializeComponent.
            this.tbl_sound = new ComboBox[5]{
                ComboBoxSound1, ComboBoxSound2, ComboBoxSound3, ComboBoxSound4, ComboBoxSound5};
            ComboBox[] tbl_label = new ComboBox[5]{
                ComboBoxMotion1, ComboBoxMotion2, ComboBoxMotion3, ComboBoxMotion4, ComboBoxMotion5};
            NumericUpDown[] tbl_rate = new NumericUpDown[5]{
                NumericUpDownMotion1, NumericUpDownMotion2, NumericUpDownMotion3, NumericUpDownMotion4, NumericUpDownMotion5};
            // The label list of character ONE supplies the motion combo items. The up-down handler
            // is passed in, presumably so EventControl can use it when it changes rate values.
            ArrayList tbl_items = project.GetCabinetLabelList(ProjectManager.ProjectCharacterID.ONE);
            EventHandler event_handler = new EventHandler(NumericUpDownMotion_ValueChanged);
            this.event_control = new EventControl(tbl_items, tbl_label, tbl_rate, PanelGraphArea, event_handler);

            {
                int id = (int)ProjectManager.ProjectCharacterID.ONE;
                // The same call with a count and size of 0 is made when the form closes;
                // ComboBoxTarget_SelectedIndexChanged makes it with the chosen target's bones.
                MXView.PlayerShowCabinetCollision(id, new int[1], 0, 0);
            }

            camera.Initialize(this.project);
            // Set only once the camera is initialized; until then, stage drags are ignored.
            this.is_loaded = true;
            this.project.ShowCharacterParts(ProjectManager.ProjectCharacterID.ONE);

            this.TimerRender.Start();
        }

        /// <summary>
        /// The timer is stopped first, so no stage draw runs while the form tears down. The
        /// collision call with count 0 is repeated and the temporary files are deleted. Both OK and
        /// Cancel reach this handler through Close.
        /// </summary>
        private void FormTouchEvent_FormClosing(object sender, FormClosingEventArgs e)
        {
            this.TimerRender.Stop();
            this.TimerRender.Enabled = false;
            int id;
            id = (int)ProjectManager.ProjectCharacterID.ONE;
            MXView.PlayerShowCabinetCollision(id, new int[1], 0, 0);
            this.RemoveAllTemporaryMp3();
        }

        /// <summary>
        /// UpdateControls(0, true) fills every dropdown and shows target 0 with Tag "0". Setting
        /// ComboBoxTarget.SelectedIndex from -1 to 0 then raises SelectedIndexChanged, which saves
        /// and reloads target 0 and shows its collision bones.
        /// </summary>
        private void FormTouchEvent_Load(object sender, EventArgs e)
        {
            this.UpdateControls(0, true);
            this.ComboBoxTarget.SelectedIndex = 0;
            this.stand_rates = new int[]{0, 0, 0, 0, 0};
            this.stand_indices = new int[]{0, 0, 0, 0, 0};
            ProjectManager.ProjectCharacterElem character = project.character.characters[(int)ProjectManager.ProjectCharacterID.ONE];
            for (int i = 0; i < this.stand_rates.Length; i++)
            {
                this.stand_rates[i] = character.stand_events[i].rate;
                // label_id counts the "-" item as 0, so subtracting 1 gives a zero-based motion
                // index; a stand event without a motion gives -1.
                this.stand_indices[i] = character.stand_events[i].label_id - 1;
            }
            this.event_control.StartAnimation(stand_rates, stand_indices);

        }

        private void TimerRender_Tick(object sender, EventArgs e)
        {
            this.StageDraw();
        }

        /// <summary>
        /// Called every 20 ms by the timer. It advances the stand animation, then draws the
        /// centered part of the screen area: a 640x960 mode with the 320x480 panel gives x = 160
        /// and y = 240.
        /// </summary>
        private void StageDraw()
        {
            this.event_control.UpdateStandAnimation(project, stand_rates, stand_indices);
            Size size = ProjectManager.GetScreenModeSize(project.screen_mode.mode_id);

            int x = ((size.Width - this.PanelStage.Width) / 2);
            int y = ((size.Height - this.PanelStage.Height) / 2);
            MXView.DrawHwnd(this.is_loaded, this.PanelStage.Handle, x, y, 0, 0, this.PanelStage.Width, this.PanelStage.Height);
        }

        private void FormTouchEvent_Paint(object sender, PaintEventArgs e)
        {

        }

        /// <summary>
        /// Stops playback, saves the controls into the previous target, and loads the newly
        /// selected one. It then shows collisions for collisions[SelectedIndex], because the loop
        /// breaks at the first i &gt;= SelectedIndex. Each bone id is converted to a track through
        /// CabinetStandardBoneToTrack. If there are fewer collision entries than SelectedIndex + 1,
        /// nothing is shown.
        /// </summary>
        private void ComboBoxTarget_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (audio.MediaIsPlayable())
            {
                audio.MediaStop();
            }
            // The Tag still holds the index of the target whose values are in the controls,
            // because UpdateControls runs only after this.
            int prev_select = int.Parse(ComboBoxTarget.Tag.ToString());
            this.RestoreControls(prev_select);
            this.UpdateControls(ComboBoxTarget.SelectedIndex, false);
            IntPtr handle = project.character.characters[(int)ProjectManager.ProjectCharacterID.ONE].handle;
            ProjectManager.ProjectCharacterCollision[] collisions = project.character.characters[(int)ProjectManager.ProjectCharacterID.ONE].collisions;
            for (int i = 0; i < collisions.Length; i++)
            {
                if (i >= ComboBoxTarget.SelectedIndex)
                {
                    int[] results = new int[collisions[i].bones.Length];
                    int size = collisions[i].size;

                    for (int j = 0; j < results.Length; j++)
                    {
                        int bone_id = (int)collisions[i].bones[j];
                        results[j] = MXView.CabinetStandardBoneToTrack(handle, bone_id);
                    }

                    MXView.PlayerShowCabinetCollision((int)ProjectManager.ProjectCharacterID.ONE, results, results.Length, size);
                    break;
                }
            }

        }

        /// <summary>
        /// Previews slot 1's motion. Its sound plays only when a motion is chosen, and
        /// PlaySoundComboBox also skips a "-" sound.
        /// </summary>
        private void ButtonMotion1Preview_Click(object sender, EventArgs e)
        {
            this.event_control.ShowPreview(ComboBoxMotion1.SelectedIndex);
            if (ComboBoxMotion1.SelectedIndex > 0)
            {
                this.PlaySoundComboBox(ComboBoxSound1);
            }
        }

        /// <summary>
        /// Same as slot 1, for slot 2.
        /// </summary>
        private void ButtonMotion2Preview_Click(object sender, EventArgs e)
        {
            this.event_control.ShowPreview(ComboBoxMotion2.SelectedIndex);
            if (ComboBoxMotion2.SelectedIndex > 0)
            {
                this.PlaySoundComboBox(ComboBoxSound2);
            }
        }

        /// <summary>
        /// Same as slot 1, for slot 3.
        /// </summary>
        private void ButtonMotion3Preview_Click(object sender, EventArgs e)
        {
            this.event_control.ShowPreview(ComboBoxMotion3.SelectedIndex);
            if (ComboBoxMotion3.SelectedIndex > 0)
            {
                this.PlaySoundComboBox(ComboBoxSound3);
            }
        }

        /// <summary>
        /// Same as slot 1, for slot 4.
        /// </summary>
        private void ButtonMotion4Preview_Click(object sender, EventArgs e)
        {
            this.event_control.ShowPreview(ComboBoxMotion4.SelectedIndex);
            if (ComboBoxMotion4.SelectedIndex > 0)
            {
                this.PlaySoundComboBox(ComboBoxSound4);
            }
        }

        /// <summary>
        /// Same as slot 1, for slot 5.
        /// </summary>
        private void ButtonMotion5Preview_Click(object sender, EventArgs e)
        {
            this.event_control.ShowPreview(ComboBoxMotion5.SelectedIndex);
            if (ComboBoxMotion5.SelectedIndex > 0)
            {
                this.PlaySoundComboBox(ComboBoxSound5);
            }
        }

        /// <summary>
        /// Saves the target still on screen, then copies the entries into the project's existing
        /// lists by position. Only dest.Count entries per part are copied, so the project lists
        /// keep their length. The project's effect list is then replaced by the working list.
        /// </summary>
        private void ButtonOk_Click(object sender, EventArgs e)
        {
            this.RestoreControls(int.Parse(ComboBoxTarget.Tag.ToString()));
            for (int i = 0; i < this.events.Length; i++)
            {
                ArrayList dest = project.character.characters[(int)ProjectManager.ProjectCharacterID.ONE].events[i];
                for (int j = 0; j < dest.Count; j++)
                {
                    dest[j] = this.events[i][j];
                }
            }
            project.sound.effects = this.sounds;

            this.Close();
        }

        /// <summary>
        /// Closes without copying anything back; the FormClosing handler still deletes the
        /// temporary files.
        /// </summary>
        private void ButtonCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// The Tag gives the slot index 0 to 4. GetRateElementMovePosition turns the new rate into
        /// graph element positions, which are applied and then repainted.
        /// </summary>
        private void NumericUpDownMotion_ValueChanged(object sender, EventArgs e)
        {
            NumericUpDown control = (NumericUpDown)sender;
            int index = int.Parse(control.Tag.ToString());
            int value = (int)control.Value;
            int[] results = this.event_control.GetRateElementMovePosition(index, value, false);
            this.event_control.SetRateElement(results);
            this.PanelGraphArea.Refresh();
        }

        /// <summary>
        /// The sound box of a slot is enabled only when its motion index is not 0; tbl_sound is
        /// indexed by the combo's Tag.
        /// </summary>
        private void ComboBoxMotion_SelectedValueChanged(object sender, EventArgs e)
        {
            ComboBox control = (ComboBox)sender;
            int index = int.Parse(control.Tag.ToString());
            tbl_sound[index].Enabled = (control.SelectedIndex == 0 ? false : true);
            this.event_control.MotionComboBoxChanged(control);
            this.PanelGraphArea.Refresh();
        }

        private void PanelGraphArea_Paint(object sender, PaintEventArgs e)
        {
            this.event_control.Paint(e.Graphics);
        }

        /// <summary>
        /// While a drag is active, the selected boundary follows e.X and the graph repaints.
        /// Otherwise the cursor becomes VSplit over a draggable element, which
        /// GetMouseOverRateElement reports with an index of 0 or more.
        /// </summary>
        private void PanelGraphArea_MouseMove(object sender, MouseEventArgs e)
        {
            if (this.drag_is_active)
            {
                int[] results = this.event_control.GetRateElementDragPosition(this.drag_select, e.X);
                this.event_control.SetRateElement(results);
                this.PanelGraphArea.Refresh();
            }
            else
            {
                int index = this.event_control.GetMouseOverRateElement(e);
                if (index >= 0)
                {
                    PanelGraphArea.Cursor = Cursors.VSplit;
                }
                else
                {
                    PanelGraphArea.Cursor = Cursors.Arrow;
                }
            }
        }

        /// <summary>
        /// A drag starts only when the press lands on an element; a negative result leaves
        /// drag_is_active unchanged.
        /// </summary>
        private void PanelGraphArea_MouseDown(object sender, MouseEventArgs e)
        {
            this.drag_select = this.event_control.GetMouseOverRateElement(e);
            if (this.drag_select >= 0)
            {
                this.drag_is_active = true;
            }
        }

        private void PanelGraphArea_MouseUp(object sender, MouseEventArgs e)
        {
            this.drag_is_active = false;
        }

        /// <summary>
        /// Stops and closes media, then lets FormSoundEffect edit the list. On OK, it maps each old
        /// combo index (i + 1) to a new one, matching effects by sound_name at their first
        /// occurrence. The new index is 0 if the effect is gone, j + 1 if it moved, and there is no
        /// entry if its position is unchanged. Old [a, b, c] and new [c, a] give {1:2, 2:0, 3:1}.
        /// </summary>
        private void ButtonAddSound_Click(object sender, EventArgs e)
        {
            if (audio.MediaIsPlayable())
            {
                audio.MediaStop();
                audio.MediaClose();
            }
            FormSoundEffect dialog = new FormSoundEffect(project, sounds);
            DialogResult result = dialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                 ArrayList results = dialog.GetResults();
                 
                 Hashtable hash = new Hashtable();
                 for (int i = 0; i < sounds.Count; i++)
                 {
                     Object before = sounds[i];
                     ProjectManager.ProjectSoundEffect soundBefore = (ProjectManager.ProjectSoundEffect)before;
                     int j;
                     for (j = 0; j < results.Count; j++)
                     {
                         Object after = results[j];
                         ProjectManager.ProjectSoundEffect soundAfter = (ProjectManager.ProjectSoundEffect)after;
                         if (soundBefore.sound_name == soundAfter.sound_name)
                         {
                             break;
                         }
                     }
                     if (j == results.Count)
                     {
                         hash.Add(i + 1, 0); // 新しい配列には含まれていない
                     }
                     else if (i != j)
                     {
                         hash.Add(i + 1, j + 1); // 新しい配列と順序が不一致
                     }
                 }
                 // The on-screen selections are remapped separately, because they reach events
                 // only when RestoreControls next runs.
                 int[] choose = new int[tbl_sound.Length];
                 for (int i = 0; i < tbl_sound.Length; i++)
                 {
                     if (!hash.Contains(tbl_sound[i].SelectedIndex))
                     {
                         choose[i] = tbl_sound[i].SelectedIndex;
                     }
                     else
                     {
                         choose[i] = (int)hash[tbl_sound[i].SelectedIndex];
                     }
                 }
                 // The stored events of every target get the same remapping.
                 ModifySoundComboBox(hash);
                 // sounds must be replaced before the dropdowns are rebuilt, since SetSeToComboBox
                 // lists the names from sounds.
                 sounds = results;
                 SetSeToComboBox(ComboBoxSound1, choose[0], true);
                 SetSeToComboBox(ComboBoxSound2, choose[1], true);
                 SetSeToComboBox(ComboBoxSound3, choose[2], true);
                 SetSeToComboBox(ComboBoxSound4, choose[3], true);
                 SetSeToComboBox(ComboBoxSound5, choose[4], true);

                 // PlaySoundComboBox reads sound_names at the combo index minus one, so the list
                 // must be rebuilt in the new order once sounds is replaced. Playback is closed
                 // and the old temporary files are deleted first.
                 RemoveAllTemporaryMp3();
                 sound_names = new String[sounds.Count];
                 for (int i = 0; i < sounds.Count; i++)
                 {
                     Object o = sounds[i];
                     ProjectManager.ProjectSoundEffect sound = (ProjectManager.ProjectSoundEffect)o;
                     sound_names[i] = CreateTemporaryMp3(sound.sound_data);
                 }
            }
        }

        /// <summary>
        /// Records the press point and clears the moved flag; whether this becomes a click or a
        /// drag is decided on release.
        /// </summary>
        private void PanelStage_MouseDown(object sender, MouseEventArgs e)
        {
            this.is_stage_drag = true;
            this.is_stage_drag_move = false;
            stage_drag_old_x = e.X;
            stage_drag_old_y = e.Y;
        }

        /// <summary>
        /// Each move is measured from the previous event. Any non-zero step marks the press as a
        /// drag, but the camera turns only while the left button is held.
        /// </summary>
        private void PanelStage_MouseMove(object sender, MouseEventArgs e)
        {
            if (this.is_stage_drag && this.is_loaded)
            {
                int x = e.X - stage_drag_old_x;
                stage_drag_old_x = e.X;
                int y = e.Y - stage_drag_old_y;
                stage_drag_old_y = e.Y;
                if ((x != 0) || (y != 0))
                {
                    this.is_stage_drag_move = true;
                }
                if (e.Button == MouseButtons.Left)
                {
                    camera.Update(x, y);
                }
            }
        }

        /// <summary>
        /// Runs only for a press without movement. The current rate elements and indices go to
        /// SelectRateElement, and on a result of 0 or more StartAnimation runs. The slot index it
        /// returns selects the sound box whose effect plays.
        /// </summary>
        private void PanelStage_MouseUp(object sender, MouseEventArgs e)
        {
            if (!this.is_stage_drag_move)
            {
                int[] elements = event_control.GetRateElement();
                int[] indices = event_control.GetRateIndices();
                if (event_control.SelectRateElement(elements) >= 0)
                {
                    int index = event_control.StartAnimation(elements, indices);
                    if (index >= 0)
                    {
                        PlaySoundComboBox(this.tbl_sound[index]);
                    }
                }
            }
            this.is_stage_drag = false;
        }

        /// <summary>
        /// Any change of sound selection, including one made by SetSeToComboBox, stops the playing
        /// sound.
        /// </summary>
        private void ComboBoxSound_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (audio.MediaIsPlayable())
            {
                audio.MediaStop();
            }
        }

        /// <summary>
        /// Releases the components container, which holds the tooltip and timer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. The motion combos, up-downs and preview buttons carry Tags "0" to
        /// "4", which the handlers parse as slot indices. The render timer ticks every 20 ms, and
        /// the OK and Cancel buttons set DialogResult.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ButtonOk = new System.Windows.Forms.Button();
            this.ButtonCancel = new System.Windows.Forms.Button();
            this.ComboBoxMotion1 = new System.Windows.Forms.ComboBox();
            this.NumericUpDownMotion1 = new System.Windows.Forms.NumericUpDown();
            this.ButtonMotion1Preview = new System.Windows.Forms.Button();
            this.ComboBoxMotion2 = new System.Windows.Forms.ComboBox();
            this.NumericUpDownMotion2 = new System.Windows.Forms.NumericUpDown();
            this.ButtonMotion2Preview = new System.Windows.Forms.Button();
            this.ComboBoxMotion3 = new System.Windows.Forms.ComboBox();
            this.NumericUpDownMotion3 = new System.Windows.Forms.NumericUpDown();
            this.ButtonMotion3Preview = new System.Windows.Forms.Button();
            this.ComboBoxMotion4 = new System.Windows.Forms.ComboBox();
            this.NumericUpDownMotion4 = new System.Windows.Forms.NumericUpDown();
            this.ButtonMotion4Preview = new System.Windows.Forms.Button();
            this.ComboBoxMotion5 = new System.Windows.Forms.ComboBox();
            this.NumericUpDownMotion5 = new System.Windows.Forms.NumericUpDown();
            this.ButtonMotion5Preview = new System.Windows.Forms.Button();
            this.label15 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.panel7 = new System.Windows.Forms.Panel();
            this.PanelGraphArea = new AudioNovelMaker.DoubleBufferedPanel();
            this.label5 = new System.Windows.Forms.Label();
            this.panel8 = new System.Windows.Forms.Panel();
            this.panel9 = new System.Windows.Forms.Panel();
            this.panel10 = new System.Windows.Forms.Panel();
            this.panel11 = new System.Windows.Forms.Panel();
            this.panel12 = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label8 = new System.Windows.Forms.Label();
            this.ButtonAddSound = new System.Windows.Forms.Button();
            this.ComboBoxSound5 = new System.Windows.Forms.ComboBox();
            this.ComboBoxSound4 = new System.Windows.Forms.ComboBox();
            this.ComboBoxSound3 = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.ComboBoxSound2 = new System.Windows.Forms.ComboBox();
            this.ComboBoxSound1 = new System.Windows.Forms.ComboBox();
            this.ComboBoxTarget = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.ToolTipMain = new System.Windows.Forms.ToolTip(this.components);
            this.TimerRender = new System.Windows.Forms.Timer(this.components);
            this.PanelStage = new AudioNovelMaker.DoubleBufferedPanel();
            ((System.ComponentModel.ISupportInitialize)(this.NumericUpDownMotion1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.NumericUpDownMotion2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.NumericUpDownMotion3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.NumericUpDownMotion4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.NumericUpDownMotion5)).BeginInit();
            this.panel7.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // ButtonOk
            // 
            this.ButtonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.ButtonOk.Location = new System.Drawing.Point(607, 507);
            this.ButtonOk.Name = "ButtonOk";
            this.ButtonOk.Size = new System.Drawing.Size(100, 23);
            this.ButtonOk.TabIndex = 2;
            this.ButtonOk.Text = "OK(&O)";
            this.ButtonOk.UseVisualStyleBackColor = true;
            this.ButtonOk.Click += new System.EventHandler(this.ButtonOk_Click);
            // 
            // ButtonCancel
            // 
            this.ButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.ButtonCancel.Location = new System.Drawing.Point(713, 507);
            this.ButtonCancel.Name = "ButtonCancel";
            this.ButtonCancel.Size = new System.Drawing.Size(100, 23);
            this.ButtonCancel.TabIndex = 3;
            this.ButtonCancel.Text = "キャンセル(&C)";
            this.ButtonCancel.UseVisualStyleBackColor = true;
            this.ButtonCancel.Click += new System.EventHandler(this.ButtonCancel_Click);
            // 
            // ComboBoxMotion1
            // 
            this.ComboBoxMotion1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ComboBoxMotion1.FormattingEnabled = true;
            this.ComboBoxMotion1.Location = new System.Drawing.Point(43, 42);
            this.ComboBoxMotion1.Name = "ComboBoxMotion1";
            this.ComboBoxMotion1.Size = new System.Drawing.Size(143, 20);
            this.ComboBoxMotion1.TabIndex = 0;
            this.ComboBoxMotion1.Tag = "0";
            this.ComboBoxMotion1.SelectedValueChanged += new System.EventHandler(this.ComboBoxMotion_SelectedValueChanged);
            // 
            // NumericUpDownMotion1
            // 
            this.NumericUpDownMotion1.Location = new System.Drawing.Point(338, 43);
            this.NumericUpDownMotion1.Name = "NumericUpDownMotion1";
            this.NumericUpDownMotion1.Size = new System.Drawing.Size(65, 19);
            this.NumericUpDownMotion1.TabIndex = 10;
            this.NumericUpDownMotion1.Tag = "0";
            this.NumericUpDownMotion1.ValueChanged += new System.EventHandler(this.NumericUpDownMotion_ValueChanged);
            // 
            // ButtonMotion1Preview
            // 
            this.ButtonMotion1Preview.Image = SoundNovelLiner.Properties.Resources.bt_017;
            this.ButtonMotion1Preview.Location = new System.Drawing.Point(409, 39);
            this.ButtonMotion1Preview.Name = "ButtonMotion1Preview";
            this.ButtonMotion1Preview.Size = new System.Drawing.Size(40, 25);
            this.ButtonMotion1Preview.TabIndex = 15;
            this.ButtonMotion1Preview.Tag = "0";
            this.ButtonMotion1Preview.UseVisualStyleBackColor = true;
            this.ButtonMotion1Preview.Click += new System.EventHandler(this.ButtonMotion1Preview_Click);
            // 
            // ComboBoxMotion2
            // 
            this.ComboBoxMotion2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ComboBoxMotion2.FormattingEnabled = true;
            this.ComboBoxMotion2.Location = new System.Drawing.Point(43, 68);
            this.ComboBoxMotion2.Name = "ComboBoxMotion2";
            this.ComboBoxMotion2.Size = new System.Drawing.Size(143, 20);
            this.ComboBoxMotion2.TabIndex = 1;
            this.ComboBoxMotion2.Tag = "1";
            this.ComboBoxMotion2.SelectedValueChanged += new System.EventHandler(this.ComboBoxMotion_SelectedValueChanged);
            // 
            // NumericUpDownMotion2
            // 
            this.NumericUpDownMotion2.Location = new System.Drawing.Point(338, 69);
            this.NumericUpDownMotion2.Name = "NumericUpDownMotion2";
            this.NumericUpDownMotion2.Size = new System.Drawing.Size(65, 19);
            this.NumericUpDownMotion2.TabIndex = 11;
            this.NumericUpDownMotion2.Tag = "1";
            this.NumericUpDownMotion2.ValueChanged += new System.EventHandler(this.NumericUpDownMotion_ValueChanged);
            // 
            // ButtonMotion2Preview
            // 
            this.ButtonMotion2Preview.Image = SoundNovelLiner.Properties.Resources.bt_017;
            this.ButtonMotion2Preview.Location = new System.Drawing.Point(409, 65);
            this.ButtonMotion2Preview.Name = "ButtonMotion2Preview";
            this.ButtonMotion2Preview.Size = new System.Drawing.Size(40, 25);
            this.ButtonMotion2Preview.TabIndex = 16;
            this.ButtonMotion2Preview.Tag = "1";
            this.ButtonMotion2Preview.UseVisualStyleBackColor = true;
            this.ButtonMotion2Preview.Click += new System.EventHandler(this.ButtonMotion2Preview_Click);
            // 
            // ComboBoxMotion3
            // 
            this.ComboBoxMotion3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ComboBoxMotion3.FormattingEnabled = true;
            this.ComboBoxMotion3.Location = new System.Drawing.Point(43, 95);
            this.ComboBoxMotion3.Name = "ComboBoxMotion3";
            this.ComboBoxMotion3.Size = new System.Drawing.Size(143, 20);
            this.ComboBoxMotion3.TabIndex = 2;
            this.ComboBoxMotion3.Tag = "2";
            this.ComboBoxMotion3.SelectedValueChanged += new System.EventHandler(this.ComboBoxMotion_SelectedValueChanged);
            // 
            // NumericUpDownMotion3
            // 
            this.NumericUpDownMotion3.Location = new System.Drawing.Point(338, 95);
            this.NumericUpDownMotion3.Name = "NumericUpDownMotion3";
            this.NumericUpDownMotion3.Size = new System.Drawing.Size(65, 19);
            this.NumericUpDownMotion3.TabIndex = 12;
            this.NumericUpDownMotion3.Tag = "2";
            this.NumericUpDownMotion3.ValueChanged += new System.EventHandler(this.NumericUpDownMotion_ValueChanged);
            // 
            // ButtonMotion3Preview
            // 
            this.ButtonMotion3Preview.Image = SoundNovelLiner.Properties.Resources.bt_017;
            this.ButtonMotion3Preview.Location = new System.Drawing.Point(409, 91);
            this.ButtonMotion3Preview.Name = "ButtonMotion3Preview";
            this.ButtonMotion3Preview.Size = new System.Drawing.Size(40, 25);
            this.ButtonMotion3Preview.TabIndex = 17;
            this.ButtonMotion3Preview.Tag = "2";
            this.ButtonMotion3Preview.UseVisualStyleBackColor = true;
            this.ButtonMotion3Preview.Click += new System.EventHandler(this.ButtonMotion3Preview_Click);
            // 
            // ComboBoxMotion4
            // 
            this.ComboBoxMotion4.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ComboBoxMotion4.FormattingEnabled = true;
            this.ComboBoxMotion4.Location = new System.Drawing.Point(43, 120);
            this.ComboBoxMotion4.Name = "ComboBoxMotion4";
            this.ComboBoxMotion4.Size = new System.Drawing.Size(143, 20);
            this.ComboBoxMotion4.TabIndex = 3;
            this.ComboBoxMotion4.Tag = "3";
            this.ComboBoxMotion4.SelectedValueChanged += new System.EventHandler(this.ComboBoxMotion_SelectedValueChanged);
            // 
            // NumericUpDownMotion4
            // 
            this.NumericUpDownMotion4.Location = new System.Drawing.Point(338, 121);
            this.NumericUpDownMotion4.Name = "NumericUpDownMotion4";
            this.NumericUpDownMotion4.Size = new System.Drawing.Size(65, 19);
            this.NumericUpDownMotion4.TabIndex = 13;
            this.NumericUpDownMotion4.Tag = "3";
            this.NumericUpDownMotion4.ValueChanged += new System.EventHandler(this.NumericUpDownMotion_ValueChanged);
            // 
            // ButtonMotion4Preview
            // 
            this.ButtonMotion4Preview.Image = SoundNovelLiner.Properties.Resources.bt_017;
            this.ButtonMotion4Preview.Location = new System.Drawing.Point(409, 117);
            this.ButtonMotion4Preview.Name = "ButtonMotion4Preview";
            this.ButtonMotion4Preview.Size = new System.Drawing.Size(40, 25);
            this.ButtonMotion4Preview.TabIndex = 18;
            this.ButtonMotion4Preview.Tag = "3";
            this.ButtonMotion4Preview.UseVisualStyleBackColor = true;
            this.ButtonMotion4Preview.Click += new System.EventHandler(this.ButtonMotion4Preview_Click);
            // 
            // ComboBoxMotion5
            // 
            this.ComboBoxMotion5.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ComboBoxMotion5.FormattingEnabled = true;
            this.ComboBoxMotion5.Location = new System.Drawing.Point(43, 146);
            this.ComboBoxMotion5.Name = "ComboBoxMotion5";
            this.ComboBoxMotion5.Size = new System.Drawing.Size(143, 20);
            this.ComboBoxMotion5.TabIndex = 4;
            this.ComboBoxMotion5.Tag = "4";
            this.ComboBoxMotion5.SelectedValueChanged += new System.EventHandler(this.ComboBoxMotion_SelectedValueChanged);
            // 
            // NumericUpDownMotion5
            // 
            this.NumericUpDownMotion5.Location = new System.Drawing.Point(338, 147);
            this.NumericUpDownMotion5.Name = "NumericUpDownMotion5";
            this.NumericUpDownMotion5.Size = new System.Drawing.Size(65, 19);
            this.NumericUpDownMotion5.TabIndex = 14;
            this.NumericUpDownMotion5.Tag = "4";
            this.NumericUpDownMotion5.ValueChanged += new System.EventHandler(this.NumericUpDownMotion_ValueChanged);
            // 
            // ButtonMotion5Preview
            // 
            this.ButtonMotion5Preview.Image = SoundNovelLiner.Properties.Resources.bt_017;
            this.ButtonMotion5Preview.Location = new System.Drawing.Point(409, 143);
            this.ButtonMotion5Preview.Name = "ButtonMotion5Preview";
            this.ButtonMotion5Preview.Size = new System.Drawing.Size(40, 25);
            this.ButtonMotion5Preview.TabIndex = 19;
            this.ButtonMotion5Preview.Tag = "4";
            this.ButtonMotion5Preview.UseVisualStyleBackColor = true;
            this.ButtonMotion5Preview.Click += new System.EventHandler(this.ButtonMotion5Preview_Click);
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(41, 27);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(66, 12);
            this.label15.TabIndex = 46;
            this.label15.Text = "アニメーション";
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(336, 28);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(67, 12);
            this.label16.TabIndex = 52;
            this.label16.Text = "発生頻度(%)";
            // 
            // panel7
            // 
            this.panel7.BackColor = System.Drawing.Color.White;
            this.panel7.Controls.Add(this.PanelGraphArea);
            this.panel7.Location = new System.Drawing.Point(143, 231);
            this.panel7.Margin = new System.Windows.Forms.Padding(3, 3, 3, 12);
            this.panel7.Name = "panel7";
            this.panel7.Size = new System.Drawing.Size(306, 38);
            this.panel7.TabIndex = 71;
            // 
            // PanelGraphArea
            // 
            this.PanelGraphArea.BackColor = System.Drawing.SystemColors.ControlDark;
            this.PanelGraphArea.Location = new System.Drawing.Point(3, 3);
            this.PanelGraphArea.Name = "PanelGraphArea";
            this.PanelGraphArea.Size = new System.Drawing.Size(300, 32);
            this.PanelGraphArea.TabIndex = 0;
            this.PanelGraphArea.Paint += new System.Windows.Forms.PaintEventHandler(this.PanelGraphArea_Paint);
            this.PanelGraphArea.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PanelGraphArea_MouseMove);
            this.PanelGraphArea.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PanelGraphArea_MouseDown);
            this.PanelGraphArea.MouseUp += new System.Windows.Forms.MouseEventHandler(this.PanelGraphArea_MouseUp);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(141, 216);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(78, 12);
            this.label5.TabIndex = 72;
            this.label5.Text = "発生頻度グラフ";
            // 
            // panel8
            // 
            this.panel8.BackColor = System.Drawing.Color.FromArgb(255, 128, 128);
            this.panel8.Location = new System.Drawing.Point(17, 42);
            this.panel8.Name = "panel8";
            this.panel8.Size = new System.Drawing.Size(20, 20);
            this.panel8.TabIndex = 73;
            // 
            // panel9
            // 
            this.panel9.BackColor = System.Drawing.Color.FromArgb(255, 192, 128);
            this.panel9.Location = new System.Drawing.Point(17, 68);
            this.panel9.Name = "panel9";
            this.panel9.Size = new System.Drawing.Size(20, 20);
            this.panel9.TabIndex = 74;
            // 
            // panel10
            // 
            this.panel10.BackColor = System.Drawing.Color.FromArgb(255, 255, 128);
            this.panel10.Location = new System.Drawing.Point(17, 94);
            this.panel10.Name = "panel10";
            this.panel10.Size = new System.Drawing.Size(20, 20);
            this.panel10.TabIndex = 75;
            // 
            // panel11
            // 
            this.panel11.BackColor = System.Drawing.Color.FromArgb(128, 255, 128);
            this.panel11.Location = new System.Drawing.Point(17, 120);
            this.panel11.Name = "panel11";
            this.panel11.Size = new System.Drawing.Size(20, 20);
            this.panel11.TabIndex = 76;
            // 
            // panel12
            // 
            this.panel12.BackColor = System.Drawing.Color.FromArgb(128, 128, 255);
            this.panel12.Location = new System.Drawing.Point(17, 146);
            this.panel12.Name = "panel12";
            this.panel12.Size = new System.Drawing.Size(20, 20);
            this.panel12.TabIndex = 77;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label8);
            this.groupBox1.Controls.Add(this.ButtonAddSound);
            this.groupBox1.Controls.Add(this.ComboBoxSound5);
            this.groupBox1.Controls.Add(this.ComboBoxSound4);
            this.groupBox1.Controls.Add(this.ComboBoxSound3);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.ComboBoxSound2);
            this.groupBox1.Controls.Add(this.ComboBoxSound1);
            this.groupBox1.Controls.Add(this.panel12);
            this.groupBox1.Controls.Add(this.panel11);
            this.groupBox1.Controls.Add(this.panel10);
            this.groupBox1.Controls.Add(this.panel9);
            this.groupBox1.Controls.Add(this.panel8);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.panel7);
            this.groupBox1.Controls.Add(this.label16);
            this.groupBox1.Controls.Add(this.label15);
            this.groupBox1.Controls.Add(this.ButtonMotion5Preview);
            this.groupBox1.Controls.Add(this.NumericUpDownMotion5);
            this.groupBox1.Controls.Add(this.ComboBoxMotion5);
            this.groupBox1.Controls.Add(this.ButtonMotion4Preview);
            this.groupBox1.Controls.Add(this.NumericUpDownMotion4);
            this.groupBox1.Controls.Add(this.ComboBoxMotion4);
            this.groupBox1.Controls.Add(this.ButtonMotion3Preview);
            this.groupBox1.Controls.Add(this.NumericUpDownMotion3);
            this.groupBox1.Controls.Add(this.ComboBoxMotion3);
            this.groupBox1.Controls.Add(this.ButtonMotion2Preview);
            this.groupBox1.Controls.Add(this.NumericUpDownMotion2);
            this.groupBox1.Controls.Add(this.ComboBoxMotion2);
            this.groupBox1.Controls.Add(this.ButtonMotion1Preview);
            this.groupBox1.Controls.Add(this.NumericUpDownMotion1);
            this.groupBox1.Controls.Add(this.ComboBoxMotion1);
            this.groupBox1.Location = new System.Drawing.Point(347, 110);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(3, 3, 3, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(464, 382);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "タッチイベントの設定";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(141, 281);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(276, 12);
            this.label8.TabIndex = 87;
            this.label8.Text = "グラフの境界線をドラッグして、発生頻度を調整出来ます。";
            // 
            // ButtonAddSound
            // 
            this.ButtonAddSound.Location = new System.Drawing.Point(192, 172);
            this.ButtonAddSound.Name = "ButtonAddSound";
            this.ButtonAddSound.Size = new System.Drawing.Size(140, 23);
            this.ButtonAddSound.TabIndex = 20;
            this.ButtonAddSound.Text = "音声追加";
            this.ButtonAddSound.UseVisualStyleBackColor = true;
            this.ButtonAddSound.Click += new System.EventHandler(this.ButtonAddSound_Click);
            // 
            // ComboBoxSound5
            // 
            this.ComboBoxSound5.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ComboBoxSound5.FormattingEnabled = true;
            this.ComboBoxSound5.Location = new System.Drawing.Point(192, 146);
            this.ComboBoxSound5.Name = "ComboBoxSound5";
            this.ComboBoxSound5.Size = new System.Drawing.Size(140, 20);
            this.ComboBoxSound5.TabIndex = 9;
            this.ComboBoxSound5.Tag = "0";
            this.ComboBoxSound5.SelectedIndexChanged += new System.EventHandler(this.ComboBoxSound_SelectedIndexChanged);
            // 
            // ComboBoxSound4
            // 
            this.ComboBoxSound4.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ComboBoxSound4.FormattingEnabled = true;
            this.ComboBoxSound4.Location = new System.Drawing.Point(192, 120);
            this.ComboBoxSound4.Name = "ComboBoxSound4";
            this.ComboBoxSound4.Size = new System.Drawing.Size(140, 20);
            this.ComboBoxSound4.TabIndex = 8;
            this.ComboBoxSound4.Tag = "0";
            this.ComboBoxSound4.SelectedIndexChanged += new System.EventHandler(this.ComboBoxSound_SelectedIndexChanged);
            // 
            // ComboBoxSound3
            // 
            this.ComboBoxSound3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ComboBoxSound3.FormattingEnabled = true;
            this.ComboBoxSound3.Location = new System.Drawing.Point(192, 94);
            this.ComboBoxSound3.Name = "ComboBoxSound3";
            this.ComboBoxSound3.Size = new System.Drawing.Size(140, 20);
            this.ComboBoxSound3.TabIndex = 7;
            this.ComboBoxSound3.Tag = "0";
            this.ComboBoxSound3.SelectedIndexChanged += new System.EventHandler(this.ComboBoxSound_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(190, 27);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(29, 12);
            this.label2.TabIndex = 82;
            this.label2.Text = "音声";
            // 
            // ComboBoxSound2
            // 
            this.ComboBoxSound2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ComboBoxSound2.FormattingEnabled = true;
            this.ComboBoxSound2.Location = new System.Drawing.Point(192, 68);
            this.ComboBoxSound2.Name = "ComboBoxSound2";
            this.ComboBoxSound2.Size = new System.Drawing.Size(140, 20);
            this.ComboBoxSound2.TabIndex = 6;
            this.ComboBoxSound2.Tag = "0";
            this.ComboBoxSound2.SelectedIndexChanged += new System.EventHandler(this.ComboBoxSound_SelectedIndexChanged);
            // 
            // ComboBoxSound1
            // 
            this.ComboBoxSound1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ComboBoxSound1.FormattingEnabled = true;
            this.ComboBoxSound1.Location = new System.Drawing.Point(192, 42);
            this.ComboBoxSound1.Name = "ComboBoxSound1";
            this.ComboBoxSound1.Size = new System.Drawing.Size(140, 20);
            this.ComboBoxSound1.TabIndex = 5;
            this.ComboBoxSound1.Tag = "0";
            this.ComboBoxSound1.SelectedIndexChanged += new System.EventHandler(this.ComboBoxSound_SelectedIndexChanged);
            // 
            // ComboBoxTarget
            // 
            this.ComboBoxTarget.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ComboBoxTarget.FormattingEnabled = true;
            this.ComboBoxTarget.Items.AddRange(new object[] {
            "頭",
            "胸",
            "腰",
            "足"});
            this.ComboBoxTarget.Location = new System.Drawing.Point(390, 73);
            this.ComboBoxTarget.Name = "ComboBoxTarget";
            this.ComboBoxTarget.Size = new System.Drawing.Size(143, 20);
            this.ComboBoxTarget.TabIndex = 0;
            this.ComboBoxTarget.Tag = "0";
            this.ComboBoxTarget.SelectedIndexChanged += new System.EventHandler(this.ComboBoxTarget_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(388, 58);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(123, 12);
            this.label1.TabIndex = 49;
            this.label1.Text = "イベント発生部位の選択";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(388, 12);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(323, 12);
            this.label3.TabIndex = 50;
            this.label3.Text = "イベント発生部位を選択後、発生させるアニメーションを設定します。";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(388, 28);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(317, 12);
            this.label4.TabIndex = 51;
            this.label4.Text = "各アニメーションに割り当てる音声や発生頻度などの設定をします。";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(12, 495);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(242, 12);
            this.label6.TabIndex = 52;
            this.label6.Text = "画面をクリックすると、タッチイベントを確認できます。";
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
            // PanelStage
            // 
            this.PanelStage.BackColor = System.Drawing.Color.Black;
            this.PanelStage.Location = new System.Drawing.Point(12, 12);
            this.PanelStage.Margin = new System.Windows.Forms.Padding(3, 3, 12, 3);
            this.PanelStage.Name = "PanelStage";
            this.PanelStage.Size = new System.Drawing.Size(320, 480);
            this.PanelStage.TabIndex = 8;
            this.PanelStage.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PanelStage_MouseMove);
            this.PanelStage.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PanelStage_MouseDown);
            this.PanelStage.MouseUp += new System.Windows.Forms.MouseEventHandler(this.PanelStage_MouseUp);
            // 
            // FormTouchEvent
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(825, 542);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.ComboBoxTarget);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.PanelStage);
            this.Controls.Add(this.ButtonOk);
            this.Controls.Add(this.ButtonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormTouchEvent";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "タッチイベント設定";
            this.Load += new System.EventHandler(this.FormTouchEvent_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.FormTouchEvent_Paint);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormTouchEvent_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.NumericUpDownMotion1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.NumericUpDownMotion2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.NumericUpDownMotion3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.NumericUpDownMotion4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.NumericUpDownMotion5)).EndInit();
            this.panel7.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }
}
