// Stand-in for the SMS, messenger and app message services that the trading center hands its notices to
// (they cannot be had here): each message is appended, with its channel and recipient, to an outbox file,
// named by the environment variable NOTIFY_OUTBOX (default: outbox.txt beside this assembly).
using System;
using System.IO;

namespace Notify
{
    public static class Outbox
    {
        private static readonly object lock_ = new object();

        public static string FilePath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("NOTIFY_OUTBOX");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Path.GetDirectoryName(typeof(Outbox).Assembly.Location), "outbox.txt");
                return path;
            }
        }

        /// <summary>
        /// One line a message: time, channel, recipient, text (line breaks in the text become spaces).
        /// </summary>
        public static void Send(string channel, string recipient, string text)
        {
            string line = string.Format("{0:yyyy/MM/dd HH:mm:ss}\t{1}\t{2}\t{3}{4}", DateTime.Now, channel, recipient,
                (text ?? string.Empty).Replace("\r", " ").Replace("\n", " "), Environment.NewLine);
            lock (lock_)
            {
                File.AppendAllText(FilePath, line);
            }
        }
    }
}
