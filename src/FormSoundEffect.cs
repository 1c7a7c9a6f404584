/*
 * Lets the user edit a project's list of sound effects: the constructor fills the list view from
 * an ArrayList of ProjectManager.ProjectSoundEffect objects, keeping each object in its item's
 * Tag. Add loads chosen files with ProjectManager.LoadSoundEffect, and Remove drops the selected
 * rows. OK copies every Tag, in list order, into results for the caller to read through
 * GetResults. Preview writes the focused sound's bytes to a temporary mp3 file and plays it
 * through the audio manager. ReleaseAudio stops playback and deletes that file; it runs before
 * each preview and when OK or Cancel closes the dialog.
 */
using System;
using System.IO;
using System.Collections;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Ionic.Zip;

namespace SoundNovelLiner
{
    public partial class FormSoundEffect : Form
    {
        /// <summary>
        /// Filled only by ButtonOk_Click, so after Cancel GetResults returns an empty list.
        /// </summary>
        private ArrayList results = new ArrayList();
        private ProjectManager project;
        private AudioManager audio = new MciAudioManager();
        private string mci_sound_name;

        public FormSoundEffect(ProjectManager project, ArrayList sounds)
        {
            InitializeComponent();
            this.project = project;
            // ToolTip設定
            string[] bts = { "ファイルを選択して、作品に使用する音声ファイルを追加します。", "選択された、音声ファイルを作品から削除します。", "音声を再生します。", };
            ToolTipMain.SetToolTip(ButtonAdd, bts[0]);
            ToolTipMain.SetToolTip(ButtonRemove, bts[1]);
            ToolTipMain.SetToolTip(ButtonPreview, bts[2]);
            // 音声リスト
            ListViewSounds.SuspendLayout();
            ListViewSounds.Items.Clear();
            for (int i = 0; i < sounds.Count; i++)
            {
                ListViewItem item = new ListViewItem();
                // ButtonPreview_Click casts this Tag back to ProjectSoundEffect, so every item's
                // Tag must hold one.
                item.Tag = sounds[i];
                item.Text = Path.GetFileName(
                    ((ProjectManager.ProjectSoundEffect)sounds[i]).sound_name);
                ListViewSounds.Items.Add(item);
            }
            int ScrollBarWidth = SystemInformation.VerticalScrollBarWidth;
            // Subtracting the vertical scroll bar width keeps the single column from causing
            // horizontal scrolling once the list grows long enough to scroll.
            ColumnHeaderFileName.Width = ListViewSounds.ClientSize.Width - ScrollBarWidth;
            ListViewSounds.ResumeLayout();
        }

        public ArrayList GetResults()
        {
            return this.results;
        }

