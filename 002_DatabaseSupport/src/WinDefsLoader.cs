using System.Collections.Generic;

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
        /// Returns the stored list itself, so caller changes alter the loader's contents.
        /// </summary>
        public List<ControlDesc> GetAllItems()
        {
            return m_listWindowsDefs;
        }
    }
}
