/*
 * A user control that lets the user set the first character's Y rotation and the camera's height
 * and front-back position for a preview, and shows that preview in a stage panel. Each value can
 * be changed by a track bar, a text box (committed on Return or on leaving the box) or a mouse
 * drag on the stage. All three routes go through one setter per value, which updates the track
 * bar, the text box, the MXView track and the project setting together. UpdateControl pushes the
 * project's stored values into the preview and the controls and must run before drawing. A 20 ms
 * timer then calls StageDraw repeatedly to advance the stand animation and paint the stage.
 */
using System;
using System.Drawing;
using System.Windows.Forms;


using System.Collections;

using AudioNovelMaker;
using EXAudioManagerWrapper;
using MXCCWrapper;
using MXViewManagerWrapper;
using ActivationWrapper;

namespace SoundNovelLiner
{
public class FormCamera : System.Windows.Forms.UserControl
{
    /// <summary>
    /// Selects which preview track a control acts on; ControlTargetToTrackId maps each member to a
    /// track number, and TOTAL maps to -1.
    /// </summary>
    public enum ControlTarget
    {
        CHARACTER_ONE,
        CHARACTER_TWO,
        CAMERA,
        TOTAL
    }

    private ProjectManager project;
    private EventControl event_control;
    /// <summary>
    /// False until UpdateControl copies project.is_drawable. While false, the setters do not mark
    /// the project edited and stage drags are ignored, so the initial load in the constructor
    /// leaves is_edited untouched.
    /// </summary>
    private bool is_loaded;

    /// <summary>
    /// Returns -1 when the target has no track. For example, with two characters CAMERA gives 2 + 3
    /// = 5, and CHARACTER_TWO gives 1; with one character CHARACTER_TWO gives -1.
    /// </summary>
    public int ControlTargetToTrackId(ControlTarget target)
    {
        if (target == ControlTarget.CHARACTER_ONE)
        {
            return 0;
        }
        else if (target == ControlTarget.CHARACTER_TWO)
        {
            if (project.character.count < 2) { return -1; }
            return 1;
        }
        else if (target == ControlTarget.CAMERA)
        {
            return project.character.count + 3;
        }
        return -1;
    }

    private void AddCharacterRotY(float value)
    {
        // Wraps the sum into [0, 360) so it fits the rotation track bar's 0..359 range. C# % keeps
        // the dividend's sign, so 3 + (-5) = -2 gives -2 % 360 = -2, then +360 = 358. And 350 + 15
        // = 365 gives 5.
        value = project.character.characters[0].rotation.y + value;
        SetCharacterRotY((value % 360.0f + 360.0f) % 360.0f);
    }

    private void AddCameraPosY(float value)
    {
        SetCameraPosY(project.setting.camera.position.y + value, true);
    }

    private void AddCameraPosZ(float value)
    {
        // The stored z is the negated zoom value, so this passes (shown value - delta) to the
        // setter. With z = -200 and delta 3, it passes 197.
        SetCameraPosZ(-(project.setting.camera.position.z + value), true);
    }

    /// <summary>
    /// Expects value already in [0, 360). The int cast truncates for the track bar, while the text
    /// box and the preview keep four decimals.
    /// </summary>
    private void SetCharacterRotY(float value)
    {
        TrackBarRotCharacter.Value = (int)value;
        TextBoxRotCharacter.Text = string.Format("{0:F4}", value);
        MXViewManagerWrapper.MXView.PlayerSetRotY(0, ControlTargetToTrackId(ControlTarget.CHARACTER_ONE), 0, value);
        project.character.characters[0].rotation.y = value;
        if (is_loaded) { project.is_edited = true; }
    }

