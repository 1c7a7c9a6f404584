/*
 * Covers the main window's shell behaviour: start-up under a refused licence, restoring the
 * window's bounds, the nested modal state that disables the menu and the pages, and the edited
 * marker in the title. It also checks how a second launch's file request, sent through
 * RemoteObject from outside the UI run, is held back while a dialog is open. Its last test checks
 * how the recent-project list orders, deduplicates and caps its entries.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace SoundNovelLiner.Tests
{
	public class MainWindowTests
	{
		[Fact]
		public void StartShowsTheLicenceRefusalAndOpensNoWindow()
		{
			Ui.Run(() =>
			{
				Ui.messages.Clear();
				// Program.Main is static and not public, so it is found and invoked through
				// reflection.
				MethodInfo main = typeof(FormMain).Assembly.GetType("SoundNovelLiner.Program").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
				main.Invoke(null, new object[] { new string[0] });
				Assert.Contains("アプリケーションを起動できませんでした", Ui.messages[0]);
				// After the refusal, no FormMain may be left among the open forms.
				foreach (Form form in Application.OpenForms)
					Assert.IsNotType<FormMain>(form);
			});
		}

		[Fact]
		public void LicenceRefusalKeepsTheStatesUnregistered()
		{
			Ui.Run(() =>
			{
				SettingManager setting = new SettingManager();
				// Each activation step reports success, yet IsActivate must stay false.
				Assert.True(setting.ActivationStart());
				Assert.True(setting.ActivationRegist());
				Assert.True(setting.ActivationVerify());
				Assert.False(setting.IsActivate());
			});
		}

		[Fact]
		public void WindowOpensWhereItWasClosed()
		{
			Ui.Run(() =>
			{
				FormMain main = Ui.NewMain();
				Assert.Equal(6, Ui.Get<FlowLayoutPanel>(main, "PanelPageSelector").Controls.Count);
				// Bounds set before closing must come back exactly on the next main window.
				main.Bounds = new Rectangle(40, 30, 1010, 780);
				Ui.Close(main);

				FormMain again = Ui.NewMain();
				Assert.Equal(new Rectangle(40, 30, 1010, 780), again.Bounds);
				Ui.Close(again);
			});
		}

		[Fact]
		public void ModalDisablesMenuAndPagesAndEditMarksTheTitle()
		{
			Ui.Run(() =>
			{
				FormMain main = Ui.NewMain();
				MenuStrip menu = Ui.Get<MenuStrip>(main, "MenuStripMain");
				FlowLayoutPanel pages = Ui.Get<FlowLayoutPanel>(main, "PanelPageSelector");
				// Entering twice needs two leaves. After only one leave, the menu and the pages
				// stay disabled.
				FormMain.EnterModal();
				FormMain.EnterModal();
				FormMain.LeaveModal();
				Assert.False(menu.Enabled);
				Assert.False(pages.Enabled);
				FormMain.LeaveModal();
				Assert.True(menu.Enabled);
				Assert.True(pages.Enabled);

				Assert.DoesNotContain("*", main.Text);
				// The title gains "*" only after NotifyEdit is called with the edited flag set.
				main.project.is_edited = true;
				FormMain.NotifyEdit();
				Assert.Contains("*", main.Text);
				Ui.Close(main);
			});
		}

		[Fact]
		public void ASecondLaunchOpensItsWorkInTheRunningWindowUnlessADialogIsOpen()
		{
			FormMain main = null;
			string path = Path.Combine(Path.GetDirectoryName(Ui.Copy("bgm.mp3")), "second.ycproj");
			Ui.Run(() =>
			{
				new ProjectManager().SaveProject(path);
				main = Ui.NewMain();
				main.project.is_edited = true;
				FormMain.EnterModal();	// as a file dialog of the running window is open
			});
			// from another thread, as the second launch's remoting call arrives
			new RemoteObject().OpenFile(path);
			Ui.Run(() =>
			{
				// While the window is modal, the forwarded request must not load the work and must
				// not ask anything.
				Assert.NotEqual(path, main.project.setting.project_name);
				Assert.Empty(Ui.messages);
				FormMain.LeaveModal();
				Ui.Answer(DialogResult.No);
			});
			// Once modal state is left, the edited work triggers the unsaved-changes question.
			// Answering No lets the forwarded file replace the work.
			new RemoteObject().OpenFile(path);
			Ui.Run(() =>
			{
				Assert.Contains("変更されています", Ui.messages[0]);
				Assert.Equal(path, main.project.setting.project_name);
				Ui.Close(main);
			});
		}

		[Fact]
		public void RecentProjectsMoveToFrontWithoutDuplicatesAndKeepTen()
		{
			SettingManager setting = new SettingManager();
			setting.recent_projects.Clear();
			// Adding w0 to w11 keeps only the last ten, w11 down to w2. Adding w5 again moves it
			// to the front without a second copy, so w11 comes next and w1 is gone.
			for (int i = 0; i < 12; i++)
				setting.AddRecentProjectEntry("w" + i + ".ycproj");
			setting.AddRecentProjectEntry("w5.ycproj");
			string[] recent = setting.GetRecentProjectEntry();
			Assert.Equal(10, recent.Length);
			Assert.Equal("w5.ycproj", recent[0]);
			Assert.Equal("w11.ycproj", recent[1]);
			Assert.Single(Array.FindAll(recent, x => x == "w5.ycproj"));
			Assert.DoesNotContain("w1.ycproj", recent);
		}
	}
}
