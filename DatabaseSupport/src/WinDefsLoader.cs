using System.Collections.Generic;
using System.Xml;

namespace DatabaseSupport
{
    public class WinDefsLoader
    {
        private List<ControlDesc> m_listWindowsDefs;

        public WinDefsLoader()
        {
            m_listWindowsDefs = new List<ControlDesc>();
        }

        /// <summary>
        /// Reads the logon-window database file: each Window element of the root is one logon
        /// window, its Control elements are the controls it must hold, nested as in the window.
        /// </summary>
        public void GetDatabase(string strFileName)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(strFileName);
            foreach (XmlNode node in doc.DocumentElement.ChildNodes)
            {
                if (node is XmlElement)
                    m_listWindowsDefs.Add(new LoadedControlDesc((XmlElement)node));
            }
        }

        /// <summary>
        /// Returns the stored list itself, so caller changes alter the loader's contents.
        /// </summary>
        public List<ControlDesc> GetAllItems()
        {
            return m_listWindowsDefs;
        }
    }

    /// <summary>
    /// A control description read from one element of the database file: the attributes caption,
    /// id, class, tag and wpf, and the child elements as child controls.
    /// </summary>
    public class LoadedControlDesc : ControlDesc
    {
        public LoadedControlDesc(XmlElement elem)
        {
            if (elem.HasAttribute("caption"))
            {
                m_strCaption = elem.GetAttribute("caption");
                CaptionDefined(true);
            }
            if (elem.HasAttribute("id"))
                ID(int.Parse(elem.GetAttribute("id")));
            m_strWindowsClass = elem.GetAttribute("class");
            m_strTag = elem.GetAttribute("tag");
            IsWPF(elem.GetAttribute("wpf") == "true");
            foreach (XmlNode node in elem.ChildNodes)
            {
                if (node is XmlElement)
                    ChildControls().Add(new LoadedControlDesc((XmlElement)node));
            }
        }
    }
}
