/*
 * Lets the user pick the body, hair, face and accessory parts of character 0 and shows the result
 * live on PanelStage. UpdatePartsList fills each tab with one button per part. Every button's
 * CheckedChanged runs RadioButton_CheckedChanged, which calls UpdateChangeParts for all four
 * categories: it switches every part of a category off through MXView, then switches the checked
 * ones back on with their textures. TimerRender redraws the stage on each tick while mouse drags
 * turn the camera. OK writes the checked indices back to the project's character, and Cancel
 * switches every part off before handing display back to the project.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Xml.Serialization;

using MXViewManagerWrapper;

namespace SoundNovelLiner
{
    public partial class FormChangeParts : Form
    {
        /// <summary>
        /// Project whose character 0 supplies the part lists and selections, and which receives
        /// them again on OK.
        /// </summary>
        private ProjectManager project;

        /// <summary>
        /// Copied from project.is_drawable once the preview is set up; it is passed to DrawHwnd
        /// and, while false, drags are ignored.
        /// </summary>
        private bool is_loaded;
        /// <summary>
        /// True from MouseDown to MouseUp on the stage; drag_old_x and drag_old_y hold the last
        /// mouse position, so each move yields a delta.
        /// </summary>
        private bool is_drag;
        private int drag_old_x;
        private int drag_old_y;

        /// <summary>
        /// Category numbers used by this form only; ChangePartsAllOff maps them to
        /// ProjectCharacterPartID values, and they do not follow the tab order (the accessory tab
        /// comes before the face tab).
        /// </summary>
        private const int CHANGE_PARTS_INDEX_BODY = 0;
        private const int CHANGE_PARTS_INDEX_HAIR = 1;
        private const int CHANGE_PARTS_INDEX_FACE = 2;
        private const int CHANGE_PARTS_INDEX_ACCESSORY = 3;
        private const int CHANGE_PARTS_INDEX_TOTAL = 4;

        /// <summary>
        /// ラジオボタン設定
        /// </summary>
        /// <param name="button">ボタン</param>
        /// <param name="image">イメージリスト</param>
        /// <param name="image_index">先頭からのインデックス</param>
        /// <param name="text">テキスト</param>
        /// <returns>ボタン</returns>
        public RadioButton SetPartsRadioButton(      
            RadioButton button, 
            ImageList image, 
            int image_index, 
            string text
        )
        {
            button.Appearance = Appearance.Button;
            button.ImageAlign = ContentAlignment.TopCenter;
            button.ImageList = image;
            button.ImageIndex = image_index;
            button.Margin = new Padding(0);
            // 128 by 128 for the icon plus 22 pixels below it for the caption, which sits at
            // BottomCenter under the TopCenter image.
            button.Size = new Size(128, 128 + 22);
            button.Text = text;
            button.TextAlign = ContentAlignment.BottomCenter;
            return button;
        }

        /// <summary>
        /// チェックボックス設定
        /// </summary>
        /// <param name="button">ボタン</param>
        /// <param name="image">イメージリスト</param>
        /// <param name="image_index">先頭からのインデックス</param>
        /// <param name="text">テキスト</param>
        /// <returns></returns>
        public CheckBox SetPartsCheckBox(      
            CheckBox button, 
            ImageList image, 
            int image_index, 
            string text
            )
        {
            // Same layout as SetPartsRadioButton, but a CheckBox lets several accessories be on at
            // once.
            button.Appearance = Appearance.Button;
            button.ImageAlign = ContentAlignment.TopCenter;
            button.ImageList = image;
            button.ImageIndex = image_index;
            button.Margin = new Padding(0);
            button.Size = new Size(128, 128 + 22);
            button.Text = text;
            button.TextAlign = ContentAlignment.BottomCenter;
            return button;
        }

        /// <summary>
        /// パーツリスト更新
        /// </summary>
        /// <param name="panel">パネル</param>
        /// <param name="image">イメージライリスト</param>
        /// <param name="parts">パーツ</param>
        /// <param name="is_check">チェックボックスならtrue</param>
        public void UpdatePartsList(      
            FlowLayoutPanel panel, 
            ImageList image, 
            ArrayList parts, 
            bool is_check
            )
        {
            // The panel and the image list are cleared together, so that button i, image i and
            // parts[i] keep the same index.
            panel.Controls.Clear();
            image.Images.Clear();

            for (int i = 0; i < parts.Count; ++i)
            {
                ProjectManager.ProjectCharacterPart part = (ProjectManager.ProjectCharacterPart)parts[i];
                if (is_check)
                {
                    // Check boxes use the same handler as radio buttons, so any change reapplies
                    // all four categories.
                    CheckBox button = SetPartsCheckBox(new CheckBox(), image, i, part.part_name);
                    button.CheckedChanged += new EventHandler(RadioButton_CheckedChanged);
                    // Tag keeps the part for the button, but the rest of this form finds parts by
                    // the button's position in the panel.
                    button.Tag = part;
                    panel.Controls.Add(button);
                }
                else
                {
                    RadioButton button = SetPartsRadioButton(new RadioButton(), image, i, part.part_name);
                    button.CheckedChanged += new EventHandler(RadioButton_CheckedChanged);
                    button.Tag = part;
                    panel.Controls.Add(button);
                }
                // Icon i is added after button i is created with ImageIndex i, so both end up at
                // the same index.
                image.Images.Add(part.icon_image);
            }
        }

        /// <summary>
        /// パーツ更新に必要なテクスチャ取得
        /// </summary>
        /// <param name="parts_index">パーツ配列上のインデックス</param>
        /// <param name="id">ID</param>
        /// <param name="texbuf">テクスチャ出力バッファ</param>
        /// <param name="strbuf">文字列出力バッファ</param>
        /// <returns>テクスチャバッファのバイト数。非表示パーツもしくは失敗した場合は-1</returns>
        public int GetChangePartsTexture(      
            int parts_index, 
            int id, 
            byte[] texbuf, 
            byte[] strbuf
            )
        {
            // Always character 0: this form handles only that character.
            int character_id = 0;
            IntPtr cabinet = project.character.characters[character_id].handle;

            // バッファサイズ入れる
            int texbuf_size = texbuf.Length;
            int strbuf_size = strbuf.Length;

            if (parts_index == CHANGE_PARTS_INDEX_BODY)
            {
                // Returns the texture's byte count, or -1 for a hidden part or a failure; texbuf
                // and strbuf are filled by MXView up to the sizes passed.
                return MXView.CabinetGetBodyTexture(cabinet, id, texbuf, texbuf_size, strbuf, strbuf_size);
            }
            if (parts_index == CHANGE_PARTS_INDEX_HAIR)
            {
                return MXView.CabinetGetHairTexture(cabinet, id, texbuf, texbuf_size, strbuf, strbuf_size);
            }
            if (parts_index == CHANGE_PARTS_INDEX_FACE)
            {
                return MXView.CabinetGetFaceTexture(cabinet, id, texbuf, texbuf_size, strbuf, strbuf_size);
            }
            if (parts_index == CHANGE_PARTS_INDEX_ACCESSORY)
            {
                return MXView.CabinetGetAccessoryTexture(cabinet, id, texbuf, texbuf_size, strbuf, strbuf_size);
            }
            // A category number outside 0 to 3 gets -1, the same as a failure.
            return -1;
        }

        /// <summary>
        /// パーツ更新->パーツオンに必要なパーツのID取得
        /// </summary>
        /// <param name="parts_index">パーツ配列上のインデックス</param>
        /// <param name="id">現在のID</param>
        /// <returns>次にオンにすべきパーツのID</returns>
        public int GetChangePartsId(
            int parts_index, 
            int id
            )
        {
            int character_id = 0;
            // Turns a button's position within a category into the ID that the
            // SetPlayControlChangeParts calls expect.
            IntPtr cabinet = project.character.characters[character_id].handle;

            switch(parts_index)
            {
                case CHANGE_PARTS_INDEX_BODY:
                    return MXView.CabinetGetBodyIndex(cabinet, id);
                case CHANGE_PARTS_INDEX_HAIR:
                    return MXView.CabinetGetHairIndex(cabinet, id);
                case CHANGE_PARTS_INDEX_FACE:
                    return MXView.CabinetGetFaceIndex(cabinet, id);
                case CHANGE_PARTS_INDEX_ACCESSORY:
                    return MXView.CabinetGetAccessoryIndex(cabinet, id);
            }
            return -1;
        }
 
        /// <summary>
        /// パーツ更新オール
        /// </summary>
        /// <param name="parts_index">パーツ配列上のインデックス</param>
        public void ChangePartsAllOff(int parts_index)
        {
            // Only the body category asks MXView to refresh the preview while parts are switched.
            bool refresh = (parts_index == CHANGE_PARTS_INDEX_BODY) ? true : false;

            // マルチキャラクター廃止
            int character_id = 0;
            ProjectManager.ProjectCharacterElem character = project.character.characters[character_id];
            int tex_parts_index = -1;
            
            if(parts_index == CHANGE_PARTS_INDEX_BODY)
            {
                tex_parts_index = (int)ProjectManager.ProjectCharacterPartID.BODY;
            }            
            else if(parts_index == CHANGE_PARTS_INDEX_HAIR)
            {
                tex_parts_index = (int)ProjectManager.ProjectCharacterPartID.HAIR;
            }
            else if (parts_index == CHANGE_PARTS_INDEX_FACE)
            {
                tex_parts_index = (int)ProjectManager.ProjectCharacterPartID.FACE;
            }
            else if (parts_index == CHANGE_PARTS_INDEX_ACCESSORY)
            {
                tex_parts_index = (int)ProjectManager.ProjectCharacterPartID.ACCESSORIES;
            }

            // Loops over the character's part list for the category, not over the panel, so it
            // works whatever the buttons currently show.
            ArrayList cp = character.parts[tex_parts_index];
            for (int i = 0; i < cp.Count; ++i)
            {
                // Every part is turned off, checked or not; ButtonCancel_Click calls this once for
                // each category.
                MXView.SetPlayControlChangePartsOff(character_id, GetChangePartsId(parts_index, i), refresh);
            }
        }

        /// <summary>
        /// パーツ更新
        /// </summary>
        /// <param name="panel">パネル</param>
        /// <param name="parts_index">パーツ配列上のインデックス</param>
         public void UpdateChangeParts(FlowLayoutPanel panel, int parts_index)
        {
            // アクセサリだけ複数選択可
            bool is_single_select = (parts_index == CHANGE_PARTS_INDEX_ACCESSORY) ? false : true;
            // Body changes pass refresh=true to MXView; the other categories pass false.
            bool refresh = (parts_index == CHANGE_PARTS_INDEX_BODY) ? true : false;

            // バッファサイズ入れとく
            byte[] texbuf = new byte[1024];
            // Both buffers are created once per call and reused for every checked part; their
            // lengths are the limits passed to MXView.
            byte[] strbuf = new byte[4096];

            // オールオフ
            for (int i = 0; i < panel.Controls.Count; ++i)
            {
                // Everything in the category goes off first, so an unchecked radio button or check
                // box leaves no part on screen.
                MXView.SetPlayControlChangePartsOff(0, GetChangePartsId(parts_index, i), refresh);
            }
            // Onスイッチ
            for (int i = 0; i < panel.Controls.Count; ++i)
            {
                // どっちか
                if (is_single_select)
                {
                    // Body, hair and face panels must hold RadioButtons and the accessory panel
                    // CheckBoxes, or this cast throws InvalidCastException.
                    if (!((RadioButton)panel.Controls[i]).Checked)
                    {
                        continue;
                    }
                }
                else
                {
                    if (!((CheckBox)panel.Controls[i]).Checked)
                    {
                        continue;
                    }
                }

                // Position i serves both as the part index for the texture lookup and for the ID
                // lookup.
                int result = GetChangePartsTexture(parts_index, i, texbuf, strbuf);
                int change_parts_id = GetChangePartsId(parts_index, i);

                // result, the byte count or -1, is passed as the length of the texture data in
                // texbuf.
                MXView.SetPlayControlChangePartsOn(0, change_parts_id, texbuf, result, strbuf, refresh);
            }
        }

        /// <summary>
        /// メインステージの描画更新
        /// </summary>
        private void StageDraw()
        {

            Size mode_size = ProjectManager.GetScreenModeSize(project.screen_mode.mode_id);

            // Centres the panel on the screen mode: for a 640x480 mode and this 320x480 panel, x =
            // (640-320)/2 = 160 and y = 0.
            int x = (mode_size.Width - PanelStage.Width) / 2;
            int y = (mode_size.Height - PanelStage.Height) / 2;

            // Draws into the panel's window handle with a size equal to the panel's width and
            // height.
            MXView.DrawHwnd(is_loaded, PanelStage.Handle, x, y, 0, 0, PanelStage.Width, PanelStage.Height);
        }

        /// <summary>
        /// Indexed by the CHANGE_PARTS_INDEX constants and filled in the constructor with the
        /// selections body, hair and face start with.
        /// </summary>
        int[] select_parts = new int[CHANGE_PARTS_INDEX_TOTAL];
        /// <summary>
        /// Turns the preview view as the user drags; set up with the project in the constructor.
        /// </summary>
        private CameraControl camera = new CameraControl();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="project">プロジェクト</param>
        public FormChangeParts(ProjectManager project)
        {
            // The designer must build the panels and image lists before UpdatePartsList fills
            // them.
            InitializeComponent();

            this.project = project;

            // マルチキャラクター廃止
            int character_id = 0;
            ProjectManager.ProjectCharacterElem character = this.project.character.characters[character_id];
            ArrayList part_hair = character.parts[(int)ProjectManager.ProjectCharacterPartID.HAIR];            
            ArrayList part_body = character.parts[(int)ProjectManager.ProjectCharacterPartID.BODY];
            ArrayList part_accessory = character.parts[(int)ProjectManager.ProjectCharacterPartID.ACCESSORIES];
            ArrayList part_face = character.parts[(int)ProjectManager.ProjectCharacterPartID.FACE];

            // 各パーツ生成
            UpdatePartsList(FlowLayoutPanelBody, ImageListBody, part_body, false);
            UpdatePartsList(FlowLayoutPanelHair, ImageListHair, part_hair, false);
            UpdatePartsList(FlowLayoutPanelFace, ImageListFace, part_face, false);
            UpdatePartsList(FlowLayoutPanelAccessory, ImageListAccessory, part_accessory, true);

            // パーツの選択状況の同期
            // body
            ((RadioButton)FlowLayoutPanelBody.Controls[character.body_select]).Checked = true;
            // hair
            ((RadioButton)FlowLayoutPanelHair.Controls[character.hair_select]).Checked = true;
            // face
            ((RadioButton)FlowLayoutPanelFace.Controls[character.face_select]).Checked = true;
            // Setting Checked above raises CheckedChanged, so each of these selections is also
            // sent to MXView as it is made.
            select_parts[CHANGE_PARTS_INDEX_BODY] = character.body_select;
            select_parts[CHANGE_PARTS_INDEX_HAIR] = character.hair_select;
            select_parts[CHANGE_PARTS_INDEX_FACE] = character.face_select;
            // accessory(複数選択可)
            for (int i = 0; i < character.acce_select.Count; ++i)
            {
                // acce_select holds boxed ints, each a position in the accessory panel; each one
                // checked here raises the same handler.
                int index = (int)character.acce_select[i];
                ((CheckBox)FlowLayoutPanelAccessory.Controls[index]).Checked = true;
            }

            // プロジェクト変えたので初期化し直し
            this.project.InitializePreview(FormMain.self.Handle,  this.project.screen_mode.mode_id);
            // The camera is initialised only after the preview is rebuilt for this project and its
            // screen mode.
            camera.Initialize(this.project);
            is_loaded = this.project.is_drawable;

            // From here, TimerRender_Tick redraws the stage every 20 ms until the form closes.
            TimerRender.Start();
        }

        private void TimerRender_Tick(object sender, EventArgs e)
        {
            // Each tick redraws the stage, so camera moves and part changes show without a Paint
            // event.
            StageDraw();
        }

        /// <summary>
        /// ペイントイベント
        /// </summary>
        /// <param name="e"></param>
        private void FormChangeParts_Paint(object sender, PaintEventArgs e)
        {
        }

        /// <summary>
        /// 描画タイマーを止める
        /// </summary>
        private void FormChangeParts_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Stopping the timer here keeps StageDraw from running against the panel handle while
            // the form closes.
            TimerRender.Stop();
            TimerRender.Enabled = false;
        }

        /// <summary>
        /// キャンセルするならキャラクターを戻して抜ける
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonCancel_Click(object sender, EventArgs e)
        {
            // Clears the preview of every part chosen in this dialog; the project's stored
            // selections are unchanged, since only OK writes them.
            ChangePartsAllOff(CHANGE_PARTS_INDEX_BODY);
            ChangePartsAllOff(CHANGE_PARTS_INDEX_HAIR);
            ChangePartsAllOff(CHANGE_PARTS_INDEX_FACE);
            ChangePartsAllOff(CHANGE_PARTS_INDEX_ACCESSORY);

            this.project.ShowCharacterParts(ProjectManager.ProjectCharacterID.ONE);
            Close();
        }

        /// <summary>
        /// プロジェクトへ反映
        /// </summary>
        private void ButtonOk_Click(object sender, EventArgs e)
        {
            // マルチキャラクター廃止
            int character_id = 0;
            ProjectManager.ProjectCharacterElem character = project.character.characters[character_id];

            // Starting at -1 means an empty panel or one with nothing checked stores -1; if more
            // than one were checked, the last index found would win.
            character.body_select = -1;
            character.hair_select = -1;
            character.face_select = -1;

            for (int i = 0; i < FlowLayoutPanelBody.Controls.Count; ++i)
            {
                if (((RadioButton)FlowLayoutPanelBody.Controls[i]).Checked)
                {
                    character.body_select = i;
                }
            }
            for (int i = 0; i < FlowLayoutPanelHair.Controls.Count; ++i)
            {
                if (((RadioButton)FlowLayoutPanelHair.Controls[i]).Checked)
                {
                    character.hair_select = i;
                }
            }
            for (int i = 0; i < FlowLayoutPanelFace.Controls.Count; ++i)
            {
                if (((RadioButton)FlowLayoutPanelFace.Controls[i]).Checked)
                {
                    character.face_select = i;
                }
            }
            
            // Accessories are rebuilt from scratch, one index for each checked box, in panel
            // order.
            character.acce_select.Clear();
            for (int i = 0; i < FlowLayoutPanelAccessory.Controls.Count; ++i)
            {
                if (((CheckBox)FlowLayoutPanelAccessory.Controls[i]).Checked)
                {
                    character.acce_select.Add(i);
                }
            }

            // Puts the edited element back into the project's characters array.
            project.character.characters[character_id] = character;
            Close();
        }

        /// <summary>
        /// 入れ替え完了
        /// </summary>
        private void RadioButton_CheckedChanged(object sender, EventArgs e)
        {
            // All four categories are reapplied whichever button changed, so the preview always
            // matches every panel.
            UpdateChangeParts(FlowLayoutPanelBody,  CHANGE_PARTS_INDEX_BODY);
            UpdateChangeParts(FlowLayoutPanelHair,  CHANGE_PARTS_INDEX_HAIR);
            UpdateChangeParts(FlowLayoutPanelFace,  CHANGE_PARTS_INDEX_FACE);
            UpdateChangeParts(FlowLayoutPanelAccessory, CHANGE_PARTS_INDEX_ACCESSORY);
        }

        /// <summary>
        /// ドラッグ開始
        /// </summary>
        private void PanelStage_MouseDown(object sender, MouseEventArgs e)
        {
            // The press point is the base for the first delta in PanelStage_MouseMove.
            is_drag = true;
            drag_old_x = e.X;
            drag_old_y = e.Y;
        }

        /// <summary>
        /// ドラッグ中
        /// </summary>
        private void PanelStage_MouseMove(object sender, MouseEventArgs e)
        {
            if (!is_drag)
            {
                return;
            }
            if (!is_loaded)
            {
                return;
            }

            // Example: last x 100 and new x 112 give delta_x 12; the base moves on for any button,
            // so a later left drag starts from the current point.
            int delta_x = e.X - drag_old_x;
            drag_old_x = e.X;
            int delta_y = e.Y - drag_old_y;
            drag_old_y = e.Y;

            // Only a left-button drag moves the camera; other buttons only refresh the stored
            // position.
            if (e.Button == MouseButtons.Left)
            {
                camera.Update(delta_x, delta_y);
            }
        }

        /// <summary>
        /// ドラッグ終了
        /// </summary>
        private void PanelStage_MouseUp(object sender, MouseEventArgs e)
        {
            // Ends the drag; moves after this are ignored until the next MouseDown.
            is_drag = false;
        }
    }
}
