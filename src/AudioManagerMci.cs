/*
 * Defines an abstract playback contract that holds a file name and a control alias, and an
 * implementation that drives audio through the Windows winmm MCI string commands. MediaOpen must
 * run first: it opens the file under the alias and switches the time format to milliseconds. Every
 * later command, whether seek, play, stop, pause, status, capability, setaudio or close, is built
 * by appending that shared alias. Replies are read as text into small StringBuilders and turned
 * into Status values, numbers or booleans. Failures come back as false, Status.ERROR or 0, and
 * MediaClose clears both fields.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace SoundNovelLiner {
	/// <summary>
	/// 音声ファイルの処理を行うクラス
	/// </summary>
	public abstract class AudioManager {
		/// <summary>
		/// アプリケーションのステータスの定義
		/// </summary>
		public enum Status {
			/// <summary>
			/// 再生中
			/// </summary>
			PLAY = 0,

			/// <summary>
			/// 停止状態
			/// </summary>
			STOP,

			/// <summary>
			/// ポーズ状態
			/// </summary>
			PAUSED,

			/// <summary>
			/// エラー状態
			/// </summary>
			ERROR,
			/// <summary>
			/// TOTAL follows the four states, so its value is 4, the number of states declared
			/// before it.
			/// </summary>
			TOTAL
		}

		/// <summary>
		/// ファイル名
		/// </summary>
		public string media_name;
		/// <summary>
		/// コントロール用エイリアス
		/// </summary>
		public string alias;

		/// <summary>
		/// メディアを開放する
		/// </summary>
		public abstract void MediaClose();

		/// <summary>
		/// メディアファイルを指定したファイル名で開く
		/// </summary>
		public virtual bool MediaOpen( string name, string alias ) {
			// The base version only records the name and alias and always reports success; the MCI
			// override stores the same two fields and then talks to the device.
			this.media_name = name;
			this.alias = alias;
			return true;
		}

		/// <summary>
		/// 音声ファイルを再生する
		/// </summary>
		public abstract bool MediaPlay( int position );

		/// <summary>
		/// 音声ファイルを停止する
		/// </summary>
		public abstract void MediaStop();

		/// <summary>
		/// 音声ファイルを一時停止する
		/// </summary>
		public abstract void MediaPause();

		/// <summary>
		/// 現在のメディア再生ステータスを取得する
		/// </summary>
		public abstract Status MediaGetStatus();

		/// <summary>
		/// メディアファイルの再生位置を取得する
		/// </summary>
		public abstract uint MediaGetPosition();

		/// <summary>
		/// メディアの最大時間を取得する
		/// </summary>
		public abstract uint MediaGetDuration();

		/// <summary>
		/// 再生中かどうか
		/// </summary>
		public abstract bool MediaIsPlayable();

		/// <summary>
		/// 音量を調整する
		/// </summary>
		public abstract void MediaSetVolume( int volume );

	}


	/// <summary>
	/// MCI を利用した音声再生クラス
	/// </summary>
	public class MciAudioManager : AudioManager {

		// 音声処理に利用するMCI(Media Control Interface）
		[DllImport( "winmm.dll", EntryPoint = "mciSendString", CharSet = CharSet.Auto )]
		private static extern int mciSendString( string command, StringBuilder buffer, int bufferSize, IntPtr hwndCallback );
		/// <summary>
		/// Turns an MCI error code into readable text, used only by ShowResultMessage.
		/// </summary>
		[DllImport( "winmm.dll", EntryPoint = "mciGetErrorString", CharSet = CharSet.Auto )]
		private static extern int mciGetErrorString( int error, StringBuilder buffer, int bufferSize );

		/// <summary>
		/// mciSendStringで返ってきたエラーを表示するための補助関数
		/// </summary>
		/// <param name="result">表示するエラー番号を指定します</param>
		[System.Diagnostics.Conditional( "DEBUG" )]
		private static void ShowResultMessage( int result ) {
			// エラーメッセージ取得
			StringBuilder s = new StringBuilder( 1024 );
			// The Conditional attribute removes calls to this method from builds without DEBUG, so
			// the dialog appears only in debug builds.
			mciGetErrorString( result, s, s.Capacity );
			// メッセージ表示
			Public.ShowInformation( "MCI エラーメッセージ", s.ToString() );
		}
		/// <summary>
		/// サウンドデバイスの初期化
		/// </summary>
		private bool DeviceCheck( string alias ) {
			StringBuilder s = new StringBuilder( 32 );
			// MCI answers "status ... ready" with the text true or false in the buffer, which is
			// compared in lower case below.
			int ret = mciSendString( "status " + alias + " ready", s, s.Capacity, IntPtr.Zero );
			// 初期化失敗
			if ( ret != 0 || s.ToString().ToLower() != "true" ) {
				// A dialog is shown before returning false, so MediaPlay reports a missing device
				// to the user on every failed play.
				Public.ShowWarning( "サウンドデバイスが無効なため、音声が再生出来ません。" );
				return false;
			}
			return true;
		}

		/// <summary>
		/// MCI から mp3 ファイルを再生する
		/// </summary>
		public override bool MediaOpen( string name, string alias ) {
			this.media_name = name;
			this.alias = alias;

			// ファイルを指定のエイリアスで開く
			string command = "open \"" + name + "\" type MPEGVideo alias " + alias;
			// The path is wrapped in quotes so names with spaces form one argument, and the
			// MPEGVideo device type handles the mp3 data; the alias becomes the handle for all
			// later commands.
			int ret = mciSendString( command, null, 0, IntPtr.Zero );
			if ( ret != 0 ) {
				return false;
			}

			// mciのtimeは0:00を0基準とするように変更する
			ret = mciSendString( "set " + alias + " time format ms", null, 0, IntPtr.Zero );
			if ( ret != 0 ) {
				return false;
			}
			// Both commands succeeded, so seek positions and the status position and length
			// replies are in milliseconds from here on.
			return true;
		}

		/// <summary>
		/// メディアを開放する
		/// </summary>
		public override void MediaClose() {
			// The close result is not checked; the fields are cleared regardless, which makes
			// MediaIsPlayable return false afterwards.
			int ret = mciSendString( "close " + alias, null, 0, IntPtr.Zero );
			this.media_name = "";
			this.alias = "";
		}

		/// <summary>
		/// 音声ファイルを再生する
		/// </summary>
		public override bool MediaPlay( int position ) {
			// The device must report ready before seeking, otherwise false is returned and nothing
			// is sent.
			if ( !DeviceCheck( alias ) ) {
				return false;
			}

			// ファイルのシーク
			int ret = mciSendString( "seek " + alias + " to " + position, null, 0, IntPtr.Zero );
			// Seeking first means play starts at position, in milliseconds because of the time
			// format set in MediaOpen; a value of 0 starts from the beginning.
			if ( ret != 0 ) {
				return false;
			}

			// ファイルの再生
			ret = mciSendString( "play " + alias, null, 0, IntPtr.Zero );
			if ( ret != 0 ) {
				return false;
			}

			return true;
		}

		/// <summary>
		/// 音声ファイルを停止する
		/// </summary>
		public override void MediaStop() {
			// The MCI reply code is not checked, so a stop on an unopened alias fails without
			// notice.
			int ret = mciSendString( "stop " + alias, null, 0, IntPtr.Zero );
		}

		/// <summary>
		/// 音声ファイルを一時停止する
		/// </summary>
		public override void MediaPause() {
			int ret = mciSendString( "pause " + alias, null, 0, IntPtr.Zero );
		}

		/// <summary>
		/// 現在のメディア再生ステータスを取得する
		/// </summary>
		public override Status MediaGetStatus() {
			// 再生状況の取得
			StringBuilder s = new StringBuilder( 32 );
			// The mode reply is text such as playing, stopped or paused, read into a 32-character
			// buffer.
			int ret = mciSendString( "status " + alias + " mode", s, s.Capacity, IntPtr.Zero );
			if ( ret != 0 ) {
				return Status.ERROR;
			}

			if ( s.ToString().ToLower() == "playing" ) {
				return Status.PLAY;
			} else if ( s.ToString().ToLower() == "stopped" ) {
				return Status.STOP;
			} else if ( s.ToString().ToLower() == "paused" ) {
				return Status.PAUSED;
			}
			// Any other mode text falls through to STOP, so only a failed command yields ERROR.
			return Status.STOP;
		}

		/// <summary>
		/// メディアファイルの再生位置を取得する
		/// </summary>
		public override uint MediaGetPosition() {
			// 現在位置の取得
			StringBuilder text = new StringBuilder( 32 );
			int ret = mciSendString( "status " + alias + " position", text, text.Capacity, IntPtr.Zero );
			if ( ret != 0 ) {
				// A failed query returns 0, which cannot be told apart from the start of the
				// track.
				return 0;
			}
			// The millisecond reply is parsed as text; uint.Parse throws if the reply is not a
			// plain unsigned number.
			return uint.Parse( text.ToString() );
		}

		/// <summary>
		/// メディアの最大時間を取得する
		/// </summary>
		public override uint MediaGetDuration() {
			// 最大時間の取得
			StringBuilder text = new StringBuilder( 32 );
			int ret = mciSendString( "status " + alias + " length", text, text.Capacity, IntPtr.Zero );
			if ( ret != 0 ) {
				// Returns 0 when the length cannot be read, the same as an empty track.
				return 0;
			}
			return uint.Parse( text.ToString() );
		}

		/// <summary>
		/// 再生中かどうか
		/// </summary>
		public override bool MediaIsPlayable() {
			// Both fields must be set, as after MediaOpen and before MediaClose, or no MCI command
			// is sent.
			if ( String.IsNullOrEmpty( this.media_name ) || String.IsNullOrEmpty( this.alias ) ) {
				return false;
			}

			StringBuilder s = new StringBuilder( 32 );
			// The capability reply is compared with "true" exactly, without the lower-casing used
			// in DeviceCheck and MediaGetStatus.
			int ret = mciSendString( "capability " + alias + " can play", s, s.Capacity, IntPtr.Zero );
			// 再生できないファイルのチェック
			if ( ret != 0 ) {
				return false;
			} else if ( s.ToString() != "true" ) {
				// ファイルが再生出来ない
				return false;
			}
			return true;
		}

		/// <summary>
		/// 音量を調整する
		/// </summary>
		public override void MediaSetVolume( int volume ) {
			// The caller's value is multiplied by 10 before sending, so volume 50 becomes "volume
			// to 500".
			int ret = mciSendString( "setaudio " + alias + " volume to " + ( volume * 10 ).ToString(), null, 0, IntPtr.Zero );
		}
	}

}
