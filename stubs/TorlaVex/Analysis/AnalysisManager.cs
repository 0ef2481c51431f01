/*
 * Stand-in for TorlaVex.Analysis.AnalysisManager (TorlaVex library), an analytics service that is not
 * rebuilt: it records what it is sent, a line each, in %LocalAppData%\TorlaVex\analysis.log.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace TorlaVex.Analysis
{
    public static class AnalysisManager
    {
        static readonly object s_r_Lock = new object();

        internal static string LogPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TorlaVex", "analysis.log");

        /// <summary>
        /// A property of the user that goes with every later event.
        /// </summary>
        public static void AddUserInfoKeyValue(string key, string value)
        {
            Record("user", key, value);
        }

        /// <summary>
        /// One event with its parameters.
        /// </summary>
        public static void AddEvent(string eventName, IDictionary<string, object> parameters)
        {
            Record("event", eventName, parameters);
        }

        static void Record(string kind, string name, object value)
        {
            var line = $"{DateTime.Now:O}\t{kind}\t{name}\t{JsonConvert.SerializeObject(value)}{Environment.NewLine}";
            lock (s_r_Lock)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(LogPath));
                File.AppendAllText(LogPath, line);
            }
        }
    }
}