    private void SetCameraPosY(float value, bool is_update_range)
    {
        is_update_range = false;
        if (is_update_range && System.Math.Abs(value) > TrackBarHeightCamera.Maximum)
        {
            TrackBarHeightCamera.TickFrequency = (int)System.Math.Abs(value);
            TrackBarHeightCamera.Maximum = (int)System.Math.Abs(value);
            TrackBarHeightCamera.Minimum = -(int)System.Math.Abs(value);
        }
        if (is_update_range && System.Math.Abs(value) < TrackBarHeightCamera.Maximum)
        {
            float max = System.Math.Abs(value) > 1000 ? System.Math.Abs(value) : 1000;
            TrackBarHeightCamera.TickFrequency = (int)max;
            TrackBarHeightCamera.Maximum = (int)max;
            TrackBarHeightCamera.Minimum = -(int)max;
        }
        // Clamps to the track bar range set in InitializeComponent, -200..200, so a typed 250
        // becomes 200. The int cast for Value therefore cannot go out of range.
        if (value < TrackBarHeightCamera.Minimum) { value = TrackBarHeightCamera.Minimum; }
        if (value > TrackBarHeightCamera.Maximum) { value = TrackBarHeightCamera.Maximum; }
        TrackBarHeightCamera.Value = (int)value;
        TextBoxHeightCamera.Text = string.Format("{0:F4}", value);
        MXViewManagerWrapper.MXView.PlayerSetPosY(0, ControlTargetToTrackId(ControlTarget.CAMERA), 0, value);
        project.setting.camera.position.y = value;
        if (is_loaded) { project.is_edited = true; }
    }

    private void SetCameraPosZ(float value, bool is_update_range)
    {
        is_update_range = false;
        if (is_update_range && System.Math.Abs(value) > TrackBarZoomCamera.Maximum)
        {
            TrackBarZoomCamera.Maximum = (int)System.Math.Abs(value);
        }
        if (is_update_range && System.Math.Abs(value) < TrackBarZoomCamera.Maximum)
        {
            TrackBarZoomCamera.Maximum = System.Math.Abs(value) > 1000 ? (int)System.Math.Abs(value) : 1000;
        }
        // Clamps to the zoom track bar range 100..400, so a typed 50 becomes 100.
        if (value < TrackBarZoomCamera.Minimum) { value = TrackBarZoomCamera.Minimum; }
        if (value > TrackBarZoomCamera.Maximum) { value = TrackBarZoomCamera.Maximum; }
        TrackBarZoomCamera.Value = (int)value;
        TextBoxZoomCamera.Text = string.Format("{0:F4}", value);
        // The preview and the project store the negated value: a zoom of 150 is saved as z = -150.
        MXViewManagerWrapper.MXView.PlayerSetPosZ(0, ControlTargetToTrackId(ControlTarget.CAMERA), 0, -value);
        project.setting.camera.position.z = -value;
        if (is_loaded) { project.is_edited = true; }
    }

    public void UpdateControl()
    {
        // Every edit control is enabled only when the project's character flag is set, and the
        // preview is rebuilt only in that case.
        bool is_edited = project.character.is_edited;

        TrackBarRotCharacter.Enabled = is_edited;
        TextBoxRotCharacter.Enabled = is_edited;
        TrackBarHeightCamera.Enabled = is_edited;
        TextBoxHeightCamera.Enabled = is_edited;
        TrackBarZoomCamera.Enabled = is_edited;
        TextBoxZoomCamera.Enabled = is_edited;

        if (project.character.is_edited)
        {
            project.InitializePreview(FormMain.self.Handle, project.screen_mode.mode_id);
            MXViewManagerWrapper.MXView.SetScreenMode((int)(project.screen_mode.mode_id));

            int track_id = ControlTargetToTrackId(ControlTarget.CHARACTER_ONE);
            MXViewManagerWrapper.MXView.PlayerSetRotX(0, track_id, 0, 0);
            // Rotation is sent to the track here and again through SetCharacterRotY below, which
            // also refreshes the track bar and text box.
            MXViewManagerWrapper.MXView.PlayerSetRotY(0, track_id, 0, project.character.characters[0].rotation.y);

            track_id = ControlTargetToTrackId(ControlTarget.CAMERA);
            MXViewManagerWrapper.MXView.PlayerSetPosY(0, track_id, 0, project.setting.camera.position.y);
            MXViewManagerWrapper.MXView.PlayerSetPosZ(0, track_id, 0, project.setting.camera.position.z);
            SetCharacterRotY(project.character.characters[0].rotation.y);
            SetCameraPosY(project.setting.camera.position.y, true);
            // The stored z is negated back into the positive zoom value that SetCameraPosZ
            // expects.
            SetCameraPosZ(-project.setting.camera.position.z, true);
        }

        // The stand animation is set up only when character one has motion. StageDraw checks the
        // same condition before using event_control, stand_rates and stand_indices.
        if (project.IsCharacterMotionEnabled(ProjectManager.ProjectCharacterID.ONE, false))
        {
            ArrayList cabinet_label_list = project.GetCabinetLabelList(ProjectManager.ProjectCharacterID.ONE);
            stand_indices = project.GetCharacterStandMotionIndices(ProjectManager.ProjectCharacterID.ONE);
            stand_rates = project.GetCharacterStandMotionRates(ProjectManager.ProjectCharacterID.ONE);
            event_control = new EventControl(cabinet_label_list, null, null, null, null);
            event_control.StartAnimation(stand_rates, stand_indices);
        }
        // Set after the setter calls above, so on the first call those calls do not mark the
        // project edited.
        is_loaded = project.is_drawable;

        Size size = ProjectManager.GetScreenModeSize(project.screen_mode.mode_id);
        // Sizes the preview containers from the screen mode so the stage panel matches the render
        // size plus fixed margins.
        PanelPreviewArea.Width = size.Width + 44;
        GroupBoxPreviewArea.Width = size.Width + 32;
        GroupBoxPreviewArea.Height = size.Height + 114;
        PanelStage.Height = size.Height;
    }

