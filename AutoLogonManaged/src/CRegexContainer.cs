/*
 * Lazily built singleton holding the regular expressions CFinderThread uses to classify window
 * titles and to extract the logon destination from dialog text. Besides fixed patterns, at first
 * access it builds one destination pattern per distinct caption in the global control database.
 * RegexDestOld returns that pattern for a caption or falls back to the general destination
 * pattern.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using DatabaseSupport;
using System.Windows.Forms;

namespace AutoLogonManaged
{
    class CRegexContainer
    {
        /// <summary>
        /// Created on the first read of Instance.
        /// </summary>
        private static volatile CRegexContainer m_instance;

        private Regex m_regExpIE;
        private Regex m_regExpOL;
        private Regex m_regExpRDC;
        private Regex m_regExpOffice;
      
        private Regex m_regExpDest;
        private Dictionary<String, Regex> m_regExpDestColl;

        private CRegexContainer()
        {
            // The title patterns are used with Match, so they may occur anywhere in a window name.
            m_regExpIE = new Regex(@"[.\s\S]*? - \w*? Internet Explorer");
            m_regExpOL = new Regex(@"(Microsoft (Office )?Outlook Credentials)|(Anmeldeinformationen für Microsoft (Office )?Outlook)|(Poświadczenia programu Microsoft Outlook)|(Microsoft Outlook - Anmeldeinformationen)");
            m_regExpRDC = new Regex(@"(Remote Desktop Connection)|(Remotedesktopverbindung)");
            m_regExpOffice = new Regex(@"Microsoft (Word|Excel)");
            // The named groups email, server and failedConnectionServer tell GetLogonTarget which
            // kind of destination was found. Alternatives are tried left to right at each
            // position, so the address form of "Connecting to" wins over its server form.
            m_regExpDest = new Regex(@"Connecting to (?<email>[\w\.]+@[\w\.]+)|These credentials will be used to connect to (?<server>[\w\.]+)\.|Connecting to (?<server>[\w\.\s\(\)]+)\.?|Nawiązywanie połączenia z (?<email>[\w\.]+@[\w\.]+)|Verbindung wird hergestellt mit (?<server>[\w\.]+)\.?|Verbindung mit (?<server>[\w\.]+) herstellen|Verbindung mit (?<email>[\w\.]+@[\w\.]+) wird hergestellt|Diese Anmeldeinformationen werden für das Herstellen einer Verbindung mit (?<server>[\w\.]+) verwendet\.|The credentials that were used to connect to (?<failedConnectionServer>[\w\.]+)|Mit den zum Herstellen der Verbindung mit (?<failedConnectionServer>[\w\.]+) verwendeten");

            m_regExpDestColl = new Dictionary<string, Regex>();

            // Captions become regex source text as they are, followed by optional whitespace and a
            // server token of word characters and dots. Entries sharing a caption share one
            // pattern, and the set is fixed at first access.
            List<ControlDesc> dataBase = CGlobalObjects.Instance.GetDatabase();
            foreach (ControlDesc desc in dataBase)
            {
                if (!m_regExpDestColl.ContainsKey(desc.Caption()))
                {
                    m_regExpDestColl.Add(desc.Caption(), new Regex(desc.Caption() + @"\s*(?<server>[\w\.]+)\.?"));
                }
            }
        }

        public static CRegexContainer Instance
        {
            get 
            {

                if (m_instance == null)
                {
                    m_instance = new CRegexContainer();
                }
                return m_instance;
            }
        }  

        public Regex RegexIE()
        {
            return m_regExpIE; 
        }

        public Regex RegexOL()
        { 
            return m_regExpOL;
        }

        public Regex RegexRDC()
        { 
            return m_regExpRDC;
        }

        public Regex RegexOffice()
        {
            return m_regExpOffice;
        }

        public Regex RegexDest()
        { 
            return m_regExpDest;
        }

        /// <summary>
        /// Captions without their own pattern get the general destination pattern.
        /// </summary>
        public Regex RegexDestOld(string strDescCaption)
        {
            if (m_regExpDestColl.ContainsKey(strDescCaption))
            {
                return m_regExpDestColl[strDescCaption];
            }
            else
            {
                return m_regExpDest;
            }
        }
    }
}
