/*
 * Holds the application settings and persists them with BinaryFormatter in settings.dat under the
 * roaming application-data folder. The file is a sequence of serialized objects: a version number,
 * the automatic-logon flag, CPU usage, the logon collection and, from version 2, the server prompt
 * list. Store writes version 2, and Load reads version 1 or 2 in that same order. CAvailServerList
 * records, per destination, whether CFinderThread should still offer credential setup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;

namespace AutoLogonManaged
{
    [Serializable()]
    public class CAvailServerList : Dictionary<String, bool>
    {
        public CAvailServerList(): base()
        {
 
        }

        public CAvailServerList(SerializationInfo info,StreamingContext context) : base(info,context) { }

        /// <summary>
        /// Hides Dictionary.Add with a one-argument form that stores true; the base Add throws if
        /// the name is already present.
        /// </summary>
        new public void Add(String strServerName)
        {
            base.Add(strServerName, true);
        }
        
        /// <summary>
        /// An unknown name is added as true, so the first call for any destination returns true.
        /// </summary>
        public bool AskForSetup(String strServerName)
        {
            if (!this.ContainsKey(strServerName)) this.Add(strServerName);
            return this[strServerName];

        }

        /// <summary>
        /// Adds the name if needed, then stores false, so later AskForSetup calls return false.
        /// </summary>
        public void DoNotAskAnymore(String strServerName)
        {
            if (!this.ContainsKey(strServerName)) this.Add(strServerName);
            this[strServerName] = false;
        }
    }

    public class CSettings
    {
        protected bool m_bLogonAutomatically;
        /// <summary>
        /// Values from 0 to 10 give a non-negative scan delay in CFinderThread.UpdateIdleTime.
        /// </summary>
        protected int m_nCPUUsage;
        protected CLogonCollection m_logonCollection;
        protected CAvailServerList m_AvailServerList;

        public CSettings()
        {
            m_bLogonAutomatically = true;
            m_nCPUUsage = 5;
            m_logonCollection = new CLogonCollection();
            m_AvailServerList = new CAvailServerList();
        }

        public void AutomaticLogon(bool bState)
        {
            m_bLogonAutomatically = bState;
        }

        public bool AutomaticLogon()
        {
            return m_bLogonAutomatically;
        }

        public void CPUUsage(int nUsage)
        {
            m_nCPUUsage = nUsage;
        }
        public int CPUUsage()
        {
            return m_nCPUUsage;
        }

        public CLogonCollection GetLogonCollection()
        {
            return m_logonCollection;
        }

        public CAvailServerList AvailServers()
        {
            return m_AvailServerList;
        }

        public void AvailServers(CAvailServerList availsServerList)
        {
            m_AvailServerList = availsServerList;
        }

        public void Load()
        {
            
            try
            {
                // Fields are replaced in the order they were written; a failure partway leaves the
                // earlier fields already replaced. An unknown version keeps every default.
                String appDataRootDir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\CalneLia\AutoLogon\settings.dat";
                if (File.Exists(appDataRootDir))
                {
                    using (FileStream st = new FileStream(appDataRootDir, FileMode.Open, FileAccess.Read))
                    {
                        if (st.Length > 0)
                        {
                            IFormatter fmt = new BinaryFormatter();
                            (fmt as BinaryFormatter).AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple;
                            int nVersion = (int)fmt.Deserialize(st);
                            switch (nVersion)
                            {
                                case 1:
                                    m_bLogonAutomatically = (bool)fmt.Deserialize(st);
                                    m_nCPUUsage = (int)fmt.Deserialize(st);
                                    // The as cast leaves the collection null if the stored object
                                    // has another type.
                                    m_logonCollection = fmt.Deserialize(st) as CLogonCollection;
                                    break;
                                case 2:
                                    m_bLogonAutomatically = (bool)fmt.Deserialize(st);
                                    m_nCPUUsage = (int)fmt.Deserialize(st);
                                    m_logonCollection = fmt.Deserialize(st) as CLogonCollection;
                                    m_AvailServerList= fmt.Deserialize(st) as CAvailServerList;
                                   break;
                                default:
                                    break;
                            }
 
                           
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any read or deserialization error ends in this message, and fields read before
                // the failure keep their new values.
                MessageBox.Show("Error while reading settings from file 'settings.dat'");
            }
        }

        public void Store()
        {
            String appDataRootDir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            // Creates the folder if needed; FileMode.Create then truncates any existing file
            // before writing.
            if (!System.IO.Directory.Exists(System.IO.Path.Combine(appDataRootDir, "CalneLia\\AutoLogon")))
                System.IO.Directory.CreateDirectory(System.IO.Path.Combine(appDataRootDir , "CalneLia\\AutoLogon"));
            appDataRootDir = appDataRootDir + @"\CalneLia\AutoLogon\settings.dat";
            using (FileStream st = new FileStream(appDataRootDir, FileMode.Create, FileAccess.ReadWrite))
            {
                // Must match the read order of case 2 in Load.
                int version = 2;
                IFormatter fmt = new BinaryFormatter();
                fmt.Serialize(st, version);
                fmt.Serialize(st, m_bLogonAutomatically);
                fmt.Serialize(st, m_nCPUUsage);
                fmt.Serialize(st, m_logonCollection);
                fmt.Serialize(st, m_AvailServerList);
            }
        }
    }
}