    /// <summary>
    /// Stand motion rates and indices taken from the project in UpdateControl and passed to the
    /// animation on every draw.
    /// </summary>
    int[]     stand_rates;
    int[]     stand_indices;

    void StageDraw()
    {
        if (project.IsCharacterMotionEnabled(ProjectManager.ProjectCharacterID.ONE, false))
        {
            event_control.UpdateStandAnimation(project, stand_rates, stand_indices);
        }
        Size size = ProjectManager.GetScreenModeSize(project.screen_mode.mode_id);
        // Centers the render within the panel. With equal sizes, for example 320x480 in both, the
        // offsets are 0,0.
        int x = (size.Width - PanelStage.Width) / 2;
        int y = (size.Height - PanelStage.Height) / 2;
        MXViewManagerWrapper.MXView.DrawHwnd(is_loaded, PanelStage.Handle, x, y, 0, 0, PanelStage.Width, PanelStage.Height);
    }

    public void Exit()
    {
        // Stops the periodic redraw so no more StageDraw calls reach MXView after the control is
        // closed.
        TimerRender.Stop();
        TimerRender.Enabled = false;
    }

    public FormCamera(ProjectManager project)
    {
        // UpdateControl needs the designer controls and the project, so the order here matters.
        // The first frame is drawn at once instead of waiting for the first tick.
        this.InitializeComponent();
        this.project = project;
        this.UpdateControl();

        TimerRender.Start();
        StageDraw();
    }

    private void TimerRender_Tick(object sender, System.EventArgs e)
    {
        StageDraw();
    }

    private void TextBoxRotCharacter_PreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
    {
        if (e.KeyCode == System.Windows.Forms.Keys.Return)
        {
            // Return commits the text immediately by running the same path as leaving the box. The
            // null EventArgs is unused there.
            TextBoxRotCharacter_Leave(sender, null);
        }
    }

    private void TextBoxRotCharacter_Leave(object sender, System.EventArgs e)
    {
        System.Windows.Forms.TextBox control = (System.Windows.Forms.TextBox)sender;
        float value = 0.0f;
        // Unparseable text is ignored: the stored value and the preview stay unchanged and the
        // text box keeps what was typed.
        if (float.TryParse(control.Text, out value))
        {
            SetCharacterRotY((value % 360.0f + 360.0f) % 360.0f);
        }
    }

    private void TextBoxHeightCamera_PreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
    {
        if (e.KeyCode == System.Windows.Forms.Keys.Return)
        {
            TextBoxHeightCamera_Leave(sender, null);
        }
    }

    private void TextBoxHeightCamera_Leave(object sender, System.EventArgs e)
    {
        System.Windows.Forms.TextBox control = (System.Windows.Forms.TextBox)sender;
        float value = 0.0f;
        if (float.TryParse(control.Text, out value))
        {
            SetCameraPosY(value, true);
        }
    }

    private void TextBoxZoomCamera_PreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
    {
        if (e.KeyCode == System.Windows.Forms.Keys.Return)
        {
            TextBoxZoomCamera_Leave(sender, null);
        }
    }

    private void TextBoxZoomCamera_Leave(object sender, System.EventArgs e)
    {
        System.Windows.Forms.TextBox control = (System.Windows.Forms.TextBox)sender;
        float value = 0.0f;
        if (float.TryParse(control.Text, out value))
        {
            SetCameraPosZ(value, true);
        }
    }

