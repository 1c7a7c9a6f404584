namespace SoundNovelLiner {
	partial class FormExport {
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		/// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows フォーム デザイナで生成されたコード

		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent() {
			this.label1 = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.CheckBoxMspsMxp = new System.Windows.Forms.CheckBox();
			this.CheckBoxMsps = new System.Windows.Forms.CheckBox();
			this.CheckBoxMspp = new System.Windows.Forms.CheckBox();
			this.CheckBoxMsppMxp = new System.Windows.Forms.CheckBox();
			this.ButtonCancel = new System.Windows.Forms.Button();
			this.ButtonOk = new System.Windows.Forms.Button();
			this.FolderBrowserDialogExport = new System.Windows.Forms.FolderBrowserDialog();
			this.label2 = new System.Windows.Forms.Label();
			this.TextBoxFolder = new System.Windows.Forms.TextBox();
			this.ButtonSelectFolder = new System.Windows.Forms.Button();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(23, 20);
			this.label1.Margin = new System.Windows.Forms.Padding(3, 0, 3, 20);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(246, 12);
			this.label1.TabIndex = 0;
			this.label1.Text = "出力するファイルを選択してください。（複数選択可）";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.CheckBoxMspsMxp);
			this.groupBox1.Controls.Add(this.CheckBoxMsps);
			this.groupBox1.Controls.Add(this.CheckBoxMspp);
			this.groupBox1.Controls.Add(this.CheckBoxMsppMxp);
			this.groupBox1.Location = new System.Drawing.Point(23, 101);
			this.groupBox1.Margin = new System.Windows.Forms.Padding(3, 3, 3, 20);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Padding = new System.Windows.Forms.Padding(20);
			this.groupBox1.Size = new System.Drawing.Size(502, 96);
			this.groupBox1.TabIndex = 4;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "出力ファイルの選択";
			// 
			// CheckBoxMspsMxp
			// 
			this.CheckBoxMspsMxp.AutoSize = true;
			this.CheckBoxMspsMxp.Location = new System.Drawing.Point(230, 57);
			this.CheckBoxMspsMxp.Name = "CheckBoxMspsMxp";
			this.CheckBoxMspsMxp.Size = new System.Drawing.Size(243, 16);
			this.CheckBoxMspsMxp.TabIndex = 3;
			this.CheckBoxMspsMxp.Text = "スマートフォン用プロジェクトファイル(*.ycfs.mxp)";
			this.CheckBoxMspsMxp.UseVisualStyleBackColor = true;
			// 
			// CheckBoxMsps
			// 
			this.CheckBoxMsps.AutoSize = true;
			this.CheckBoxMsps.Location = new System.Drawing.Point(23, 57);
			this.CheckBoxMsps.Name = "CheckBoxMsps";
			this.CheckBoxMsps.Size = new System.Drawing.Size(193, 16);
			this.CheckBoxMsps.TabIndex = 1;
			this.CheckBoxMsps.Text = "スマートフォン用投稿ファイル(*.ycfs)";
			this.CheckBoxMsps.UseVisualStyleBackColor = true;
			// 
			// CheckBoxMspp
			// 
			this.CheckBoxMspp.AutoSize = true;
			this.CheckBoxMspp.Location = new System.Drawing.Point(23, 35);
			this.CheckBoxMspp.Name = "CheckBoxMspp";
			this.CheckBoxMspp.Size = new System.Drawing.Size(194, 16);
			this.CheckBoxMspp.TabIndex = 0;
			this.CheckBoxMspp.Text = "PC・タブレット用投稿ファイル(*.ycfp)";
			this.CheckBoxMspp.UseVisualStyleBackColor = true;
			// 
			// CheckBoxMsppMxp
			// 
			this.CheckBoxMsppMxp.AutoSize = true;
			this.CheckBoxMsppMxp.Location = new System.Drawing.Point(230, 35);
			this.CheckBoxMsppMxp.Name = "CheckBoxMsppMxp";
			this.CheckBoxMsppMxp.Size = new System.Drawing.Size(244, 16);
			this.CheckBoxMsppMxp.TabIndex = 2;
			this.CheckBoxMsppMxp.Text = "PC・タブレット用プロジェクトファイル(*.ycfp.mxp)";
			this.CheckBoxMsppMxp.UseVisualStyleBackColor = true;
			// 
			// ButtonCancel
			// 
			this.ButtonCancel.Location = new System.Drawing.Point(425, 220);
			this.ButtonCancel.Name = "ButtonCancel";
			this.ButtonCancel.Size = new System.Drawing.Size(100, 23);
			this.ButtonCancel.TabIndex = 6;
			this.ButtonCancel.Text = "キャンセル(&C)";
			this.ButtonCancel.UseVisualStyleBackColor = true;
			this.ButtonCancel.Click += new System.EventHandler(this.ButtonCancel_Click);
			// 
			// ButtonOk
			// 
			this.ButtonOk.Location = new System.Drawing.Point(319, 220);
			this.ButtonOk.Name = "ButtonOk";
			this.ButtonOk.Size = new System.Drawing.Size(100, 23);
			this.ButtonOk.TabIndex = 5;
			this.ButtonOk.Text = "OK(&O)";
			this.ButtonOk.UseVisualStyleBackColor = true;
			this.ButtonOk.Click += new System.EventHandler(this.ButtonOk_Click);
			// 
			// FolderBrowserDialogExport
			// 
			this.FolderBrowserDialogExport.Description = "プロジェクトの書き出しフォルダ";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(23, 52);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(64, 12);
			this.label2.TabIndex = 1;
			this.label2.Text = "出力フォルダ";
			// 
			// TextBoxFolder
			// 
			this.TextBoxFolder.Location = new System.Drawing.Point(25, 67);
			this.TextBoxFolder.Name = "TextBoxFolder";
			this.TextBoxFolder.Size = new System.Drawing.Size(394, 19);
			this.TextBoxFolder.TabIndex = 2;
			// 
			// ButtonSelectFolder
			// 
			this.ButtonSelectFolder.Location = new System.Drawing.Point(425, 65);
			this.ButtonSelectFolder.Name = "ButtonSelectFolder";
			this.ButtonSelectFolder.Size = new System.Drawing.Size(100, 23);
			this.ButtonSelectFolder.TabIndex = 3;
			this.ButtonSelectFolder.Text = "フォルダ選択";
			this.ButtonSelectFolder.UseVisualStyleBackColor = true;
			this.ButtonSelectFolder.Click += new System.EventHandler(this.ButtonSelectFolder_Click);
			// 
			// FormExport
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(547, 257);
			this.Controls.Add(this.ButtonSelectFolder);
			this.Controls.Add(this.TextBoxFolder);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.ButtonCancel);
			this.Controls.Add(this.ButtonOk);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "FormExport";
			this.Padding = new System.Windows.Forms.Padding(20);
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "投稿ファイルの書き出し";
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.CheckBox CheckBoxMsps;
		private System.Windows.Forms.CheckBox CheckBoxMspp;
		private System.Windows.Forms.CheckBox CheckBoxMsppMxp;
		private System.Windows.Forms.Button ButtonCancel;
		private System.Windows.Forms.Button ButtonOk;
		private System.Windows.Forms.CheckBox CheckBoxMspsMxp;
		private System.Windows.Forms.FolderBrowserDialog FolderBrowserDialogExport;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox TextBoxFolder;
		private System.Windows.Forms.Button ButtonSelectFolder;
	}
}
