using System;
using System.Windows.Forms;

namespace SoundNovelLiner
{
    partial class FormSoundEffect
    {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を、破棄しない場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。
        /// このメソッドの内容をコード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSoundEffect));
            this.ButtonOk = new System.Windows.Forms.Button();
            this.ButtonCancel = new System.Windows.Forms.Button();
            this.ButtonAdd = new System.Windows.Forms.Button();
            this.ButtonRemove = new System.Windows.Forms.Button();
            this.ListViewSounds = new System.Windows.Forms.ListView();
            this.ColumnHeaderFileName = new System.Windows.Forms.ColumnHeader();
            this.OpenFileDialogSe = new System.Windows.Forms.OpenFileDialog();
            this.ToolTipMain = new System.Windows.Forms.ToolTip(this.components);
            this.ButtonPreview = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // ButtonOk
            // 
            this.ButtonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.ButtonOk.Location = new System.Drawing.Point(141, 341);
            this.ButtonOk.Name = "ButtonOk";
            this.ButtonOk.Size = new System.Drawing.Size(100, 23);
            this.ButtonOk.TabIndex = 4;
            this.ButtonOk.Text = "OK(&O)";
            this.ButtonOk.UseVisualStyleBackColor = true;
            this.ButtonOk.Click += new System.EventHandler(this.ButtonOk_Click);
            // 
            // ButtonCancel
            // 
            this.ButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.ButtonCancel.Location = new System.Drawing.Point(247, 341);
            this.ButtonCancel.Name = "ButtonCancel";
            this.ButtonCancel.Size = new System.Drawing.Size(100, 23);
            this.ButtonCancel.TabIndex = 5;
            this.ButtonCancel.Text = "キャンセル(&C)";
            this.ButtonCancel.UseVisualStyleBackColor = true;
            this.ButtonCancel.Click += new System.EventHandler(this.ButtonCancel_Click);
            // 
            // ButtonAdd
            // 
            this.ButtonAdd.Image = global::SoundNovelLiner.Properties.Resources.bt_019;
            this.ButtonAdd.Location = new System.Drawing.Point(307, 12);
            this.ButtonAdd.Name = "ButtonAdd";
            this.ButtonAdd.Size = new System.Drawing.Size(40, 25);
            this.ButtonAdd.TabIndex = 1;
            this.ButtonAdd.UseVisualStyleBackColor = true;
            this.ButtonAdd.Click += new System.EventHandler(this.ButtonAdd_Click);
            // 
            // ButtonRemove
            // 
            this.ButtonRemove.Image = global::SoundNovelLiner.Properties.Resources.bt_020;
            this.ButtonRemove.Location = new System.Drawing.Point(307, 41);
            this.ButtonRemove.Name = "ButtonRemove";
            this.ButtonRemove.Size = new System.Drawing.Size(40, 25);
            this.ButtonRemove.TabIndex = 2;
            this.ButtonRemove.UseVisualStyleBackColor = true;
            this.ButtonRemove.Click += new System.EventHandler(this.ButtonRemove_Click);
            // 
            // ListViewSounds
            // 
            this.ListViewSounds.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.ColumnHeaderFileName});
            this.ListViewSounds.FullRowSelect = true;
            this.ListViewSounds.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.ListViewSounds.HideSelection = false;
            this.ListViewSounds.Location = new System.Drawing.Point(12, 12);
            this.ListViewSounds.Name = "ListViewSounds";
            this.ListViewSounds.Size = new System.Drawing.Size(289, 315);
            this.ListViewSounds.TabIndex = 0;
            this.ListViewSounds.UseCompatibleStateImageBehavior = false;
            this.ListViewSounds.View = System.Windows.Forms.View.Details;
            this.ListViewSounds.DoubleClick += new System.EventHandler(this.ListViewSounds_DoubleClick);
            // 
            // ColumnHeaderFileName
            // 
            this.ColumnHeaderFileName.Text = "ファイル名";
            this.ColumnHeaderFileName.Width = 100;
            // 
            // OpenFileDialogSe
            // 
            this.OpenFileDialogSe.DefaultExt = "mp3";
            this.OpenFileDialogSe.Filter = "mp3ファイル, よみキャラ音声ファイル(*.mp3; *.sound)|*.mp3; *.sound|全てのファイル(*.*)|*.*";
            this.OpenFileDialogSe.Multiselect = true;
            this.OpenFileDialogSe.Title = "音声ファイルの追加";
            // 
            // ToolTipMain
            // 
            this.ToolTipMain.ShowAlways = true;
            // 
            // ButtonPreview
            // 
            this.ButtonPreview.Image = global::SoundNovelLiner.Properties.Resources.bt_017;
            this.ButtonPreview.Location = new System.Drawing.Point(307, 81);
            this.ButtonPreview.Margin = new System.Windows.Forms.Padding(3, 12, 3, 12);
            this.ButtonPreview.Name = "ButtonPreview";
            this.ButtonPreview.Size = new System.Drawing.Size(40, 25);
            this.ButtonPreview.TabIndex = 3;
            this.ButtonPreview.Tag = "0";
            this.ButtonPreview.UseVisualStyleBackColor = true;
            this.ButtonPreview.Click += new System.EventHandler(this.ButtonPreview_Click);
            // 
            // FormSoundEffect
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(358, 376);
            this.Controls.Add(this.ButtonPreview);
            this.Controls.Add(this.ListViewSounds);
            this.Controls.Add(this.ButtonRemove);
            this.Controls.Add(this.ButtonAdd);
            this.Controls.Add(this.ButtonOk);
            this.Controls.Add(this.ButtonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormSoundEffect";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "音声リスト";
            this.Shown += new System.EventHandler(this.FormSoundEffect_Shown);
            this.ResumeLayout(false);

        }
        #endregion

        private Button ButtonOk;
        private Button ButtonCancel;
        private Button ButtonAdd;
        private Button ButtonRemove;
        private ListView ListViewSounds;
        private ColumnHeader ColumnHeaderFileName;
        private OpenFileDialog OpenFileDialogSe;
        private ToolTip ToolTipMain;
        private Button ButtonPreview;
    }
}
