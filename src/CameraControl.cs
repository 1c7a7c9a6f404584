/*
 * Maps mouse drags to edits of the 3D preview. Each value is first changed in project.setting and
 * then pushed to an MXView player track, so the stored setting and the view stay in step.
 * Initialize must run before Refresh or Update, because both read project. Refresh re-sends every
 * stored value, while Update changes one group of them per call, chosen by the modifier key that
 * is held.
 */
using System.Windows.Forms;
using MXViewManagerWrapper;

namespace SoundNovelLiner
{
	public class CameraControl
	{
		public enum ControlTarget
		{
			CHARACTER = 0,
			CAMERA = 1,
			TOTAL = 2
		}
		ProjectManager project;
		/// <summary>
		/// CHARACTER drives track 0 and CAMERA drives track 4; TOTAL or any other value gives -1.
		/// </summary>
		int ControlTargetToTrackId(ControlTarget target)
		{
			if (target == ControlTarget.CHARACTER)
				return 0;
			else if (target == ControlTarget.CAMERA)
				return 4;

			return -1;
		}
		public CameraControl()
		{
		}
		public void Initialize(ProjectManager project)
		{
			this.project = project;
			Refresh();
		}
		public void Refresh()
		{
			if ( !project.is_drawable )
				return;
			int track_id = ControlTargetToTrackId(ControlTarget.CHARACTER);
			MXView.PlayerSetRotX(0, track_id, 0, project.setting.edit_rot.x);
			MXView.PlayerSetRotY(0, track_id, 0, project.setting.edit_rot.y);

			track_id = ControlTargetToTrackId(ControlTarget.CAMERA);
			MXView.PlayerSetPosY(0, track_id, 0, project.setting.edit_pos.y);
			MXView.PlayerSetPosZ(0, track_id, 0, project.setting.edit_pos.z);
		}
		public void Update( float dx, float dy )
		{
			// When the project is not drawable, neither the setting nor the view changes. If Shift
			// and Ctrl are both held, only the Shift branch runs.
			if ( !project.is_drawable )
				return;
			// 上下方向の入力
			if ( ( Control.ModifierKeys & Keys.Shift ) == Keys.Shift )
			{
				// カメラ引きよせ
				project.setting.edit_pos.y += dy * 0.5f;
				float pos = project.setting.edit_pos.y;
				MXView.PlayerSetPosY( 0, ControlTargetToTrackId( ControlTarget.CAMERA ), 0, pos );
			}
			else
			if ( ( Control.ModifierKeys & Keys.Control ) == Keys.Control )
			{
				// カメラズーム
				project.setting.edit_pos.z += dy * 0.5f;
				float pos = project.setting.edit_pos.z;
				MXView.PlayerSetPosZ( 0, ControlTargetToTrackId( ControlTarget.CAMERA ), 0, pos );
			}
			else
			{
				// キャラクタ方向転換
				float angular_y = project.setting.edit_rot.x;
				// The names are crossed: angular_x holds rot.y and is moved by dx, and angular_y
				// holds rot.x and is moved by dy. Each is sent to, and saved under, the axis it
				// was read from.
				float angular_x = project.setting.edit_rot.y;
				
				angular_x -= dx;
				angular_y -= dy;
				
				// Wraps the angle into 0..360. For -10: -10 % 360 is -10, adding 360 gives 350,
				// and 350 % 360 stays 350.
				angular_x = ( ( angular_x % 360.0f ) + 360.0f ) % 360.0f;
				angular_y = ( ( angular_y % 360.0f ) + 360.0f ) % 360.0f;

				MXView.PlayerSetRotY( 0, ControlTargetToTrackId( ControlTarget.CHARACTER ), 0, angular_x );
				MXView.PlayerSetRotX( 0, ControlTargetToTrackId( ControlTarget.CHARACTER ), 0, angular_y );

				project.setting.edit_rot.y = angular_x;
				project.setting.edit_rot.x = angular_y;
			}
		}
	}
}
