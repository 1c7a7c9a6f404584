/*
 * Lets the user pick an output folder and which upload packages to write, then builds them from
 * the open project. ButtonOk_Click builds the target paths, confirms the file list and any
 * overwrites, then writes both mp3s into a temporary folder and encrypts them in place. For each
 * screen mode it exports an mxp to a temporary file, converts it into content files, adds a
 * thumbnail and upload.xml, and zips them into a .ycfp (W384xH512) or .ycfs (W320xH480) file. The
 * constructor disables and hides the project-file checkboxes, so only the two zipped packages can
 * be chosen on the form.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Xml;

using Ionic.Zip;

namespace SoundNovelLiner {
	public partial class FormExport : Form {
		/// <summary>
		/// The open project, set once by the constructor; it supplies the project name, both sound
		/// buffers, the title bitmap and the export and convert methods.
		/// </summary>
		private ProjectManager project;
		/// <summary>
		/// Assigned by the using block in ButtonOk_Click and disposed when that block ends.
		/// </summary>
		private FormProgress form_progress;

		/// <summary>
		/// Appended to the error text shown when either mp3 fails to encrypt.
		/// </summary>
		private const String ErrorCodeEncrypt = "(error: 1001)";

		/// <summary>
		/// Writes an item element holding type, play time and resolution. Type is 211 only for
		/// W384xH512 and 212 otherwise; for example, W320xH480 gives 212 plus the width and height
		/// from GetScreenModeSize. The writer is closed before the stream so its buffered output
		/// reaches the file. FileMode.Create overwrites any existing file.
		/// </summary>
		private void CreateUploadXml(String name, ProjectManager.ProjectScreenModeID mode_id) {
			XmlWriterSettings xws = new XmlWriterSettings();
			FileStream str_out = new FileStream(name, FileMode.Create);

			xws.ConformanceLevel = ConformanceLevel.Document;
			xws.Indent = true;
			XmlWriter xw = XmlWriter.Create(str_out, xws);

			bool is_tablet = ( ProjectManager.ProjectScreenModeID.W384xH512 == mode_id );
			
			xw.WriteStartDocument();
			xw.WriteStartElement("item");
			xw.WriteElementString("type", ( is_tablet ? "211" : "212" ) );
			xw.WriteElementString("time", project.reading.sound_info.play_time.ToString() );
			xw.WriteStartElement("resolution");
			Size size = ProjectManager.GetScreenModeSize(mode_id);
			xw.WriteElementString("width", size.Width.ToString() );
			xw.WriteElementString("height", size.Height.ToString());
			xw.WriteEndElement();
			xw.WriteEndElement();
			xw.WriteEndDocument();

			xw.Close();
			str_out.Close();
		}
		/// <summary>
		/// Fits the title bitmap into a 240x240 white canvas, keeping its aspect ratio and centring
		/// it. For a 480x320 source the width stays 240, height becomes 320*240/480 = 160 and
		/// yoffset is (240-160)/2 = 40. Integer division truncates any fraction.
		/// </summary>
		private void CreateThumbnail(String name) {
			Bitmap src = project.picture.title.bitmap;

			int width = 240;
			int height = 240;
			// The canvas size is kept separately because width and height are rewritten below to
			// the scaled image size.
			int n_width = width;
			int n_height = height;

			Bitmap dst = new Bitmap(n_width, n_height);
			Graphics gr = Graphics.FromImage(dst);

			if (src.Width > src.Height)
				height = src.Height * width / src.Width;
			else
				width = src.Width * height / src.Height;

			gr.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
			int xoffset = (n_width - width) / 2;
			int yoffset = (n_height - height) / 2;

			gr.Clear(Color.White);
			gr.DrawImage(src, xoffset, yoffset, width, height);
			// Through a FileStream, as GDI+ under Mono takes the backslash path as one file name.
			using (FileStream fs = new FileStream(name, FileMode.Create))
				dst.Save(fs, System.Drawing.Imaging.ImageFormat.Bmp);
			gr.Dispose();
			dst.Dispose();
		}

		/// <summary>
		/// Both package boxes start checked. The folder defaults to the directory of the project
		/// file.
		/// </summary>
		public FormExport(ProjectManager project) {
			InitializeComponent();

			this.project = project;

			CheckBoxMspp.Enabled = true;
			CheckBoxMsppMxp.Enabled = false;
			CheckBoxMspp.Checked = true;
			CheckBoxMsppMxp.Checked = false;
			CheckBoxMsps.Enabled = true;
			CheckBoxMspsMxp.Enabled = false;
			CheckBoxMsps.Checked = true;
			CheckBoxMspsMxp.Checked = false;

			CheckBoxMsppMxp.Visible = false;
			CheckBoxMspsMxp.Visible = false;

			TextBoxFolder.Text = Path.GetDirectoryName(this.project.setting.project_name);
		}

		private void ButtonSelectFolder_Click(object sender, EventArgs e) {
			// Opens the dialog at the folder currently typed, and replaces the text only on OK.
			FolderBrowserDialogExport.SelectedPath = TextBoxFolder.Text;
			if (FolderBrowserDialogExport.ShowDialog() == DialogResult.OK)
				TextBoxFolder.Text = FolderBrowserDialogExport.SelectedPath;
		}

		/// <summary>
		/// Runs in two phases. First it confirms the files to write, and asks again only when some
		/// of them already exist. Then, if confirmed, it produces the files while a progress dialog
		/// is shown.
		/// </summary>
		private void ButtonOk_Click(object sender, EventArgs e) {
			String base_name = Path.GetFileNameWithoutExtension(project.setting.project_name);
			// Paths are joined with a literal backslash, not Path.Combine.
			String project_name_mps_pp_mxp = TextBoxFolder.Text + @"\" + base_name + "(PC_Tablet).ycfp.mxp";
			String project_name_mps_pp = TextBoxFolder.Text + @"\" + base_name + "(PC_Tablet).ycfp";
			String project_name_mps_sp_mxp = TextBoxFolder.Text + @"\" + base_name + "(SmartPhone).ycfs.mxp";
			String project_name_mps_sp = TextBoxFolder.Text + @"\" + base_name + "(SmartPhone).ycfs";
			String voice_name = TextBoxFolder.Text + @"\" + "reading.mp3";
			String bgm_name = TextBoxFolder.Text + @"\" + "bgm.mp3";

			String caption = "投稿ファイルの出力";
			String message = String.Empty;

			if (CheckBoxMsppMxp.Checked)
				message += project_name_mps_pp_mxp + "\n";
			if (CheckBoxMspp.Checked)
				message += project_name_mps_pp + "\n";
			if (CheckBoxMspsMxp.Checked)
				message += project_name_mps_sp_mxp + "\n";
			if (CheckBoxMsps.Checked)
				message += project_name_mps_sp + "\n";
			// The two loose mp3 copies are listed only when a project-file option is checked.
			if (CheckBoxMsppMxp.Checked || CheckBoxMspsMxp.Checked) {
				message += voice_name + "\n";
				message += bgm_name + "\n";
			}

			DialogResult dr;
			bool ok = false;
			// An empty list means no box is checked.
			if (!string.IsNullOrEmpty(message)) {
				if (string.IsNullOrEmpty(TextBoxFolder.Text) || !(new DirectoryInfo(TextBoxFolder.Text)).Exists)
					Public.ShowError("フォルダが存在しません。", null);
				else {
					message += "\n以上のファイルを出力しますか？";
					dr = MessageBox.Show(
						message,
						caption,
						MessageBoxButtons.YesNo,
						MessageBoxIcon.Question
					);
					if (dr == DialogResult.Yes) {
						message = string.Empty;
						// This second pass lists only targets that already exist; if there are
						// none, export proceeds without another prompt.
						if (CheckBoxMsppMxp.Checked && File.Exists(project_name_mps_pp_mxp))
							message += project_name_mps_pp_mxp + "\n";
						if (CheckBoxMspp.Checked && File.Exists(project_name_mps_pp))
							message += project_name_mps_pp + "\n";
						if (CheckBoxMspsMxp.Checked && File.Exists(project_name_mps_sp_mxp))
							message += project_name_mps_sp_mxp + "\n";
						if (CheckBoxMsps.Checked && File.Exists(project_name_mps_sp))
							message += project_name_mps_sp + "\n";
						if (CheckBoxMsppMxp.Checked || CheckBoxMspsMxp.Checked) {
							if (File.Exists(voice_name)) message += voice_name + "\n";
							if (File.Exists(bgm_name)) message += bgm_name + "\n";
						}
						if (!string.IsNullOrEmpty(message)) {
							message += "\n以上のファイルは既に存在します。上書きしますか？";
							dr = MessageBox.Show(message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
							if (dr == DialogResult.Yes) ok = true;
						} else {
							ok = true;
						}
					}
				}
			} else {
				message = "出力するファイルを指定してください。";
				MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}

			if (ok) {
				// progress
				caption = "投稿ファイルの出力";
				message = "投稿ファイルを出力しています。";
				// One step per conversion or packaging action. PC counts mxr, mxra, mxri and zip
				// (4), smartphone counts mxra, mxri and zip (3), and each mxp copy counts 1. With
				// the default choices this totals 7.
				int progress_max = 0;
				int progress = 0;
				if (CheckBoxMspp.Checked) progress_max += 4;
				if (CheckBoxMsppMxp.Checked) progress_max += 1;
				if (CheckBoxMsps.Checked) progress_max += 3;
				if (CheckBoxMspsMxp.Checked) progress_max += 1;

				// process
				this.Refresh();
				this.Cursor = Cursors.WaitCursor;
				using (this.form_progress = new FormProgress(caption, message, progress_max)) {
					form_progress.SetProgress(progress);

					// A random name under the temp path keeps this run's files apart.
					String tempdir = Path.GetTempPath() + Path.GetRandomFileName();
					Directory.CreateDirectory(tempdir);

					String mp3_voice = tempdir + @"\reading.mp3";
					String mp3_bgm = tempdir + @"\bgm.mp3";
					Byte[] voice_data = project.reading.sound_data;
					Byte[] bgm_data = project.sound.bgm_data;

					FileStream fs;
					// The plain mp3 data is written first, so the copies made into the output
					// folder below hold data from before encryption.
					fs = new FileStream(mp3_voice, FileMode.Create);
					fs.Write(voice_data, 0, voice_data.Length);
					fs.Close();
					fs = new FileStream(mp3_bgm, FileMode.Create);
					fs.Write(bgm_data, 0, bgm_data.Length);
					fs.Close();
					if (CheckBoxMsppMxp.Checked || CheckBoxMspsMxp.Checked) {
						File.Copy(mp3_voice, voice_name, true);
						File.Copy(mp3_bgm, bgm_name, true);
					}

					// encrypt mp3 sound file
					int errorVoice = EXAudioManagerWrapper.EXAudio.EncryptMp3(mp3_voice);
					// EncryptMp3 works on the file at the given path, and a nonzero result counts
					// as failure.
					int errorBgm = EXAudioManagerWrapper.EXAudio.EncryptMp3(mp3_bgm);
					if (errorVoice != 0 || errorBgm != 0) {
						Public.ShowError("ファイルが作成出来ませんでした。" + ErrorCodeEncrypt, null);
						// No package is made from mp3s that are not encrypted, and no completion is shown.
						ok = false;
					}

					// mk mxp
					if (CheckBoxMspp.Checked || CheckBoxMsppMxp.Checked) {
						// The mxp goes to the temp path, not tempdir, and is deleted once this
						// block ends.
						String project_tmp_name_mps_pp = Path.GetTempPath() + Path.GetRandomFileName() + ".mxp";
						project.ExportMxp(project_tmp_name_mps_pp, ProjectManager.ProjectScreenModeID.W384xH512);

						if (CheckBoxMsppMxp.Checked) {
							File.Copy(project_tmp_name_mps_pp, project_name_mps_pp_mxp, true);
							form_progress.SetProgress(++progress);
						}

						// mk ycfp
						if (CheckBoxMspp.Checked && ok) {
							String upload_mxr = tempdir + @"\mxcontents.mxr";
							String upload_mxra = tempdir + @"\mxcontents.mxrac";
							String upload_mxri = tempdir + @"\mxcontents.mxric";
							String upload_title = tempdir + @"\thumbnail.bmp";
							String upload_info = tempdir + @"\upload.xml";

							// Each conversion reads the same temporary mxp.
							project.ConvertMxpToMxr(project_tmp_name_mps_pp, upload_mxr);
							form_progress.SetProgress(++progress);

							project.ConvertMxpToMxra(project_tmp_name_mps_pp, upload_mxra);
							form_progress.SetProgress(++progress);

							project.ConvertMxpToMxri(project_tmp_name_mps_pp, upload_mxri);
							form_progress.SetProgress(++progress);

							CreateThumbnail(upload_title);

							// create upload.xml
							CreateUploadXml(upload_info, ProjectManager.ProjectScreenModeID.W384xH512);

							// mk zip
							try {
								// Entry names use Shift_JIS, and the empty directory argument puts
								// every file at the zip root.
								using (ZipFile zip = new ZipFile(Encoding.GetEncoding("shift_jis"))) {
									zip.AddFile(upload_mxr, "");
									zip.AddFile(upload_mxra, "");
									zip.AddFile(upload_mxri, "");
									zip.AddFile(upload_title, "");
									zip.AddFile(upload_info, "");
									zip.AddFile(mp3_voice, "");
									zip.AddFile(mp3_bgm, "");
									using (var str_out = new FileStream(project_name_mps_pp, FileMode.Create))
										zip.Save(str_out);
								}
							} catch (Exception ex) {
								String text = "投稿ファイル「" + project_name_mps_pp + "」の書き出しに失敗しました。";
								Public.ShowError(text, ex);
							}

							// delete temporary files
							if (File.Exists(upload_mxr)) File.Delete(upload_mxr);
							if (File.Exists(upload_mxra)) File.Delete(upload_mxra);
							if (File.Exists(upload_mxri)) File.Delete(upload_mxri);
							if (File.Exists(upload_title)) File.Delete(upload_title);
							if (File.Exists(upload_info)) File.Delete(upload_info);
							form_progress.SetProgress(++progress);
						}

						// delete mxp
						if (File.Exists(project_tmp_name_mps_pp)) File.Delete(project_tmp_name_mps_pp);
					}

					// mk mxp
					if (CheckBoxMsps.Checked || CheckBoxMspsMxp.Checked) {
						String project_tmp_name_mps_sp = Path.GetTempPath() + Path.GetRandomFileName() + ".mxp";
						project.ExportMxp(project_tmp_name_mps_sp, ProjectManager.ProjectScreenModeID.W320xH480);

						if (CheckBoxMspsMxp.Checked) {
							File.Copy(project_tmp_name_mps_sp, project_name_mps_sp_mxp, true);
							form_progress.SetProgress(++progress);
						}

						// mk ycfs
						if (CheckBoxMsps.Checked && ok) {
							// These reuse the PC package's file names in tempdir, which works
							// because the PC block deleted its copies before reaching here.
							String upload_mxra = tempdir + @"\mxcontents.mxrac";
							String upload_mxri = tempdir + @"\mxcontents.mxric";
							String upload_title = tempdir + @"\thumbnail.bmp";
							String upload_info = tempdir + @"\upload.xml";

							// The smartphone package has no mxr file.
							project.ConvertMxpToMxra(project_tmp_name_mps_sp, upload_mxra);
							form_progress.SetProgress(++progress);

							project.ConvertMxpToMxri(project_tmp_name_mps_sp, upload_mxri);
							form_progress.SetProgress(++progress);

							CreateThumbnail(upload_title);

							// create upload.xml
							CreateUploadXml(upload_info, ProjectManager.ProjectScreenModeID.W320xH480);

							// create zip
							try {
								using (ZipFile zip = new ZipFile(Encoding.GetEncoding("shift_jis"))) {
									zip.AddFile(upload_mxra, "");
									zip.AddFile(upload_mxri, "");
									zip.AddFile(upload_title, "");
									zip.AddFile(upload_info, "");
									zip.AddFile(mp3_voice, "");
									zip.AddFile(mp3_bgm, "");
									using (var str_out = new FileStream(project_name_mps_sp, FileMode.Create))
										zip.Save(str_out);
								}
							} catch (Exception ex) {
								String text = "投稿ファイル「" + project_name_mps_sp + "」の書き出しに失敗しました。";
								Public.ShowError(text, ex);
							}

							// delete temporary files
							if (File.Exists(upload_mxra)) File.Delete(upload_mxra);
							if (File.Exists(upload_mxri)) File.Delete(upload_mxri);
							if (File.Exists(upload_title)) File.Delete(upload_title);
							if (File.Exists(upload_info)) File.Delete(upload_info);
							form_progress.SetProgress(++progress);
						}

						// delete mxp
						if (File.Exists(project_tmp_name_mps_sp)) File.Delete(project_tmp_name_mps_sp);
					}
					// Both mp3s are deleted only after both packages are done.
					if (File.Exists(mp3_voice)) File.Delete(mp3_voice);
					if (File.Exists(mp3_bgm)) File.Delete(mp3_bgm);

					// Directory.Delete without recursion needs an empty folder, which the
					// deletions above are there to give.
					Directory.Delete(tempdir);

				}
				this.Cursor = Cursors.Arrow;
				// On failure the form stays open and no completion message is shown.
				if (!ok) return;
				MessageBox.Show("出力が完了しました。", caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				this.Close();
			}
		}

		/// <summary>
		/// Closes without writing anything.
		/// </summary>
		private void ButtonCancel_Click(object sender, EventArgs e) {
			this.Close();
		}
	}
}