        private void ButtonOk_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < ListViewSounds.Items.Count; i++)
                this.results.Add(ListViewSounds.Items[i].Tag);
            this.Close();
            this.ReleaseAudio();
        }

        private void ButtonCancel_Click(object sender, EventArgs e)
        {
            this.Close();
            this.ReleaseAudio();
        }

        private void ButtonAdd_Click(object sender, EventArgs e)
        {
            OpenFileDialogSe.InitialDirectory = FormMain.self.setting.install_path + @"素材\";
            if (OpenFileDialogSe.ShowDialog() != DialogResult.OK)
                return;
            for (int i = 0; i < OpenFileDialogSe.FileNames.Length; i++)
            {
                ListViewItem item = null;
                int n = 0;
                // Searches the rows by shown file name; on a match the loop breaks with n below
                // Count, and that row is reused instead of adding a duplicate, so choosing
                // C:\x\a.mp3 when "a.mp3" is listed replaces that row's sound.
                for (; n < ListViewSounds.Items.Count; n++)
                {
                    item = ListViewSounds.Items[n];
                    if (item.Text == Path.GetFileName(OpenFileDialogSe.FileNames[i]))
                        break;
                }
                ProjectManager.ProjectSoundEffect sound = new ProjectManager.ProjectSoundEffect();
                if (n == ListViewSounds.Items.Count)
                    item = new ListViewItem();
                // The full path is kept in Text until the load, because the extension
                // check and the loader both need it; only the file name is shown afterwards.
                item.Text = OpenFileDialogSe.FileNames[i];

                // The extension test is case-insensitive, so "VOICE.SOUND" is also loaded with the
                // encrypted flag.
                bool is_encrypted =
                    (Path.GetExtension(item.Text).ToLower() == ".sound");
                bool success = ProjectManager.LoadSoundEffect(ref sound, item.Text,
                                                              is_encrypted);
                // On a failed load a new item is never added, and a matched row keeps its previous
                // Tag with only its Text reset.
                item.Text = Path.GetFileName(item.Text);
                if (success)
                {
                    item.Tag = sound;
                    if (n == ListViewSounds.Items.Count)
                        ListViewSounds.Items.Add(item);
                }
            }
            int ScrollBarWidth = SystemInformation.VerticalScrollBarWidth;
            ColumnHeaderFileName.Width = ListViewSounds.ClientSize.Width - ScrollBarWidth;
            if (ListViewSounds.FocusedItem != null)
                ListViewSounds.FocusedItem.Selected = true;
        }

        private void ButtonRemove_Click(object sender, EventArgs e)
        {
            // Walking backwards keeps RemoveAt from shifting the indices of rows not yet checked.
            for (int i = ListViewSounds.Items.Count - 1; i >= 0; i--)
            {
                if (ListViewSounds.Items[i].Selected == true)
                    ListViewSounds.Items.RemoveAt(i);
            }
            if (ListViewSounds.FocusedItem != null)
                ListViewSounds.FocusedItem.Selected = true;
        }

        private void ListViewSounds_DoubleClick(object sender, EventArgs e)
        {
            this.ButtonPreview_Click(sender, e);
        }

        private void ButtonPreview_Click(object sender, EventArgs e)
        {
            // Acts on the focused item rather than the selection; with no focused item nothing
            // plays.
            if (ListViewSounds.FocusedItem != null)
            {
                ListViewItem item = ListViewSounds.FocusedItem;
                ProjectManager.ProjectSoundEffect sound = (ProjectManager.ProjectSoundEffect)item.Tag;
                // Must run before ReadyAudio, because ReadyAudio overwrites mci_sound_name and the
                // previous temporary file could no longer be found to delete.
                ReleaseAudio();
                ReadyAudio(sound.sound_data);
                PlayAudio();
            }
        }

        public void PlayAudio()
        {
            audio.MediaOpen(mci_sound_name, "sound");
            // Playback volume comes from the project's reading_volume, and play starts at position
            // 0.
            audio.MediaSetVolume(project.sound.reading_volume);
            audio.MediaPlay(0);
        }

        public void ReadyAudio(byte[] data)
        {
            // A random name in the temp folder gives each preview its own file.
            mci_sound_name = Path.GetTempPath() + Path.GetRandomFileName() + ".mp3";
            // When data is null no file is written and nothing is opened here.
            if (CreateTemporaryMp3(data, mci_sound_name))
            {
                if (audio.MediaIsPlayable())
                    audio.MediaClose();
                audio.MediaOpen(mci_sound_name, "sound");
            }
        }

        public void ReleaseAudio()
        {
            if (audio == null)
                return;
            // The temporary file is deleted only after playback is stopped and the media closed.
            if (audio.MediaGetStatus() == AudioManager.Status.PLAY)
                audio.MediaStop();
            if (audio.MediaIsPlayable())
                audio.MediaClose();
            if (mci_sound_name != null && File.Exists(mci_sound_name) == true)
                File.Delete(mci_sound_name);
        }

        public bool CreateTemporaryMp3(byte[] data, string name)
        {
            if (data == null)
                return false;
            // FileMode.Create overwrites a file already at this path.
            using (FileStream stream = new FileStream(name, FileMode.Create))
            {
                stream.Write(data, 0, data.Length);
                stream.Close();
            }
            return true;
        }

        private void FormSoundEffect_Shown(object sender, EventArgs e)
        {
            if(ListViewSounds.FocusedItem != null)
                ListViewSounds.FocusedItem.Selected = true;            
        }
    }
}
