// Stand-in for Company.COMM.Translate of the company's common library, which can't be had here.
// It translates from a small glossary that holds, for "en-US", the words that PagerBar passes.
using System.Collections.Generic;
namespace Company.COMM
{
    public class Translate
    {
        private static readonly Dictionary<string, Dictionary<string, string>> Glossary = new Dictionary<string, Dictionary<string, string>>
        {
            {
                "en-US", new Dictionary<string, string>
                {
                    { "首页", "First" },
                    { "上一页", "Previous" },
                    { "下一页", "Next" },
                    { "末页", "Last" },
                    { "共", "Total" },
                    { "条数据", "records" },
                    { "转到", "Go to" },
                    { "第", "Page" },
                    { "页", "pages" }
                }
            }
        };

        /// <summary>
        /// Returns the text in the target language, or the text unchanged when the target is the
        /// source language or the glossary has no entry for it.
        /// </summary>
        public string TranslateChineseToOther(string text, string fromLanguage, string toLanguage)
        {
            Dictionary<string, string> words;
            string translated;
            if (toLanguage != null && toLanguage != fromLanguage
                && Glossary.TryGetValue(toLanguage, out words) && words.TryGetValue(text, out translated))
            {
                return translated;
            }
            return text;
        }
    }
}
