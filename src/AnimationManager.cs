/*
 * Tracks one label-based animation's playback state and drives the view one frame at a time. Play
 * records the label index, starting offset and mode; each Update call advances or holds the offset
 * according to the mode. It then pins MXView's loop range to that single absolute frame and
 * updates character ONE's face parts for that frame. A negative label index means nothing is
 * playing.
 */
using System.Collections;
using MXViewManagerWrapper;
using EXAudioManagerWrapper;

namespace SoundNovelLiner
{
	/// <summary>
	/// アニメーションの再生やコントローラーの制御を行う。
	/// </summary>
	public class AnimationManager
	{
		/// <summary>
		/// 再生モード
		/// </summary>
		public enum PlayMode
		{
			LOOP,
			ONCE,
			SEEK,
			TOTAL,
		};

		/// <summary>
		/// アニメーションフレーム
		/// </summary>
		private int animation_frame;

		/// <summary>
		/// ラベルインデックス
		/// </summary>
		private int animation_id = -1;

		/// <summary>
		/// 再生モード
		/// </summary>
		private PlayMode animation_mode;

		/// <summary>
		/// アニメーションクラスの初期化
		/// </summary>
		public AnimationManager()
		{
			// A fresh manager plays once, stopping at the last frame.
			this.animation_mode = PlayMode.ONCE;
		}

		/// <summary>
		/// アニメーションを再生する。
		/// </summary>
		/// <param name="animation_id">ラベルテーブルのIDを指定する。</param>
		/// <param name="animation_frame">
		/// <para>先頭と最後のフレームのオフセットを指定する。</para>
		/// <para>始端付近にジャンプする場合には、先頭から</para>
		/// <para>終端付近にジャンプする場合には、最後から</para>
		/// <para>フレーム番号を０スタートで指定する。</para>
		/// </param>
		/// <param name="mode">再生モード</param>
		public void Play(int animation_id, int animation_frame, PlayMode mode)
		{
			// Blend is reset only when replacing an already active animation with another valid
			// one.
			if( (this.animation_id >= 0) && (animation_id >= 0) )
			{
				MXView.SetPlayControlMotionBlend(0);
			}
			this.animation_id = animation_id;
			this.animation_frame = animation_frame;
			this.animation_mode = mode;
		}

		/// <summary>
		/// アニメーション再生の更新を行う。
		/// </summary>
		/// <param name="project">プロジェクト情報</param>
		/// <param name="labels">ラベル情報</param>
		public void Update(
			ProjectManager project,
			ArrayList labels )
		{
			// Covers the initial -1 and any negative index passed to Play.
			if(this.animation_id < 0)
			{
				MXView.SetPlayControlModeSkip( 0, 0, 0 );
				return;
			}

			ProjectManager.LabelInfo label = (ProjectManager.LabelInfo)labels[this.animation_id];

			//	総フレーム数
			int frame_len = label.end - label.top;
			switch( this.animation_mode )
			{
				case PlayMode.LOOP :
					//「>=」だと最終フレームがずっとキープされるので、これでよし
					if((this.animation_frame+1) > (frame_len-1))
					{
						// With frame_len 10, offset 9 wraps to 0.
						this.animation_frame = 0;
					}
					else
					{
						this.animation_frame++;
					}
					break;

				case PlayMode.ONCE :
				default :
					// Also handles TOTAL; offset 9 stays 9 with frame_len 10.
					if((this.animation_frame+1) > (frame_len-1))
					{
						this.animation_frame = frame_len-1;
					}
					else
					{
						this.animation_frame++;
					}
					break;

				case PlayMode.SEEK :
					// The offset set by Play is held unchanged.
					break;
			}

			//	再生フレーム番号
			int play_frame = label.top + this.animation_frame;

			// Start and end are equal, so the view holds one frame per Update.
			MXView.SetPlayControlModeLoop( 0, play_frame, play_frame );

			//	コントローラー制御
			ProjectManager.ProjectCharacterID character_id = ProjectManager.ProjectCharacterID.ONE;
			// The face is looked up by label and relative offset, not by absolute frame.
			int face_id = project.GetCharacterFaceFromFrame( character_id, this.animation_id, this.animation_frame );
			project.ChangeCharacterFaceParts( character_id, face_id );

		}
	}
}