    private void TrackBarRotCharacter_Scroll(object sender, System.EventArgs e)
    {
        // Track bar values are already integers within 0..359, so no wrapping is needed here.
        SetCharacterRotY(TrackBarRotCharacter.Value);
    }

    private void TrackBarHeightCamera_Scroll(object sender, System.EventArgs e)
    {
        SetCameraPosY(TrackBarHeightCamera.Value,false);
    }

    private void TrackBarZoomCamera_Scroll(object sender, System.EventArgs e)
    {
        SetCameraPosZ(TrackBarZoomCamera.Value, false);
    }

    /// <summary>
    /// Drag state: which button started it and the last pointer position. The position is updated
    /// on every move so each move applies only its own delta.
    /// </summary>
    bool  is_drag;
    MouseButtons drag_button;
    int   drag_old_x;
    int   drag_old_y;

    private void PanelStage_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
    {
        is_drag = true;
        drag_button = e.Button;
        drag_old_x = e.X;
        drag_old_y = e.Y;
    }

    private void PanelStage_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
    {
        if (!is_drag) { return; }
        if (!is_loaded) { return; }

        int diff_x = e.X - drag_old_x;
        drag_old_x = e.X;
        int diff_y = e.Y - drag_old_y;
        drag_old_y = e.Y;

        if (drag_button == MouseButtons.Left)
        {
            // Shift is checked before Control, so holding both moves the camera height. Each pixel
            // is 0.1 units; a 10-pixel downward drag adds 1 to the height.
            if ((System.Windows.Forms.Control.ModifierKeys & Keys.Shift) == Keys.Shift)
            {
                AddCameraPosY(diff_y * 0.1f);
            }
            else if ((System.Windows.Forms.Control.ModifierKeys & Keys.Control) == Keys.Control)
            {
                AddCameraPosZ(diff_y * 0.1f);
            }
            else
            {
                // The sign is inverted, so dragging right by 10 pixels turns the character by -1
                // degree, wrapped into [0, 360).
                AddCharacterRotY(diff_x * -0.1f);
            }
        }
    }

