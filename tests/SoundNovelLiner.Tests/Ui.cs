using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SoundNovelLiner.Tests
{
	/// <summary>
	/// Runs the program's windows on one UI thread, as the program does, and plays the user at its
	/// modal dialogs: message boxes are answered and recorded, file dialogs are given the files a
	/// test queued (or cancelled when none is queued), so that no test waits on a dialog.
	/// </summary>
	public static class Ui
	{
		public static readonly string data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
		public static List<string> messages = new List<string>();

		static readonly Queue<object> answers = new Queue<object>();
		static Control invoker;

		static Ui()
		{
			// the installer's work: the preset motion is copied into 素材 by the build; the registry value "path"
			string reg_path = (string)typeof(SettingManager).GetField("reg_path", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(reg_path))
				key.SetValue("path", AppDomain.CurrentDomain.BaseDirectory);

			// the UI thread touches no static field of this class before the type is initialized
			ManualResetEvent ready = new ManualResetEvent(false);
			Control control = null;
			Thread thread = new Thread(() =>
			{
				control = new Control();
				control.CreateControl();
				System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
				timer.Interval = 50;
				timer.Tick += (s, e) => AnswerDialogs();
				timer.Start();
				ready.Set();
				Application.Run();
			});
			thread.SetApartmentState(ApartmentState.STA);
			thread.IsBackground = true;
			thread.Start();
			ready.WaitOne();
			invoker = control;
		}

		/// <summary>Runs the action on the UI thread and passes its exception on.</summary>
		public static void Run(Action action)
		{
			Exception error = null;
			invoker.Invoke((MethodInvoker)delegate
			{
				try { action(); }
				catch (Exception e) { error = e; }
			});
			if (error != null)
				throw new Exception(error.Message, error);
		}

		/// <summary>Queues answers: a DialogResult for the next message box, a string[] of files for the next file dialog, null to cancel it.</summary>
		public static void Answer(params object[] items)
		{
			// a lone string[] arrives as the params array itself
			if (items == null || items is string[])
			{
				answers.Enqueue(items);
				return;
			}
			foreach (object item in items)
				answers.Enqueue(item);
		}

		/// <summary>A new main window, shown, behind the licence check as the tests start.</summary>
		public static FormMain NewMain()
		{
			messages.Clear();
			answers.Clear();
			FormMain main = new FormMain();
			main.Show();
			Application.DoEvents();
			return main;
		}

		/// <summary>A main window with character.ccr and motion.mxo read through the character page's buttons.</summary>
		public static FormMain Loaded()
		{
			FormMain main = NewMain();
			Answer(new[] { Copy("character.ccr") });
			Click(Page<FormCharacter>(main, 0), "ButtonCharacter_Click");
			Answer(new[] { Copy("motion.mxo") });
			Click(Page<FormCharacter>(main, 0), "ButtonCabinet_Click");
			return main;
		}

		/// <summary>Calls open, which shows a modal T, plays the user in it with act once it shows, and closes it if act left it open.</summary>
		public static void InDialog<T>(Action open, Action<T> act) where T : Form
		{
			Exception error = null;
			EventHandler step = null;
			step = (s, e) =>
			{
				foreach (Form form in Application.OpenForms)
					if (form is T && form.Visible)
					{
						Application.Idle -= step;
						try { act((T)form); }
						catch (Exception x) { error = x; }
						if (form.Visible)
							form.Close();
						return;
					}
			};
			Application.Idle += step;
			try { open(); }
			finally { Application.Idle -= step; }
			if (error != null)
				throw new Exception(error.Message, error);
		}

		/// <summary>Closes the main window without saving.</summary>
		public static void Close(FormMain main)
		{
			main.project.is_edited = false;
			main.Close();
		}

		/// <summary>Chooses page index with its button, as a user does, and returns the page shown.</summary>
		public static T Page<T>(FormMain main, int index)
		{
			((ImageRadio)Get<FlowLayoutPanel>(main, "PanelPageSelector").Controls[index]).Checked = true;
			return Get<T>(main, "page");
		}

		/// <summary>What the renderer stand-in draws from its state: the lines it writes into the stage.</summary>
		public static string Shown()
		{
			MethodInfo lines = typeof(MXViewManagerWrapper.MXView).GetMethod("BuildLines", BindingFlags.NonPublic | BindingFlags.Static);
			return string.Join("\n", (List<string>)lines.Invoke(null, new object[] { true }));
		}

		public static object Call(object target, string method, params object[] args)
		{
			MethodInfo info = target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
			try { return info.Invoke(target, args); }
			catch (TargetInvocationException e) { throw e.InnerException; }
		}

		public static void Click(object target, string method)
		{
			Call(target, method, null, EventArgs.Empty);
		}

		public static T Get<T>(object target, string field)
		{
			return (T)target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(target);
		}

		public static string Copy(string name)
		{
			string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(dir);
			string path = Path.Combine(dir, name);
			File.Copy(Path.Combine(data, name), path);
			return path;
		}

		static void AnswerDialogs()
		{
			foreach (Form form in new List<Form>(ToList(Application.OpenForms)))
			{
				Type type = form.GetType();
				if (type.FullName == "System.Windows.Forms.MessageBox+MessageBoxForm")
				{
					messages.Add((string)type.GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form));
					form.DialogResult = (answers.Count > 0 && answers.Peek() is DialogResult) ? (DialogResult)answers.Dequeue() : DialogResult.OK;
				}
				else if (type.FullName == "System.Windows.Forms.CommonDialog+DialogForm")
				{
					FileDialog dialog = (FileDialog)type.GetField("owner", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
					string[] files = (answers.Count > 0 && !(answers.Peek() is DialogResult)) ? (string[])answers.Dequeue() : null;
					if (files == null)
					{
						Call(dialog, "OnClickCancelButton", null, EventArgs.Empty);
						continue;
					}
					typeof(FileDialog).GetField("fileNames", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(dialog, files);
					// closing the dialog's form otherwise counts as its cancel button
					typeof(FileDialog).GetField("disable_form_closed_event", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(dialog, true);
					form.DialogResult = DialogResult.OK;
				}
			}
		}

		static IEnumerable<Form> ToList(FormCollection forms)
		{
			foreach (Form form in forms)
				yield return form;
		}
	}
}
