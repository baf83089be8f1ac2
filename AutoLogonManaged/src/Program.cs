/*
 * Starts the program but allows one visible instance. It first enumerates top-level windows for
 * one captioned "CalneLia AutoLogon" whose class starts with the WinForms prefix. If one is found,
 * it is restored and brought to the front, and this process exits without opening a window.
 * Otherwise the "/hidden" argument is read and the main dialog runs with that flag. The search
 * runs before this process creates any window, so it cannot match itself.
 */
using System;
using System.Windows.Forms;
using System.Text;
using System.Runtime.InteropServices;

namespace AutoLogonManaged
{
    static class Program
    {
        [STAThread]
        static void Main(String[] args)
        {
            try
            {
                //If AutoLogon application is running,
                //set this process into the foreground.
                WindowsFinder oWF = new WindowsFinder();
                oWF.Process();
                // m_handle stays IntPtr.Zero unless EvalWindow matched a window.
                if (oWF.m_handle != IntPtr.Zero) //-V1051
                {
                    const int SW_SHOWNORMAL = 1;
                    // SW_SHOWNORMAL restores a minimized window before SetForegroundWindow raises
                    // it.
                    ShowWindowAsync(oWF.m_handle, SW_SHOWNORMAL);
                    SetForegroundWindow(oWF.m_handle);
                    return;
                }

                bool bHiddenMode = false;
                // The match is exact and case-sensitive; other arguments are ignored, and
                // repeating "/hidden" changes nothing.
                foreach (String szArg in args)
                {
                    if (szArg == "/hidden")
                        bHiddenMode = true;
                }

                // These two calls must come before the first form is created.
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new CDlgAutoLogon(bHiddenMode));
                return;
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine(e.ToString());
                MessageBox.Show("Unknown error occurs while running main module.",
                    "CalneLia AutoLogon", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        [DllImport("User32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int cmdShow);

        [DllImport("User32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern int GetWindowText(IntPtr hWnd, StringBuilder
            title, int size);

        [DllImport("user32.dll")]
        private static extern int RealGetWindowClass(IntPtr hWnd, StringBuilder
           title, int size);

        /// <summary>
        /// Returning false from the callback stops the enumeration; returning true moves on to the
        /// next window.
        /// </summary>
        public delegate bool EnumWindowsProc(IntPtr hWnd, int lParam);

        [DllImport("user32.dll")]
        static extern int EnumWindows(EnumWindowsProc ewp, int lParam);

        [DllImport("user32.dll")]
        static extern bool IsWindowVisible(int hWnd);

        class WindowsFinder
        {
            public void Process()
            {
                // EnumWindows is synchronous, so the local delegate stays alive for every
                // callback.
                EnumWindowsProc ewp = new EnumWindowsProc(EvalWindow);
                EnumWindows(ewp, 0);
            }

            public IntPtr m_handle = IntPtr.Zero;

            private bool EvalWindow(IntPtr hWnd, int lParam)
            {
                StringBuilder title = new StringBuilder(256);
                StringBuilder sbClassName = new StringBuilder(256);

                try
                {
                    GetWindowText(hWnd, title, 256);
                    // The title must equal the caption exactly; the 256-character buffer limits
                    // how much text is read.
                    if (title.ToString() == "CalneLia AutoLogon")
                    {
                        RealGetWindowClass(hWnd, sbClassName, 256);
                        // The class prefix rules out windows of other frameworks that share the
                        // caption.
                        if (sbClassName.ToString().StartsWith("WindowsForms10.Window"))
                        {
                            m_handle = hWnd;
                            // Returning false ends EnumWindows at the first match, so m_handle
                            // holds that one window.
                            return false;
                        }
                    }
                }
                catch (Exception e)
                {
                    System.Diagnostics.Debug.WriteLine(e.StackTrace.ToString());
                    // An exception skips only this window, and the enumeration continues.
                    return true;
                }
                return true;
            }

        }
    }
}
