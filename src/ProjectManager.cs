/*
 * Holds the whole state of one project in public struct fields: screen mode, two character slots,
 * reading audio, subtitle lines, sound effects, BGM, pictures and settings. Loaders read source
 * files (MXO motions, CCR characters, text, MP3 and images) through the MXView, MXCC and EXAudio
 * wrappers, store the results and set the matching is_edited flags. LoadProject and SaveProject
 * move that state to and from a zip holding setting.xml plus a resource.dat blob, which the XML
 * addresses by "offset,length" pairs. ExportMxp and the preview routines write the same state as a
 * binary info stream plus a data stream for MXView. Most records are value-type structs held in
 * ArrayLists, so each edit reads a copy, changes it and stores it back. Reading timing needs
 * CreateReading to build wave_data and exist_data before CreateReadingBorder and
 * PredictSubtitleTime run.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections;
using System.IO;

using System.Runtime.InteropServices;
using Ionic.Zip;
using System.Xml;
using System.Windows.Forms;

using System.Text;
using System.Text.RegularExpressions;
using System.Reflection;

using EXAudioManagerWrapper;
using MXViewManagerWrapper;
using MXCCWrapper;

namespace SoundNovelLiner{
	/// <summary>
	/// All fields are public and mutable. Fields such as character, subtitle and reading are
	/// structs, so code that copies one into a local (as ReleaseCabinet does with elem) must assign
	/// the copy back for its changes to stay.
	/// </summary>
	public class ProjectManager{
		//
		// 定数
		//

		private const int TEXTURE_PIXELS_MAXIMUM = 10485760;
		/// <summary>
		/// CheckPictureMaximum compares this with the number of entries in picture.pictures. Going
		/// over it only shows a warning.
		/// </summary>
		private const int PICTURE_WARNING_COUNT = 20;
		/// <summary>
		/// In CheckPictureSize, an image wider or taller than this is still accepted, but a warning
		/// is shown.
		/// </summary>
		private const int PICTURE_WARNING_SIZE = 512;
		/// <summary>
		/// In CheckPictureSize, an image whose width or height is above this is refused: the check
		/// returns true and the loaders discard the image.
		/// </summary>
		private const int PICTURE_ERROR_SIZE = 1024;
		/// <summary>
		/// LoadSubtitle compares this with the number of sentences after splitting at '。', not with
		/// the number of text lines in the file.
		/// </summary>
		private const int SUBTITLE_ERROR_LINES = 5000;
		/// <summary>
		/// The count is the sum of the lengths of all sentences. Line breaks are dropped by the
		/// split and do not count.
		/// </summary>
		private const int SUBTITLE_ERROR_CHARS = 10000;
		/// <summary>
		/// Number of stand events and number of events in each event part. Constructor, save, load
		/// and export all loop this many times, so changing it changes the layout of saved and
		/// exported files.
		/// </summary>
		public const int PROJECT_EVENT_TOTAL = 5;



		//
		// 変数
		//

		public ProjectScreenMode screen_mode;	// 画面サイズ
		/// <summary>
		/// Holds ProjectCharacterID.TOTAL slots. Only the first character.count slots are saved and
		/// exported.
		/// </summary>
		public ProjectCharacter character;		// キャラクター
		/// <summary>
		/// Text lines with their timing, plus the picture and motion timelines that run alongside
		/// the reading.
		/// </summary>
		public ProjectSubtitle subtitle;		// 朗読テロップ
		public ProjectSound sound;				// 効果音・BGM
		public ProjectPicture picture;			// 背景画像
		/// <summary>
		/// wave_data and exist_data here are the timeline that every subtitle time indexes.
		/// </summary>
		public ProjectReading reading;			// 朗読
		public ProjectSetting setting;			// 作品設定
		/// <summary>
		/// Set by the loaders and cleared by SaveProject after a successful write. LoadMotion sets
		/// it to !is_preset, so loading the preset motion does not mark the project as changed.
		/// </summary>
		public bool is_edited;					// 編集しているか否？
		/// <summary>
		/// Cleared whenever the model, motion, title or background changes. InitializePreview
		/// rebuilds the player only while this is false and then sets it. IsCharacterMotionEnabled
		/// also requires it unless is_motion_only is set.
		/// </summary>
		public bool is_drawable;				// プレビューを表示できるか否か？

		/// <summary>
		/// Index i names ProjectEventParts value i (HEAD=0 to LEG=3). The names are saved as
		/// parts_name and mapped back by GetCharacterEventParts, so renaming one stops files
		/// already saved from loading their events.
		/// </summary>
		public string[] tbl_character_event_parts_name = { "Head", "Breast", "Hip", "Leg" };
		/// <summary>
		/// Index i names ProjectCharacterPartID value i (HAIR=0, BODY=1, ACCESSORIES=2, FACE=3).
		/// GetCharacterPartId maps saved parts_name values back through this list.
		/// </summary>
		public string[] tbl_character_parts_name = { "Hair", "Body", "Accessories", "Face" };



		//
		// コンストラクタ等
		//

		public ProjectManager(){
			// 画面サイズ
			screen_mode.mode_id = ProjectScreenModeID.W320xH480;
			// The default mode W320xH480 is enum value 1, which GetScreenModeSize maps to
			// tbl_screen_mode_size[1], 320x480.
			screen_mode.is_edited = true;

			// キャラクター
			character.characters = new ProjectCharacterElem[(int)ProjectCharacterID.TOTAL];
			// Only one slot counts as used. SaveProjectCharacter, WriteMXViewCharacter and
			// WriteMXViewEvent loop up to count, so slot TWO is set up here but not written.
			character.count = 1;
			// Both slots are fully set up so that any ProjectCharacterID can be indexed without
			// null checks.
			for(int i=0; i<character.characters.Length; i++){
				// あたり判定
				character.characters[i].collisions = new ProjectCharacterCollision[(int)ProjectEventParts.TOTAL];
				// The four collision regions follow ProjectEventParts order. Head, breast and hip
				// use one bone each, and legs use the left and right leg bones, so five points in
				// all. WriteMXViewHeader and WriteMXViewCollision both walk these bone arrays.
				character.characters[i].collisions[0].bones = new BaseBoneID[1];
				character.characters[i].collisions[1].bones = new BaseBoneID[1];
				character.characters[i].collisions[2].bones = new BaseBoneID[1];
				character.characters[i].collisions[3].bones = new BaseBoneID[2];
				character.characters[i].collisions[0].bones[0] = BaseBoneID.BASEBONE_HEAD;
				character.characters[i].collisions[1].bones[0] = BaseBoneID.BASEBONE_SPINE2;
				character.characters[i].collisions[2].bones[0] = BaseBoneID.BASEBONE_HIPS_END;
				character.characters[i].collisions[3].bones[0] = BaseBoneID.BASEBONE_LEFTLEG;
				character.characters[i].collisions[3].bones[1] = BaseBoneID.BASEBONE_RIGHTLEG;

				// モーション
				character.characters[i].motions = new ArrayList();
				// The code everywhere reads and writes motions[0], so this list must always hold
				// at least this one entry.
				character.characters[i].motions.Add(new ProjectCharacterMotion());
				
				// パーツ類
				character.characters[i].parts = new ArrayList[(int)ProjectCharacterPartID.TOTAL];
				for(int j=0; j<(int)ProjectCharacterPartID.TOTAL; j++){
					// One list per ProjectCharacterPartID. LoadCharacter and CharacterPart
					// elements in a project file fill them.
					character.characters[i].parts[j] = new ArrayList();
				}

				// イベント類
				InitializeCharacterEvent((ProjectCharacterID)i);
				// animations gets one entry per motion label from LoadMotionGetFaceAnimation.
				// acce_select holds the indices of the accessories that are shown.
				character.characters[i].animations = new ArrayList();
				character.characters[i].acce_select = new ArrayList();
			}

			// 朗読テロップ
			subtitle.lines = new ArrayList();
			subtitle.pictures = new ArrayList();
			subtitle.motions = new ArrayList();
			// Leaves the picture timeline with one entry that has picture_id -1 and zero times, so
			// it never starts empty.
			InitializeSubtitlePicture();

			// 効果音・BGM
			sound.effects = new ArrayList();
			// Both volumes start at 100. They are saved and exported as they are, with no range
			// check in this class.
			sound.reading_volume = 100;
			sound.bgm_volume = 100;

			// 背景画像
			picture.pictures = new ArrayList();

			// 作品設定
			setting.space_border = 5;
			// space_border (5) is the amplitude below which a sample counts as silent.
			// noise_border (500) is the shortest silent run, in exist_data steps, that stays a
			// gap. CreateReadingBorder uses both.
			setting.noise_border = 500;
			// Replaced by the real path when a project is saved or fully loaded.
			setting.project_name = "Untitled.ycproj";
			setting.project_title = "Untitled";
			setting.project_creator = "Pelnotec";
			setting.project_version = "1.0.1";

			// カメラ設定
			setting.edit_pos.x = setting.camera.position.x = 0.0f;
			// The chained assignments give the edit view and the camera the same start point (0,
			// 80, -250). Only camera is written by SaveProjectSetting; edit_pos and edit_rot stay
			// in memory.
			setting.edit_pos.y = setting.camera.position.y = 80.0f;
			setting.edit_pos.z = setting.camera.position.z = -250.0f;
			setting.edit_rot.x = 0.0f;
			setting.edit_rot.y = 0.0f;
			setting.edit_rot.z = 0.0f;
		}

		/// <summary>
		/// Loads the bundled motion file from the install folder into slot ONE as a preset. The
		/// path is made by plain string concatenation, so install_path must end with a separator.
		/// </summary>
		public void LoadPresetMotion(){
			string path = FormMain.self.setting.install_path + "素材\\男女モーション.mxo";
			// A missing file is reported and nothing else changes. LoadMotion is not called, so
			// any existing motion stays.
			if( !System.IO.File.Exists(path) ){
				Public.ShowError("プリセットアニメーション素材が読み込めませんでした。", null);
				return;
			}
			// is_preset true makes LoadMotion leave is_edited false.
			LoadMotion(path, ProjectCharacterID.ONE, true);
		}

		/// <summary>
		/// Frees the native cabinets of slot 0's model and motion, but only when the flags say they
		/// are loaded. It clears each flag as it goes, so a second call frees nothing.
		/// </summary>
		public void ReleaseCabinet(){
			ProjectCharacterElem elem = character.characters[0];
			if( this.character.is_edited ){
				MXView.ReleaseCabinet(elem.handle);
				this.character.is_edited = false;
			}
			if( elem.is_motion_edited ){
				// The motion struct is copied out, and stored back at the end along with the
				// element.
				ProjectCharacterMotion motion = (ProjectCharacterMotion)elem.motions[0];
				MXView.ReleaseCabinet(motion.handle);
				elem.is_motion_edited = false;
				elem.motions[0] = motion;
			}
			// Needed because elem is a copy. Without this the cleared is_motion_edited flag would
			// be lost and a later call would free the same handle again.
			this.character.characters[0] = elem;
		}



		//
		// 共通サブ関数
		//

		private void InitializeSubtitlePicture(){
			// Clears the picture timeline and puts back the single placeholder entry. LoadReading
			// and a reading-set LoadProject use it so the timeline matches new audio.
			subtitle.pictures.Clear();
			ProjectSubtitlePicture picture = new ProjectSubtitlePicture();
			picture.picture_id = -1;
			picture.top_time = 0;
			picture.end_time = 0;
			subtitle.pictures.Add(picture);
		}

		/// <summary>
		/// Empties each part list but keeps the list objects, so references held elsewhere to
		/// parts[i] stay valid.
		/// </summary>
		private void InitializeCharacterParts(ProjectCharacterID id){
			for(int i=0; i<character.characters[(int)id].parts.Length; i++){
				character.characters[(int)id].parts[i].Clear();
			}
		}

		/// <summary>
		/// Rebuilds all events for one slot with label_id, se_id and rate 0. The export methods
		/// subtract 1 from label_id, so 0 means no label. LoadMotion calls this because stored
		/// label ids point into the labels of the motion being replaced.
		/// </summary>
		private void InitializeCharacterEvent(ProjectCharacterID id){
			// Four part lists of five events each, so 20 part events plus 5 stand events: the 25
			// per character that WriteMXViewHeader counts.
			character.characters[(int)id].events = new ArrayList[(int)ProjectEventParts.TOTAL];
			for(int i=0; i<(int)ProjectEventParts.TOTAL; i++){
				character.characters[(int)id].events[i] = new ArrayList();
				for(int j=0; j<PROJECT_EVENT_TOTAL; j++){
					ProjectCharacterEvent x = new ProjectCharacterEvent();
					x.label_id = 0;
					x.se_id = 0;
					x.rate = 0;
					character.characters[(int)id].events[i].Add(x);
				}
			}
			// A new struct array is already zeroed, so this loop only restates those values.
			character.characters[(int)id].stand_events = new ProjectCharacterEvent[PROJECT_EVENT_TOTAL];
			for(int i=0; i<PROJECT_EVENT_TOTAL; i++){
				character.characters[(int)id].stand_events[i].label_id = 0;
				character.characters[(int)id].stand_events[i].se_id = 0;
				character.characters[(int)id].stand_events[i].rate = 0;
			}
			// The two reading events start empty, with label_id 0.
			character.characters[(int)id].reading_event_v = new ProjectCharacterEvent();
			character.characters[(int)id].reading_event_n = new ProjectCharacterEvent();
		}



		//
		// 保存用サブ関数
		//

		public StreamPos StreamWriteData(Stream ms_data, byte[] data){
			// Appends data at the stream's current position and returns where it landed. The
			// offset is taken before writing so it points at the first byte. For example, with the
			// stream at 120 and 40 bytes written, the result is offset 120, length 40, and the
			// stream ends at 160. A null array writes nothing and gives length 0, which
			// LoadStreamData turns back into null.
			StreamPos pos = new StreamPos();

			pos.offset = (UInt32)ms_data.Position;
			if( data == null ){
				pos.length = 0;
			}
			else{
				ms_data.Write(data, 0, data.Length);
				pos.length = (UInt32)data.Length;
			}

			return pos;
		}

		public StreamPos StreamWriteString(Stream ms_data, string line){
			// Encodes the text as Shift_JIS and adds a NUL terminator, so the length counts the
			// terminator: "ab" gives length 3.
			Encoding encoding = Encoding.GetEncoding("shift_jis");
			return StreamWriteData(ms_data, encoding.GetBytes(line+"\0"));
		}

		public StreamPos StreamWriteImage(Stream ms_data, Image image){
			// Same contract as StreamWriteData, but the image is first saved as BMP into a memory
			// buffer. Its length is measured from how far the target stream moved.
			StreamPos pos = new StreamPos();

			pos.offset = (UInt32)ms_data.Position;
			if( image == null ){
				pos.length = 0;
			}
			else{
				MemoryStream ms = new MemoryStream();
				// Any image format is re-encoded here, so resource.dat always holds BMP data for
				// these entries.
				image.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
				ms.Seek(0, SeekOrigin.Begin);
				ms.WriteTo(ms_data);
				// The subtraction is done in uint. Offsets past 4 GB do not fit in StreamPos.
				pos.length = (UInt32)ms_data.Position-pos.offset;
			}

			return pos;
		}

		private StreamPos ParseStreamPos(string line){
			// Parses the "offset,length" text written by XmlWriteStreamPos. Each half goes through
			// int.Parse before the cast, so a value above int.MaxValue or a missing comma throws,
			// and LoadProject reports that as a failed load.
			string[] values = line.Split(new char[]{ ',' }, 2);

			StreamPos pos = new StreamPos();
			pos.offset = (UInt32)int.Parse(values[0]);
			pos.length = (UInt32)int.Parse(values[1]);
			return pos;
		}



		//
		// アニメーション サブ関数
		//

		public void LoadMotionUpdateFaceNumber(IntPtr handle, IntPtr motion_handle, ProjectCharacterID id){
			// Recomputes the face number of every stored face key against a new model handle,
			// matching by the key's saved name. Numbers are kept one higher than the model's
			// index; GetCharacterFaceFromFrame and WriteMXViewFace treat a value below 1 as no
			// face and subtract 1 otherwise.
			int cnt = character.characters[(int)id].animations.Count;
			for(int i=0; i<cnt; i++){
				object obj = character.characters[(int)id].animations[i];
				// The animation struct is a copy, but face_keys is a shared ArrayList reference,
				// so the write at the inner loop already reaches the stored list. The outer
				// write-back keeps the pattern uniform.
				ProjectCharacterAnimation animation = (ProjectCharacterAnimation)obj;
				for(int j=0; j<animation.face_keys.Count; j++){
					ProjectCharacterFaceKey face_key = (ProjectCharacterFaceKey)animation.face_keys[j];
					face_key.number = MXView.CabinetGetFaceNumberFromName(handle, face_key.name)+1;
					animation.face_keys[j] = face_key;
				}
				character.characters[(int)id].animations[i] = animation;
			}
		}

		/// <summary>
		/// Builds one face animation per motion label. Face key times are stored in milliseconds
		/// from the label's top, converted from 30 fps frames. For example, a key at frame 45 in a
		/// label from frame 30 becomes 500 ms.
		/// </summary>
		public void LoadMotionGetFaceAnimation(IntPtr handle, IntPtr motion_handle, ProjectCharacterID id){
			// Labels come from the slot's motion handle, so the motion must already be stored in
			// motions[0] before this runs.
			ArrayList list = GetCabinetLabelList(id);
			ProjectCharacterFaceKey[] face_keys;
			// Face keys are only read when the motion is a meta score. Otherwise face_total is
			// forced to 0 and the placeholder below is used.
			bool is_meta_score = MXView.CabinetIsMetaScore(motion_handle);
			int face_total = (is_meta_score) ? MXView.CabinetGetFaceKeyTotal(motion_handle) : 0;

			if(face_total == 0){
				// The placeholder key has number 0, meaning no face, and time 0. It lies at or
				// before every label's top, so each animation ends up with it and falls back to
				// face_select.
				face_total = 1;
				face_keys = new ProjectCharacterFaceKey[face_total];
				face_keys[0].name = "未設定";
				face_keys[0].number = 0;
				face_keys[0].time = 0;
			}
			else{
				face_keys = new ProjectCharacterFaceKey[face_total];
				for(int i=0; i<face_total; i++){
					face_keys[i].name = Public.SJisByteToUnicodeString(MXView.CabinetGetFaceKeyName(motion_handle, i));
					face_keys[i].number = MXView.CabinetGetFaceNumberFromName(handle, face_keys[i].name)+1;
					// Frame positions become whole milliseconds by integer division. For example,
					// frame 10 gives 10*1000/30 = 333 ms.
					face_keys[i].time = MXView.CabinetGetFaceKeyTop(motion_handle, i)*1000/30;
				}
			}

			for(int i=0; i<list.Count; i++){
				ProjectCharacterAnimation animation = new ProjectCharacterAnimation();
				animation.face_keys = new ArrayList();
				LabelInfo info = (LabelInfo)list[i];
				// Records whether some key falls exactly on the label's first frame. If none does,
				// the earlier key still in force is copied in below.
				bool is_top = false;

				animation.name = info.label;

				int j=0;
				for(; j<face_total; j++){
					// Key times are in milliseconds, so the label's top and end are converted from frames.
					// The end frame is not played (AnimationManager plays end - top frames).
					if(face_keys[j].time >= (info.top*1000/30) && face_keys[j].time < (info.end*1000/30)){
						if((info.top*1000/30) == face_keys[j].time){
							is_top = true;
						}
						ProjectCharacterFaceKey key = face_keys[j];
						key.time -= info.top*1000/30;
						// Stored times are relative to the label's start, so each label's keys
						// begin at 0.
						animation.face_keys.Add(key);
					}
				}

				// Scans from the last key backwards for the first key at or before the label's top
				// and inserts it at time 0, so the face showing when the label begins is known.
				// For example, with keys at 0, 500 and 2000 ms and a label spanning frames 30 to
				// 90 (1000 to 3000 ms), the in-range key becomes 1000 and the 500 ms key is
				// inserted at 0. This finds the latest such key only if the keys are in time
				// order.
				j = face_total -1;
				while((!is_top) && (j >= 0)){

					if((info.top*1000/30) >= face_keys[j].time){
						ProjectCharacterFaceKey key = face_keys[j];
						key.time = 0;
						animation.face_keys.Insert(0, key);
						break;
					}

					j--;
				}

				// Appends, so the caller must clear animations first when rebuilding them, as
				// LoadMotion does.
				character.characters[(int)id].animations.Add(animation);
			}
		}

		/// <summary>
		/// Loads an MXO motion into slot id and replaces any earlier one. A wrong extension returns
		/// silently. Any other failure throws inside the try, so the user sees the specific message
		/// and then the generic one. After success the slot's events and the subtitle motion
		/// timeline are reset, because both refer to label indices of the old motion.
		/// </summary>
		public void LoadMotion(string name, ProjectCharacterID id, bool is_preset){
			// MXOファイルか否か

			if(!Public.ConfirmExtension(name, new string[]{ ".mxo" }) ){
				return;
			}

			// 読み込み

			try{
				// スコアファイル(MXO)を読み込む

				FileStream fsr = new FileStream(name, FileMode.Open, FileAccess.Read);
				byte[] data = new byte[fsr.Length];
				fsr.Read(data, 0, data.Length);
				fsr.Close();

				// A zero handle means the data could not be read as a cabinet.
				IntPtr handle = MXView.LoadCabinetFromMemory(data, data.Length);
				if(handle.ToInt32() == 0){
					Public.ShowError("ファイル「"+name+"」は アニメーションファイル(MXO)ではありません。", null);
					throw new Exception();
				}

				if( MXView.CabinetGetLabelTotal(handle, false) == 0 ){
					Public.ShowError("ファイル「"+name+"」にはアニメーション情報が含まれていません。", null);
					// The handle is not stored anywhere yet, so it is released here before
					// throwing.
					MXView.ReleaseCabinet(handle);
					throw new Exception();
				}

				if( MXView.CabinetIsStandardBone(handle)== false ){
					Public.ShowError("ファイル「"+name+"」はボーンの構造が正しくありません。", null);
					MXView.ReleaseCabinet(handle);
					throw new Exception();
				}

				// 古いモーションを削除

				if(character.characters[(int)id].is_motion_edited){
					object obj = character.characters[(int)id].motions[0];
					ProjectCharacterMotion motion_release = (ProjectCharacterMotion)obj;
					MXView.ReleaseCabinet(motion_release.handle);
					character.characters[(int)id].is_motion_edited = false;
				}

				// 新しいスコアを登録

				object obj2 = character.characters[(int)id].motions[0];
				ProjectCharacterMotion motion = (ProjectCharacterMotion)obj2;

				// The struct copied from motions[0] is filled in and stored back. Setting the
				// fields alone would not change the list entry.
				motion.handle = handle;
				motion.motion_data = data;
				motion.motion_name = name;
				motion.is_preset = is_preset;
				character.characters[(int)id].motions[0] = motion;

				// キャラクターファイルが読み込み済みの場合

				if(character.is_edited){
					// A non-zero result from CabinetMergeScore is treated as a bone mismatch.
					if(MXView.CabinetMergeScore(character.characters[(int)id].handle, motion.handle)!=0){
						Public.ShowError("ファイル「"+name+"」はボーンの構造が正しくありません。", null);
						throw new Exception();
					}
					// LoadMotionGetFaceAnimation only appends, so the old per-label animations are
					// removed first.
					character.characters[(int)id].animations.Clear();
					LoadMotionGetFaceAnimation(character.characters[(int)id].handle, handle, id);
				}
				// Event and subtitle-motion label ids are tied to the label order of the previous
				// motion, so both are reset rather than kept pointing at the wrong labels.
				InitializeCharacterEvent(id);
				subtitle.motions.Clear();

				// 終了

				character.characters[(int)id].is_motion_edited = true;
				this.is_edited = !is_preset;
				// The player holds the old cabinet data, so the next InitializePreview must
				// rebuild it.
				this.is_drawable = false;
			}catch(Exception err){
				Public.ShowError("ファイル「"+name+"」が開けませんでした。", err);
			}
		}

		/// <summary>
		/// Reads all labels of the slot's motion through MXView on each call, with no caching,
		/// converting each name from Shift_JIS bytes. top and end are frame numbers, and list order
		/// is label index order, which event label_id and motion_id values rely on.
		/// </summary>
		public ArrayList GetCabinetLabelList(ProjectCharacterID id){
			object obj = character.characters[(int)id].motions[0];
			ProjectCharacterMotion motion = (ProjectCharacterMotion)obj;

			ArrayList array = new ArrayList();
			int num = MXView.CabinetGetLabelTotal(motion.handle, false);

			for(int i=0; i<num; i++){
				byte[] lb = MXView.CabinetGetLabelString(motion.handle, i, false);
				LabelInfo info = new LabelInfo();
				info.label = Public.SJisByteToUnicodeString(lb);
				info.top = MXView.CabinetGetLabelFrameTop(motion.handle, i, false);
				info.end = MXView.CabinetGetLabelFrameEnd(motion.handle, i, false);
				array.Add(info);
			}

			return array;
		}



		//
		// 朗読テキスト サブ関数
		//

		public void LoadSubtitle(string name){
			// Each list holds the opening or closing form of the same bracket kinds. The splitter
			// only checks membership, not which pair matches, so any opening bracket raises the
			// nesting depth and any closing one lowers it.
			char[] quotes_top = {'‘', '≪', '〈', '“', '《', '「', '（', '＜', '［', '『', '【', '〔', '｛'};
			char[] quotes_end = {'’', '≫', '〉', '”', '》', '」', '）', '＞', '］', '』', '】', '〕', '｝'};

			// テキストファイルか否か
			if(!Public.ConfirmExtension(name, new string[]{ ".txt" }) ){
				// A file without the .txt extension is ignored with no message.
				return;
			}

			// ファイルを読み込んで一行ずつに分解
			try{
				FileStream fs = new FileStream( name, FileMode.Open, FileAccess.Read );
				byte[] data = new byte[fs.Length];
				int result = fs.Read(data, 0, (int)fs.Length);
				// A short read is turned into an exception so that half a file is never split into
				// lines.
				if( result != fs.Length ){
					throw new Exception( "reading failed." );
				}
				fs.Close();

				// Public.GetEncoding picks the encoding from the bytes. A null result stops the
				// load as unknown encoding.
				Encoding enc = Public.GetEncoding( data );
				if( enc == null ){
					throw new Exception( "unknown encoding." );
				}

				StreamReader sr = new StreamReader( new MemoryStream( data ), enc );
				string all_text = sr.ReadToEnd();
				char[] separators = "\r\n".ToCharArray();
				// Splits on both CR and LF and drops empty entries, so CRLF pairs and blank lines
				// produce no empty subtitle lines.
				string[] lines_old = all_text.Split( separators, StringSplitOptions.RemoveEmptyEntries );

				string[][] lines_new = new string[lines_old.Length][];
				int num_lines = 0, num_chars = 0;
				for ( int i = 0; i < lines_old.Length; ++i ) {
					// Depth resets for every line, so a bracket left open at the end of one line
					// does not hide full stops on the next.
					int quotes_count = 0;
					ArrayList sentences = new ArrayList();
					string sentence = "";
					for ( int j=0; j<lines_old[i].Length; ++j ) {
						String str = lines_old[i].Substring( j, 1 );
						// str holds one character, so LastIndexOfAny only tests whether it is one
						// of the brackets.
						if ( str.LastIndexOfAny( quotes_top ) >= 0 ) {
							quotes_count++;
							sentence += str;
						}
						else if ( str.LastIndexOfAny( quotes_end ) >= 0 ) {
							if ( quotes_count > 0 ) quotes_count--;
							sentence += str;
						}
						else if ( str == "。" && quotes_count == 0 ) {
							sentence += str;
							sentences.Add( sentence );
							sentence = "";
						}
						else {
							sentence += str;
						}
					}
					// Text after the last full stop becomes its own sentence. A line with no '。'
					// stays whole.
					if ( !string.IsNullOrEmpty( sentence ) ) sentences.Add( sentence );
					lines_new[i] = new string[sentences.Count];
					for ( int j=0; j<sentences.Count; ++j ) {
						lines_new[i][j] = (string)sentences[j];
						num_chars += lines_new[i][j].Length;
					}
					num_lines += sentences.Count;
				}

				// Lines are counted after splitting into sentences.
				if( num_lines > SUBTITLE_ERROR_LINES || num_chars > SUBTITLE_ERROR_CHARS ){
					Public.ShowError( "読み込めるテキストファイルの制限を超えています。読み込み可能なサイズは10,000文字、5,000行までです。", null);
					throw new Exception();
				}

				// Existing lines and their times are dropped. New lines start with zero times
				// until timing is predicted.
				subtitle.lines.Clear();
				for ( int i = 0; i < lines_old.Length; ++i ) {
					for ( int j = 0; j < lines_new[i].Length; ++j ) {
						ProjectSubtitleLine line = new ProjectSubtitleLine();
						line.line = lines_new[i][j];
						subtitle.lines.Add( line );
					}
				}

				// 終了

				subtitle.text_name = name;
				// Timing is predicted only when reading audio exists. Otherwise lines keep zero
				// times until LoadReading recomputes them.
				if( reading.is_edited == true ){
					CreateReadingBorder(setting.space_border, setting.noise_border);
					PredictSubtitleTime();
				}
				subtitle.is_edited = true;
				is_edited = true;
			}catch( Exception err ){
				Public.ShowError("ファイル「"+name+"」が開けませんでした。", err);
			}
		}

		//
		// 朗読 サブ関数
		//

		public void CreateReadingBorder(uint space_border, uint noise_border){
			// Fills exist_data with one flag per time step: 1 if the step is voiced. wave_data
			// holds two signed bytes per step, read here as left and right, and a step is silent
			// only when both magnitudes are below space_border. A second pass then fills short
			// silent runs with 1 so brief pauses do not split speech.
			sbyte[] data = reading.wave_data;

			// 朗読区間作成
			for(int i=0; i<GetReadingTime(); i++ ){
				sbyte data_l = data[i*2];
				sbyte data_r = data[i*2+1];

				bool is_esc = (space_border > Math.Abs((int)data_l)) && (space_border > Math.Abs((int)data_r));

				reading.exist_data[i] = is_esc ? (byte)0 : (byte)1;
			}

			// キートリミング
			int c, t;
			for(c = 0; c < GetReadingTime(); c++){
				if(reading.exist_data[c] == 0){
					continue;
				}
				break;
			}

			// キーノイズ除去
			for(; c < GetReadingTime(); c++){
				if(reading.exist_data[c] == 0){
					int num = (int)noise_border;
					// Near the end the look-ahead window is cut to the steps left. A silent tail
					// shorter than noise_border then ends with t below noise_border and is filled
					// as voiced.
					if((c+num) > GetReadingTime()){
						num = (int)GetReadingTime() - c;
					}
					for(t=0; t<num; t++){
						if(reading.exist_data[c+t] != 0){
							break;
						}
					}
					// A run that reaches the border is followed to its real end, so c jumps past
					// the whole gap in one step.
					if(t == noise_border){
						while( (c+t < GetReadingTime()) && (reading.exist_data[c+t] == 0) ){
							t++;
						}
					}
					else{
						for(int j=0; j<t; j++){
							reading.exist_data[c+j] = 1;
						}
					}
					// c now sits on the voiced step that ended the run, or past the end. The
					// loop's c++ steps over it.
					c += t;
				}
			}
		}

		/// <summary>
		/// Gives every subtitle line a top, end and predicted time from exist_data. Each line gets
		/// a share of the voiced steps in proportion to its weighted length from
		/// GetSubtitleReadLength. Walking forward, a line starts at the next voiced step, counts
		/// voiced steps until its share is used up, and then ends at the next silence or pulls back
		/// to an earlier pause. It returns true, after a warning, when there are fewer voiced runs
		/// than lines.
		/// </summary>
		public bool PredictSubtitleTime(){
			Regex reg_kana = new Regex (@"\p{IsHiragana}|\p{IsKatakana}");
			Regex reg_kanji = new Regex (@"\p{IsCJKUnifiedIdeographs}");
			uint exist_area = 0;
			uint split_area = 0;
			uint exist_length = 0;
			uint left_time = 0;
			// Starts at the last index. The first loop moves it to one before the last voiced
			// step, and it later serves as the fallback end of the last line.
			uint left_area = GetReadingTime()-1;
			bool is_before_exist = false;

			bool is_prediction_failed = false;

			// 発声する区間とそうでない区間の総量を計算
			for(int i=0; i<GetReadingTime(); i++){
				// exist_area counts voiced steps, and split_area counts voiced runs by their
				// rising edges. For flags 0 1 1 0 1 the result is 3 and 2, with left_area 3.
				if(reading.exist_data[i] != 0){
					exist_area++;
					left_area = (uint)(i - 1);
					if(is_before_exist == false){
						split_area++;
					}
					is_before_exist = true;
				}
				else{
					is_before_exist = false;
				}
			}

			// 終端を調べる
			for(int i=(int)left_area; i>=0; i--){
				if(reading.exist_data[i] == 0){
					left_time = (uint)i + 1;
					break;
				}
			}

			// 朗読テキストの総量を計算
			for(int i=0; i<subtitle.lines.Count; i++){
				ProjectSubtitleLine line = (ProjectSubtitleLine)subtitle.lines[i];
				exist_length += GetSubtitleReadLength(reg_kana, reg_kanji, line.line);
			}
			
			// タイミングを作成
			uint area_curr = 0;
			for(uint i=0; i<subtitle.lines.Count; i++){
				ProjectSubtitleLine line = (ProjectSubtitleLine)subtitle.lines[(int)i];

				// 開始タイミング検索
				while((area_curr < GetReadingTime()) && (reading.exist_data[area_curr] == 0)){
					area_curr++;
				}

				// The share is the line's weight times all voiced steps divided by the total
				// weight. For example, weights 6 and 4 with 1000 voiced steps give 600 and 400.
				// Integer division rounds each share down.
				uint line_length = (GetSubtitleReadLength(reg_kana, reg_kanji, line.line) * exist_area) / exist_length;
				uint area_top = area_curr;
				uint area_esc = area_curr;
				uint area_mid = area_curr;
				uint area_end = area_curr;
				uint line_read_time = 0;

				line.top_time = area_curr;

				// 終了タイミング検索
				while(area_curr < GetReadingTime()){
					// Until the share is used, silent steps record area_esc, the last pause inside
					// the share, and voiced steps count toward it. area_mid tracks the last step
					// before the share was complete. After that the loop runs on to the next
					// silent step and sets area_end just before it.
					if(line_read_time < line_length){
						if(reading.exist_data[area_curr] == 0){
							area_esc = area_curr;
						}
						else{
							line_read_time++;
						}
						area_mid = area_curr;
					}else{
						if(reading.exist_data[area_curr] == 0){
							area_end = area_curr-1;
							break;
						}
					}
					area_curr++;
				}

				// ノイズだった場合の動作(現在時点の読み上げている文字を無音区間まですこし遡る)

				if((area_esc == area_top) || ((area_mid - area_esc) > (area_end - area_mid))){
					line.end_time = area_end;
				}
				else{
					// Moves from the pause back to the last voiced step before it. end_time then
					// becomes the first silent step, and the next line resumes from there.
					while(reading.exist_data[area_esc] == 0){
						--area_esc;
					}
					line.end_time = area_esc + 1;
					area_curr = area_esc + 1;
				}

				line.predict_time = area_mid;
				subtitle.lines[(int)i] = line;
				// Running off the end of the timeline means later lines had nothing left to match.
				// The last line is then given fixed times below.
				if(area_curr >= GetReadingTime()){
					is_prediction_failed = true;
				}
			}

			// タイミングが決定できなかったとき、最終ブロックが無限ループするのを防ぐ為

			if(is_prediction_failed == true){
				// The end is set before the top so that SetSentenceTopTime compares the new top
				// against the new end. Their results are not checked.
				SetSentenceEndTime(subtitle.lines.Count-1, left_area);
				SetSentenceTopTime(subtitle.lines.Count-1, left_time);
			}

			// 自動割り当て失敗の確認

			if(split_area < subtitle.lines.Count){
				string msg =
					"再生時間に対して朗読テキストが長すぎるため、正しく編集できません。\n"
					+ "朗読ファイルに適した朗読テキストファイルを読み込んでください。\n"
					+ "\n"
					+ "この問題は「動作設定」の「ノイズとして扱う空白時間」を短くすると解決することがあります。";
				Public.ShowWarning(msg);
			}

			return ( split_area < subtitle.lines.Count );
		}

		/// <summary>
		/// Moves the start of a line. It then pushes the line's own end, or the previous line's
		/// end, to the nearest voiced/silent edge when the two would overlap. A time of 0 or of the
		/// full length is refused by returning true. The method returns true on failure, and in
		/// that case the start is put back to its old value. When the knock-on change succeeds,
		/// the line keeps its new start.
		/// </summary>
		public bool SetSentenceTopTime(int index, uint time){
			if(time == 0){
				return true;
			}
			else if(time == GetReadingTime()){
				return true;
			}

			object obj = subtitle.lines[index];
			bool result = false;

			ProjectSubtitleLine line = (ProjectSubtitleLine)obj;
			uint org_time = line.top_time;
			line.top_time = time;
			subtitle.lines[index] = line;
			// If the new top reaches or passes the line's own end, the end is moved to the next
			// voiced-to-silent edge after time. That call may push the next line in turn.
			if(line.end_time <= time){
				byte prev_exist = reading.exist_data [time];
				byte curr_exist;
				uint i;
				for(i = time + 1; i < GetReadingTime(); i++){
					curr_exist = reading.exist_data [i];
					if((prev_exist == 1) && (curr_exist == 0)){
						result = SetSentenceEndTime(index, i);
						break;
					}
					prev_exist = curr_exist;
				}
				// No such edge before the end of the timeline counts as failure, and the old top
				// is put back below.
				if(i==GetReadingTime()){
					result = true;
				}
			}else{
				if(index-1 >= 0){
					// If the previous line still ends at or after the new top, its end is pulled
					// back to just after the nearest voiced run that ends before time.
					if( ((ProjectSubtitleLine)subtitle.lines[index-1]).end_time >= time ){
						byte prev_exist = reading.exist_data [time-1];
						byte curr_exist;
						uint i;
						for(i=time - 2; i > 0 ; i--){
							curr_exist = reading.exist_data [i];
							if((prev_exist == 0) && (curr_exist == 1)){
								result = SetSentenceEndTime(index - 1, i + 1);
								break;
							}
							prev_exist = curr_exist;
						}
						// The backward scan stops at index 1 without checking index 0, so reaching
						// 0 counts as failure.
						if( i == 0 ){
							result = true;
						}
					}
				}else{
					// The first line has no neighbour to adjust. time is unsigned, so this
					// condition is false, result stays false and the new top is kept.
					result = ( time < 0 ) ? true : false;
				}
			}

			if(result == false){
				return false;
			}
			line.top_time = org_time;
			subtitle.lines[index] = line;
			return true;
		}

		/// <summary>
		/// Moves the end of line index and keeps neighbours consistent, the mirror of
		/// SetSentenceTopTime. Times of 0 or the full length are refused. If the end drops to or
		/// below the line's top, the top is moved back to the start of the voiced run before time.
		/// If it reaches the next line's top, that top is pushed forward to the next
		/// silence-to-voiced edge. It returns true on failure, and then restores the old end. The
		/// two methods can call each other down a chain of lines.
		/// </summary>
		public bool SetSentenceEndTime(int index, uint time){
			if(time == 0){
				return true;
			}
			else if(time == GetReadingTime()){
				return true;
			}

			object obj = subtitle.lines[index];
			bool result = false;

			ProjectSubtitleLine line = (ProjectSubtitleLine)obj;
			uint org_time = line.end_time;
			line.end_time = time;
			subtitle.lines[index] = line;
			if(line.top_time >= time){
				// Scans backwards for a silent step followed by a voiced one. The voiced step's
				// index becomes the new top of this line.
				byte prev_exist = reading.exist_data [time-1];
				byte curr_exist;
				uint i;
				for(i=time-2; i > 0 ; i--){
					curr_exist = reading.exist_data [i];
					if((prev_exist == 1) && (curr_exist == 0)){
						result = SetSentenceTopTime(index, i+1);
						break;
					}
					prev_exist = curr_exist;
				}
				// As in SetSentenceTopTime, reaching index 0 without an edge is failure.
				if(i == 0){
					result = true;
				}
			}else{
				if(index+1 < subtitle.lines.Count){
					// Only the next line is checked. The recursive SetSentenceTopTime call carries
					// the push further when needed.
					if(((ProjectSubtitleLine)subtitle.lines[index+1]).top_time <= time){
						byte prev_exist = reading.exist_data [time];
						byte curr_exist;
						uint i;
						for(i = time + 1; i < GetReadingTime(); i++){
							curr_exist = reading.exist_data [i];
							if((prev_exist == 0) && (curr_exist == 1)){
								result = SetSentenceTopTime(index+1, i);
								break;
							}
							prev_exist = curr_exist;
						}
						if(i == GetReadingTime()){
							result = true;
						}
					}
				}else{
					// For the last line any time below the timeline length is accepted. The length
					// itself is already refused at the top of the method.
					result = ( time < GetReadingTime() ) ? false : true;
				}
			}

			if(result == false){
				return false;
			}
			line.end_time = org_time;
			subtitle.lines[index] = line;
			return true;
		}

		/// <summary>
		/// Weights text for timing: each kana counts 2, each CJK ideograph 3 and any other
		/// character 1. For example, "あ漢a。" gives 2 + 3 + 1 + 1 = 7.
		/// </summary>
		private uint GetSubtitleReadLength(Regex kana, Regex kanji, string line){
			MatchCollection mc_kana = kana.Matches(line);
			MatchCollection mc_kanji = kanji.Matches(line);
			uint tmp = (uint)((mc_kana.Count*2) + (mc_kanji.Count*3));
			int exist_length = line.Length - (mc_kana.Count + mc_kanji.Count);
			return (uint)(exist_length + tmp);
		}

		/// <summary>
		/// Returns "" while no text file is loaded, even if text_name still holds an older value.
		/// </summary>
		public string GetSubtitleName(){
			if(subtitle.is_edited==false){
				return "";
			}
			return subtitle.text_name;
		}

		/// <summary>
		/// Replaces line pos with the given lines and splits its time span evenly among them. For
		/// example, top 1000 and end 1900 split three ways give 1000–1300, 1300–1600 and 1600–1900.
		/// The lines are inserted at pos in reverse so they end up in order. An empty array only
		/// deletes the line.
		/// </summary>
		public void EditSubtitle(string[] lines, int pos){
			ProjectSubtitleLine org_subtitle = (ProjectSubtitleLine)subtitle.lines[pos];

			subtitle.lines.RemoveAt(pos);

			if(lines.Length > 0){
				int read_time = (int)(org_subtitle.end_time - org_subtitle.top_time);

				for(int i=lines.Length-1; i>=0; i--){
					ProjectSubtitleLine new_subtitle = new ProjectSubtitleLine();

					new_subtitle.line = lines[i];
					new_subtitle.reader_id = org_subtitle.reader_id;
					new_subtitle.predict_time = org_subtitle.predict_time;
					// The multiplication comes before the division so rounding only loses
					// fractions, and each new end equals the next new top exactly.
					new_subtitle.top_time = (uint)(org_subtitle.top_time + ((read_time*i)/lines.Length));
					new_subtitle.end_time = (uint)(org_subtitle.top_time + ((read_time*(i+1))/lines.Length));
					subtitle.lines.Insert(pos, new_subtitle);
				}
			}
		}

		/// <summary>
		/// Appends line pos to the one before it and extends that line's end to cover both. pos
		/// must be at least 1. The earlier line keeps its own top, reader and predicted time.
		/// </summary>
		public void MergePreviousSubtitle(int pos){
			ProjectSubtitleLine org = (ProjectSubtitleLine)subtitle.lines[pos];
			ProjectSubtitleLine dst = (ProjectSubtitleLine)subtitle.lines[pos-1];
			dst.line = dst.line + org.line;
			dst.end_time = org.end_time;

			subtitle.lines[pos-1] = dst;
			subtitle.lines.RemoveAt(pos);
		}



		//
		// キャラクター サブ関数
		//

		public bool LoadCharacter(string name, ProjectCharacterID id){
			// Converts CCR to a temporary MXO and loads it as the model. It then reads root
			// transforms, part lists with thumbnails and collision sizes, and merges any loaded
			// motion. Success and a failed load return false; an unsupported extension returns true.
			System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();

			// CCRファイル / CCRXファイルか否か

			if( !Public.ConfirmExtension(name, new string[]{ ".ccr", ".ccrx" } ) ){
				// This return value differs from every other exit of the method.
				return true;
			}

			// 読み込み

			try{
				// 変換

				string path = System.IO.Path.GetTempPath() + System.IO.Path.GetRandomFileName() + ".mxo";
				int options = MXCC.OPTION_CCR_EXPORT_METACAST | MXCC.OPTION_CCR_CREATE_BONETRACK | MXCC.OPTION_CCR_CREATE_GHOSTTRACK | MXCC.OPTION_CCR_JPEGTOBMP;
				// The converter writes a temporary MXO. The only success check is whether that
				// file exists afterwards.
				MXCC.ConvertCcrToMxo(name, path, options);

				if( !System.IO.File.Exists(path) ){
					Public.ShowError("ファイル「"+name+"」は キャラクターファイル(CCR)ではありません。", null);
					throw new Exception();
				}

				// 古いキャラクターを削除

				if( character.is_edited ){
					MXView.ReleaseCabinet(character.characters[(int)id].handle);
					character.is_edited = false;
				}

				// CCRファイルのデータを読み込む

				FileStream fsr = new FileStream( name, FileMode.Open, FileAccess.Read );
				byte[] data = new byte[fsr.Length];
				fsr.Read(data, 0, data.Length);
				fsr.Close();

				// The original CCR bytes are kept for saving, while model_data holds the converted
				// MXO that MXView loads.
				character.characters[(int)id].ccr_data = data;
				character.characters[(int)id].model_name = name;

				// スコアファイルを読み込む

				fsr = new FileStream(path, FileMode.Open, FileAccess.Read);
				data = new byte[fsr.Length];
				fsr.Read(data, 0, data.Length);
				fsr.Close();
				// The temporary MXO is deleted as soon as its bytes are in memory.
				System.IO.File.Delete(path);

				//キャラクター情報初期化(ファイルエラー用)

				IntPtr handle = MXView.LoadCabinetFromMemory(data, data.Length);
				if(handle.ToInt32() == 0){
					throw new Exception();
				}

				// スタンダードボーン構造でないとエラー

				if( MXView.CabinetIsStandardBone(handle) == false ){
					Public.ShowError("ファイル「"+name+"」はボーンの構造が正しくありません。", null);
					throw new Exception();
				}

				// 3D描画バッファの最大使用量チェック(高速化のためにやっている。10MBあれば行ける端末が多いので、警告を促している)
				int total_pixels = MXView.CabinetGetTotalTexturePixels(handle);
				if( total_pixels > TEXTURE_PIXELS_MAXIMUM ){
					string msg = "キャラクターファイルの容量が大きいため、端末によっては、正常に再生できない場合があります。";
					Public.ShowWarning(msg);
				}

				// 終了

				character.characters[(int)id].handle = handle;
				character.characters[(int)id].model_data = data;
				character.characters[(int)id].position.x = MXView.CabinetGetRootPosition(handle, 0);
				character.characters[(int)id].position.y = MXView.CabinetGetRootPosition(handle, 1);
				character.characters[(int)id].position.z = MXView.CabinetGetRootPosition(handle, 2);
				character.characters[(int)id].rotation.x = MXView.CabinetGetRootRotation(handle, 0);
				character.characters[(int)id].rotation.y = MXView.CabinetGetRootRotation(handle, 1);
				character.characters[(int)id].rotation.z = MXView.CabinetGetRootRotation(handle, 2);
				character.characters[(int)id].scaling.x = MXView.CabinetGetRootScaling(handle, 0);
				character.characters[(int)id].scaling.y = MXView.CabinetGetRootScaling(handle, 1);
				character.characters[(int)id].scaling.z = MXView.CabinetGetRootScaling(handle, 2);

				// パーツ類サムネイル取得

				InitializeCharacterParts(id);
				character.characters[(int)id].acce_select.Clear();
				character.characters[(int)id].body_select = 0;
				character.characters[(int)id].face_select = 0;
				character.characters[(int)id].hair_select = 0;

				character.characters[(int)id].character_height = MXView.CabinetGetCharacterHeight(handle);

				int body = (int)ProjectCharacterPartID.BODY;
				int hair = (int)ProjectCharacterPartID.HAIR;
				int face = (int)ProjectCharacterPartID.FACE;
				int acce = (int)ProjectCharacterPartID.ACCESSORIES;
				int count = 0;
				// The loop follows ProjectCharacterPartID order (HAIR, BODY, ACCESSORIES, FACE).
				// count is chosen from the part kind, and the same branch picks the matching
				// MXView calls below.
				for(int i=0; i<(int)ProjectCharacterPartID.TOTAL; i++){
					if(i == body){
						count = MXView.CabinetGetBodyCount(handle);
					}else if(i == hair){
						count = MXView.CabinetGetHairCount(handle);
					}else if(i == face){
						count = MXView.CabinetGetFaceCount(handle);
					}else if(i == acce){
						count = MXView.CabinetGetAccessoryCount(handle);
					}

					for(int j=0; j<count; j++){
						ProjectCharacterPart part = new ProjectCharacterPart();
						byte[] ba = null;
						int sz = 0;

						if(i == body){
							// A part whose order weight is 0 becomes the selection. If several
							// have weight 0 the last one wins; if none does, the selection stays
							// 0. For accessories every one marked as shown is added instead.
							if(MXView.CabinetGetBodyOrderWeight(handle, j) == 0){
								character.characters[(int)id].body_select = j;
							}
						}else if(i == hair){
							if(MXView.CabinetGetHairOrderWeight(handle, j) == 0){
								character.characters[(int)id].hair_select = j;
							}
						}else if(i == face){
							if(MXView.CabinetGetFaceOrderWeight(handle, j) == 0){
								character.characters[(int)id].face_select = j;
							}
						}else if(i == acce){
							if(MXView.CabinetGetAccessoryIsShow(handle, j) == true){
								character.characters[(int)id].acce_select.Add(j);
							}
						}

						if(i == body){
							ba = MXView.CabinetGetBodyAliasName(handle, j);
						}else if(i == hair){
							ba = MXView.CabinetGetHairAliasName(handle, j);
						}else if(i == face){
							ba = MXView.CabinetGetFaceAliasName(handle, j);
						}else if(i == acce){
							ba = MXView.CabinetGetAccessoryAliasName(handle, j);
						}
						part.part_name = Public.SJisByteToUnicodeString(ba);

						// Unnamed parts get a 1-based name from their kind, so hair index 2
						// becomes "Hair3".
						if(string.IsNullOrEmpty(part.part_name)){
							if(i == body){
								part.part_name = "Body" + (j+1);
							}else if(i == hair){
								part.part_name = "Hair" + (j+1);
							}else if(i == face){
								part.part_name = "Face" + (j+1);
							}else if(i == acce){
								part.part_name = "Accessory" + (j+1);
							}
						}

						if(i == body){
							sz = MXView.CabinetGetBodyThumbnailSize(handle, j);
						}else if(i == hair){
							sz = MXView.CabinetGetHairThumbnailSize(handle, j);
						}else if(i == face){
							sz = MXView.CabinetGetFaceThumbnailSize(handle, j);
						}else if(i == acce){
							sz = MXView.CabinetGetAccessoryThumbnailSize(handle, j);
						}

						// A zero thumbnail size means the model has none, so the bundled
						// placeholder image is used.
						if(sz == 0){
							// サムネイルが無かった場合
							part.icon_image = new Bitmap(asm.GetManifestResourceStream("SoundNovelLiner.resource.nothumbnail.png"));
						}else{
							ba = new byte[sz];
							if(i == body){
								MXView.CabinetGetBodyThumbnail(handle, j, ba, ba.Length);
							}else if(i == hair){
								MXView.CabinetGetHairThumbnail(handle, j, ba, ba.Length);
							}else if(i == face){
								MXView.CabinetGetFaceThumbnail(handle, j, ba, ba.Length);
							}else if(i == acce){
								MXView.CabinetGetAccessoryThumbnail(handle, j, ba, ba.Length);
							}
							MemoryStream ms = new MemoryStream(ba);

							// The decoded image is copied into a new Bitmap and disposed. An Image
							// made from a stream needs that stream kept open, while the copy does
							// not, so ms can be closed.
							Image img = Image.FromStream(ms);
							try{
								part.icon_image = new Bitmap(img);
							}finally{
								if(img != null){
									((IDisposable)img).Dispose();
								}
							}
							ms.Close();
						}
						
						character.characters[(int)id].parts[i].Add(part);
					}
				}

				// あたり判定計算

				ProjectCharacterCollision[] tbl_collision = character.characters[(int)id].collisions;
				int char_size = character.characters[(int)id].character_height;

				// Collision sizes come from the model height by integer division: head and legs
				// 1/5, breast and hips 1/4. For example, height 170 gives 34, 42, 42 and 34.
				tbl_collision[0].size = char_size / 5;
				tbl_collision[1].size = char_size / 4;
				tbl_collision[2].size = char_size / 4;
				tbl_collision[3].size = char_size / 5;

				// モーション取得

				if(character.characters[(int)id].is_motion_edited){
					object obj = character.characters[(int)id].motions[0];
					ProjectCharacterMotion motion = (ProjectCharacterMotion)obj;
					MXView.CabinetMergeScore(character.characters[(int)id].handle, motion.handle);

					// 顔アニメーション取得

					if(character.characters[(int)id].animations.Count == 0){
						LoadMotionGetFaceAnimation(character.characters[(int)id].handle, motion.handle, id);
					}
					else{
						LoadMotionUpdateFaceNumber(character.characters[(int)id].handle, motion.handle, id);
					}
				}

				// 終了

				character.is_edited = true;
				this.is_edited = true;
				this.is_drawable = false;
			}catch(Exception err){
				Public.ShowError("ファイル「"+name+"」が開けませんでした。", err);
				return false;
			}
			return false;
		}

		/// <summary>
		/// Returns the face index in force at a frame of the given animation. The frame is turned
		/// into milliseconds (frame 45 is 1500 ms), and the keys are walked from the last backwards
		/// to the first one at or before that time. A key with number 0 or less, or no matching
		/// key, gives the slot's face_select.
		/// </summary>
		public int GetCharacterFaceFromFrame(ProjectCharacterID id, int animation_id, int animation_frame){
			object obj = character.characters[(int)id].animations[animation_id];
			ProjectCharacterAnimation animation = (ProjectCharacterAnimation)obj;
			for(int i=animation.face_keys.Count-1; i>=0; i--){
				ProjectCharacterFaceKey key = (ProjectCharacterFaceKey)animation.face_keys[i];
				if(key.time <= ((animation_frame*1000)/30) ){
					if(key.number <= 0){
						break;
					}
					return key.number - 1;
				}
			}
			return character.characters[(int)id].face_select;
		}

		/// <summary>
		/// Switches player 0 to one face: every face part of the model is turned off and then the
		/// chosen face is turned on with its texture. The texture buffers are fixed at 32*32 and
		/// 64*64 bytes, and the call's result is passed on as the data size.
		/// </summary>
		public void ChangeCharacterFaceParts(ProjectCharacterID id, int face){
			IntPtr handle = character.characters[(int)id].handle;

			// パーツON/OFF

			int cnt = character.characters[(int)id].parts[(int)(ProjectCharacterPartID.FACE)].Count;

			for(int i=0; i<cnt; i++){
				MXView.SetPlayControlChangePartsOff(0, MXView.CabinetGetFaceIndex(handle, i), false);
			}

			byte[] texbuf = new byte[32*32];
			int texbuf_size = texbuf.Length;
			byte[] strbuf = new byte[64*64];
			int strbuf_size = strbuf.Length;
			int result = MXView.CabinetGetFaceTexture(handle, face, texbuf, texbuf_size, strbuf, strbuf_size);
			int index = MXView.CabinetGetFaceIndex(handle, face);
			MXView.SetPlayControlChangePartsOn(0, index, texbuf, result, strbuf, false);
		}

		/// <summary>
		/// Sends the slot's selected body, hair, face and every selected accessory to player 0. The
		/// same two buffers are reused for each part; only the body call passes true as the last
		/// argument.
		/// </summary>
		public void ShowCharacterParts(ProjectCharacterID id){
			// 表示
			ProjectCharacterElem character = this.character.characters[(int)id];
			byte[] ba = new byte[(32*32)];
			byte[] bb = new byte[(64*64)];
			int index, result;

			index = MXView.CabinetGetBodyIndex(character.handle, character.body_select);
			result = MXView.CabinetGetBodyTexture(character.handle, character.body_select, ba, (32*32), bb, (64*64));
			MXView.SetPlayControlChangePartsOn(0, index, ba, result, bb, true);

			index = MXView.CabinetGetHairIndex(character.handle, character.hair_select);
			result = MXView.CabinetGetHairTexture(character.handle, character.hair_select, ba, (32*32), bb, (64*64));
			MXView.SetPlayControlChangePartsOn(0, index, ba, result, bb, false);

			index = MXView.CabinetGetFaceIndex(character.handle, character.face_select);
			result = MXView.CabinetGetFaceTexture(character.handle, character.face_select, ba, (32*32), bb, (64*64));
			MXView.SetPlayControlChangePartsOn(0, index, ba, result, bb, false);

			for(int i=0; i<character.acce_select.Count; i++){
				int id_acce = (int)character.acce_select [i];
				index = MXView.CabinetGetAccessoryIndex(character.handle, id_acce);
				result = MXView.CabinetGetAccessoryTexture(character.handle, id_acce, ba, (32*32), bb, (64*64));
				MXView.SetPlayControlChangePartsOn(0, index, ba, result, bb, false);
			}
		}

		/// <summary>
		/// With is_motion_only false, a motion also needs a preview that is ready (is_drawable).
		/// </summary>
		public bool IsCharacterMotionEnabled(ProjectCharacterID id, bool is_motion_only){
			if(is_motion_only == false){
				if(is_drawable == false){
					return false;
				}
			}
			return character.characters[(int)id].is_motion_edited;
		}

		/// <summary>
		/// Stand event label_ids are stored 1-based with 0 meaning none, so the result holds label
		/// indices with -1 for unset slots.
		/// </summary>
		public int[] GetCharacterStandMotionIndices(ProjectCharacterID id){
			int[] result = new int[PROJECT_EVENT_TOTAL];
			ProjectCharacterElem elem = character.characters[(int)id];
			for(int i=0; i<PROJECT_EVENT_TOTAL; i++){
				result[i] = elem.stand_events[i].label_id - 1;
			}
			return result;
		}

		public int[] GetCharacterStandMotionRates(ProjectCharacterID id){
			int[] result = new int[PROJECT_EVENT_TOTAL];
			ProjectCharacterElem elem = character.characters[(int)id];
			for(int i=0; i<PROJECT_EVENT_TOTAL; i++){
				result[i] = elem.stand_events[i].rate;
			}
			return result;
		}

		/// <summary>
		/// Only slot ONE is previewed. The player is created again, with a new screen size and
		/// cabinet, only when is_drawable is false. The settings after that block are sent every
		/// time, so each call resets collision display, skip mode, screen mode, parts and the two
		/// picture layers.
		/// </summary>
		public void InitializePreview(IntPtr handle, ProjectScreenModeID mode_id){
			const ProjectCharacterID id = ProjectCharacterID.ONE;
			bool is_motion = character.characters[(int)id].is_motion_edited;
			ProjectCharacterElem elem = character.characters[(int)id];


			// プレビュー前期化
			if(is_drawable == false){
				MXView.ReleasePlayer();
				MXView.CreatePlayer(handle);
				Size size = GetScreenModeSize(mode_id);
				PlayerLoadCabinetAndPreview(elem.handle, size.Width, size.Height, is_motion);
				is_drawable = true;
			}

			MXView.PlayerShowCabinetCollision((int)id, new int[1], 0, 0);
			MXView.SetPlayControlModeSkip(0, 0, 0);
			MXView.SetScreenMode(-1);
			ShowCharacterParts(id);
			MXView.SetPictureControl(0, 0, 0, false);
			MXView.SetPictureControl(1, 0, 0, false);
		}



		//
		// 画像 サブ関数
		//

		public static bool CheckPictureSize(Bitmap picture, string name){
			// Returns true to refuse the image. For example, 600x400 gets only a warning and is
			// accepted, while 1100x800 is refused. The width and height limits are checked
			// separately, so one side over the limit is enough.
			if(picture.Width > PICTURE_ERROR_SIZE || picture.Height > PICTURE_ERROR_SIZE){
				string mes = "画像ファイル「"+name+"」はサイズが大きいため、正常に再生できません。"
							+"読み込み可能な画像サイズは1024x1024までです。";
				Public.ShowError(mes, null);
				return true;
			}
			if(picture.Width > PICTURE_WARNING_SIZE || picture.Height > PICTURE_WARNING_SIZE){
				string mes = "画像ファイル「"+name+"」はサイズが大きいため、端末によっては、正常に再生できない場合があります。"
							+"推奨サイズは320x480です。";
				Public.ShowWarning(mes);
			}
			return false;
		}

		/// <summary>
		/// The return value only says the warning was shown. Nothing is removed from
		/// picture.pictures.
		/// </summary>
		public bool CheckPictureMaximum(){
			if(picture.pictures.Count > PICTURE_WARNING_COUNT){
				string mes = "指定された画像枚数が20枚を超えました。端末によっては、正常に再生できない場合があります。";
				Public.ShowWarning(mes);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns the decoded picture, or null when the extension is wrong, the size check refuses
		/// it, or decoding fails. Only the last two show a message.
		/// </summary>
		public static Bitmap LoadPicture(string name){
			// 画像ファイルか否か

			if(!Public.ConfirmExtension(name, new string[]{ ".bmp", ".jpg", ".png" }) ){
				return null;
			}

			// 画像ファイルの読み込み

			try{
				// A Bitmap built from a file path keeps that file open until the Bitmap is
				// disposed.
				Bitmap picture = new Bitmap(name);
				if(CheckPictureSize(picture, name)){
					return null;
				}
				return picture;
			}catch(Exception err){
				string mes = "ファイル「"+name+"」は サポートしている画像ファイル（BMP,PNG,JPG）ではありません。";
				Public.ShowError(mes, err);
			}
			return null;
		}



		//
		// タイトル背景 サブ関数
		//

		public void LoadTitle(string name){
			// A null or empty name returns at once, before the extension check and without a
			// message.
			if(string.IsNullOrEmpty(name))
				return;
			
			// 画像ファイルか否か

			if(!Public.ConfirmExtension(name, new string[]{ ".bmp", ".jpg", ".png" }) ){
				return;
			}

			// 画像ファイルの読み込み
			try{
				Bitmap image = new Bitmap(name);
				if(CheckPictureSize(image, name)){
					return;
				}

				// The title changes only after decoding and the size check both succeed, so a bad
				// file leaves the old title.
				picture.title.bitmap = image;
				picture.title.picture_name = name;
				picture.is_title_edited = true;
				this.is_edited = true;
				this.is_drawable = false;
			}catch(Exception err){
				string mes = "ファイル「"+name+"」は サポートしている画像ファイル（BMP,PNG,JPG）ではありません。";
				Public.ShowError(mes, err);
			}
		}



		//
		// 背景 サブ関数
		//

		public void LoadBackground(string name){
			// Same flow as LoadTitle, but the result goes into picture.bg.
			if(string.IsNullOrEmpty(name))
				return;
			
			// 画像ファイルか否か

			if( !Public.ConfirmExtension(name, new string[]{ ".bmp", ".jpg", ".png" } ) ){
				return;
			}

			// 画像ファイルの読み込み

			try{
				Bitmap image = new Bitmap(name);
				if(CheckPictureSize(image, name)){
					return;
				}

				// As with the title, the background changes only on success, and the preview is
				// marked for rebuild.
				picture.bg.bitmap = image;
				picture.bg.picture_name = name;
				picture.is_bg_edited = true;
				this.is_edited = true;
				this.is_drawable = false;
			}catch(Exception err){
				string mes = "ファイル「"+name+"」は サポートしている画像ファイル（BMP,PNG,JPG）ではありません。";
				Public.ShowError(mes, err);
			}
		}



		//
		// 効果音 サブ関数
		//

		public static string LoadEncryptedMp3(string name){
			// Copies the file to a random temp path and decrypts it there, so the source file is
			// never changed. The caller receives that path and is responsible for deleting it. If
			// decryption fails the copy is deleted here and an exception is thrown.
			string path_encrypt = System.IO.Path.GetTempPath() + System.IO.Path.GetRandomFileName();
			System.IO.File.Copy(name, path_encrypt, true);
			if(EXAudio.DecryptMp3(path_encrypt) != 0){
				System.IO.File.Delete(path_encrypt);
				throw new Exception("encrypt failed.");
			}
			return path_encrypt;
		}

		/// <summary>
		/// Fills effect with the file bytes and the MP3's channels, rate, bit rate and play time.
		/// It returns false for a wrong extension or any failure, showing a message only for the
		/// latter. Because effect is passed by ref, fields set before a failure stay changed.
		/// </summary>
		public static bool LoadSoundEffect(ref ProjectSoundEffect effect, string name, bool is_encrypted){
			string path_target = name;

			// 音声ファイルか否か

			if(!Public.ConfirmExtension(name, new string[]{ ".mp3", ".sound" } ) ){
				return false;
			}

			// 読み込み

			try{
				if(is_encrypted){
					// path_target becomes the decrypted temp copy. effect.sound_name still records
					// the original name.
					path_target = LoadEncryptedMp3(name);
				}

				// 効果音ファイルの読み込み

				FileStream fsr = new FileStream(path_target, FileMode.Open, FileAccess.Read);
				effect.sound_data = new byte[fsr.Length];
				effect.sound_name = name;
				int result = fsr.Read(effect.sound_data, 0, effect.sound_data.Length);
				fsr.Close();
				if(is_encrypted){
					System.IO.File.Delete(path_target);
				}

				// MP3デコード

				uint mp3_handle = EXAudio.OpenMp3(effect.sound_data, (uint)result);
				if(mp3_handle == 0){
					string mes = "ファイル「"+name+"」は サポートしている音声ファイル(MP3)ではありません。";
					Public.ShowError(mes, null);
					throw new Exception("load failed.");
				}

				effect.sound_info.channels = (int)EXAudio.GetMp3Channels(mp3_handle);
				effect.sound_info.sampling_rate = (int)EXAudio.GetMp3SamplingRate(mp3_handle);
				effect.sound_info.bit_rate = (int)EXAudio.GetMp3BitRate(mp3_handle);
				effect.sound_info.play_time = (int)EXAudio.GetMp3PlayTime(mp3_handle);
				effect.is_encrypted = is_encrypted;

				// 終了

				if(mp3_handle != 0){
					EXAudio.CloseMp3(mp3_handle);
				}

			}catch(Exception err){
				Public.ShowError("ファイル「"+name+"」が開けませんでした。", err);
				return false;
			}
			return true;
		}



		//
		// BGM サブ関数
		//

		public bool LoadBgm(string name, bool is_encrypted){
			// Returns false only for a wrong extension. Other failures show messages and still
			// return true, so the result does not mean success.
			string path_target = name;

			// 音声ファイルか否か

			if(!Public.ConfirmExtension(name, new string[]{ ".mp3", ".sound" } ) ){
				return false;
			}

			// 読み込み

			try{
				if(is_encrypted){
					path_target = LoadEncryptedMp3(name);
				}

				// The previous BGM bytes are kept so they can be put back if the new data does not
				// decode.
				byte[] old_data = sound.bgm_data;
				FileStream fsr = new FileStream(path_target, FileMode.Open, FileAccess.Read);
				sound.bgm_data = new byte[fsr.Length];
				fsr.Read(sound.bgm_data, 0, sound.bgm_data.Length);
				fsr.Close();
				if(is_encrypted){
					System.IO.File.Delete(path_target);
				}

				// CreateBgm fills bgm_time and bgm_info from the new bytes. On failure the old
				// bytes return, though bgm_info and bgm_time are not changed by the failed call.
				if(CreateBgm()==false){
					sound.bgm_data = old_data;
					string mes = "ファイル「"+name+"」は サポートしている音声ファイル(MP3)ではありません。";
					Public.ShowError(mes, null);
					throw new Exception("load failed.");
				}

				// 終了

				sound.is_bgm_encrypted = is_encrypted;
				sound.bgm_name = name;
				sound.is_edited = true;
				this.is_edited = true;
			}catch(Exception err){
				Public.ShowError("ファイル「"+name+"」が開けませんでした。", err);
			}
			return true;
		}

		/// <summary>
		/// Decodes nothing itself. It opens the MP3 to read its length and info, then closes it.
		/// bgm_time is half the 1 kHz decode length, halved the same way GetReadingTime halves
		/// wave_data. It returns false only when the data cannot be opened.
		/// </summary>
		private bool CreateBgm(){
			// データ生成

			uint mp3_handle = EXAudio.OpenMp3(sound.bgm_data, (uint)sound.bgm_data.Length);
			if(mp3_handle == 0){
				return false;
			}

			sound.bgm_time = EXAudio.Get1KHzMp3DecodeLength(mp3_handle)/2;
			sound.bgm_info.channels = (int)EXAudio.GetMp3Channels(mp3_handle);
			sound.bgm_info.sampling_rate = (int)EXAudio.GetMp3SamplingRate(mp3_handle);
			sound.bgm_info.bit_rate = (int)EXAudio.GetMp3BitRate(mp3_handle);
			sound.bgm_info.play_time = (int)EXAudio.GetMp3PlayTime(mp3_handle);
			EXAudio.CloseMp3(mp3_handle);

			return true;
		}



		//
		// 朗読 サブ関数
		//

		public bool LoadReading(string name, bool is_encrypted){
			// Loads the reading audio and rebuilds the timeline. The subtitle motion and picture
			// timelines are reset, and line timings are predicted again when text exists. Like
			// LoadBgm, it returns true except for a wrong extension.
			string path_target = name;

			// 音声ファイルか否か

			if(!Public.ConfirmExtension(name, new string[]{ ".mp3", ".sound" } ) ){
				return false;
			}

			// 読み込み

			try{
				if(is_encrypted){
					path_target = LoadEncryptedMp3(name);
				}

				// The old bytes are kept so a failed decode can restore them.
				byte[] old_data = reading.sound_data;
				FileStream fsr = new FileStream(path_target, FileMode.Open, FileAccess.Read);
				reading.sound_data = new byte[fsr.Length];
				fsr.Read(reading.sound_data, 0, reading.sound_data.Length);
				fsr.Close();

				// CreateReading allocates new wave_data and exist_data. A failure in OpenMp3
				// returns before either is replaced.
				if(CreateReading()==false){
					reading.sound_data = old_data;
					string mes = "ファイル「"+name+"」は サポートしている音声ファイル(MP3)ではありません。";
					Public.ShowError(mes, null);
					throw new Exception("load failed.");
				}

				// 朗読モーションを初期化

				subtitle.motions.Clear();
				InitializeSubtitlePicture();

				// すでにテロップを読み込んでいる場合
				if( this.subtitle.is_edited == true ){
					// exist_data from CreateReading is all zero, so the borders must be built
					// before PredictSubtitleTime can place any line.
					CreateReadingBorder(setting.space_border, setting.noise_border);
					PredictSubtitleTime();
				}

				// 終了

				reading.is_encrypted = is_encrypted;
				reading.sound_name = name;
				reading.is_edited = true;
				this.is_edited = true;
			}catch(Exception err){
				Public.ShowError("ファイル「"+name+"」が開けませんでした。", err);
			}

			// The decrypted temp copy is deleted here, after success or failure, rather than right
			// after reading as LoadBgm does.
			if( is_encrypted == true && path_target != name && System.IO.File.Exists(path_target) == true ){
				System.IO.File.Delete(path_target);
			}
			return true;
		}

		/// <summary>
		/// Decodes the MP3 at 1 kHz into signed bytes in wave_data and allocates exist_data with
		/// one entry per GetReadingTime step. exist_data is all zero until CreateReadingBorder
		/// fills it.
		/// </summary>
		private bool CreateReading(){
			// データ生成
			uint mp3_handle = EXAudio.OpenMp3(reading.sound_data, (uint)reading.sound_data.Length);
			if(mp3_handle == 0){
				return false;
			}

			reading.wave_data = new sbyte[EXAudio.Get1KHzMp3DecodeLength(mp3_handle)];
			EXAudio.Decode1KHzMp3(mp3_handle, reading.wave_data, (uint)reading.wave_data.Length);

			reading.sound_info.channels = (int)EXAudio.GetMp3Channels(mp3_handle);
			reading.sound_info.sampling_rate = (int)EXAudio.GetMp3SamplingRate(mp3_handle);
			reading.sound_info.bit_rate = (int)EXAudio.GetMp3BitRate(mp3_handle);
			reading.sound_info.play_time = (int)EXAudio.GetMp3PlayTime(mp3_handle);
			EXAudio.CloseMp3(mp3_handle);

			reading.exist_data = new byte[GetReadingTime()];

			return true;
		}



		//
		// プロジェクトサブ
		//

		public static Size GetScreenModeSize(ProjectScreenModeID id){
			// UNKNOWN falls back to 320x480. Other ids index tbl_screen_mode_size, where 0 is
			// 384x512 and 1 is 320x480, so TOTAL or any larger value is out of range.
			if(id == ProjectScreenModeID.UNKNOWN){
				return new Size(320, 480);
			}
			return tbl_screen_mode_size[(int)id];
		}
		
		/// <summary>
		/// Returns "" while no reading is loaded, even if sound_name holds a value.
		/// </summary>
		public string GetReadingName(){
			if(reading.is_edited==false){
				return "";
			}
			return reading.sound_name;
		}

		/// <summary>
		/// Every subtitle line time and every exist_data index is measured in these steps: half the
		/// length of wave_data. It is 0 before any reading is decoded.
		/// </summary>
		public UInt32 GetReadingTime(){
			if(reading.wave_data != null){
				return (UInt32)(reading.wave_data.Length / 2);
			}
			return 0;
		}

		/// <summary>
		/// Maps a saved parts_name back to its enum value. An unknown name gives NONE (-1), and
		/// using that as a list index throws while loading.
		/// </summary>
		private ProjectCharacterPartID GetCharacterPartId(string line){
			for(int i=0; i<tbl_character_parts_name.Length; i++){
				if(line == tbl_character_parts_name[i]){
					return (ProjectCharacterPartID)i;
				}
			}
			return ProjectCharacterPartID.NONE;
		}

		/// <summary>
		/// Same mapping for event parts. An unknown name gives NONE (-1).
		/// </summary>
		private ProjectEventParts GetCharacterEventParts(string line){
			for(int i=0; i<tbl_character_event_parts_name.Length; i++){
				if(line == tbl_character_event_parts_name[i]){
					return (ProjectEventParts)i;
				}
			}
			return ProjectEventParts.NONE;
		}



		//
		// プロジェクト読み込み サブ関数
		//

		private byte[] LoadStreamData(MemoryStream data, StreamPos pos){
			// Length 0 gives null, matching how StreamWriteData writes a null array. The bounds
			// check adds in ulong so a huge offset plus length cannot wrap around and pass.
			if(pos.length == 0){
				return null;
			}

			if((ulong)pos.offset + (ulong)pos.length > (ulong)data.Length){
				throw new Exception("invalid resource position.");
			}

			byte[] ret = new byte[pos.length];
			data.Seek(pos.offset, SeekOrigin.Begin);
			data.Read(ret, 0, (int)pos.length);
			return ret;
		}

		/// <summary>
		/// Reads setting.xml in document order. Nested elements rely on state set by the element
		/// before them. PictureElem uses target. CharacterElem moves set_character forward.
		/// Collisions, face keys and events use the counters set by their parent elements. Changing
		/// the save order would break loading. With is_reading_set, only Setting borders, Reading
		/// and Subtitle are taken in.
		/// </summary>
		private void LoadProjectSetting(XmlReader reader, MemoryStream data, FormProgress progress, bool is_reading_set){
			// 読み込み状態変数の初期化
			string target = "Unknown";
			// target tracks which picture container is open and target2 which event container. The
			// counters start at -1 so that the first increment gives index 0.
			string target2 = "Unknown";
			int set_animation = -1;
			int set_character = -1;
			int set_collision = -1;
			int set_collision_bone = -1;
			int set_event = -1;
			int set_stand_event = -1;
			ProjectCharacterPartID set_parts_id = ProjectCharacterPartID.NONE;
			ProjectEventParts set_events_id = ProjectEventParts.NONE;

			// 画像リストを初期化
			subtitle.pictures.Clear();

			// ノード読み込み
			while(reader.Read()){
				// Reading stops at the closing root element, so anything after it in the stream is
				// ignored.
				if(reader.NodeType == XmlNodeType.EndElement){
					if(reader.LocalName == "YomiCharaLinerProject"){
						break;
					}
				}
				if(reader.NodeType == XmlNodeType.Element){
					if(reader.LocalName=="YomiCharaLinerProject" && is_reading_set==false ){
						if(reader.MoveToAttribute("version")){
							setting.version = reader.Value;
						}
						reader.MoveToElement();
					}

					else if(reader.LocalName=="ScreenMode" && is_reading_set==false ){
						if(reader.MoveToAttribute("mode_id")){
							screen_mode.mode_id = (ProjectScreenModeID)int.Parse(reader.Value);
						}
						if(reader.MoveToAttribute("is_edited")){
							screen_mode.is_edited = bool.Parse(reader.Value);
						}
						reader.MoveToElement();
					}

					else if(reader.LocalName=="Setting"){
						// The borders are read even in reading-set mode, because the reading data
						// taken in later was timed with them.
						if(reader.MoveToAttribute("space_border")){
							setting.space_border = (uint)int.Parse(reader.Value);
						}
						if(reader.MoveToAttribute("noise_border")){
							setting.noise_border = (uint)int.Parse(reader.Value);
						}
						if(reader.MoveToAttribute("project_title") && is_reading_set==false ){
							setting.project_title = reader.Value;
						}
						if(reader.MoveToAttribute("project_creator") && is_reading_set==false ){
							setting.project_creator = reader.Value;
						}
						if(reader.MoveToAttribute("project_version") && is_reading_set==false ){
							setting.project_version = reader.Value;
						}
						reader.MoveToElement();
					}

					else if(reader.LocalName=="SettingCamera" && is_reading_set==false ){
						if(reader.MoveToAttribute("position_x")){
							setting.camera.position.x = float.Parse(reader.Value);
						}
						if(reader.MoveToAttribute("position_y")){
							setting.camera.position.y = float.Parse(reader.Value);
						}
						if(reader.MoveToAttribute("position_z")){
							setting.camera.position.z = float.Parse(reader.Value);
						}
						if(reader.MoveToAttribute("rotation_x")){
							setting.camera.rotation.x = float.Parse(reader.Value);
						}
						if(reader.MoveToAttribute("rotation_y")){
							setting.camera.rotation.y = float.Parse(reader.Value);
						}
						if(reader.MoveToAttribute("rotation_z")){
							setting.camera.rotation.z = float.Parse(reader.Value);
						}
						reader.MoveToElement();
					}

					else if(reader.LocalName=="Picture" && is_reading_set==false ){
						if(reader.MoveToAttribute("is_title_edited")){
							picture.is_title_edited = bool.Parse(reader.Value);
						}
						if(reader.MoveToAttribute("is_bg_edited")){
							picture.is_bg_edited = bool.Parse(reader.Value);
						}
						reader.MoveToElement();
					}

					else if(reader.LocalName=="PictureTitle" && is_reading_set==false ){
						// PictureTitle, PictureBg and PicturePictures only set target. The
						// PictureElem elements inside them are routed by it.
						target = reader.LocalName;
						reader.MoveToElement();
					}

					else if(reader.LocalName=="PictureBg" && is_reading_set==false ){
						target = reader.LocalName;
						reader.MoveToElement();
					}

					else if(reader.LocalName=="PicturePictures" && is_reading_set==false ){
						target = reader.LocalName;
						reader.MoveToElement();
					}

					else if(reader.LocalName=="PictureElem" && is_reading_set==false ){
						ProjectPictureElem elem = new ProjectPictureElem();

						if(reader.MoveToAttribute("bitmap")){
							StreamPos pos = ParseStreamPos(reader.Value);
							if( pos.length > 0 ){
								byte[] ba = LoadStreamData(data, pos);
								// The Bitmap is built over a MemoryStream that stays open, which
								// an Image made from a stream needs for its lifetime.
								elem.bitmap = new Bitmap(new MemoryStream(ba));
							}
						}
						if(reader.MoveToAttribute("picture_name")){
							elem.picture_name = reader.Value;
						}

						// A PictureElem read while target is still "Unknown" is built and then
						// dropped.
						if(target=="PictureTitle"){
							picture.title = elem;
						}
						else if(target=="PictureBg"){
							picture.bg = elem;
						}
						else if(target=="PicturePictures"){
							picture.pictures.Add(elem);
						}

						reader.MoveToElement();
					}

					else if(reader.LocalName=="Sound" && is_reading_set==false ){
						progress.SetProgress(3);

						if(reader.MoveToAttribute("bgm_data")){
							StreamPos pos = ParseStreamPos(reader.Value);
							if( pos.length > 0 ){
								sound.bgm_data = LoadStreamData(data, pos);
								// bgm_time and bgm_info are not saved, so CreateBgm works them out
								// again from the loaded bytes.
								CreateBgm();
							}
						}
						if(reader.MoveToAttribute("bgm_name")){
							sound.bgm_name = reader.Value;
						}
						if(reader.MoveToAttribute("reading_volume")){
							sound.reading_volume = int.Parse(reader.Value);
						}
						if(reader.MoveToAttribute("bgm_volume")){
							sound.bgm_volume = int.Parse(reader.Value);
						}
						if(reader.MoveToAttribute("is_edited")){
							sound.is_edited = bool.Parse(reader.Value);
						}
					}

					else if(reader.LocalName=="SoundEffect" && is_reading_set==false ){
						ProjectSoundEffect effect = new ProjectSoundEffect();

						if(reader.MoveToAttribute("sound_data")){
							// A zero length gives null sound_data, and the play time lookup below
							// is then skipped.
							effect.sound_data = LoadStreamData(data, ParseStreamPos(reader.Value) );
						}
						if(reader.MoveToAttribute("sound_name")){
							effect.sound_name = reader.Value;
						}
						// The play time is not saved; it is read again from the data, as CreateBgm does for the BGM.
						if(effect.sound_data != null){
							uint mp3_handle = EXAudio.OpenMp3(effect.sound_data, (uint)effect.sound_data.Length);
							effect.sound_info.play_time = (int)EXAudio.GetMp3PlayTime(mp3_handle);
							EXAudio.CloseMp3(mp3_handle);
						}

						sound.effects.Add(effect);
					}

					else if(reader.LocalName=="Reading"){
						progress.SetProgress(4);

						// CreateReading rebuilds wave_data and an all-zero exist_data.
						// CreateReadingBorder is not called here, so exist_data stays zero after
						// loading.
						if(reader.MoveToAttribute("sound_data")){
							StreamPos pos = ParseStreamPos(reader.Value);
							if( pos.length > 0 ){
								reading.sound_data = LoadStreamData(data, pos);
								CreateReading();
							}
						}
						if(reader.MoveToAttribute("sound_name")){
							reading.sound_name = reader.Value;
						}
						if(reader.MoveToAttribute("is_edited")){
							reading.is_edited = bool.Parse(reader.Value);
						}
					}

					else if(reader.LocalName=="Subtitle"){
						progress.SetProgress(5);

						if(reader.MoveToAttribute("text_name")){
							subtitle.text_name = reader.Value;
						}
						if(reader.MoveToAttribute("is_edited")){
							subtitle.is_edited = bool.Parse(reader.Value);
						}
						// Lines are cleared when the Subtitle element opens. The SubtitleLine
						// elements written inside it then build the list from scratch.
						subtitle.lines.Clear();
					}

					else if(reader.LocalName=="SubtitlePicture" && is_reading_set==false ){
						ProjectSubtitlePicture picture = new ProjectSubtitlePicture();
						if(reader.MoveToAttribute("picture_id")){
							picture.picture_id = int.Parse(reader.Value);
						}
						if(reader.MoveToAttribute("top_time")){
							picture.top_time = UInt32.Parse(reader.Value);
						}
						if(reader.MoveToAttribute("end_time")){
							picture.end_time = UInt32.Parse(reader.Value);
						}
						subtitle.pictures.Add(picture);
					}

					else if(reader.LocalName=="SubtitleMotion" && is_reading_set==false ){
						ProjectSubtitleMotion motion = new ProjectSubtitleMotion();
						if(reader.MoveToAttribute("motion_id")){
							motion.motion_id = int.Parse(reader.Value);
						}
						if(reader.MoveToAttribute("top_time")){
							motion.top_time = UInt32.Parse(reader.Value);
						}
						subtitle.motions.Add(motion);
					}

					else if(reader.LocalName=="SubtitleLine"){
						ProjectSubtitleLine line = new ProjectSubtitleLine();
						if(reader.MoveToAttribute("line")){
							line.line = reader.Value;
						}
						if(reader.MoveToAttribute("reader_id")){
							line.reader_id = (ProjectReaderID)int.Parse(reader.Value);
						}
						if(reader.MoveToAttribute("top_time")){
							line.top_time = UInt32.Parse(reader.Value);
						}
						if(reader.MoveToAttribute("end_time")){
							line.end_time = UInt32.Parse(reader.Value);
						}
						if(reader.MoveToAttribute("predict_time")){
							line.predict_time = UInt32.Parse(reader.Value);
						}
						subtitle.lines.Add(line);
					}

					else if(reader.LocalName=="Character" && is_reading_set==false ){
						progress.SetProgress(6);

						if(reader.MoveToAttribute("count")){
							int count = int.Parse(reader.Value);
							// count must be between 0 and the number of slots (2), since
							// CharacterElem elements index characters directly.
							if(count < 0 || count > character.characters.Length){
								throw new Exception("invalid character count.");
							}
							character.count = count;
						}
						if(reader.MoveToAttribute("is_edited")){
							character.is_edited = bool.Parse(reader.Value);
						}
					}

					else if(reader.LocalName=="CharacterElem" && is_reading_set==false ){
						// Each CharacterElem moves to the next slot and restarts the stand event
						// and animation counters. Child elements that follow write into this slot.
						set_character++;
						set_stand_event = -1;
						set_animation = -1;

						if(reader.MoveToAttribute("model_name")){
							character.characters[set_character].model_name = reader.Value;
						}
						if(reader.MoveToAttribute("ccr_data")){
							StreamPos pos = ParseStreamPos(reader.Value);
							if( pos.length > 0 ){
								character.characters[set_character].ccr_data = LoadStreamData(data, pos);
							}
						}
						if(reader.MoveToAttribute("model_data")){
							StreamPos pos = ParseStreamPos(reader.Value);
							if( pos.length > 0 ){
								byte[] ba = LoadStreamData(data, pos);
								// The model cabinet is loaded from the saved MXO bytes without the
								// checks LoadCharacter makes.
								IntPtr handle = MXView.LoadCabinetFromMemory(ba, ba.Length);

								character.characters[set_character].model_data = ba;
								character.characters[set_character].handle = handle;
							}
						}
						if(reader.MoveToAttribute("position_x")){
							character.characters[set_character].position.x = float.Parse(reader.Value);
						}
						if(reader.MoveToAttribute("position_y")){
							character.characters[set_character].position.y = float.Parse(reader.Value);
						}
						if(reader.MoveToAttribute("position_z")){
							character.characters[set_character].position.z = float.Parse(reader.Value);
						}
						if(reader.MoveToAttribute("rotation_x")){
							character.characters[set_character].rotation.x = float.Parse(reader.Value);
						}
						if(reader.MoveToAttribute("rotation_y")){
							character.characters[set_character].rotation.y = float.Parse(reader.Value);
						}
						if(reader.MoveToAttribute("rotation_z")){
							character.characters[set_character].rotation.z = float.Parse(reader.Value);
						}
						if(reader.MoveToAttribute("scaling_x")){
							character.characters[set_character].scaling.x = float.Parse(reader.Value);
						}
						if(reader.MoveToAttribute("scaling_y")){
							character.characters[set_character].scaling.y = float.Parse(reader.Value);
						}
						if(reader.MoveToAttribute("scaling_z")){
							character.characters[set_character].scaling.z = float.Parse(reader.Value);
						}
						if(reader.MoveToAttribute("character_height")){
							character.characters[set_character].character_height = int.Parse(reader.Value);
						}
						if(reader.MoveToAttribute("body_select")){
							character.characters[set_character].body_select = int.Parse(reader.Value);
						}
						if(reader.MoveToAttribute("hair_select")){
							character.characters[set_character].hair_select = int.Parse(reader.Value);
						}
						if(reader.MoveToAttribute("face_select")){
							character.characters[set_character].face_select = int.Parse(reader.Value);
						}
						if(reader.MoveToAttribute("acce_select")){
							// The indices are appended to acce_select as written by
							// SaveProjectCharacter, comma separated.
							string[] buf = reader.Value.Split(',');
							for(int i=0; i<buf.Length; i++){
								character.characters[set_character].acce_select.Add(int.Parse(buf[i]));
							}
						}
						if(reader.MoveToAttribute("is_motion_edited")){
							character.characters[set_character].is_motion_edited = bool.Parse(reader.Value);
						}
					}

					else if(reader.LocalName=="CharacterMotions" && is_reading_set==false ){
						progress.SetProgress(7);

						// Only motions[0] is read and stored back, matching the single motion
						// entry every slot has.
						object obj = character.characters[set_character].motions[0];
						ProjectCharacterMotion motion = (ProjectCharacterMotion)obj;
						if(reader.MoveToAttribute("motion_name")){
							motion.motion_name = reader.Value;
						}
						if(reader.MoveToAttribute("is_preset")){
							motion.is_preset = bool.Parse(reader.Value);
						}
						if(reader.MoveToAttribute("motion_data")){
							StreamPos pos = ParseStreamPos(reader.Value);
							if( pos.length > 0 ){
								motion.motion_data = LoadStreamData(data, pos);
								motion.handle = MXView.LoadCabinetFromMemory(motion.motion_data, motion.motion_data.Length);

								IntPtr handle = character.characters[set_character].handle;
								// The merge depends on character.is_edited, which the Character
								// element sets before any CharacterElem.
								if(character.is_edited){
									MXView.CabinetMergeScore(handle, motion.handle);
								}
							}
						}
						character.characters[set_character].motions[0] = motion;
					}

					else if(reader.LocalName=="CharacterCollisions" && is_reading_set==false ){
						// Each CharacterCollisions moves to the next collision region and
						// allocates its bone array with the saved count. The CharacterCollision
						// elements then fill it in order.
						set_collision++;
						set_collision_bone = -1;

						int count = 0;
						ProjectCharacterCollision[] tbl_collision = character.characters[set_character].collisions;
						if(reader.MoveToAttribute("size")){
							tbl_collision[set_collision].size = int.Parse(reader.Value);
						}
						if(reader.MoveToAttribute("count")){
							count = int.Parse(reader.Value);
						}
						tbl_collision[set_collision].bones = new BaseBoneID[count];
					}

					else if(reader.LocalName=="CharacterCollision" && is_reading_set==false ){
						ProjectCharacterCollision[] tbl_collision = character.characters[set_character].collisions;
						BaseBoneID[] bones = tbl_collision[set_collision].bones;

						set_collision_bone++;
						if(reader.MoveToAttribute("bone")){
							bones[set_collision_bone] = (BaseBoneID)(int.Parse(reader.Value));
						}
					}

					else if(reader.LocalName=="CharacterAnimations" && is_reading_set==false ){
						progress.SetProgress(8);

						ProjectCharacterAnimation animation = new ProjectCharacterAnimation();
						// The animation is appended and set_animation points at it. Its face_keys
						// list is shared with the stored copy, so the Add for each
						// CharacterFaceKey reaches the list.
						set_animation++;
						if(reader.MoveToAttribute("name")){
							animation.name = reader.Value;
						}
						animation.face_keys = new ArrayList();
						character.characters[set_character].animations.Add(animation);
					}

					else if(reader.LocalName=="CharacterFaceKey" && is_reading_set==false ){
						ProjectCharacterFaceKey key = new ProjectCharacterFaceKey();
						if(reader.MoveToAttribute("name")){
							key.name = reader.Value;
						}
						if(reader.MoveToAttribute("time")){
							key.time = int.Parse(reader.Value);
						}
						if(reader.MoveToAttribute("number")){
							key.number = int.Parse(reader.Value);
						}
						object obj = character.characters[set_character].animations[set_animation];
						ProjectCharacterAnimation animation = (ProjectCharacterAnimation)obj;
						animation.face_keys.Add(key);
					}
					
					else if(reader.LocalName=="CharacterParts" && is_reading_set==false ){
						progress.SetProgress(9);

						// set_parts_id starts at NONE so a CharacterParts element without
						// parts_name makes its parts fail on the index rather than land in the
						// wrong list.
						set_parts_id = ProjectCharacterPartID.NONE;
						if(reader.MoveToAttribute("parts_name")){
							set_parts_id = GetCharacterPartId(reader.Value);
						}
					}

					else if(reader.LocalName=="CharacterPart" && is_reading_set==false ){
						ProjectCharacterPart part = new ProjectCharacterPart();
						if(reader.MoveToAttribute("icon_image")){
							StreamPos pos = ParseStreamPos(reader.Value);
							if( pos.length > 0 ){
								byte[] ba = LoadStreamData(data, pos);
								part.icon_image = new Bitmap(new MemoryStream(ba));
							}
						}
						if(reader.MoveToAttribute("icon_name")){
							part.icon_name = reader.Value;
						}
						if(reader.MoveToAttribute("part_name")){
							part.part_name = reader.Value;
						}

						// With set_parts_id NONE the index is -1 and this throws. LoadProject
						// catches that and reports a failed load.
						character.characters[set_character].parts[(int)set_parts_id].Add(part);
					}

					else if(reader.LocalName=="CharacterEventsReadingV" && is_reading_set==false ){
						target2 = reader.LocalName;
						reader.MoveToElement();
					}

					else if(reader.LocalName=="CharacterEventsReadingN" && is_reading_set==false ){
						target2 = reader.LocalName;
						reader.MoveToElement();
					}

					else if(reader.LocalName=="CharacterEventsStand" && is_reading_set==false ){
						target2 = reader.LocalName;
						reader.MoveToElement();
					}

					else if(reader.LocalName=="CharacterEvents" && is_reading_set==false ){
						target2 = reader.LocalName;
						reader.MoveToElement();
					}

					else if(reader.LocalName=="CharacterEventParts" && is_reading_set==false ){
						set_events_id = ProjectEventParts.NONE;
						// set_event restarts for each part, so the next five CharacterEvent
						// elements overwrite events[part][0..4] in order.
						set_event = -1;
						if(reader.MoveToAttribute("parts_name")){
							set_events_id = GetCharacterEventParts(reader.Value);
						}
					}

					else if(reader.LocalName=="CharacterEvent" && is_reading_set==false ){
						ProjectCharacterEvent elem = new ProjectCharacterEvent();
						if(reader.MoveToAttribute("label_id")){
							elem.label_id = int.Parse(reader.Value);
						}
						if(reader.MoveToAttribute("se_id")){
							elem.se_id = int.Parse(reader.Value);
						}
						if(reader.MoveToAttribute("rate")){
							elem.rate = int.Parse(reader.Value);
						}

						// Routes each event by the last container opened: part events and stand
						// events fill slots in order, and the two reading events are single
						// values.
						if(target2=="CharacterEvents"){
							character.characters[set_character].events[(int)set_events_id][++set_event] = elem;
						}else if(target2=="CharacterEventsReadingV"){
							character.characters[set_character].reading_event_v = elem;
						}else if(target2=="CharacterEventsReadingN"){
							character.characters[set_character].reading_event_n = elem;
						}else if(target2=="CharacterEventsStand"){
							character.characters[set_character].stand_events[++set_stand_event] = elem;
						}
					}
				}
			}
			reader.Close();
		}

		/// <summary>
		/// Opens a project zip with Shift_JIS entry names, extracts setting.xml and resource.dat
		/// into memory and reads them through LoadProjectSetting. With is_reading_set, only the
		/// borders, reading audio and subtitle text are taken, and the picture and motion timelines
		/// are reset to fit them. It returns false for a wrong extension or any exception. Fields
		/// already set before an exception keep their new values.
		/// </summary>
		public bool LoadProject(string name, bool is_reading_set){
			// プロジェクトファイルか否か
			string msg1, msg2;
			if( is_reading_set == false ){
				msg1 = "作品ファイルの読み込み";
				msg2 = "作品ファイルを読み込んでいます。";
			}
			else{
				msg1 = "朗読セットの読み込み";
				msg2 = "作品ファイルから朗読データを取り出しています。";
			}

			if( !Public.ConfirmExtension(name, new string[]{ ".ycproj" }) ){
				return false;
			}

			// 読み込み

			try{
				// The progress bar has 9 steps. Steps 0 to 2 are set here and LoadProjectSetting
				// sets 3 to 9 as it meets the sections.
				using (FormProgress progress = new FormProgress(msg1, msg2, 9)) {
					progress.SetProgress(0);

					using (ZipFile zip = Ionic.Zip.ZipFile.Read(name, new ReadOptions { Encoding = Encoding.GetEncoding("shift_jis") })) {
						MemoryStream ms_setting = new MemoryStream();
						zip["setting.xml"].Extract(ms_setting);
						progress.SetProgress(1);

						XmlReaderSettings settings_cr = new XmlReaderSettings();
						settings_cr.ConformanceLevel = ConformanceLevel.Document;
						// The extracted stream is left at its end, so it is rewound before the XML
						// reader is built over it.
						ms_setting.Seek(0, SeekOrigin.Begin);
						XmlReader reader_cr = XmlReader.Create(ms_setting, settings_cr);

						MemoryStream ms_resource = new MemoryStream();
						zip["resource.dat"].Extract(ms_resource);
						progress.SetProgress(2);

						LoadProjectSetting(reader_cr, ms_resource, progress, is_reading_set);

						// In reading-set mode the timelines are rebuilt as empty, because their
						// times belong to another project's layout.
						if( is_reading_set == true ){
							subtitle.pictures.Clear();
						}
						if( is_reading_set == true ){
							subtitle.motions.Clear();
						}
						if( is_reading_set == true ){
							InitializeSubtitlePicture();
						}
					}
				}
				if( is_reading_set == false ){
					// Only a full load adopts the file as the project path. A reading-set load
					// keeps the current project name.
					setting.project_name = name;
				}
			}catch(Exception err){
				Public.ShowError("ファイル「"+name+"」が開けませんでした。", err);
				return false;
			}
			return true;
		}



		//
		// プロジェクト保存 サブ関数
		//

		public void XmlWrite<Type>(XmlWriter writer, string attr, Type value){
			// A null value becomes an empty attribute, and anything else uses ToString(). Floats
			// written this way and read back with float.Parse both use the current culture.
			if(value == null){
				writer.WriteAttributeString(attr, "");
			}
			else{
				writer.WriteAttributeString(attr, value.ToString());
			}
		}

		/// <summary>
		/// Writes three attributes with _x, _y and _z suffixes, the names LoadProjectSetting reads
		/// back.
		/// </summary>
		public void XmlWriteVector3D(XmlWriter writer, string attr, Vector3D value){
			writer.WriteAttributeString(attr+"_x", value.x.ToString());
			writer.WriteAttributeString(attr+"_y", value.y.ToString());
			writer.WriteAttributeString(attr+"_z", value.z.ToString());
		}

		/// <summary>
		/// Writes the "offset,length" text that ParseStreamPos reads back.
		/// </summary>
		public void XmlWriteStreamPos(XmlWriter writer, string attr, StreamPos value){
			XmlWrite(writer, attr, (value.offset + "," + value.length));
		}

		/// <summary>
		/// se_time is not written, so loaded events always have se_time 0.
		/// </summary>
		public void SaveProjectCharacterEvent(XmlWriter writer, Stream data, ProjectCharacterEvent ev){
			writer.WriteStartElement("CharacterEvent");
			XmlWrite(writer, "label_id", ev.label_id);
			XmlWrite(writer, "se_id", ev.se_id);
			XmlWrite(writer, "rate", ev.rate);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes count slots. Child elements come in the order collisions, motions, animations,
		/// parts, reading V, reading N, stand events, part events, and LoadProjectSetting's
		/// counters need that order. Blobs go to data in the same pass: CCR, model, motion, then
		/// part icons.
		/// </summary>
		public void SaveProjectCharacter(XmlWriter writer, Stream data){
			writer.WriteStartElement("Character");
			XmlWrite(writer, "count", character.count);
			XmlWrite(writer, "is_edited", character.is_edited);

			for(int i=0; i<character.count; i++){
				writer.WriteStartElement("CharacterElem");
				ProjectCharacterElem elem = character.characters[i];

				XmlWrite(writer, "model_name", elem.model_name);
				XmlWrite(writer, "character_height", elem.character_height);
				XmlWrite(writer, "body_select", elem.body_select);
				XmlWrite(writer, "hair_select", elem.hair_select);
				XmlWrite(writer, "face_select", elem.face_select);
				XmlWrite(writer, "is_motion_edited", elem.is_motion_edited);
				// The attribute is left out when no accessory is shown, and the loader then adds
				// nothing.
				if(elem.acce_select.Count > 0){
					string acce_buf = "";
					for(int j=0; j<elem.acce_select.Count; j++){
						if(j != 0){
							acce_buf += ",";
						}
						acce_buf += (int)elem.acce_select[j];
					}
					XmlWrite(writer, "acce_select", acce_buf);
				}
				XmlWriteVector3D(writer, "position", elem.position);
				XmlWriteVector3D(writer, "rotation", elem.rotation);
				XmlWriteVector3D(writer, "scaling", elem.scaling);
				XmlWriteStreamPos(writer, "ccr_data", StreamWriteData(data, elem.ccr_data));
				XmlWriteStreamPos(writer, "model_data", StreamWriteData(data, elem.model_data));

				for(int j=0; j<elem.collisions.Length; j++){
					writer.WriteStartElement("CharacterCollisions");
					XmlWrite(writer, "size", elem.collisions[j].size);
					// count is written before the bones so the loader can allocate the bone array
					// first.
					XmlWrite(writer, "count", elem.collisions[j].bones.Length);
					for(int k=0; k<elem.collisions[j].bones.Length; k++){
						writer.WriteStartElement("CharacterCollision");
						XmlWrite(writer, "bone", (int)elem.collisions[j].bones[k]);
						writer.WriteEndElement();
					}
					writer.WriteEndElement();
				}
				for(int j=0; j<elem.motions.Count; j++){
					writer.WriteStartElement("CharacterMotions");
					ProjectCharacterMotion motion = (ProjectCharacterMotion)elem.motions[j];
					XmlWrite(writer, "motion_name", motion.motion_name);
					XmlWrite(writer, "is_preset", motion.is_preset);
					XmlWriteStreamPos(writer, "motion_data", StreamWriteData(data, motion.motion_data));
					writer.WriteEndElement();
				}
				for(int j=0; j<elem.animations.Count; j++){
					writer.WriteStartElement("CharacterAnimations");
					ProjectCharacterAnimation animation = (ProjectCharacterAnimation)elem.animations[j];
					XmlWrite(writer, "name", animation.name);
					for(int k=0; k<animation.face_keys.Count; k++){
						ProjectCharacterFaceKey key = (ProjectCharacterFaceKey)animation.face_keys[k];
						writer.WriteStartElement("CharacterFaceKey");
						// Face key times are saved as relative milliseconds and numbers with the
						// +1 offset, as stored.
						XmlWrite(writer, "time", key.time);
						XmlWrite(writer, "number", key.number);
						XmlWrite(writer, "name", key.name);
						writer.WriteEndElement();
					}
					writer.WriteEndElement();
				}
				for(int j=0; j<(int)ProjectCharacterPartID.TOTAL; j++){
					writer.WriteStartElement("CharacterParts");
					XmlWrite(writer, "parts_name", tbl_character_parts_name[j]);
					for(int k=0; k<elem.parts[j].Count; k++){
						writer.WriteStartElement("CharacterPart");
						ProjectCharacterPart part = (ProjectCharacterPart)elem.parts[j][k];
						XmlWrite(writer, "icon_name", part.icon_name);
						XmlWrite(writer, "part_name", part.part_name);
						// Icons are saved as BMP through StreamWriteImage, whatever their source
						// format.
						XmlWriteStreamPos(writer, "icon_image", StreamWriteImage(data, part.icon_image));
						writer.WriteEndElement();
					}
					writer.WriteEndElement();
				}

				// The container elements are the only thing telling the loader which event list a
				// CharacterEvent belongs to.
				writer.WriteStartElement("CharacterEventsReadingV");
				SaveProjectCharacterEvent(writer, data, elem.reading_event_v);
				writer.WriteEndElement();

				writer.WriteStartElement("CharacterEventsReadingN");
				SaveProjectCharacterEvent(writer, data, elem.reading_event_n);
				writer.WriteEndElement();

				writer.WriteStartElement("CharacterEventsStand");
				for(int j=0; j<PROJECT_EVENT_TOTAL; j++){
					SaveProjectCharacterEvent(writer, data, elem.stand_events[j]);
				}
				writer.WriteEndElement();

				writer.WriteStartElement("CharacterEvents");
				for(int j=0; j<(int)ProjectEventParts.TOTAL; j++){
					writer.WriteStartElement("CharacterEventParts");
					// parts_name comes from tbl_character_event_parts_name, so each of the four
					// groups maps back to its ProjectEventParts index.
					XmlWrite(writer, "parts_name", tbl_character_event_parts_name[j]);
					for(int k=0; k<PROJECT_EVENT_TOTAL; k++){
						ProjectCharacterEvent ev = (ProjectCharacterEvent)elem.events[j][k];
						SaveProjectCharacterEvent(writer, data, ev);
					}
					writer.WriteEndElement();
				}
				writer.WriteEndElement();

				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes subtitle attributes, then lines, pictures and motions. The loader clears lines
		/// when it meets the Subtitle element, so the lines must stay nested after its attributes.
		/// </summary>
		public void SaveProjectSubtitle(XmlWriter writer, Stream data){
			writer.WriteStartElement("Subtitle");
			XmlWrite(writer, "text_name", subtitle.text_name);
			XmlWrite(writer, "is_edited", subtitle.is_edited);

			for(int i=0; i<subtitle.lines.Count; i++){
				writer.WriteStartElement("SubtitleLine");
				ProjectSubtitleLine line = (ProjectSubtitleLine)subtitle.lines[i];
				XmlWrite(writer, "line", line.line);
				XmlWrite(writer, "reader_id", (int)line.reader_id);
				XmlWrite(writer, "top_time", line.top_time);
				XmlWrite(writer, "end_time", line.end_time);
				XmlWrite(writer, "predict_time", line.predict_time);
				writer.WriteEndElement();
			}

			for(int i=0; i<subtitle.pictures.Count; i++){
				writer.WriteStartElement("SubtitlePicture");
				ProjectSubtitlePicture picture = (ProjectSubtitlePicture)subtitle.pictures[i];
				XmlWrite(writer, "picture_id", picture.picture_id);
				XmlWrite(writer, "top_time", picture.top_time);
				XmlWrite(writer, "end_time", picture.end_time);
				writer.WriteEndElement();
			}

			for(int i=0; i<subtitle.motions.Count; i++){
				writer.WriteStartElement("SubtitleMotion");
				ProjectSubtitleMotion motion = (ProjectSubtitleMotion)subtitle.motions[i];
				XmlWrite(writer, "motion_id", motion.motion_id);
				XmlWrite(writer, "top_time", motion.top_time);
				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Only the compressed sound bytes are stored. wave_data is rebuilt from them on load.
		/// </summary>
		public void SaveProjectReading(XmlWriter writer, Stream data){
			writer.WriteStartElement("Reading");
			XmlWriteStreamPos(writer, "sound_data", StreamWriteData(data, reading.sound_data));
			XmlWrite(writer, "sound_name", reading.sound_name);
			XmlWrite(writer, "is_edited", reading.is_edited);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Effects keep only their bytes and names. The play time is recalculated when they are
		/// loaded.
		/// </summary>
		public void SaveProjectSound(XmlWriter writer, Stream data){
			writer.WriteStartElement("Sound");
			XmlWriteStreamPos(writer, "bgm_data", StreamWriteData(data, sound.bgm_data));
			XmlWrite(writer, "bgm_name", sound.bgm_name);
			XmlWrite(writer, "reading_volume", sound.reading_volume);
			XmlWrite(writer, "bgm_volume", sound.bgm_volume);
			XmlWrite(writer, "is_edited", sound.is_edited);

			for(int i=0; i<sound.effects.Count; i++){
				ProjectSoundEffect effect = (ProjectSoundEffect)sound.effects[i];
				writer.WriteStartElement("SoundEffect");
				XmlWriteStreamPos(writer, "sound_data", StreamWriteData(data, effect.sound_data));
				XmlWrite(writer, "sound_name", effect.sound_name);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Each picture goes to data as BMP. picture_data is not written.
		/// </summary>
		public void SaveProjectPictureElem(XmlWriter writer, Stream data, ProjectPictureElem elem){
			writer.WriteStartElement("PictureElem");
			XmlWriteStreamPos(writer, "bitmap", StreamWriteImage(data, elem.bitmap));
			XmlWrite(writer, "picture_name", elem.picture_name);
			writer.WriteEndElement();
		}

		/// <summary>
		/// The three containers let the loader send each PictureElem to title, background or the
		/// picture list.
		/// </summary>
		public void SaveProjectPicture(XmlWriter writer, Stream data){
			writer.WriteStartElement("Picture");

			XmlWrite(writer, "is_title_edited", picture.is_title_edited);
			XmlWrite(writer, "is_bg_edited", picture.is_bg_edited);

			writer.WriteStartElement("PictureTitle");
			SaveProjectPictureElem(writer, data, picture.title);
			writer.WriteEndElement();

			writer.WriteStartElement("PictureBg");
			SaveProjectPictureElem(writer, data, picture.bg);
			writer.WriteEndElement();

			writer.WriteStartElement("PicturePictures");
			for(int i=0; i<picture.pictures.Count; i++){
				ProjectPictureElem elem = (ProjectPictureElem)picture.pictures[i];
				SaveProjectPictureElem(writer, data, elem);
			}
			writer.WriteEndElement();

			writer.WriteEndElement();
		}

		/// <summary>
		/// SettingCamera is nested inside Setting. edit_pos and edit_rot are not saved.
		/// </summary>
		public void SaveProjectSetting(XmlWriter writer, Stream data){
			writer.WriteStartElement("Setting");
			XmlWrite(writer, "space_border", setting.space_border);
			XmlWrite(writer, "noise_border", setting.noise_border);
			XmlWrite(writer, "project_title", setting.project_title);
			XmlWrite(writer, "project_creator", setting.project_creator);
			XmlWrite(writer, "project_version", setting.project_version);

			writer.WriteStartElement("SettingCamera");
			XmlWriteVector3D(writer, "position", setting.camera.position);
			XmlWriteVector3D(writer, "rotation", setting.camera.rotation);
			writer.WriteEndElement();
			writer.WriteEndElement();
		}

		/// <summary>
		/// Only the screen mode is written here. The root element and its version attribute come
		/// from SaveProject.
		/// </summary>
		public void SaveProjectHeader(XmlWriter writer, Stream data){
			writer.WriteStartElement("ScreenMode");
			XmlWrite(writer, "mode_id", (int)screen_mode.mode_id);
			XmlWrite(writer, "is_edited", screen_mode.is_edited);
			writer.WriteEndElement();
		}



		//
		// プロジェクト保存 メインルーチン
		//

		public void SaveProject(string name){
			// 初期化
			string msg1 = "作品ファイルの保存";
			// XML goes to memory while binary blobs go to a temp .dat file, and each Save* call
			// records blob offsets in its attributes. Both are then zipped into a second temp
			// file, which is copied over the target, so the target is replaced only once the zip
			// is complete. The temp files are deleted whether or not saving succeeded.
			string msg2 = "作品ファイルに保存しています。";

			string path_temp1 = System.IO.Path.GetTempPath() + System.IO.Path.GetRandomFileName() + ".dat";
			string path_temp2 = System.IO.Path.GetTempPath() + System.IO.Path.GetRandomFileName() + ".ycproj";

			// ファイル保存処理
			FileStream fs_dat = null;
			try{
				using( FormProgress progress = new FormProgress(msg1, msg2, 5) ){
					progress.SetProgress(0);

					// 作品ファイル作成
					XmlWriterSettings settings = new XmlWriterSettings();
					MemoryStream ms_xml = new MemoryStream();
					fs_dat = new FileStream(path_temp1, FileMode.Create );
					settings.ConformanceLevel = ConformanceLevel.Document;
					settings.Indent = true;
					XmlWriter writer = XmlWriter.Create(ms_xml, settings);

					writer.WriteStartDocument();
					writer.WriteStartElement("YomiCharaLinerProject");
					writer.WriteAttributeString("version", "0.8.0");
					progress.SetProgress(1);

					// ヘッダまとめ
					SaveProjectHeader(writer, fs_dat);
					SaveProjectSetting(writer, fs_dat);
					SaveProjectPicture(writer, fs_dat);
					SaveProjectSound(writer, fs_dat);
					SaveProjectReading(writer, fs_dat);
					progress.SetProgress(2);

					SaveProjectSubtitle(writer, fs_dat);
					SaveProjectCharacter(writer, fs_dat);

					// ＸＭＬ書き込み
					writer.WriteEndElement();
					writer.WriteEndDocument();
					writer.Close();
					// Both streams are rewound so the zip entries read them from the start.
					ms_xml.Seek(0, SeekOrigin.Begin);
					fs_dat.Seek(0, SeekOrigin.Begin);

					progress.SetProgress(3);

					// ＺＩＰ圧縮処理
					using( ZipFile zip = new ZipFile(System.Text.Encoding.GetEncoding("shift_jis")) ){
						zip.AddEntry("setting.xml", ms_xml);
						zip.AddEntry("resource.dat", fs_dat);

						progress.SetProgress(4);

						// ファイルへ保存
						FileStream fs = new FileStream(path_temp2, FileMode.Create);
						zip.Save(fs);
						fs.Close();

						progress.SetProgress(5);

						// 最終的な保存先へファイルを移動
						System.IO.File.Copy(path_temp2, name, true);
					}
				}
				// The project path and clean state are updated only after the copy, so a failed
				// save leaves is_edited as it was.
				setting.project_name = name;
				is_edited = false;
			}catch(Exception err){
				Public.ShowError("作品ファイル「"+name+"」の保存に失敗しました。", err);
			}

			// ファイル破棄
			if(fs_dat != null){
				fs_dat.Close();
			}
			if(System.IO.File.Exists(path_temp1)){
				System.IO.File.Delete(path_temp1);
			}
			if(System.IO.File.Exists(path_temp2)){
				System.IO.File.Delete(path_temp2);
			}
		}

		/// <summary>
		/// The three conversions differ only in the option flags they pass to MXCC.ConvertMxpToMxr.
		/// </summary>
		public void ConvertMxpToMxr(string src_name, string dst_name){
			int options = MXCC.OPTION_MXP_FORMAT_PC_RUNTIME | MXCC.OPTION_MXP_CONFIG_DRM;
			MXCC.ConvertMxpToMxr(src_name, dst_name, options);
		}

		public void ConvertMxpToMxra(string src_name, string dst_name){
			int options = MXCC.OPTION_MXP_FORMAT_ANDROID_BPP32 | MXCC.OPTION_MXP_CONFIG_PELNOTEC;
			MXCC.ConvertMxpToMxr(src_name, dst_name, options);
		}

		public void ConvertMxpToMxri(string src_name, string dst_name){
			int options = MXCC.OPTION_MXP_FORMAT_IPHONE_BPP32 | MXCC.OPTION_MXP_CONFIG_PELNOTEC;
			MXCC.ConvertMxpToMxr(src_name, dst_name, options);
		}



		//
		// 作品エクスポート サブ関数
		//

		public static int GetSplitTextPosition(ProjectScreenModeID mode_id){
			// Gives the wrap width passed to CreateSplitText: 24 for W384xH512, 20 for W320xH480
			// and for any other id.
			switch(mode_id){
			case ProjectScreenModeID.W320xH480:	return 20;
			case ProjectScreenModeID.W384xH512:	return 24;
			}
			return 20;
		}

		/// <summary>
		/// Wraps each subtitle line with Public.StringHyphenationSplit and records which wrapped
		/// rows belong to it, as [top_line, end_line), together with its times. For example, lines
		/// that wrap into 2 and 3 rows give ranges (0,2) and (2,5).
		/// </summary>
		public SplitText CreateSplitText(int width){
			SplitText ret = new SplitText();
			ret.strings = new ArrayList();
			ret.timings = new ArrayList();

			for(int i=0, top_line=0; i<subtitle.lines.Count; i++){
				ProjectSubtitleLine line = (ProjectSubtitleLine)subtitle.lines[i];
				SplitTextTiming timing = new SplitTextTiming();
				string[] hyphenated = Public.StringHyphenationSplit(line.line, width);

				// シングルクォーテーションが現れたら重ねて一文字記載
				for(int j=0; j<hyphenated.Length; j++){
					for(int k=0; k<hyphenated[j].Length; k++){
						k = hyphenated[j].IndexOf("'", k);
						if(k < 0){
							break;
						}
						hyphenated[j] = hyphenated[j].Insert(k, "'");
						k++;
					}
				}

				timing.top_line = top_line;
				top_line += hyphenated.Length;
				timing.end_line = top_line;
				timing.top_time = (int)line.top_time;
				timing.end_time = (int)line.end_time;

				ret.strings.AddRange(hyphenated);
				ret.timings.Add(timing);
			}

			return ret;
		}

		/// <summary>
		/// Builds two streams: a fixed-order info record and a data blob addressed by offset and
		/// length pairs. The sections are written back to back with no tags, so their order and the
		/// counts in WriteMXViewHeader must agree. GetBuffer hands over the underlying arrays,
		/// which can be longer than the data written.
		/// </summary>
		public void ExportMxp(string name, ProjectScreenModeID mode_id){
			SplitText split_text = CreateSplitText( GetSplitTextPosition(mode_id) );

			MemoryStream ms_mxoinfo = new MemoryStream();
			MemoryStream ms_opvdata = new MemoryStream();

			// レソースをMXPエディタ用に書き出す

			BinaryWriter bw_info = new BinaryWriter(ms_mxoinfo);
			WriteMXViewHeader(bw_info, ms_opvdata, mode_id, split_text);
			WriteMXViewPicture(bw_info, ms_opvdata, mode_id);
			WriteMXViewSound(bw_info, ms_opvdata);
			WriteMXViewReading(bw_info, ms_opvdata);
			WriteMXViewSubtitle(bw_info, ms_opvdata);
			WriteMXViewBackground(bw_info, ms_opvdata);
			WriteMXViewAnimation(bw_info, ms_opvdata);
			WriteMXViewCharacter(bw_info, ms_opvdata);
			WriteMXViewEvent(bw_info, ms_opvdata);
			WriteMXViewMotion(bw_info, ms_opvdata);
			WriteMXViewFace(bw_info, ms_opvdata);
			WriteMXViewCollision(bw_info, ms_opvdata);
			WriteMXViewText(bw_info, ms_opvdata, split_text);
			WriteMXViewTiming(bw_info, ms_opvdata, split_text);

			// A non-zero result from NovelExportMxp is reported as a failed export.
			if(MXView.NovelExportMxp(name, ms_mxoinfo.GetBuffer(), ms_opvdata.GetBuffer()) != 0){
				Public.ShowError("投稿ファイル「" + name + "」の書き出しに失敗しました。", null);
			}
		}



		//
		// 作品エクスポート 情報取得 サブ関数
		//

		public int[] GetSoundReferences(){
			// Counts, for each sound effect, how many part events of slot 0 use it. se_id is
			// 1-based with 0 meaning none. Stand events are not counted.
			int[] array = new int[sound.effects.Count];

			ProjectCharacterElem elem = character.characters[0];
			for(int i=0; i<elem.events.Length; i++){
				for(int j=0; j<elem.events[i].Count; j++){
					ProjectCharacterEvent ev = (ProjectCharacterEvent)elem.events[i][j];
					if(ev.se_id > 0){
						array[ev.se_id-1]++;
					}
				}
			}

			return array;
		}
		
		/// <summary>
		/// Number of effects used at least once. WriteMXViewSound writes exactly these.
		/// </summary>
		public int GetSoundReferencesTotal(){
			int[] array = GetSoundReferences();
			int count = 0;

			for(int i=0; i<array.Length; i++){
				if(array[i] > 0){
					count++;
				}
			}

			return count;
		}

		/// <summary>
		/// Gives each used effect a compact index in original order and -1 to unused ones. For
		/// example, counts [2, 0, 1] give [0, -1, 1].
		/// </summary>
		public int[] GetSoundReferencesIndices(){
			int[] array = GetSoundReferences();
			int count = 0;

			for(int i=0; i<array.Length; i++){
				if(array[i] > 0){
					array[i] = count++;
				}
				else{
					array[i] = -1;
				}
			}

			return array;
		}

		/// <summary>
		/// Counts how often each picture appears on the subtitle picture timeline. Entries with
		/// picture_id -1 are skipped.
		/// </summary>
		public int[] GetPictureReferences(){
			int[] array = new int[picture.pictures.Count];

			for(int i=0; i<subtitle.pictures.Count; i++){
				ProjectSubtitlePicture pic = (ProjectSubtitlePicture)subtitle.pictures[i];
				if(pic.picture_id >= 0){
					array[pic.picture_id]++;
				}
			}

			return array;
		}
		
		/// <summary>
		/// Number of pictures used at least once, matching the ones WriteMXViewPicture writes after
		/// the fixed images.
		/// </summary>
		public int GetPictureReferencesTotal(){
			int[] array = GetPictureReferences();
			int count = 0;

			for(int i=0; i<array.Length; i++){
				if(array[i] > 0){
					count++;
				}
			}

			return count;
		}

		/// <summary>
		/// Compact indices for used pictures, with -1 for unused ones, in the same way as
		/// GetSoundReferencesIndices.
		/// </summary>
		public int[] GetPictureReferencesIndices(){
			int[] array = GetPictureReferences();
			int count = 0;

			for(int i=0; i<array.Length; i++){
				if(array[i] > 0){
					array[i] = count++;
				}
				else{
					array[i] = -1;
				}
			}

			return array;
		}



		//
		// 作品エクスポート 書き出し サブ関数
		//

		public void WriteStreamPos(BinaryWriter bw_info, StreamPos pos){
			// Every blob reference in the info stream is two 32-bit values, offset then length.
			bw_info.Write((int)pos.offset);
			bw_info.Write((int)pos.length);
		}

		public void WriteMXViewHeader(BinaryWriter bw_info, MemoryStream ms_data, ProjectScreenModeID mode_id, SplitText split_text){
			// Each count here must match the number of records a later WriteMXView* section
			// writes.
			int elem_num_menu = tbl_menu_name.Length;
			// The extra 2 are the background and title that WriteMXViewPicture writes after the
			// menu images.
			int elem_num_picture = GetPictureReferencesTotal() + 2;
			int elem_num_sound = GetSoundReferencesTotal();
			int elem_num_line = subtitle.lines.Count;
			int elem_num_picturemotion = subtitle.pictures.Count;
			int elem_num_motion = subtitle.motions.Count;
			int elem_num_character = character.count;
			// 25 per character: 5 stand events plus 4 parts of 5 events, as WriteMXViewEvent
			// writes them.
			int elem_num_event = 25 * character.count;
			// Label count comes from slot ONE's motion, the same list WriteMXViewMotion writes.
			int elem_num_label = GetCabinetLabelList(ProjectCharacterID.ONE).Count;
			int elem_num_facemotion = 0;
			int elem_num_point = 0;
			int elem_num_text = split_text.strings.Count;
			int elem_num_timing = split_text.timings.Count;
			Size screen_size = GetScreenModeSize(mode_id);
			Vector3D org_pos = setting.camera.position;

			ProjectCharacterElem elem = character.characters[(int)ProjectCharacterID.ONE];
			// The face key total matches WriteMXViewFace, and the bone total matches
			// WriteMXViewCollision, both taken from slot ONE.
			for(int i=0; i<elem.animations.Count; i++){
				ProjectCharacterAnimation animation = (ProjectCharacterAnimation)elem.animations[i];
				elem_num_facemotion += animation.face_keys.Count;
			}
			for(int i=0; i<elem.collisions.Length; i++){
				elem_num_point += elem.collisions[i].bones.Length;
			}

			bw_info.Write(elem_num_menu);
			bw_info.Write(elem_num_picture);
			bw_info.Write(elem_num_sound);

			bw_info.Write(1);

			bw_info.Write(elem_num_line);
			bw_info.Write(elem_num_picturemotion);
			bw_info.Write(elem_num_motion);
			bw_info.Write(elem_num_character);
			bw_info.Write(elem_num_event);
			bw_info.Write(elem_num_label);
			bw_info.Write(elem_num_facemotion);
			bw_info.Write(elem_num_point);
			bw_info.Write(elem_num_text);
			bw_info.Write(elem_num_timing);

			bw_info.Write(4);
			bw_info.Write(2);
			bw_info.Write(screen_size.Width);
			bw_info.Write(screen_size.Height);
			bw_info.Write(org_pos.x);
			bw_info.Write(org_pos.y);
			bw_info.Write(org_pos.z);

			string bgm_name = System.IO.Path.GetFileNameWithoutExtension(sound.bgm_name);//ファイル拡張子は無しで返す(viewerがMP3を使うため)
			this.WriteStreamPos(bw_info, StreamWriteData(ms_data, sound.bgm_data));
			this.WriteStreamPos(bw_info, StreamWriteString(ms_data, bgm_name));
			// bgm_time is whatever CreateBgm last worked out. It stays 0 when no BGM was decoded.
			bw_info.Write((int)this.sound.bgm_time);
			bw_info.Write(sound.reading_volume);
			bw_info.Write(sound.bgm_volume);
		}

		/// <summary>
		/// Writes one picture: the palette as BGRA bytes (or an empty reference), the raw pixel
		/// rows, the name without its extension, then width, height, bits per pixel and the two
		/// flags as ints. The pixel bytes are copied as the bitmap stores them, with no format
		/// conversion.
		/// </summary>
		public void WriteMXViewPictureElem(BinaryWriter bw_info, MemoryStream ms_data, Bitmap bitmap, string name, bool is_inside_fit, bool is_front){
			// 画像情報の書き出し

			if(bitmap.Palette.Entries.Length > 0){
				byte[] pal = new byte[bitmap.Palette.Entries.Length*4];
				for(int i=0; i<bitmap.Palette.Entries.Length; i++){
					pal[i*4 + 0] = bitmap.Palette.Entries[i].B;
					pal[i*4 + 1] = bitmap.Palette.Entries[i].G;
					pal[i*4 + 2] = bitmap.Palette.Entries[i].R;
					pal[i*4 + 3] = bitmap.Palette.Entries[i].A;
				}
				WriteStreamPos(bw_info, StreamWriteData(ms_data, pal));
			}
			else{
				WriteStreamPos(bw_info, StreamWriteData(ms_data, null));
			}

			Rectangle rect = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
			int bpp = 0;
			BitmapData bitmap_data = bitmap.LockBits(rect, System.Drawing.Imaging.ImageLockMode.ReadOnly, bitmap.PixelFormat);
			// Math.Abs covers bitmaps whose stride is negative.
			byte[] ba = new byte[bitmap_data.Height * Math.Abs(bitmap_data.Stride)];
			Marshal.Copy(bitmap_data.Scan0, ba, 0, ba.Length);
			bitmap.UnlockBits(bitmap_data);

			// With a positive stride the rows are top-down, so they are reversed into bottom-up
			// order. In a 3-row image, row 0 goes to row 2. A negative stride is copied as it is.
			if(bitmap_data.Stride >= 0){
				byte[] ba2 = new byte[ba.Length];
				for(int i=0; i<bitmap_data.Height; i++){
					int top = Math.Abs(bitmap_data.Stride) * i;
					int end = Math.Abs(bitmap_data.Stride) * (bitmap_data.Height - 1 - i);
					Array.Copy(ba, top, ba2, end, Math.Abs(bitmap_data.Stride));
				}
				ba = ba2;
			}

			WriteStreamPos(bw_info, StreamWriteData(ms_data, ba));
			WriteStreamPos(bw_info, StreamWriteString(ms_data, System.IO.Path.GetFileNameWithoutExtension(name) ) );

			// Formats not listed here leave bpp at 0.
			if(bitmap.PixelFormat == System.Drawing.Imaging.PixelFormat.Format1bppIndexed){
				bpp = 1;
			}
			else if(bitmap.PixelFormat == System.Drawing.Imaging.PixelFormat.Format4bppIndexed){
				bpp = 4;
			}
			else if(bitmap.PixelFormat == System.Drawing.Imaging.PixelFormat.Format8bppIndexed){
				bpp = 8;
			}
			else if(bitmap.PixelFormat == System.Drawing.Imaging.PixelFormat.Format16bppGrayScale){
				bpp = 16;
			}
			else if(bitmap.PixelFormat == System.Drawing.Imaging.PixelFormat.Format16bppRgb555){
				bpp = 16;
			}
			else if(bitmap.PixelFormat == System.Drawing.Imaging.PixelFormat.Format16bppRgb565){
				bpp = 16;
			}
			else if(bitmap.PixelFormat == System.Drawing.Imaging.PixelFormat.Format16bppArgb1555){
				bpp = 16;
			}
			else if(bitmap.PixelFormat == System.Drawing.Imaging.PixelFormat.Format24bppRgb){
				bpp = 24;
			}
			else if(bitmap.PixelFormat == System.Drawing.Imaging.PixelFormat.Format32bppRgb){
				bpp = 32;
			}
			else if(bitmap.PixelFormat == System.Drawing.Imaging.PixelFormat.Format32bppArgb){
				bpp = 32;
			}
			else if(bitmap.PixelFormat == System.Drawing.Imaging.PixelFormat.Format32bppPArgb){
				bpp = 32;
			}
			else if(bitmap.PixelFormat == System.Drawing.Imaging.PixelFormat.Format48bppRgb){
				bpp = 48;
			}
			else if(bitmap.PixelFormat == System.Drawing.Imaging.PixelFormat.Format64bppArgb){
				bpp = 64;
			}
			else if(bitmap.PixelFormat == System.Drawing.Imaging.PixelFormat.Format64bppPArgb){
				bpp = 64;
			}

			bw_info.Write(bitmap.Width);
			bw_info.Write(bitmap.Height);
			bw_info.Write(bpp);
			bw_info.Write(is_inside_fit ? 1 : 0);
			bw_info.Write(is_front ? 1 : 0);
		}

		/// <summary>
		/// Writes the fixed menu images for the screen mode, then the background, the title and
		/// each picture the timeline uses. This is the count WriteMXViewHeader gave. A mode other
		/// than the two known ones uses an empty prefix for resource names.
		/// </summary>
		public void WriteMXViewPicture(BinaryWriter bw_info, MemoryStream ms_data, ProjectScreenModeID mode_id){
			Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
			string resolution = "";
			if(mode_id == ProjectScreenModeID.W384xH512){
				resolution = "w384.";
			}
			else if(mode_id == ProjectScreenModeID.W320xH480){
				resolution = "w320.";
			}

			// 固定素材
			for(int i=0; i<tbl_menu_name.Length; i++){
				string name = "SoundNovelLiner.resource." + resolution + tbl_menu_name[i];
				Bitmap bitmap = new Bitmap(asm.GetManifestResourceStream(name));

				name = System.IO.Path.GetFileNameWithoutExtension(tbl_menu_name[i]);
				WriteMXViewPictureElem(bw_info, ms_data, bitmap, name, false, true);
			}

			// 画像
			string bg_name = picture.bg.picture_name;
			string title_name = picture.title.picture_name;
			WriteMXViewPictureElem(bw_info, ms_data, picture.bg.bitmap, bg_name, false, false);
			WriteMXViewPictureElem(bw_info, ms_data, picture.title.bitmap, title_name, true, true);

			int[] array = GetPictureReferences();
			for(int i=0; i<picture.pictures.Count; i++){
				if(array[i]==0){
					continue;
				}
				ProjectPictureElem elem = (ProjectPictureElem)picture.pictures[i];
				WriteMXViewPictureElem(bw_info, ms_data, elem.bitmap, elem.picture_name, false, false);
			}
		}

		/// <summary>
		/// Writes only the effects that are used, in order, so their positions match the compact
		/// indices from GetSoundReferencesIndices.
		/// </summary>
		public void WriteMXViewSound(BinaryWriter bw_info, MemoryStream ms_data){
			// 効果音
			int[] array = GetSoundReferences();
			for(int i=0; i<sound.effects.Count; i++){
				if(array[i]==0){
					continue;
				}
				ProjectSoundEffect elem = (ProjectSoundEffect)sound.effects[i];
				string se_name = System.IO.Path.GetFileNameWithoutExtension(elem.sound_name);//ファイル拡張子は無しで返す(viewerがMP3を使うため)

				WriteStreamPos(bw_info, StreamWriteData(ms_data, elem.sound_data));
				WriteStreamPos(bw_info, StreamWriteString(ms_data, se_name));
				bw_info.Write(elem.sound_info.play_time);
			}
		}

		/// <summary>
		/// The reading length is written in GetReadingTime steps.
		/// </summary>
		public void WriteMXViewReading(BinaryWriter bw_info, MemoryStream ms_data){
			// 朗読
			string reading_name = System.IO.Path.GetFileNameWithoutExtension(reading.sound_name);
			WriteStreamPos(bw_info, StreamWriteData(ms_data, reading.sound_data));
			WriteStreamPos(bw_info, StreamWriteString(ms_data, reading_name));
			bw_info.Write(reading.wave_data.Length / 2);
			bw_info.Write(0);
		}

		/// <summary>
		/// Writes each subtitle line as Shift_JIS text with its times and reader.
		/// </summary>
		public void WriteMXViewSubtitle(BinaryWriter bw_info, MemoryStream ms_data){
			// テロップ
			for(int i=0; i<subtitle.lines.Count; i++){
				ProjectSubtitleLine line = (ProjectSubtitleLine)subtitle.lines[i];
				WriteStreamPos(bw_info, StreamWriteString(ms_data, line.line));
				bw_info.Write((int)line.top_time);
				bw_info.Write((int)line.end_time);
				bw_info.Write((int)line.reader_id);
			}
		}

		/// <summary>
		/// Each timeline entry is written with the previous and current picture as compact index +
		/// 1, so 0 means none. For example, ids [-1, 2, 2], with picture 2 mapped to 0, give (0,0),
		/// (0,1), (1,1).
		/// </summary>
		public void WriteMXViewBackground(BinaryWriter bw_info, MemoryStream ms_data){
			int[] pic_indices = GetPictureReferencesIndices();
			int prev = -1;

			for(int i=0; i<subtitle.pictures.Count; i++){
				ProjectSubtitlePicture pic = (ProjectSubtitlePicture)subtitle.pictures[i];
				int prev_index = (prev < 0) ? -1 : pic_indices[prev];
				int curr_index = (pic.picture_id < 0) ? -1 : pic_indices[pic.picture_id];
				bw_info.Write(1 + prev_index);
				bw_info.Write(1 + curr_index);
				bw_info.Write((int)pic.top_time);
				bw_info.Write((int)pic.end_time);
				prev = pic.picture_id;
			}
		}

		/// <summary>
		/// Subtitle motion times are milliseconds and are turned into frames here, so 2000 ms
		/// starts at frame 60. The end adds the label's length in frames.
		/// </summary>
		public void WriteMXViewAnimation(BinaryWriter bw_info, MemoryStream ms_data){
			ArrayList list = GetCabinetLabelList(ProjectCharacterID.ONE);
			for(int i=0; i<subtitle.motions.Count; i++){
				ProjectSubtitleMotion motion = (ProjectSubtitleMotion)subtitle.motions[i];
				LabelInfo info = (LabelInfo)list[motion.motion_id];
				bw_info.Write(motion.motion_id);
				bw_info.Write((int)(motion.top_time * 30) / 1000);
				bw_info.Write((int)(motion.top_time * 30) / 1000 + info.end - info.top);
			}
		}

		/// <summary>
		/// The native handles are written as 32-bit ints. Accessory indices go to the data blob as
		/// 4-byte little-endian values.
		/// </summary>
		public void WriteMXViewCharacter(BinaryWriter bw_info, MemoryStream ms_data){
			for(int i=0; i<character.count; i++){
				ProjectCharacterElem elem = character.characters[i];
				ProjectCharacterMotion motion = (ProjectCharacterMotion)elem.motions[0];

				bw_info.Write((int)elem.handle);
				bw_info.Write((int)motion.handle);
				bw_info.Write(elem.body_select);
				bw_info.Write(elem.hair_select);
				bw_info.Write(elem.face_select);

				byte[] work = new byte[elem.acce_select.Count*4];
				for(int j=0; j<elem.acce_select.Count; j++){
					work[j*4] = (byte)((int)elem.acce_select[j] & 0xFF);
					work[j*4+1] = (byte)(((int)elem.acce_select[j] >> 8) & 0xFF);
					work[j*4+2] = (byte)(((int)elem.acce_select[j] >> 16) & 0xFF);
					work[j*4+3] = (byte)(((int)elem.acce_select[j] >> 24) & 0xFF);
				}
				WriteStreamPos(bw_info, StreamWriteData(ms_data, work));

				// Reading event label ids are written 0-based, so 0 (none) becomes -1.
				bw_info.Write(elem.reading_event_v.label_id-1);
				bw_info.Write(elem.reading_event_n.label_id-1);
				bw_info.Write(elem.position.x);
				bw_info.Write(elem.position.y);
				bw_info.Write(elem.position.z);
				bw_info.Write(elem.rotation.x);
				bw_info.Write(elem.rotation.y);
				bw_info.Write(elem.rotation.z);
				bw_info.Write(elem.scaling.x);
				bw_info.Write(elem.scaling.y);
				bw_info.Write(elem.scaling.z);
			}
		}

		/// <summary>
		/// Stand events carry no sound: UInt32.MaxValue is written where part events write their
		/// sound index. Part events map se_id through the compact indices, so 0 becomes -1 and a
		/// used effect gets its position among the written sounds.
		/// </summary>
		public void WriteMXViewEvent(BinaryWriter bw_info, MemoryStream ms_data){
			int[] se_num = GetSoundReferencesIndices();

			for(int i=0; i<character.count; i++){
				ProjectCharacterElem elem = character.characters[i];
				for(int j=0; j<elem.stand_events.Length; j++){
					ProjectCharacterEvent ev = elem.stand_events[j];
					bw_info.Write((uint)(ev.label_id-1));
					bw_info.Write(UInt32.MaxValue);
					bw_info.Write((uint)ev.se_time);
					bw_info.Write((uint)ev.rate);
				}
				for(int j=0; j<elem.events.Length; j++){
					ArrayList events = elem.events[j];
					for(int k=0; k<events.Count; k++){
						ProjectCharacterEvent ev = (ProjectCharacterEvent)events[k];
						int se_no = (ev.se_id == 0) ? -1 : se_num[ev.se_id-1];
						bw_info.Write((uint)(ev.label_id-1));
						bw_info.Write((uint)se_no);
						bw_info.Write((uint)ev.se_time);
						bw_info.Write((uint)ev.rate);
					}
				}
			}
		}

		/// <summary>
		/// Label frames are written in label order, the order motion_id and label_id refer to.
		/// </summary>
		public void WriteMXViewMotion(BinaryWriter bw_info, MemoryStream ms_data){
			ArrayList list = GetCabinetLabelList(ProjectCharacterID.ONE);
			for(int i=0; i<list.Count; i++){
				LabelInfo info = (LabelInfo)list[i];
				bw_info.Write((uint)info.top);
				bw_info.Write((uint)info.end);
			}
		}

		/// <summary>
		/// Each face key becomes an absolute frame: label top plus milliseconds × 30 / 1000. A key
		/// at 500 ms in a label starting at frame 30 is written as frame 45. A face number below 1
		/// writes face_select.
		/// </summary>
		public void WriteMXViewFace(BinaryWriter bw_info, MemoryStream ms_data){
			ProjectCharacterElem elem = character.characters[0];
			for(int i=0; i<elem.animations.Count; i++){
				ProjectCharacterAnimation animation = (ProjectCharacterAnimation)elem.animations[i];
				ArrayList list = GetCabinetLabelList(ProjectCharacterID.ONE);
				for(int j=0; j<animation.face_keys.Count; j++){
					ProjectCharacterFaceKey key = (ProjectCharacterFaceKey)animation.face_keys[j];
					int num = (key.number < 1) ? elem.face_select : key.number - 1;
					LabelInfo info = (LabelInfo)list[i];
					bw_info.Write((uint)num);
					bw_info.Write((uint)(info.top + key.time*30/1000));
				}
			}
		}

		/// <summary>
		/// One record per bone: bone id, region size and region index, so the two leg bones share
		/// region 3.
		/// </summary>
		public void WriteMXViewCollision(BinaryWriter bw_info, MemoryStream ms_data){
			ProjectCharacterElem elem = character.characters[0];
			for(int i=0; i<elem.collisions.Length; i++){
				for(int j=0; j<elem.collisions[i].bones.Length; j++){
					bw_info.Write((uint)elem.collisions[i].bones[j]);
					bw_info.Write((uint)elem.collisions[i].size);
					bw_info.Write((uint)i);
				}
			}
		}

		/// <summary>
		/// Each wrapped row from CreateSplitText becomes one Shift_JIS string in the data blob.
		/// </summary>
		public void WriteMXViewText(BinaryWriter bw_info, MemoryStream ms_data, SplitText split_text){
			// 分割表示用
			for(int i=0; i<split_text.strings.Count; i++){
				WriteStreamPos(bw_info, StreamWriteString(ms_data, (string)split_text.strings[i]) );
			}
		}

		/// <summary>
		/// Row ranges and times per subtitle line, pointing into the strings WriteMXViewText wrote.
		/// </summary>
		public void WriteMXViewTiming(BinaryWriter bw_info, MemoryStream ms_data, SplitText split_text){
			// 分割表示用
			for(int i=0; i<split_text.timings.Count; i++){
				SplitTextTiming timing = (SplitTextTiming)split_text.timings[i];
				bw_info.Write((uint)timing.top_line);
				bw_info.Write((uint)timing.end_line);
				bw_info.Write((uint)timing.top_time);
				bw_info.Write((uint)timing.end_time);
				bw_info.Write(0);
			}
		}






		//
		// プレビュー用 メインルーチン
		//

		public void PlayerLoadPreview(int screen_w, int screen_h){
			// Builds the same two streams as PlayerLoadCabinetAndPreview, but passes no cabinet.
			// The player gets only the preview header and pictures.
			MemoryStream ms_mxoinfo = new MemoryStream();
			MemoryStream ms_opvdata = new MemoryStream();
			BinaryWriter bw_info = new BinaryWriter(ms_mxoinfo);

			WriteMXViewPreviewHeader(bw_info, ms_opvdata);
			WriteMXViewPreviewPicture(bw_info, ms_opvdata);

			MXView.PlayerLoadPreview(ms_mxoinfo.GetBuffer(), ms_opvdata.GetBuffer(), screen_w, screen_h);
		}

		/// <summary>
		/// Sends the preview header and pictures together with the model cabinet. is_merge passes
		/// on whether a motion is loaded, as InitializePreview sets it.
		/// </summary>
		public void PlayerLoadCabinetAndPreview(IntPtr handle, int screen_w, int screen_h, bool is_merge){
			MemoryStream ms_mxoinfo = new MemoryStream();
			MemoryStream ms_opvdata = new MemoryStream();
			BinaryWriter bw_info = new BinaryWriter(ms_mxoinfo);

			WriteMXViewPreviewHeader(bw_info, ms_opvdata);
			WriteMXViewPreviewPicture(bw_info, ms_opvdata);

			MXView.PlayerLoadCabinet(handle, ms_mxoinfo.GetBuffer(), ms_opvdata.GetBuffer(), screen_w, screen_h, is_merge);
		}



		//
		// プレビュー用書き出し サブ関数
		//

		public void WriteMXViewPreviewHeader(BinaryWriter bw_info, MemoryStream ms_data){
			// elem_num_bone is the number of collision regions, which is four in the layout the
			// constructor sets up.
			int elem_num_picture = picture.pictures.Count + 3;		// 画面マスク、タイトル、背景
			int elem_num_bone = character.characters[0].collisions.Length;

			bw_info.Write(2);
			bw_info.Write(elem_num_picture);
			bw_info.Write(4);
			bw_info.Write(elem_num_bone);
		}

		/// <summary>
		/// Loads a bundled image by resource path and writes it like any other picture.
		/// </summary>
		public void WriteMXViewPreviewPictureResource(BinaryWriter bw_info, MemoryStream ms_data, string path, string name, bool is_inside_fit, bool is_front){
			Assembly asm = Assembly.GetExecutingAssembly();
			Bitmap pic = new Bitmap(asm.GetManifestResourceStream("SoundNovelLiner.resource."+path));
			WriteMXViewPictureElem(bw_info, ms_data, pic, name, is_inside_fit, is_front);
		}

		/// <summary>
		/// Writes both screen masks and the generic mask, then the title and background or mask.png
		/// in their place, then every picture (used or not), then four copies of the collision
		/// image.
		/// </summary>
		public void WriteMXViewPreviewPicture(BinaryWriter bw_info, MemoryStream ms_data){
			string mask_name = "screen_image_384.png";
			string mask_name2 = "screen_image_320.png";
			WriteMXViewPreviewPictureResource(bw_info, ms_data, "w384.screen_image.png", mask_name, false, true);
			WriteMXViewPreviewPictureResource(bw_info, ms_data, "w320.screen_image.png", mask_name2, false, true);
			WriteMXViewPreviewPictureResource(bw_info, ms_data, "mask.png", "mask.png", false, true);

			if(picture.title.bitmap != null){
				ProjectPictureElem elem = picture.title;
				WriteMXViewPictureElem(bw_info, ms_data, elem.bitmap, elem.picture_name, true, true);
			}else{
				WriteMXViewPreviewPictureResource(bw_info, ms_data, "mask.png", "mask.png", true, true);
			}// +1

			if(picture.bg.bitmap != null){
				ProjectPictureElem elem = picture.bg;
				WriteMXViewPictureElem(bw_info, ms_data, elem.bitmap, elem.picture_name, false, false);
			}else{
				WriteMXViewPreviewPictureResource(bw_info, ms_data, "mask.png", "mask.png", false, false);
			}// +2

			for(int i=0; i<picture.pictures.Count; i++){
				ProjectPictureElem elem = (ProjectPictureElem)picture.pictures[i];
				WriteMXViewPictureElem(bw_info, ms_data, elem.bitmap, elem.picture_name, false, false);
			}
			WriteMXViewPreviewPictureResource(bw_info, ms_data, "collision.png", "collision.png", false, true);
			WriteMXViewPreviewPictureResource(bw_info, ms_data, "collision.png", "collision.png", false, true);
			WriteMXViewPreviewPictureResource(bw_info, ms_data, "collision.png", "collision.png", false, true);
			WriteMXViewPreviewPictureResource(bw_info, ms_data, "collision.png", "collision.png", false, true);
		}



		//
		// テーブル
		//

		private static string[] tbl_menu_name = {
			"viewer_common_bg.png", "viewer_upper_bg.png", "viewer_under_bg.png", "viewer_help_header.png",
			"viewer_setting_header.png", "viewer_setting_main_short.png", "viewer_info_header.png", "viewer_popup_volume.png",
			"viewer_image_volume_00.png", "viewer_image_volume_01.png", "viewer_image_volume_02.png", "viewer_image_volume_03.png",
			"viewer_bt_volume_00.png", "viewer_bt_volume_01.png", "viewer_bt_volume_02.png", "viewer_bt_volume_03.png",
			"viewer_bt_play.png", "viewer_bt_stop.png", "viewer_bt_03.png", "viewer_bt_info.png",
			"viewer_bt_help.png", "viewer_bt_setting.png", "viewer_bt_close.png", "viewer_bt_01.png",
			"viewer_bt_02.png", "viewer_bt_mute.png", "viewer_bt_slider.png", "viewer_bt_over.png",
			"viewer_slider_common.png", "viewer_slider_volume.png", "viewer_bt_switch.png", "viewer_setting_bt_big_01.png",
			"viewer_setting_bt_big_02.png", "viewer_setting_bt_big_03.png", "viewer_setting_bt_big_check.png", "ghost.png",
			"viewer_time_0.png", "viewer_time_1.png", "viewer_time_2.png", "viewer_time_3.png",
			"viewer_time_4.png", "viewer_time_5.png", "viewer_time_6.png", "viewer_time_7.png",
			"viewer_time_8.png", "viewer_time_9.png", "viewer_time_base.png", "viewer_time_slash.png",
			"viewer_time_colon.png", "viewer_time_title.png", "horizontal.png", "ghost.png",
			"viewer_help.png", "viewer_bg_expansion_reduction.png", "viewer_bt_expansion.png", "viewer_bt_reduction.png"
		};

		/// <summary>
		/// Indexed by ProjectScreenModeID: entry 0 is W384xH512 and entry 1 is W320xH480.
		/// </summary>
		public static Size[] tbl_screen_mode_size = { new Size(384, 512), new Size(320, 480) };



		//
		// 型定義
		//

		public enum BaseBoneID : int {
			/// <summary>
			/// These ids are written as bone numbers in saves and exports, so their values must
			/// stay fixed.
			/// </summary>
			BASEBONE_HIPS = 0,
			BASEBONE_HIPS_END = 1,
			BASEBONE_SPINE = 2,
			BASEBONE_SPINE1 = 3,
			BASEBONE_SPINE2 = 4,
			BASEBONE_NECK = 5,
			BASEBONE_HEAD = 6,
			BASEBONE_HEAD_END = 7,
			BASEBONE_JAW = 8,
			BASEBONE_JAW_END = 9,
			BASEBONE_LEFTSHOULDER = 10,
			BASEBONE_RIGHTSHOULDER = 11,
			BASEBONE_LEFTARM = 12,
			BASEBONE_RIGHTARM = 13,
			BASEBONE_LEFTFOREARM = 14,
			BASEBONE_RIGHTFOREARM = 15,
			BASEBONE_LEFTHAND = 16,
			BASEBONE_RIGHTHAND = 17,
			BASEBONE_LEFTHANDTHUMB1 = 18,
			BASEBONE_LEFTHANDTHUMB2 = 19,
			BASEBONE_LEFTHANDTHUMB3 = 20,
			BASEBONE_LEFTHANDTHUMB4 = 21,
			BASEBONE_RIGHTHANDTHUMB1 = 22,
			BASEBONE_RIGHTHANDTHUMB2 = 23,
			BASEBONE_RIGHTHANDTHUMB3 = 24,
			BASEBONE_RIGHTHANDTHUMB4 = 25,
			BASEBONE_LEFTHANDINDEX1 = 26,
			BASEBONE_LEFTHANDINDEX2 = 27,
			BASEBONE_LEFTHANDINDEX3 = 28,
			BASEBONE_LEFTHANDINDEX4 = 29,
			BASEBONE_RIGHTHANDINDEX1 = 30,
			BASEBONE_RIGHTHANDINDEX2 = 31,
			BASEBONE_RIGHTHANDINDEX3 = 32,
			BASEBONE_RIGHTHANDINDEX4 = 33,
			BASEBONE_LEFTHANDMIDDLE1 = 34,
			BASEBONE_LEFTHANDMIDDLE2 = 35,
			BASEBONE_LEFTHANDMIDDLE3 = 36,
			BASEBONE_LEFTHANDMIDDLE4 = 37,
			BASEBONE_RIGHTHANDMIDDLE1 = 38,
			BASEBONE_RIGHTHANDMIDDLE2 = 39,
			BASEBONE_RIGHTHANDMIDDLE3 = 40,
			BASEBONE_RIGHTHANDMIDDLE4 = 41,
			BASEBONE_LEFTHANDRING1 = 42,
			BASEBONE_LEFTHANDRING2 = 43,
			BASEBONE_LEFTHANDRING3 = 44,
			BASEBONE_LEFTHANDRING4 = 45,
			BASEBONE_RIGHTHANDRING1 = 46,
			BASEBONE_RIGHTHANDRING2 = 47,
			BASEBONE_RIGHTHANDRING3 = 48,
			BASEBONE_RIGHTHANDRING4 = 49,
			BASEBONE_LEFTHANDPINKY1 = 50,
			BASEBONE_LEFTHANDPINKY2 = 51,
			BASEBONE_LEFTHANDPINKY3 = 52,
			BASEBONE_LEFTHANDPINKY4 = 53,
			BASEBONE_RIGHTHANDPINKY1 = 54,
			BASEBONE_RIGHTHANDPINKY2 = 55,
			BASEBONE_RIGHTHANDPINKY3 = 56,
			BASEBONE_RIGHTHANDPINKY4 = 57,
			BASEBONE_LEFTUPLEG = 58,
			BASEBONE_RIGHTUPLEG = 59,
			BASEBONE_LEFTLEG = 60,
			BASEBONE_RIGHTLEG = 61,
			BASEBONE_LEFTFOOT = 62,
			BASEBONE_RIGHTFOOT = 63,
			BASEBONE_LEFTTOEBASE = 64,
			BASEBONE_RIGHTTOEBASE = 65,
			BASEBONE_LEFTTOEBASE_END = 66,
			BASEBONE_RIGHTTOEBASE_END = 67,
		}

		/// <summary>
		/// top and end are frame numbers. Face key times are matched against them after conversion
		/// with × 1000 / 30.
		/// </summary>
		public struct LabelInfo {
			public string label;
			public int top;
			public int end;
		}

		public struct ProjectCamera {
			public Vector3D position;
			public Vector3D rotation;
		}

		/// <summary>
		/// count is how many of the slots in characters are in use for save and export.
		/// </summary>
		public struct ProjectCharacter {
			public ProjectCharacterElem[] characters;
			public int count;
			public bool is_edited;
		}

		public struct ProjectCharacterAnimation {
			public string name;
			public ArrayList face_keys;
		}

		public struct ProjectCharacterCollision {
			public BaseBoneID[] bones;
			public int size;
		}

		/// <summary>
		/// handle is a native cabinet that ReleaseCabinet, LoadCharacter and LoadMotion free. The
		/// is_edited flags decide whether it is live.
		/// </summary>
		public struct ProjectCharacterElem {
			public ProjectCharacterEvent reading_event_v;
			public ProjectCharacterEvent reading_event_n;
			public ProjectCharacterEvent[] stand_events;
			public ProjectCharacterCollision[] collisions;
			public ArrayList[] parts;
			public ArrayList[] events;
			public ArrayList motions;
			public ArrayList animations;
			public byte[] model_data;
			public byte[] ccr_data;
			public string model_name;
			public IntPtr handle;
			public Vector3D position;
			public Vector3D rotation;
			public Vector3D scaling;
			public int character_height;
			public int body_select;
			public int hair_select;
			public int face_select;
			public ArrayList acce_select;
			public bool is_motion_edited;
		}

		/// <summary>
		/// label_id and se_id are 1-based with 0 meaning none. se_time is not saved, so it is only
		/// nonzero if set in memory.
		/// </summary>
		public struct ProjectCharacterEvent {
			public int label_id;
			public int se_id;
			public int se_time;
			public int rate;
		}

		/// <summary>
		/// number is the model's face index plus one, with 0 meaning no face. time is milliseconds
		/// from the label's top.
		/// </summary>
		public struct ProjectCharacterFaceKey {
			public string name;
			public int number;
			public int time;
		}

		/// <summary>
		/// TOTAL sizes the characters array.
		/// </summary>
		public enum ProjectCharacterID : int {
			ONE = 0,
			TWO = 1,
			TOTAL = 2,
		}

		/// <summary>
		/// handle is the native cabinet for motion_data. is_preset keeps a loaded preset from
		/// marking the project edited.
		/// </summary>
		public struct ProjectCharacterMotion {
			public string motion_name;
			public byte[] motion_data;
			public IntPtr handle;
			public bool is_preset;
		}

		public struct ProjectCharacterPart {
			public Image icon_image;
			public string icon_name;
			public string part_name;
		}

		/// <summary>
		/// NONE is what GetCharacterPartId returns for an unknown name. TOTAL sizes each slot's
		/// parts array.
		/// </summary>
		public enum ProjectCharacterPartID : int {
			NONE = -1,
			HAIR = 0,
			BODY = 1,
			ACCESSORIES = 2,
			FACE = 3,
			TOTAL = 4,
		}

		/// <summary>
		/// The first four values match the collision regions in the constructor and the names in
		/// tbl_character_event_parts_name.
		/// </summary>
		public enum ProjectEventParts : int {
			NONE = -1,
			HEAD = 0,
			BREAST = 1,
			HIP = 2,
			LEG = 3,
			TOTAL = 4,
		}

		public struct ProjectPicture {
			public ArrayList pictures;
			public ProjectPictureElem title;
			public ProjectPictureElem bg;
			public bool is_title_edited;
			public bool is_bg_edited;
		}

		public struct ProjectPictureElem {
			public Bitmap bitmap;
			public byte[] picture_data;
			public string picture_name;
		}

		public enum ProjectReaderID : int {
			ONE = 0,
			TWO = 1,
			NARRATOR = 2,
			TOTAL = 3,
		}

		/// <summary>
		/// sound_data is the compressed file. wave_data is its 1 kHz decode, two signed bytes per
		/// step, and exist_data holds one voiced flag per step.
		/// </summary>
		public struct ProjectReading {
			public byte[] sound_data;
			public sbyte[] wave_data;
			public byte[] exist_data;
			public string sound_name;
			public SoundInfo sound_info;
			public bool is_encrypted;
			public bool is_edited;
		}

		public struct ProjectScreenMode {
			public ProjectScreenModeID mode_id;
			public bool is_edited;
		}

		/// <summary>
		/// UNKNOWN is handled separately by GetScreenModeSize. The other values index
		/// tbl_screen_mode_size.
		/// </summary>
		public enum ProjectScreenModeID : int {
			UNKNOWN = -1,
			W384xH512 = 0,
			W320xH480 = 1,
			TOTAL = 2,
		}

		/// <summary>
		/// space_border and noise_border drive CreateReadingBorder. project_name is the current
		/// file path.
		/// </summary>
		public struct ProjectSetting {
			public uint space_border;
			public uint noise_border;
			public string project_name;
			public string project_title;
			public string project_creator;
			public string project_version;
			public string version;
			public ProjectCamera camera;
			public Vector3D edit_pos;
			public Vector3D edit_rot;
		}

		/// <summary>
		/// bgm_time and bgm_info are worked out by CreateBgm and not saved.
		/// </summary>
		public struct ProjectSound {
			public ArrayList effects;
			public byte[] bgm_data;
			public string bgm_name;
			public uint bgm_time;
			public SoundInfo bgm_info;
			public int reading_volume;
			public int bgm_volume;
			public bool is_bgm_encrypted;
			public bool is_edited;
		}

		public struct ProjectSoundEffect {
			public byte[] sound_data;
			public string sound_name;
			public SoundInfo sound_info;
			public bool is_encrypted;
		}

		public struct ProjectSubtitle {
			public ArrayList lines;
			public ArrayList pictures;
			public ArrayList motions;
			public string text_name;
			public bool is_edited;
		}

		/// <summary>
		/// Times are in GetReadingTime steps. predict_time is where PredictSubtitleTime found the
		/// line's share of voiced steps used up.
		/// </summary>
		public struct ProjectSubtitleLine {
			public string line;
			public ProjectReaderID reader_id;
			public uint top_time;
			public uint end_time;
			public uint predict_time;
		}

		/// <summary>
		/// motion_id indexes the label list of slot ONE's motion. top_time is milliseconds, turned
		/// into frames on export.
		/// </summary>
		public struct ProjectSubtitleMotion {
			public int motion_id;
			public uint top_time;
		}

		/// <summary>
		/// picture_id indexes picture.pictures, and -1 means no picture.
		/// </summary>
		public struct ProjectSubtitlePicture {
			public int picture_id;
			public uint top_time;
			public uint end_time;
		}

		public struct SoundInfo {
			public int channels;
			public int sampling_rate;
			public int bit_rate;
			public int play_time;
		}

		public struct SplitText {
			public ArrayList strings;
			public ArrayList timings;
		}

		/// <summary>
		/// top_line and end_line form a half-open range of rows in SplitText.strings.
		/// </summary>
		public struct SplitTextTiming {
			public int top_line;
			public int end_line;
			public int top_time;
			public int end_time;
		}

		/// <summary>
		/// offset and length locate one blob in resource.dat or in an export data stream. Length 0
		/// stands for null.
		/// </summary>
		public struct StreamPos {
			public uint offset;
			public uint length;
		}

		public struct Vector3D {
			public float x;
			public float y;
			public float z;
		}
	}
}
