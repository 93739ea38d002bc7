// The host's data store is one per process, so the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Welririx.Cashiering.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using Welririx.UI.Web;

    /// <summary>
    /// The start's host on the example's sample data, with each pair of replacements made in it.
    /// </summary>
    internal class Session
    {
        private readonly AppletHost _host;

        public Session(params string[] replacements)
        {
            string data = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample-data.xml"));
            for (int i = 0; i < replacements.Length; i += 2)
            {
                data = data.Replace(replacements[i], replacements[i + 1]);
            }
            string dataFile = Path.GetTempFileName();
            File.WriteAllText(dataFile, data);
            _host = new AppletHost(dataFile);
        }

        /// <summary>
        /// Runs the lines and returns all they printed, a line each.
        /// </summary>
        public string Run(params string[] lines)
        {
            return string.Join("\n", lines.SelectMany(line => _host.Execute(line)));
        }
    }
}
