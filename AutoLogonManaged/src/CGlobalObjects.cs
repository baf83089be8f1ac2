using System;
using System.Collections.Generic;
using System.Windows.Forms;

using DatabaseSupport;

namespace AutoLogonManaged
{
    /// <summary>
    /// Central class to use global objects from all modules.
    /// </summary>
    public class CGlobalObjects
    {
        /// <summary>
        /// Singleton, provides only one reference to settings object
        /// </summary>
        private static volatile CGlobalObjects m_instance;
        
        /// <summary>
        /// Settings shared in the application
        /// </summary>
        protected CSettings m_settings;

        /// <summary>
        /// Just to make life easier. To quickly sent form process messages
        /// </summary>
        protected IntPtr m_FormHandle;

        /// <summary>
        /// Keep pointer to main instance of the Dialog class (Debugging)
        /// </summary>
        protected CDlgAutoLogon m_mainInstance;

        /// <summary>
        /// Keeps pointer to the instance of the database of Logon window processes
        /// </summary>
        protected WinDefsLoader m_DataBase = new WinDefsLoader();

        /// <summary>
        /// Private constructor, singleton pattern
        /// </summary>
        private CGlobalObjects()
        {
            // Settings are loaded here, before any caller can read them; CDlgLogonData relies on
            // this for AvailServers.
            m_settings = new CSettings();
            m_settings.Load();

            // The path is the executable's folder plus the file name, e.g. C:\App\app.exe gives
            // C:\App\Autologon.dat.
            m_DataBase.GetDatabase(
                System.IO.Path.GetDirectoryName(Application.ExecutablePath) +
                "\\Autologon.dat"
            );
        }   

        /// <summary>
        /// Implementation of Singleton Pattern
        /// </summary>
        public static CGlobalObjects Instance
        {
            get
            {
                // The instance is created on first access, so the settings load and the database
                // read happen then.
                if (m_instance == null)
                    m_instance = new CGlobalObjects();
                return m_instance;
            }
        }

        /// <summary>
        /// Provide global settings
        /// </summary>
        public CSettings Settings()
        {
            return m_settings;
        }

        /// <summary>
        /// returns database with logon window controls behaviors
        /// </summary>
        public List<ControlDesc> GetDatabase()
        {
            return m_DataBase.GetAllItems();
        }

        public void SetHandle(IntPtr nHandle)
        {
            m_FormHandle = nHandle;
        }

        /// <summary>
        /// Returns IntPtr.Zero until SetHandle has been called.
        /// </summary>
        public IntPtr GetHandle()
        {
            return m_FormHandle;
        }

        /// <summary>
        /// Returns null until the setter overload has been called.
        /// </summary>
        public CDlgAutoLogon MainFormInstance()
        {
            return m_mainInstance;
        }

        public void MainFormInstance(CDlgAutoLogon instance)
        {
            m_mainInstance = instance;
        }

    }
}
