/*
 * Wraps a raw window handle as an IWin32Window so that it can be passed as the owner of
 * MessageBox.Show.
 */
using System;
using System.Windows.Automation;
using System.Windows.Forms;

namespace AutoLogonManaged
{
    public class WindowWrapper : IWin32Window
    {
        private IntPtr m_handle;
        public WindowWrapper(IntPtr handle)
        {
            m_handle = handle;
        }

        public IntPtr Handle
        {
            get { return m_handle; }
        }
    }
}
