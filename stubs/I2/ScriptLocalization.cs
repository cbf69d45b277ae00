// Stand-in for the I2 Localization plug-in: one language read from I2Languages.tsv beside the assembly.
using System;
using System.Collections.Generic;
using System.IO;

namespace I2.Loc
{
    public static class ScriptLocalization
    {
        private static Dictionary<string, string> _terms;

        /// <summary>The term's text, or the term itself when the file has none.</summary>
        public static string Get(string term)
        {
            if (_terms == null)
            {
                _terms = new Dictionary<string, string>();
                foreach (string line in File.ReadLines(Path.Combine(AppContext.BaseDirectory, "I2Languages.tsv")))
                {
                    int tab = line.IndexOf('\t');
                    if (tab > 0)
                    {
                        _terms[line.Substring(0, tab)] = line.Substring(tab + 1);
                    }
                }
            }
            string text;
            return _terms.TryGetValue(term, out text) ? text : term;
        }
    }
}
