/*
 * Serializable types for stored credentials: CLogonDataDesc holds one destination's user name,
 * password and flags, and CLogonCollection maps a destination to that record. The collection's Add
 * refuses a repeated destination with a message box, Change overwrites, and Remove ignores unknown
 * keys.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace AutoLogonManaged
{
    [Serializable()]
    public class CLogonCollection : Dictionary<string, CLogonDataDesc>
    {
        public CLogonCollection() : base(){}

        /// <summary>
        /// Deserialization constructor through which BinaryFormatter restores the dictionary
        /// contents.
        /// </summary>
        public CLogonCollection(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Hides Dictionary.Add: null is ignored, and an existing destination shows a message and
        /// keeps the old entry. Calls made through a Dictionary reference reach the base Add and
        /// Remove instead, since these members hide rather than override.
        /// </summary>
        new public void Add( CLogonDataDesc desc )
        {
            if (desc == null) return;
            if (ContainsKey(desc.m_strDestination))
            {
                System.Windows.Forms.MessageBox.Show(
                    String.Format("Logon credentials to server {0} have been already defined. If you want to change them, select this server in the list and click Edit or Delete.", desc.m_strDestination )
                    );
                return;
            }
            this[desc.m_strDestination] = desc;
        }

        public void Change(CLogonDataDesc desc)
        {
            if (desc == null) return;
            this[desc.m_strDestination] = desc;
        }

        new public void Remove( string strKey )
        {
            if (!ContainsKey(strKey))
                return;
            base.Remove(strKey);
        }
    }

    [Serializable()] 
    public class CLogonDataDesc
    {
        public String m_strDestination;
        public String m_strUserName;
        public String m_strPassword;
        public bool m_bIsEmailBasedLogon;
        /// <summary>
        /// When set, FillLogonData treats a quick reappearance of the dialog as a rejected
        /// password.
        /// </summary>
        public bool m_bAskIfBadPassword;

        public CLogonDataDesc( ) { }
        public CLogonDataDesc(string strDestination, string strUser, string strPswd, bool bIsEmailBasedLogon, bool bShowIfBadPswd)
        {

            m_strDestination = strDestination;
            m_strUserName = strUser;
            m_strPassword = strPswd;
            m_bIsEmailBasedLogon = bIsEmailBasedLogon;
            m_bAskIfBadPassword = bShowIfBadPswd;
        }
    };
}
