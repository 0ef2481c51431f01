// Stand-in for the SingleInstanceApp library (not served here): a named mutex tells the first
// instance from a later one, and a local pipe hands the later start's command line to the first,
// whose application receives it on its UI thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Windows;

namespace SingleInstanceApp
{
    public interface ISingleInstance
    {
        bool SignalExternalCommandLineArgs(IList<string> args);
    }

    public static class SingleInstance<TApplication> where TApplication : Application, ISingleInstance
    {
        static Mutex s_mutex;
        static string s_channel;

        /// <summary>
        /// True in the first instance, which then listens for later starts; false in a later one,
        /// which has handed its arguments to the first.
        /// </summary>
        public static bool InitializeAsFirstInstance(string uniqueName)
        {
            var name = uniqueName + "-" + Environment.UserName;
            s_channel = name;
            s_mutex = new Mutex(true, name, out var firstInstance);
            if (firstInstance)
            {
                new Thread(Listen) { IsBackground = true, Name = "SingleInstance" }.Start();
            }
            else
            {
                SignalFirstInstance(Environment.GetCommandLineArgs());
            }
            return firstInstance;
        }

        public static void Cleanup()
        {
            s_mutex?.Dispose();
            s_mutex = null;
        }

        static void SignalFirstInstance(IList<string> args)
        {
            try
            {
                using (var pipe = new NamedPipeClientStream(".", s_channel, PipeDirection.Out))
                {
                    pipe.Connect(3000);
                    using (var writer = new StreamWriter(pipe))
                    {
                        foreach (var arg in args) writer.WriteLine(arg);
                    }
                }
            }
            catch (Exception e) when (e is IOException || e is TimeoutException)
            {
                // The first instance is not listening (yet); the later start just ends.
            }
        }

        static void Listen()
        {
            while (true)
            {
                var args = new List<string>();
                using (var pipe = new NamedPipeServerStream(s_channel, PipeDirection.In))
                {
                    pipe.WaitForConnection();
                    using (var reader = new StreamReader(pipe))
                    {
                        string line;
                        while ((line = reader.ReadLine()) != null) args.Add(line);
                    }
                }
                var application = Application.Current;
                application?.Dispatcher.BeginInvoke(new Action(() => ((TApplication)application).SignalExternalCommandLineArgs(args)));
            }
        }
    }
}
