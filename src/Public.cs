/*
 * Static helpers with no shared state: message boxes, a file-extension check, line splitting that
 * keeps Japanese closing punctuation and small kana off the start of a line, a display form for
 * missing paths, Shift_JIS decoding and millisecond clock formatting. The encoding guesser works
 * in stages. It first looks for UTF-16 bytes, then pure ASCII, then ISO-2022-JP escape sequences,
 * and finally scores Shift_JIS, EUC-JP and UTF-8 byte patterns against each other, returning null
 * when no stage decides. ConfirmExtension reports failures through ShowError.
 */
using System;
using System.Collections;
using System.Text;
using System.Windows.Forms;

namespace SoundNovelLiner {

	public class Public {
		/// <summary>
		/// エラーメッセージの表示
		/// </summary>
		public static void ShowError( string line ) {
			// The single-argument form delegates with a null exception, so both overloads show the
			// same error dialog.
			ShowError( line, null );
		}
		/// <summary>
		/// 警告メッセージの表示
		/// </summary>
		public static void ShowWarning( string line ) {
			string caption = "警告メッセージ";
			MessageBox.Show( line, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning );
		}
		/// <summary>
		/// 通常メッセージの表示
		/// </summary>
		public static void ShowInformation( string caption, string line ) {
			MessageBox.Show( line, caption, MessageBoxButtons.OK, MessageBoxIcon.Information );
		}
		/// <summary>
		/// エラーメッセージの表示
		/// </summary>
		public static void ShowError( string line, System.Exception e ) {
			MessageBox.Show( line, "Application Error", MessageBoxButtons.OK, MessageBoxIcon.Error );
		}

		/// <summary>
		/// ファイル名に指定した拡張子が付いているかを確認する
		/// </summary>
		/// <param name="extensions">比較する拡張子（小文字で指定する）</param>
		/// <returns>拡張子が一致すればtrue、それ以外はfalse</returns>
		public static bool ConfirmExtension( string name, string[] extensions ) {
			// Path.GetExtension keeps the leading dot, so entries must include it, such as ".mp3",
			// to match; the comparison ignores case on both sides.
			string ext = System.IO.Path.GetExtension( name ).ToLower();
			for ( int i = 0; i < extensions.Length; i++ ) {
				if ( ext == extensions[i].ToLower() ) {
					return true;
				}
			}
			// An empty extensions array always reaches this error dialog.
			ShowError( "未対応の拡張子のため、読み込むことが出来ません。" );
			return false;
		}

		/// <summary>
		/// 文字列のハイフネーションを行う
		/// </summary>
		/// <param name="line">ハイフネーションを行う文字列</param>
		/// <param name="word_count">ハイフネーションする文字数</param>
		/// <returns>ハイフネーションした結果を格納した配列</returns>
		public static string[] StringHyphenationSplit( string line, int word_count ) {
			// Characters that may not begin a line: closing brackets and quotes, commas and
			// periods, small kana, the long-vowel mark and similar marks.
			char[] hyf_char = new char[] {
				'｝'	, '，'	, '、'	, '〕'	,
				'〉'	, '》'	, '」'	, '』'	,
				'】'	, '〟'	, '’'	, '”'	,
				'ヽ'	, 'ヾ'	, 'ー'	,
				'ァ'	, 'ィ'	, 'ゥ'	, 'ェ'	, 'ォ'	,
				'ッ'	, 'ャ'	, 'ュ'	, 'ョ'	, 'ヮ'	,
				'ヵ'	, 'ヶ'	, 'ぁ'	, 'ぃ'	, 'ぅ'	,
				'ぇ'	, 'ぉ'	, 'っ'	, 'ゃ'	, 'ゅ'	,
				'ょ'	, 'ゎ'	,
				'＝'	, '－'	, '‐'	, '～'	,
				'・'	, '；'	, '：'	, '。'	, '．'
			};
			ArrayList r = new ArrayList();
			int s = 0;
			string last;
			int chars;
			string split;
			// Each pass cuts word_count characters starting at s, so word_count must be positive
			// for s to advance.
			while ( s < line.Length ) {
				//　現在の文字が句読点だったら戻る処理
				if ( line.Substring( s, 1 ).IndexOfAny( hyf_char ) >= 0 ) {
					if ( r.Count > 0 ) {
						last = (string)r[r.Count - 1];
						for ( int n = last.Length - 1; n >= 0; n -= 1 ) {
							if ( last.Substring( n, 1 ).IndexOfAny( hyf_char ) < 0 ) {
								// When the only allowed character is at index 0, moving it would
								// empty the previous chunk, so nothing changes; a chunk made only
								// of forbidden characters is also left as is.
								if ( n != 0 ) {
									s -= last.Length - n;
									r[r.Count - 1] = last.Substring( 0, n );
								}
								break;
							}
						}
					}
				}
				chars = word_count;
				// The last chunk takes whatever remains, so it may be shorter than word_count; an
				// empty line yields an empty array.
				if ( s + chars > line.Length ) { chars = line.Length - s; }
				split = line.Substring( s, chars );
				s += chars;
				r.Add( split );
			}
			string[] ret = new string[r.Count];
			for ( int n = 0; n < r.Count; n++ ) {
				ret[n] = (string)r[n];
			}
			return ret;
		}

