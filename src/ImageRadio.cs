/*
 * A radio button that draws itself: each Paint fills the background, picks one of four consecutive
 * ImageList images from a Tag-derived group and the checked/hover state, then draws the text on
 * top. Mouse enter and leave toggle a hover flag that painting reads, and each layout pass turns
 * AutoSize off.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SoundNovelLiner
{
    public class ImageRadio : RadioButton
    {
        /// <summary>
        ///  必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///  使用中のリソースをすべてクリーンアップします。
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if( components != null )
                    components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region コンポーネント デザイナで生成されたコード
        /// <summary>
        ///  デザイナ サポートに必要なメソッドです。このメソッドの内容を
        ///  コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ImageRadio
            // 
            this.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.Margin = new System.Windows.Forms.Padding( 0 );
            this.Size = new System.Drawing.Size( 80, 50 );
            this.Paint += new System.Windows.Forms.PaintEventHandler( this.ImageRadio_Paint );
            this.Layout += new System.Windows.Forms.LayoutEventHandler( this.ImageRadio_Layout );
            this.ResumeLayout( false );

        }
        #endregion

        public ImageRadio()
        {
            InitializeComponent();

            MouseEnter += new EventHandler( ImageRadio_MouseEnter );
            MouseLeave += new EventHandler( ImageRadio_MouseLeave );
        }

        private bool is_hover = false;

        private int GetImageIndex()
        {
            if ( Tag != null )
                return int.Parse( Tag.ToString() ) * 4;
            return 0;
        }

        private void ImageRadio_Paint( object sender, PaintEventArgs e )
        {
            Brush brush = new SolidBrush( BackColor );
            e.Graphics.FillRectangle( brush, ClientRectangle );
            brush.Dispose();
            // An ImageIndex outside base..base+3 is reset to the group base, but only when an
            // ImageList is assigned.
            if ( ImageIndex < GetImageIndex() || ImageIndex > GetImageIndex() + 3 )
            {
                if ( ImageList != null )
                    ImageIndex = GetImageIndex();
            }
            if ( ImageIndex >= 0 )
            {
                int index;
                // Checked takes priority over hover: checked draws base+2, hover base+3, otherwise
                // base; offset 1 is never chosen here.
                if ( Checked )
                    index = ImageIndex + 2;
                else if ( is_hover )
                    index = ImageIndex + 3;
                else
                    index = ImageIndex;
                // The image is scaled into a fixed 65x48 area at the top-left, whatever the
                // control's size.
                e.Graphics.DrawImage( ImageList.Images[index], new Rectangle     //サイズ指定の画像描画(GDI+によるリサイズも可能)
                    ( 0, 0, 65, 48 ) );
            }
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Near;
            format.LineAlignment = StringAlignment.Near;
            format.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
            Brush fg_brush = new SolidBrush( ForeColor );
            Rectangle rectangle = ClientRectangle;
            // Text starts 2 pixels down, and HotkeyPrefix.Show renders an ampersand as an
            // underlined mnemonic.
            rectangle.Y += 2;
            rectangle.Height -= 2;
            e.Graphics.DrawString( Text, Font, fg_brush, rectangle, format );
            fg_brush.Dispose();
            format.Dispose();
        }

        private void ImageRadio_Layout( object sender, LayoutEventArgs e )
        {
            // Turning AutoSize off on each layout keeps the control at its set size instead of
            // resizing to its content.
            AutoSize = false;
        }

        private void ImageRadio_MouseEnter( object sender, EventArgs e )
        {
            // Read by the next Paint to pick the hover image.
            is_hover = true;
        }

        private void ImageRadio_MouseLeave( object sender, EventArgs e )
        {
            is_hover = false;
        }
    }
}
