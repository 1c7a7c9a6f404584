/*
 * Keeps the application to a single instance. The first launch holds a named mutex, opens an IPC
 * server channel, publishes a singleton RemoteObject and runs FormMain. A later launch instead
 * connects as an IPC client and passes its first command-line argument to the running instance
 * through RemoteObject.OpenFile, which hands it to the main form on its UI thread. The first
 * instance releases the mutex when the form closes or when ActivationStart returns true.
 */
using System;
using System.Collections;
using System.Security.Principal;
using System.Runtime.Serialization.Formatters;
using System.Windows.Forms;
using System.Threading;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels.Ipc;

namespace SoundNovelLiner
{
    static class Program
    {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            //多重起動できない
            System.Threading.Mutex mutex = new System.Threading.Mutex(false, "SoundNovelLiner");

            // WaitOne with a zero timeout tests for ownership without blocking, and the server
            // channel is only attempted once the mutex is owned, so a null channel means another
            // instance is already serving.
            IpcChannel server_channel = mutex.WaitOne(0, false) ? CreateServerChannel() : null;
            if (server_channel == null)
            {
                //すでに起動していると判断する。
                //起動済プロセスのリモートオブジェクト参照する
                string file_name = args.Length != 0 ? args[0] : "";

                IpcChannel channel = new IpcChannel();
                ChannelServices.RegisterChannel(channel, false);
                // After this registration, the new RemoteObject() below yields a proxy to the
                // first process's singleton instead of a local object.
                RemotingConfiguration.RegisterWellKnownClientType(
                    typeof(RemoteObject),
                    "ipc://IgnoreMultiBootIpcChannel/RemoteObject");
                RemoteObject remote_object = new RemoteObject();

                // リモート境界を越えて FormMain.MultiLaunchOpenProject を呼び出す。
                remote_object.OpenFile(file_name);
            }
            else
            {
                // 最初の起動なので IPC チャンネルを登録する
                ChannelServices.RegisterChannel(server_channel, false);

                // リモートオブジェクトを登録する
                RemotingConfiguration.RegisterWellKnownServiceType(
                    typeof(RemoteObject),
                    "RemoteObject",
                    WellKnownObjectMode.Singleton);

                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                // ライセンス認証に失敗したら起動しない
                if (new SettingManager().ActivationStart())
                {
                    // Releasing before the early return keeps the mutex from staying held by a
                    // thread that has finished.
                    mutex.ReleaseMutex();
                    return;
                }
                Application.Run(new FormMain());
                mutex.ReleaseMutex();
            }
        }

        // Mono's named mutex is per process, so every launch owns it there; a launch that finds the
        // port name already listening is a second launch too (the channel is then null).
        static IpcChannel CreateServerChannel()
        {
            Hashtable channel_properties = new Hashtable();
            channel_properties["portName"] = "IgnoreMultiBootIpcChannel";
            // Limiting the pipe to the current account's name means only processes of the same
            // user can connect.
            channel_properties["authorizedGroup"] = WindowsIdentity.GetCurrent().Name;
            BinaryServerFormatterSinkProvider server_provider = new BinaryServerFormatterSinkProvider();
            server_provider.TypeFilterLevel = TypeFilterLevel.Low;
            try { return new IpcChannel(channel_properties, null, server_provider); }
            catch (System.Reflection.TargetInvocationException) { return null; }
        }
    }

    public class RemoteObject : MarshalByRefObject
    {
        public void OpenFile(string file_name)
        {
            // Remoting delivers this call on a worker thread, so it looks for the first open
            // FormMain and uses Invoke to run the open on that form's thread; with no FormMain
            // open the call does nothing.
            foreach (Form form in Application.OpenForms)
            {
                FormMain main_form = form as FormMain;
                if (main_form != null)
                {
                    SynchronizedOpenHandler handler = new SynchronizedOpenHandler(SynchronizedOpen);
                    main_form.Invoke(handler, new object[] { main_form, file_name });
                    return;
                }
            }
        }

        delegate void SynchronizedOpenHandler(FormMain form, string file_name);
        /// <summary>
        /// Invoke waits for this to finish, so the second process's call returns only after the
        /// project open completes.
        /// </summary>
        void SynchronizedOpen(FormMain form, string file_name)
        {
            form.MultiLaunchOpenProject(file_name);
        }
    }
}