		/// <summary>
		/// プロジェクト名が付与されたパスかどうか
		/// </summary>
		public static string GetCheckedPath( string prj_name, string path ) {
			if ( String.IsNullOrEmpty( path ) ) {
				return path;
			}
			// A missing file is shown as "[project]: filename" instead of its full path; null or
			// empty paths pass through unchanged.
			if ( !System.IO.File.Exists( path ) ) {
				// プロジェクト名を付与したパスを返す
				return "[" + prj_name + "]: " + System.IO.Path.GetFileName( path );
			}
			return path;
		}
		/// <summary>
		/// SJIS を Unicode文字列に変換する
		/// </summary>
		public static string SJisByteToUnicodeString( byte[] bytes ) {
			// SJISからUnicodeへの変換
			// エンコード作成
			Encoding e_unicode = Encoding.Unicode;
			Encoding e_sjis = Encoding.GetEncoding( "shift_jis" );
			// Bytes配列変換
			byte[] b_unicode = Encoding.Convert( e_sjis, e_unicode, bytes );
			// unicodeを文字列に変換
			char[] c_unicode = new char[ e_unicode.GetCharCount( b_unicode, 0, b_unicode.Length ) ];
			// Encoding.Convert has already produced UTF-16 bytes, so they are decoded with the
			// Unicode encoding into a char array of the exact size.
			e_unicode.GetChars( b_unicode, 0, b_unicode.Length, c_unicode, 0 );
			// 結果の文字列出力
			return new string( c_unicode );
		}
		/// <summary>
		/// 時間を文字列で取得する
		/// </summary>
		public static string GetTimeString( uint time ) {
			// 時間、分、秒、ミリ秒を算出
			uint hour = ( time / 1000 / 1 / 1 / 60 / 60 ) % 60;
			// Each field divides the millisecond count and wraps it, so 3723456 gives
			// 01:02:03'456.
			uint min = ( time / 1000 / 1 / 1 / 60 ) % 60;
			uint sec = ( time / 1000 / 1 / 1 ) % 60;
			uint ms = ( time / 1 / 1 / 1 ) % 1000;
			return string.Format( "{0:D2}:{1:D2}:{2:D2}'{3:D3}", hour, min, sec, ms );
		}
		/// <summary>
		/// バイト配列の中身からどのエンコーディングなのかを探る
		/// </summary>
		/// <param name="bytes">文字コードを取りたい文字列のバイト配列</param>
		/// <returns>バイト配列のエンコーディング。わからないときはnull</returns>
		public static System.Text.Encoding GetEncoding( byte[] bytes ) {

			int bytesLength = bytes.Length;
			byte b1, b2, b3, b4;
			bool isBreak = false;

			//Encode :  Unicode (BOM)
			//Encode :  Unicode BE
			for ( int i = 0; i < bytesLength; i++ ) {
				b1 = bytes[i];
				// Bytes 0x00 to 0x06, 0x7F and 0xFF do not appear in plain ASCII text. A 0x00
				// followed by a byte up to 0x7F looks like a UTF-16 character, so Unicode is
				// returned; for example, bytes 0x00 0x41 return at i = 0.
				if ( b1 <= 0x06 || b1 == 0x7F || b1 == 0xFF ) {
					//Encode :  Unicode
					isBreak = true;
					if ( b1 == 0x00 && i < bytesLength - 1 && bytes[i + 1] <= 0x7F ) {
						return Encoding.Unicode;
					}
				}
			}

			// Such a control byte without a matching UTF-16 pair means the text is treated as
			// unknown, and null is returned before any other test.
			if ( isBreak ) {
				return null;
			}

			//Encode :  ASCII
			bool isAscii = true;
			for ( int i = 0; i < bytesLength; i++ ) {
				b1 = bytes[i];
				// ESC (0x1B) starts ISO-2022-JP escape sequences, so its presence, or any byte of
				// 0x80 or above, rules out ASCII.
				if ( ( b1 == 0x1B ) || ( 0x80 <= b1 ) ) {
					isAscii = false;
					break;
				}
			}

			if ( isAscii ) {
				return Encoding.ASCII;
			}


			//Encode :  JIS
			for ( int i = 0; i < bytesLength - 2; i++ ) {
				b1 = bytes[i];
				b2 = bytes[i + 1];
				b3 = bytes[i + 2];

				// Each recognised ISO-2022-JP escape after ESC returns code page 50220; the index
				// checks keep the three-, four- and six-byte reads inside the array.
				if ( b1 == 0x1b ) {
					if ( b2 == 0x24 && b3 == 0x40 ) {
						return Encoding.GetEncoding( 50220 );
					} else if ( b2 == 0x24 && b3 == 0x42 ) {
						return Encoding.GetEncoding( 50220 );
					} else if ( b2 == 0x28 ) {
						if ( b3 == 0x42 || b3 == 0x4a ) {
							return Encoding.GetEncoding( 50220 );
						}
					}
					if ( b2 == 0x28 && b3 == 0x49 ) {
						return Encoding.GetEncoding( 50220 );
					} else if ( i < bytesLength - 3 ) {
						b4 = bytes[i + 3];
						if ( b2 == 0x24 && b3 == 0x28 && b4 == 0x44 ) {
							return Encoding.GetEncoding( 50220 );
						} else if ( ( i < bytesLength - 5 ) && b2 == 0x26 && b3 == 0x40 && b4 == 0x1B &&
										bytes[i + 4] == 0x24 && bytes[i + 5] == 0x42 ) {
							return Encoding.GetEncoding( 50220 );
						}
					}
				}
			}

			//Encode :  SJIS
			int Sjis = 0;
			int EUCJPCount = 0;
			int UTF8Count = 0;

			for ( int i = 0; i < bytesLength - 1; i++ ) {
				b1 = bytes[i];
				b2 = bytes[i + 1];

				// A Shift_JIS lead byte followed by a valid trail byte adds 2 and skips the trail.
				// For 0x82 0xA0, Sjis becomes 2, and since neither the EUC-JP nor the UTF-8
				// pattern matches, code page 932 is returned.
				if ( ( 0x81 <= b1 && b1 <= 0x9F ) || ( 0xE0 <= b1 && b1 <= 0xFC ) ) {
					if ( ( 0x40 <= b2 && b2 <= 0x7E ) || ( 0x80 <= b2 && b2 <= 0xFC ) ) {
						Sjis += 2;
						i++;
					}
				}
			}

			//EUC-JP
			for ( int i = 0; i < bytesLength - 1; i++ ) {
				b1 = bytes[i];
				b2 = bytes[i + 1];

				// Two-byte EUC-JP pairs, half-width kana after 0x8E and three-byte sequences after
				// 0x8F each add their length to the score and are skipped.
				if ( ( ( 0xA1 <= b1 && b1 <= 0xFE ) && ( 0xA1 <= b2 && b2 <= 0xFE ) ) ||
						( b1 == 0x8E && ( 0xA1 <= b2 && b2 <= 0xDF ) ) ) {
					EUCJPCount += 2;
					i++;
				} else if ( i < bytesLength - 2 ) {
					b3 = bytes[i + 2];
					if ( b1 == 0x8F && ( 0xA1 <= b2 && b2 <= 0xFE ) &&
							( 0xA1 <= b3 && b3 <= 0xFE ) ) {
						EUCJPCount += 3;
						i += 2;
					}
				}
			}

			//UTF-8
			for ( int i = 0; i < bytesLength - 1; i++ ) {
				b1 = bytes[i];
				b2 = bytes[i + 1];
				// Only two- and three-byte UTF-8 lead and continuation patterns are counted;
				// four-byte sequences are not scored.
				if ( ( 0xC0 <= b1 && b1 <= 0xDF ) && ( 0x80 <= b2 && b2 <= 0xBF ) ) {
					UTF8Count += 2;
					i++;
				} else if ( i < bytesLength - 2 ) {
					b3 = bytes[i + 2];
					if ( ( 0xE0 <= b1 && b1 <= 0xEF ) && ( 0x80 <= b2 && b2 <= 0xBF ) && ( 0x80 <= b3 && b3 <= 0xBF ) ) {
						UTF8Count += 3;
						i += 2;
					}
				}
			}

			// A score must be strictly greater than both others to win, so ties, including all
			// three being zero, fall through to null.
			if ( ( EUCJPCount > Sjis ) && ( EUCJPCount > UTF8Count ) ) {
				//Encode :  EUC-JP
				return Encoding.GetEncoding( 51932 );
			} else if ( ( Sjis > EUCJPCount ) && ( Sjis > UTF8Count ) ) {
				//Encode :  SJIS
				return Encoding.GetEncoding( 932 );
			} else if ( ( UTF8Count > EUCJPCount ) && ( UTF8Count > Sjis ) ) {
				//Encode :  UTF-8
				return Encoding.UTF8;
			}

			return null;
		}
	}
}
