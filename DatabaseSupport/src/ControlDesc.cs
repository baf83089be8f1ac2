/*
 * Describes one control as a node in a tree: an id, a caption, a window class, a tag and a WPF
 * flag, plus a list of child descriptions. Each overloaded method pair works as setter and getter.
 * Caption, WindowsClass and Tag have only getters, so derived classes fill those protected fields
 * directly.
 */
using System;
using System.Collections.Generic;

namespace DatabaseSupport
{
    public class ControlsContainer : List<ControlDesc> 
    { };

    public class ControlDesc : IDisposable
    {
        protected int m_nId;
        protected string m_strCaption;
        protected string m_strWindowsClass;
        protected string m_strTag;
        /// <summary>
        /// This flag is kept apart from the caption text, so whether a caption was given is known
        /// without looking at the string; it stays false until set.
        /// </summary>
        protected bool m_bCaptionDefined;
        protected bool m_bWPF;

        protected ControlsContainer m_listControlsContainer;

        public ControlDesc()
        {
            m_nId = 0;
            m_bCaptionDefined = false;
            // The list is created here, so ChildControls never returns null and callers can add
            // children to it directly.
            m_listControlsContainer = new ControlsContainer();
        }

        private void Cleanup()
        {
        }

        public void ID(int nId)
        {
            m_nId = nId;
        }
        public int ID()
        {
            return m_nId;
        }
        public string Caption()
        {
            return m_strCaption;
        }
        public string WindowsClass()
        {
            return m_strWindowsClass;
        }
        public void CaptionDefined(bool bCaptionDefined)
        {
            m_bCaptionDefined = bCaptionDefined;
        }
        public bool CaptionDefined()
        {
            return m_bCaptionDefined;
        }
        public string Tag()
        {
            return m_strTag;
        }
        public void IsWPF(bool bWPF)
        {
            m_bWPF = bWPF;
        }
        public bool IsWPF()
        {
            return m_bWPF;
        }
        public ControlsContainer ChildControls()
        {
            return m_listControlsContainer;
        }

        #region IDisposable Members
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
                Cleanup();
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
