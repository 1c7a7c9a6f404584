/*
 * Keeps per-user settings in one registry key under the current user: window bounds, a
 * most-recent-first list of project paths, the install path and activation state. The constructor
 * reads them once, and Save writes them back before calling SaveActivationInformation. The
 * Activation wrapper methods pass serial and caption to the Activation library and save the
 * statuses to the registry after a successful step.
 */
using System;
using System.Collections;
using System.Drawing;
using Microsoft.Win32;
using ActivationWrapper;

namespace SoundNovelLiner
{
	public class SettingManager
	{
		private const string reg_path = @"Software\Pelnotec\YomiCharaLiner";
		private const int RECENT_PROJECT_MAXIMUM = 10;


		/// <summary>
		/// Index 0 is the most recently opened path; AddRecentProjectEntry trims the list to
		/// RECENT_PROJECT_MAXIMUM.
		/// </summary>
		public ArrayList recent_projects;		// RECENT_PROJECT_MAXIMUM個の最近開いたプロジェクト(パス付き)
		public Rectangle window_position;		// ウィンドウポジション

		public byte[] serial;					// シリアル番号
		public byte[] caption;					// アクティベーション時のキャプション
		public int reg_status;					// レジストレーションステータス
		public int app_status;					// アプリケーションステータス

		public string install_path;				// インストールパス名
		public bool is_saved = false;			// レジストリに保存したか


