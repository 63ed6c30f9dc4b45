// Stand-in for the string table loader (LsapiDotnet): a module's table is the file
// <module>.strings beside the running program, one "ID=text" a line.
using System;
using System.Collections.Generic;
using System.IO;

namespace LsapiDotnet
{
    public class LoadStringsLsapi
    {
        private readonly Dictionary<string, string> strings = new Dictionary<string, string>();

        public void Initialize(string module)
        {
            foreach (string line in File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, module + ".strings")))
            {
                int separator = line.IndexOf('=');
                if (separator > 0)
                    strings[line.Substring(0, separator)] = line.Substring(separator + 1);
            }
        }

        /// <summary>
        /// The text of an id; an id the table lacks gives "".
        /// </summary>
        public string LoadStringFromLSAPI(string id)
        {
            string text;
            return strings.TryGetValue(id, out text) ? text : "";
        }
    }
}
