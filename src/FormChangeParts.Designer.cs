namespace SoundNovelLiner
{
    partial class FormChangeParts
    {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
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
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormChangeParts));
            this.TabControlParts = new System.Windows.Forms.TabControl();
            this.TabPageBody = new System.Windows.Forms.TabPage();
            this.FlowLayoutPanelBody = new System.Windows.Forms.FlowLayoutPanel();
            this.TabPageHair = new System.Windows.Forms.TabPage();
            this.FlowLayoutPanelHair = new System.Windows.Forms.FlowLayoutPanel();
            this.TabPageAccessory = new System.Windows.Forms.TabPage();
            this.FlowLayoutPanelAccessory = new System.Windows.Forms.FlowLayoutPanel();
            this.TabPageFace = new System.Windows.Forms.TabPage();
            this.FlowLayoutPanelFace = new System.Windows.Forms.FlowLayoutPanel();
            this.ImageListBody = new System.Windows.Forms.ImageList(this.components);
            this.ImageListHair = new System.Windows.Forms.ImageList(this.components);
            this.ImageListAccessory = new System.Windows.Forms.ImageList(this.components);
            this.ImageListFace = new System.Windows.Forms.ImageList(this.components);
            this.ButtonOk = new System.Windows.Forms.Button();
            this.ButtonCancel = new System.Windows.Forms.Button();
            this.PanelStage = new AudioNovelMaker.DoubleBufferedPanel();
            this.TimerRender = new System.Windows.Forms.Timer(this.components);
            this.TabControlParts.SuspendLayout();
            this.TabPageBody.SuspendLayout();
            this.TabPageHair.SuspendLayout();
            this.TabPageAccessory.SuspendLayout();
            this.TabPageFace.SuspendLayout();
            this.SuspendLayout();
            // 
            // TabControlParts
            // 
            this.TabControlParts.Controls.Add(this.TabPageBody);
            this.TabControlParts.Controls.Add(this.TabPageHair);
            this.TabControlParts.Controls.Add(this.TabPageAccessory);
            this.TabControlParts.Controls.Add(this.TabPageFace);
            this.TabControlParts.Location = new System.Drawing.Point(343, 12);
            this.TabControlParts.Name = "TabControlParts";
            this.TabControlParts.SelectedIndex = 0;
            this.TabControlParts.Size = new System.Drawing.Size(439, 480);
            this.TabControlParts.TabIndex = 3;
            // 
            // TabPageBody
            // 
            this.TabPageBody.Controls.Add(this.FlowLayoutPanelBody);
            this.TabPageBody.Location = new System.Drawing.Point(4, 21);
            this.TabPageBody.Name = "TabPageBody";
            this.TabPageBody.Padding = new System.Windows.Forms.Padding(3);
            this.TabPageBody.Size = new System.Drawing.Size(431, 455);
            this.TabPageBody.TabIndex = 0;
            this.TabPageBody.Text = "ボディ";
            this.TabPageBody.UseVisualStyleBackColor = true;
            // 
            // FlowLayoutPanelBody
            // 
            this.FlowLayoutPanelBody.AutoScroll = true;
            this.FlowLayoutPanelBody.Dock = System.Windows.Forms.DockStyle.Fill;
            this.FlowLayoutPanelBody.Location = new System.Drawing.Point(3, 3);
            this.FlowLayoutPanelBody.Name = "FlowLayoutPanelBody";
            this.FlowLayoutPanelBody.Size = new System.Drawing.Size(425, 449);
            this.FlowLayoutPanelBody.TabIndex = 13;
            // 
            // TabPageHair
            // 
            this.TabPageHair.Controls.Add(this.FlowLayoutPanelHair);
            this.TabPageHair.Location = new System.Drawing.Point(4, 21);
            this.TabPageHair.Name = "TabPageHair";
            this.TabPageHair.Padding = new System.Windows.Forms.Padding(3);
            this.TabPageHair.Size = new System.Drawing.Size(431, 455);
            this.TabPageHair.TabIndex = 1;
            this.TabPageHair.Text = "ヘア";
            this.TabPageHair.UseVisualStyleBackColor = true;
            // 
            // FlowLayoutPanelHair
            // 
            this.FlowLayoutPanelHair.AutoScroll = true;
            this.FlowLayoutPanelHair.Dock = System.Windows.Forms.DockStyle.Fill;
            this.FlowLayoutPanelHair.Location = new System.Drawing.Point(3, 3);
            this.FlowLayoutPanelHair.Name = "FlowLayoutPanelHair";
            this.FlowLayoutPanelHair.Size = new System.Drawing.Size(425, 449);
            this.FlowLayoutPanelHair.TabIndex = 14;
            // 
            // TabPageAccessory
            // 
            this.TabPageAccessory.Controls.Add(this.FlowLayoutPanelAccessory);
            this.TabPageAccessory.Location = new System.Drawing.Point(4, 21);
            this.TabPageAccessory.Name = "TabPageAccessory";
            this.TabPageAccessory.Padding = new System.Windows.Forms.Padding(3);
            this.TabPageAccessory.Size = new System.Drawing.Size(431, 455);
            this.TabPageAccessory.TabIndex = 2;
            this.TabPageAccessory.Text = "アクセサリ";
            this.TabPageAccessory.UseVisualStyleBackColor = true;
            // 
            // FlowLayoutPanelAccessory
            // 
            this.FlowLayoutPanelAccessory.AutoScroll = true;
            this.FlowLayoutPanelAccessory.Dock = System.Windows.Forms.DockStyle.Fill;
            this.FlowLayoutPanelAccessory.Location = new System.Drawing.Point(3, 3);
            this.FlowLayoutPanelAccessory.Name = "FlowLayoutPanelAccessory";
            this.FlowLayoutPanelAccessory.Size = new System.Drawing.Size(425, 449);
            this.FlowLayoutPanelAccessory.TabIndex = 14;
            // 
            // TabPageFace
            // 
            this.TabPageFace.Controls.Add(this.FlowLayoutPanelFace);
            this.TabPageFace.Location = new System.Drawing.Point(4, 21);
            this.TabPageFace.Name = "TabPageFace";
            this.TabPageFace.Padding = new System.Windows.Forms.Padding(3);
            this.TabPageFace.Size = new System.Drawing.Size(431, 455);
            this.TabPageFace.TabIndex = 3;
            this.TabPageFace.Text = "基本フェイス";
            this.TabPageFace.UseVisualStyleBackColor = true;
            // 
            // FlowLayoutPanelFace
            // 
            this.FlowLayoutPanelFace.AutoScroll = true;
            this.FlowLayoutPanelFace.Dock = System.Windows.Forms.DockStyle.Fill;
            this.FlowLayoutPanelFace.Location = new System.Drawing.Point(3, 3);
            this.FlowLayoutPanelFace.Name = "FlowLayoutPanelFace";
            this.FlowLayoutPanelFace.Size = new System.Drawing.Size(425, 449);
            this.FlowLayoutPanelFace.TabIndex = 14;
            // 
            // ImageListBody
            // 
            this.ImageListBody.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListBody.ImageStream")));
            this.ImageListBody.TransparentColor = System.Drawing.Color.Transparent;
            this.ImageListBody.Images.SetKeyName(0, "body01.png");
            // 
            // ImageListHair
            // 
            this.ImageListHair.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListHair.ImageStream")));
            this.ImageListHair.TransparentColor = System.Drawing.Color.Transparent;
            this.ImageListHair.Images.SetKeyName(0, "body01.png");
            // 
            // ImageListAccessory
            // 
            this.ImageListAccessory.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListAccessory.ImageStream")));
            this.ImageListAccessory.TransparentColor = System.Drawing.Color.Transparent;
            this.ImageListAccessory.Images.SetKeyName(0, "body01.png");
            // 
            // ImageListFace
            // 
            this.ImageListFace.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListFace.ImageStream")));
            this.ImageListFace.TransparentColor = System.Drawing.Color.Transparent;
            this.ImageListFace.Images.SetKeyName(0, "body01.png");
            // 
            // ButtonOk
            // 
            this.ButtonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.ButtonOk.Location = new System.Drawing.Point(576, 498);
            this.ButtonOk.Name = "ButtonOk";
            this.ButtonOk.Size = new System.Drawing.Size(100, 23);
            this.ButtonOk.TabIndex = 0;
            this.ButtonOk.Text = "OK(&O)";
            this.ButtonOk.UseVisualStyleBackColor = true;
            this.ButtonOk.Click += new System.EventHandler(this.ButtonOk_Click);
            // 
            // ButtonCancel
            // 
            this.ButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.ButtonCancel.Location = new System.Drawing.Point(682, 498);
            this.ButtonCancel.Name = "ButtonCancel";
            this.ButtonCancel.Size = new System.Drawing.Size(100, 23);
            this.ButtonCancel.TabIndex = 1;
            this.ButtonCancel.Text = "キャンセル(&C)";
            this.ButtonCancel.UseVisualStyleBackColor = true;
            this.ButtonCancel.Click += new System.EventHandler(this.ButtonCancel_Click);
            // 
            // PanelStage
            // 
            this.PanelStage.BackColor = System.Drawing.Color.Black;
            this.PanelStage.Location = new System.Drawing.Point(12, 12);
            this.PanelStage.Margin = new System.Windows.Forms.Padding(3, 3, 8, 3);
            this.PanelStage.Name = "PanelStage";
            this.PanelStage.Size = new System.Drawing.Size(320, 480);
            this.PanelStage.TabIndex = 2;
            this.PanelStage.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PanelStage_MouseDown);
            this.PanelStage.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PanelStage_MouseMove);
            this.PanelStage.MouseUp += new System.Windows.Forms.MouseEventHandler(this.PanelStage_MouseUp);
            // 
            // TimerRender
            // 
            this.TimerRender.Interval = 20;
            this.TimerRender.Tick += new System.EventHandler(this.TimerRender_Tick);
            // 
            // FormChangeParts
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(794, 529);
            this.Controls.Add(this.ButtonOk);
            this.Controls.Add(this.ButtonCancel);
            this.Controls.Add(this.TabControlParts);
            this.Controls.Add(this.PanelStage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormChangeParts";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "キャラクターパーツ選択";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.FormChangeParts_Paint);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormChangeParts_FormClosing);
            this.TabControlParts.ResumeLayout(false);
            this.TabPageBody.ResumeLayout(false);
            this.TabPageHair.ResumeLayout(false);
            this.TabPageAccessory.ResumeLayout(false);
            this.TabPageFace.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private AudioNovelMaker.DoubleBufferedPanel PanelStage;
        private System.Windows.Forms.TabControl TabControlParts;
        private System.Windows.Forms.TabPage TabPageBody;
        private System.Windows.Forms.TabPage TabPageHair;
        private System.Windows.Forms.Button ButtonOk;
        private System.Windows.Forms.Button ButtonCancel;
        private System.Windows.Forms.TabPage TabPageAccessory;
        private System.Windows.Forms.ImageList ImageListBody;
        private System.Windows.Forms.ImageList ImageListHair;
        private System.Windows.Forms.ImageList ImageListAccessory;
        private System.Windows.Forms.TabPage TabPageFace;
        private System.Windows.Forms.ImageList ImageListFace;
        private System.Windows.Forms.FlowLayoutPanel FlowLayoutPanelBody;
        private System.Windows.Forms.FlowLayoutPanel FlowLayoutPanelHair;
        private System.Windows.Forms.FlowLayoutPanel FlowLayoutPanelAccessory;
        private System.Windows.Forms.FlowLayoutPanel FlowLayoutPanelFace;
        private System.Windows.Forms.Timer TimerRender;
    }
}