		// コンストラクタ
		public SettingManager()
		{
			recent_projects = new ArrayList();

			RegistryKey reg_key = Registry.CurrentUser.OpenSubKey(reg_path,false);

			// pos
			if( reg_key != null )
			{
				// A missing value reads as -1, which the check below treats as no saved position.
				window_position.X      = (int)reg_key.GetValue("window_position_x",-1);
				window_position.Y      = (int)reg_key.GetValue("window_position_y",-1);
				window_position.Width  = (int)reg_key.GetValue("window_position_w",-1);
				window_position.Height = (int)reg_key.GetValue("window_position_h",-1);

				recent_projects.Clear();
				// Only recent_project0 up to one below this count are read, so the count decides
				// which stored entries load.
				int sz =(int)reg_key.GetValue("recent_project_count",0);
				for(int i=0;i<sz;i++)
				{
					string item = (string)reg_key.GetValue("recent_project" + i,"");
					recent_projects.Add(item);
				}

				install_path = (string)reg_key.GetValue("path","");
				// A missing path reads as empty and becomes a lone backslash.
				if (install_path.EndsWith(@"\") == false)
				{
					install_path += @"\";
				}

				// serial
				serial = (byte[])reg_key.GetValue("serial",new byte[31]);
				// Pads a shorter stored value with zeros, or cuts a longer one, so the loaded
				// serial is 31 bytes.
				Array.Resize(ref serial, 31);

				// activate
				reg_status = (int)reg_key.GetValue("register_status",0);
				app_status = (int)reg_key.GetValue("application_status",0);


				// レジストリ登録済み判定（４つの要素がすべて-1でないと判定）
				is_saved = true;
				// Any negative coordinate or size, including the -1 default, marks the position as
				// not saved.
				if(window_position.X < 0)
					is_saved = false;
				if(window_position.Y < 0)
					is_saved = false;
				if(window_position.Width < 0)
					is_saved = false;
				if(window_position.Height < 0)
					is_saved = false;

				reg_key.Close();
			}
			else	// hasn't key
			{
				is_saved = false;
				serial = new byte[31];
			}

			// Passed to every Activation call and decoded from Shift JIS bytes in
			// GetActivateCaptionString.
			caption = new byte[257];
		}



		// 設定を保存する
		public void Save()
		{
			// 書き込み
			RegistryKey reg_key = Registry.CurrentUser.CreateSubKey(reg_path);

			reg_key.SetValue("window_position_x",window_position.X);
			reg_key.SetValue("window_position_y",window_position.Y);
			reg_key.SetValue("window_position_w",window_position.Width);
			reg_key.SetValue("window_position_h",window_position.Height);

			// 最近使ったプロジェクト
			for(int i=0;i<recent_projects.Count;i++)
			{
				// Entries beyond the current count from an earlier, longer list stay in the key
				// but are skipped on load.
				reg_key.SetValue("recent_project"+i,(string)recent_projects[i]);
			}
			reg_key.SetValue("recent_project_count",recent_projects.Count);

			reg_key.Close();

			SaveActivationInformation();

			is_saved = true;
		}
		private void SaveActivationInformation()
		{
			// 書き込み
			RegistryKey reg_key = Registry.CurrentUser.CreateSubKey(reg_path);

			reg_key.SetValue("serial",serial);
			reg_key.SetValue("register_status",reg_status);
			reg_key.SetValue("application_status",app_status);

			reg_key.Close();
		}



		public bool IsActivate()
		{
			// Both statuses must equal their registered constants; either mismatch gives false.
			if(reg_status != Activation.ACTIVATION_REGSTAT_REGISTERED)
			{
				return false;
			}
			if(app_status != Activation.ACTIVATION_APPSTAT_REGISTERED)
			{
				return false;
			}
			return true;
		}
		public bool IsRegisterSerial()
		{
			bool ret = false;
			// Stops at the first nonzero byte, so true means at least one byte is set.
			for(int i=0; i<serial.Length;i++)
			{
				if(serial[i] != 0)
				{
					ret = true;
					break;
				}
			}
			return ret;
		}
		public bool ActivationStart()
		{
			int ret;

			// The registration status goes through a copy and is kept only if it comes back
			// registered, while app_status is passed by reference and keeps whatever the call
			// leaves.
			int reg_state = reg_status;
			ret = Activation.Start(serial,caption,ref reg_state,ref app_status); 

			if(reg_state==Activation.ACTIVATION_REGSTAT_REGISTERED)
			{
				reg_status = reg_state;
			}

			// Any non-OK result returns true, with a message only for the failed result; success
			// saves state and returns false.
			if(ret != Activation.ACTIVATION_RESULT_OK)
			{
				if(ret==Activation.ACTIVATION_RESULT_FAILED)
				{
					Public.ShowError("アプリケーションを起動するのに必要なファイルが見つからないため、アプリケーションを起動できませんでした。\nアプリケーションが正常にインストールされていない可能性があります。",null);
				}
				return true;
			}
			SaveActivationInformation();
			return false;
		}
		/// <summary>
		/// Same status handling and return convention as ActivationStart, using Activation.Regist.
		/// </summary>
		public bool ActivationRegist()
		{
			int ret;

			int reg_state = reg_status;
			ret = Activation.Regist(serial,caption,ref reg_state,ref app_status); 

			if(reg_state==Activation.ACTIVATION_REGSTAT_REGISTERED)
			{
				reg_status = reg_state;
			}

			if(ret != Activation.ACTIVATION_RESULT_OK)
			{
				if(ret==Activation.ACTIVATION_RESULT_FAILED)
				{
					Public.ShowError("ライセンス登録をするのに必要なファイルが見つからないため、処理できませんでした。\nアプリケーションが正常にインストールされていない可能性があります。",null);
				}
				return true;
			}
			SaveActivationInformation();
			return false;
		}
		/// <summary>
		/// Same status handling and return convention as ActivationStart, using Activation.Verify.
		/// </summary>
		public bool ActivationVerify()
		{
			int ret;

			int reg_state = reg_status;
			ret = Activation.Verify(serial,caption,ref reg_state,ref app_status); 

			if(reg_state==Activation.ACTIVATION_REGSTAT_REGISTERED)
			{
				reg_status = reg_state;
			}

			if(ret != Activation.ACTIVATION_RESULT_OK)
			{
				if(ret==Activation.ACTIVATION_RESULT_FAILED)
				{
					Public.ShowError("ライセンス登録をするのに必要なファイルが見つからないため、処理できませんでした。\nアプリケーションが正常にインストールされていない可能性があります。",null);
				}
				return true;
			}
			SaveActivationInformation();
			return false;
		}
		public bool ActivationFinish()
		{
			// Both statuses are passed by reference and saved as left; the result is ignored and
			// false is returned.
			Activation.Finish(serial,caption,ref reg_status,ref app_status); 
			SaveActivationInformation();

			return false;
		}



		public string GetActivateCaptionString()
		{
			return(Public.SJisByteToUnicodeString(caption));
		}



		public void SetWindowPosition(int x,int y, int w,int h)
		{
			// Only changes the fields; Save must run for these bounds to reach the registry.
			window_position.X = x;	window_position.Width  = w;
			window_position.Y = y;	window_position.Height = h;
		}


		// 最近開いたファイル履歴を設定する
		public void RemoveRecentProjectEntry(string name)
		{
			recent_projects.Remove(name);
		}
		public void AddRecentProjectEntry(string name)
		{
			// Re-adding a path moves it to the front instead of duplicating it.
			if(recent_projects.Contains(name))
				recent_projects.Remove(name);	// 古いのは削除

			recent_projects.Insert(0,name);

			// 個数が多いときは削除する
			if(recent_projects.Count > RECENT_PROJECT_MAXIMUM)
			{
				// With 10 entries plus a new name the count is 11, so erase_num is 1 and the
				// oldest entry at index 10 is dropped.
				int erase_num = recent_projects.Count - RECENT_PROJECT_MAXIMUM;
				recent_projects.RemoveRange(RECENT_PROJECT_MAXIMUM,erase_num);
			}
		}

		public string[] GetRecentProjectEntry()
		{
			// Returns a copy in most-recent-first order, so changes to the array leave the list
			// alone.
			string[] ret = new string[recent_projects.Count];
			for(int i=0;i<ret.Length;i++)
			{
				ret[i] = (string)recent_projects[i];
			}

			return ret;
		}



	}
}
