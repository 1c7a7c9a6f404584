// Stand-in for the program's installer (not rebuilt): it lays out the 素材 folder beside the
// program with the preset motion 男女モーション.mxo (a stand-in motion file, see
// stubs/MXViewManagerWrapper) and writes the registry value "path" that SettingManager reads.
// Usage: mono Installer.exe <the program's folder>
using System;
using System.IO;
using System.Reflection;
using Microsoft.Win32;

namespace Installer
{
	static class Program
	{
		static void Main(string[] args)
		{
			string install_path = Path.GetFullPath(args[0]);
			string material_path = Path.Combine(install_path, "素材");
			Directory.CreateDirectory(material_path);
			string preset = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "男女モーション.mxo");
			File.Copy(preset, Path.Combine(material_path, "男女モーション.mxo"), true);

			// the registry key is the one that SettingManager reads
			FieldInfo field = typeof(SoundNovelLiner.SettingManager).GetField("reg_path", BindingFlags.NonPublic | BindingFlags.Static);
			RegistryKey reg_key = Registry.CurrentUser.CreateSubKey((string)field.GetValue(null));
			reg_key.SetValue("path", install_path);
			reg_key.Close();
			Console.WriteLine("installed: " + material_path);
		}
	}
}
