/*
 * Selects the links whose text has a word that begins with one of the search terms. Filter first
 * runs each link's Text through LinkOperation, which lowercases it, removes line breaks and
 * replaces accented letters and some HTML entities; MatchesCriteria then tests that text. The
 * change is made in place, so callers keep the altered Text on every link, matched or not.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace HasbaraSearcher
{
    public class LinkFilter
    {
        private Words _words;

        public LinkFilter(Words words)
        {
            _words = words;
        }

        public IEnumerable<Link> Filter(IEnumerable<Link> links)
        {
            var relevants = new List<Link>();

            // A new LinkOperation per call rebuilds the replacement table; Escape changes the Link
            // objects the caller passed in.
            var operation = new LinkOperation();

            foreach(var link in links)
            {
                operation.Escape(link);

                if(MatchesCriteria(link))
                {
                    relevants.Add(link);
                }
            }

            return relevants;

        }

        /// <summary>
        /// Text is split on spaces only and matched by prefix, so trailing punctuation still
        /// matches: the term "guerr" matches "guerra," and "guerrilla" but not "(guerra". The text
        /// is lowercased while terms are used as written, so only lowercase terms can match; an
        /// empty term list matches nothing.
        /// </summary>
        private bool MatchesCriteria(Link link)
        {
            var parts = link.Text.ToLower().Split(new String[] { " " }, StringSplitOptions.RemoveEmptyEntries);

            foreach (var wordToSearch in _words.ToSearch)
            {
                if (parts.ToList().Any(w => w.StartsWith(wordToSearch)))
                {
                    return true;
                }
            }

            return false;
        }


       


    }

    /// <summary>
    /// Normalises link text so that accented or entity-encoded spellings match plain terms:
    /// "Acción" is lowercased to "acción" and then becomes "accion".
    /// </summary>
    class LinkOperation
    {

        private Dictionary<string, string> _symbolsToEscape = new Dictionary<string, string>();

        public LinkOperation()
        {
            InitSymbolsToEscape();
        }

        public void Escape(Link link)
        {
            foreach (var item in _symbolsToEscape)
            {
               // Order follows dictionary insertion; "&amp;" is replaced before the other
               // entities, so "&amp;eacute;" becomes "e".
               link.Text= link.Text.ToLower().Replace(item.Key,item.Value);                       
            }

        }

        private void InitSymbolsToEscape()
        {
            // Line breaks are removed rather than turned into spaces, so two words split across
            // lines join into one word.
            _symbolsToEscape.Add("\n", "");
            _symbolsToEscape.Add("&amp;", "&");
            _symbolsToEscape.Add("&ntilde;", "ñ");
            _symbolsToEscape.Add("&oacute;", "o");
            _symbolsToEscape.Add("á", "a");
            _symbolsToEscape.Add("ó", "o");
            _symbolsToEscape.Add("ú", "u");
            _symbolsToEscape.Add("í", "i");
            _symbolsToEscape.Add("é", "e");
            _symbolsToEscape.Add("&eacute;", "e");
            _symbolsToEscape.Add("&aacute;", "a");
            _symbolsToEscape.Add("&iacute;", "i");
            _symbolsToEscape.Add("&uacute;", "u");


        }
    }
}