    private void PanelStage_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
    {
        is_drag = false;
    }

    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.Panel PanelPreviewArea;
    private System.Windows.Forms.GroupBox GroupBoxPreviewArea;
    private AudioNovelMaker.DoubleBufferedPanel PanelStage;
    private System.Windows.Forms.Panel panel1;
    private System.Windows.Forms.GroupBox groupBox2;
    private System.Windows.Forms.TextBox TextBoxZoomCamera;
    private System.Windows.Forms.TrackBar TrackBarZoomCamera;
    private System.Windows.Forms.Label label4;
    private System.Windows.Forms.TextBox TextBoxHeightCamera;
    private System.Windows.Forms.TrackBar TrackBarHeightCamera;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.GroupBox groupBox1;
    private System.Windows.Forms.TextBox TextBoxRotCharacter;
    private System.Windows.Forms.TrackBar TrackBarRotCharacter;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Panel panel2;
    private System.Windows.Forms.Label label5;
    private System.Windows.Forms.Label label6;
    private System.Windows.Forms.Label label7;
    private System.Windows.Forms.ToolTip ToolTipMain;
    private System.Windows.Forms.Timer TimerRender;

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Besides layout, this sets the ranges the setters clamp to: rotation 0..359, height
    /// -200..200, zoom 100..400. It also sets the 20 ms render interval and wires every event
    /// handler used above.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this.PanelPreviewArea = new System.Windows.Forms.Panel();
        this.GroupBoxPreviewArea = new System.Windows.Forms.GroupBox();
        this.panel2 = new System.Windows.Forms.Panel();
        this.label5 = new System.Windows.Forms.Label();
        this.label6 = new System.Windows.Forms.Label();
        this.label7 = new System.Windows.Forms.Label();
        this.panel1 = new System.Windows.Forms.Panel();
        this.groupBox2 = new System.Windows.Forms.GroupBox();
        this.TextBoxZoomCamera = new System.Windows.Forms.TextBox();
        this.TrackBarZoomCamera = new System.Windows.Forms.TrackBar();
        this.label4 = new System.Windows.Forms.Label();
        this.TextBoxHeightCamera = new System.Windows.Forms.TextBox();
        this.TrackBarHeightCamera = new System.Windows.Forms.TrackBar();
        this.label3 = new System.Windows.Forms.Label();
        this.groupBox1 = new System.Windows.Forms.GroupBox();
        this.TextBoxRotCharacter = new System.Windows.Forms.TextBox();
        this.TrackBarRotCharacter = new System.Windows.Forms.TrackBar();
        this.label1 = new System.Windows.Forms.Label();
        this.ToolTipMain = new System.Windows.Forms.ToolTip(this.components);
        this.TimerRender = new System.Windows.Forms.Timer(this.components);
        this.PanelStage = new AudioNovelMaker.DoubleBufferedPanel();
        this.PanelPreviewArea.SuspendLayout();
        this.GroupBoxPreviewArea.SuspendLayout();
        this.panel2.SuspendLayout();
        this.panel1.SuspendLayout();
        this.groupBox2.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.TrackBarZoomCamera)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.TrackBarHeightCamera)).BeginInit();
        this.groupBox1.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.TrackBarRotCharacter)).BeginInit();
        this.SuspendLayout();
        //
        // PanelPreviewArea
        //
        this.PanelPreviewArea.Controls.Add(this.GroupBoxPreviewArea);
        this.PanelPreviewArea.Dock = System.Windows.Forms.DockStyle.Left;
        this.PanelPreviewArea.Location = new System.Drawing.Point(12, 12);
        this.PanelPreviewArea.Margin = new System.Windows.Forms.Padding(0);
        this.PanelPreviewArea.Name = "PanelPreviewArea";
        this.PanelPreviewArea.Size = new System.Drawing.Size(364, 616);
        this.PanelPreviewArea.TabIndex = 18;
        //
        // GroupBoxPreviewArea
        //
        this.GroupBoxPreviewArea.Controls.Add(this.panel2);
        this.GroupBoxPreviewArea.Controls.Add(this.PanelStage);
        this.GroupBoxPreviewArea.Location = new System.Drawing.Point(0, 0);
        this.GroupBoxPreviewArea.Margin = new System.Windows.Forms.Padding(0);
        this.GroupBoxPreviewArea.Name = "GroupBoxPreviewArea";
        this.GroupBoxPreviewArea.Padding = new System.Windows.Forms.Padding(16);
        this.GroupBoxPreviewArea.Size = new System.Drawing.Size(352, 595);
        this.GroupBoxPreviewArea.TabIndex = 13;
        this.GroupBoxPreviewArea.TabStop = false;
        this.GroupBoxPreviewArea.Text = "プレビュー";
        //
        // panel2
        //
        this.panel2.Controls.Add(this.label5);
        this.panel2.Controls.Add(this.label6);
        this.panel2.Controls.Add(this.label7);
        this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
        this.panel2.Location = new System.Drawing.Point(16, 508);
        this.panel2.Name = "panel2";
        this.panel2.Size = new System.Drawing.Size(320, 71);
        this.panel2.TabIndex = 11;
        //
        // label5
        //
        this.label5.AutoSize = true;
        this.label5.Location = new System.Drawing.Point(3, 52);
        this.label5.Name = "label5";
        this.label5.Size = new System.Drawing.Size(194, 12);
        this.label5.TabIndex = 2;
        this.label5.Text = "カメラの前後移動：Control+上下ドラッグ";
        //
        // label6
        //
        this.label6.AutoSize = true;
        this.label6.Location = new System.Drawing.Point(3, 36);
        this.label6.Margin = new System.Windows.Forms.Padding(3, 0, 3, 4);
        this.label6.Name = "label6";
        this.label6.Size = new System.Drawing.Size(181, 12);
        this.label6.TabIndex = 1;
        this.label6.Text = "カメラの上下移動：Shift+上下ドラッグ";
        //
        // label7
        //
        this.label7.AutoSize = true;
        this.label7.Location = new System.Drawing.Point(3, 20);
        this.label7.Margin = new System.Windows.Forms.Padding(3, 0, 3, 4);
        this.label7.Name = "label7";
        this.label7.Size = new System.Drawing.Size(154, 12);
        this.label7.TabIndex = 0;
        this.label7.Text = "キャラクターの角度：左右ドラッグ";
        //
        // panel1
        //
        this.panel1.Controls.Add(this.groupBox2);
        this.panel1.Controls.Add(this.groupBox1);
        this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.panel1.Location = new System.Drawing.Point(376, 12);
        this.panel1.Name = "panel1";
        this.panel1.Size = new System.Drawing.Size(542, 616);
        this.panel1.TabIndex = 21;
        //
        // groupBox2
        //
        this.groupBox2.Controls.Add(this.TextBoxZoomCamera);
        this.groupBox2.Controls.Add(this.TrackBarZoomCamera);
        this.groupBox2.Controls.Add(this.label4);
        this.groupBox2.Controls.Add(this.TextBoxHeightCamera);
        this.groupBox2.Controls.Add(this.TrackBarHeightCamera);
        this.groupBox2.Controls.Add(this.label3);
        this.groupBox2.Location = new System.Drawing.Point(0, 101);
        this.groupBox2.Margin = new System.Windows.Forms.Padding(0, 6, 0, 0);
        this.groupBox2.Name = "groupBox2";
        this.groupBox2.Padding = new System.Windows.Forms.Padding(16);
        this.groupBox2.Size = new System.Drawing.Size(450, 136);
        this.groupBox2.TabIndex = 22;
        this.groupBox2.TabStop = false;
        this.groupBox2.Text = "カメラ位置";
        //
        // TextBoxZoomCamera
        //
        this.TextBoxZoomCamera.Location = new System.Drawing.Point(347, 93);
        this.TextBoxZoomCamera.Name = "TextBoxZoomCamera";
        this.TextBoxZoomCamera.Size = new System.Drawing.Size(84, 19);
        this.TextBoxZoomCamera.TabIndex = 3;
        this.TextBoxZoomCamera.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
        this.TextBoxZoomCamera.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.TextBoxZoomCamera_PreviewKeyDown);
        this.TextBoxZoomCamera.Leave += new System.EventHandler(this.TextBoxZoomCamera_Leave);
        //
        // TrackBarZoomCamera
        //
        this.TrackBarZoomCamera.AutoSize = false;
        this.TrackBarZoomCamera.Location = new System.Drawing.Point(19, 93);
        this.TrackBarZoomCamera.Maximum = 400;
        this.TrackBarZoomCamera.Minimum = 100;
        this.TrackBarZoomCamera.Name = "TrackBarZoomCamera";
        this.TrackBarZoomCamera.Size = new System.Drawing.Size(322, 19);
        this.TrackBarZoomCamera.TabIndex = 2;
        this.TrackBarZoomCamera.TickFrequency = 0;
        this.TrackBarZoomCamera.Value = 100;
        this.TrackBarZoomCamera.Scroll += new System.EventHandler(this.TrackBarZoomCamera_Scroll);
        //
        // label4
        //
        this.label4.AutoSize = true;
        this.label4.Location = new System.Drawing.Point(19, 78);
        this.label4.Name = "label4";
        this.label4.Size = new System.Drawing.Size(88, 12);
        this.label4.TabIndex = 35;
        this.label4.Text = "カメラの前後位置";
        //
        // TextBoxHeightCamera
        //
        this.TextBoxHeightCamera.Location = new System.Drawing.Point(347, 43);
        this.TextBoxHeightCamera.Name = "TextBoxHeightCamera";
        this.TextBoxHeightCamera.Size = new System.Drawing.Size(84, 19);
        this.TextBoxHeightCamera.TabIndex = 1;
        this.TextBoxHeightCamera.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
        this.TextBoxHeightCamera.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.TextBoxHeightCamera_PreviewKeyDown);
        this.TextBoxHeightCamera.Leave += new System.EventHandler(this.TextBoxHeightCamera_Leave);
        //
        // TrackBarHeightCamera
        //
        this.TrackBarHeightCamera.AutoSize = false;
        this.TrackBarHeightCamera.Location = new System.Drawing.Point(19, 43);
        this.TrackBarHeightCamera.Maximum = 200;
        this.TrackBarHeightCamera.Minimum = -200;
        this.TrackBarHeightCamera.Name = "TrackBarHeightCamera";
        this.TrackBarHeightCamera.Size = new System.Drawing.Size(322, 19);
        this.TrackBarHeightCamera.TabIndex = 0;
        this.TrackBarHeightCamera.TickFrequency = 200;
        this.TrackBarHeightCamera.Scroll += new System.EventHandler(this.TrackBarHeightCamera_Scroll);
        //
        // label3
        //
        this.label3.AutoSize = true;
        this.label3.Location = new System.Drawing.Point(19, 28);
        this.label3.Name = "label3";
        this.label3.Size = new System.Drawing.Size(88, 12);
        this.label3.TabIndex = 32;
        this.label3.Text = "カメラの上下位置";
        //
        // groupBox1
        //
        this.groupBox1.Controls.Add(this.TextBoxRotCharacter);
        this.groupBox1.Controls.Add(this.TrackBarRotCharacter);
        this.groupBox1.Controls.Add(this.label1);
        this.groupBox1.Location = new System.Drawing.Point(0, 0);
        this.groupBox1.Margin = new System.Windows.Forms.Padding(0, 0, 0, 6);
        this.groupBox1.Name = "groupBox1";
        this.groupBox1.Padding = new System.Windows.Forms.Padding(16);
        this.groupBox1.Size = new System.Drawing.Size(450, 89);
        this.groupBox1.TabIndex = 21;
        this.groupBox1.TabStop = false;
        this.groupBox1.Text = "キャラクター角度";
        //
        // TextBoxRotCharacter
        //
        this.TextBoxRotCharacter.Location = new System.Drawing.Point(347, 43);
        this.TextBoxRotCharacter.Name = "TextBoxRotCharacter";
        this.TextBoxRotCharacter.Size = new System.Drawing.Size(84, 19);
        this.TextBoxRotCharacter.TabIndex = 1;
        this.TextBoxRotCharacter.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
        this.TextBoxRotCharacter.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.TextBoxRotCharacter_PreviewKeyDown);
        this.TextBoxRotCharacter.Leave += new System.EventHandler(this.TextBoxRotCharacter_Leave);
        //
        // TrackBarRotCharacter
        //
        this.TrackBarRotCharacter.AutoSize = false;
        this.TrackBarRotCharacter.Location = new System.Drawing.Point(18, 43);
        this.TrackBarRotCharacter.Maximum = 359;
        this.TrackBarRotCharacter.Name = "TrackBarRotCharacter";
        this.TrackBarRotCharacter.Size = new System.Drawing.Size(323, 19);
        this.TrackBarRotCharacter.TabIndex = 0;
        this.TrackBarRotCharacter.TickFrequency = 0;
        this.TrackBarRotCharacter.Scroll += new System.EventHandler(this.TrackBarRotCharacter_Scroll);
        //
        // label1
        //
        this.label1.AutoSize = true;
        this.label1.Location = new System.Drawing.Point(19, 28);
        this.label1.Name = "label1";
        this.label1.Size = new System.Drawing.Size(91, 12);
        this.label1.TabIndex = 11;
        this.label1.Text = "キャラクターの角度";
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
        this.PanelStage.Dock = System.Windows.Forms.DockStyle.Top;
        this.PanelStage.Location = new System.Drawing.Point(16, 28);
        this.PanelStage.Margin = new System.Windows.Forms.Padding(0, 0, 0, 20);
        this.PanelStage.Name = "PanelStage";
        this.PanelStage.Size = new System.Drawing.Size(320, 480);
        this.PanelStage.TabIndex = 9;
        this.PanelStage.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PanelStage_MouseMove);
        this.PanelStage.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PanelStage_MouseDown);
        this.PanelStage.MouseUp += new System.Windows.Forms.MouseEventHandler(this.PanelStage_MouseUp);
        //
        // FormCamera
        //
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.BackColor = System.Drawing.Color.FromArgb(244, 247, 252);
        this.Controls.Add(this.panel1);
        this.Controls.Add(this.PanelPreviewArea);
        this.Name = "FormCamera";
        this.Padding = new System.Windows.Forms.Padding(12);
        this.Size = new System.Drawing.Size(930, 640);
        this.PanelPreviewArea.ResumeLayout(false);
        this.GroupBoxPreviewArea.ResumeLayout(false);
        this.panel2.ResumeLayout(false);
        this.panel2.PerformLayout();
        this.panel1.ResumeLayout(false);
        this.groupBox2.ResumeLayout(false);
        this.groupBox2.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.TrackBarZoomCamera)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.TrackBarHeightCamera)).EndInit();
        this.groupBox1.ResumeLayout(false);
        this.groupBox1.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.TrackBarRotCharacter)).EndInit();
        this.ResumeLayout(false);
    }

}
}
