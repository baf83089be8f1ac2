/*
 * Polls the desktop's UI Automation tree for logon dialogs described in the global control
 * database and fills them with stored credentials. MainThread loops forever. Each pass waits on
 * m_ResumeEvent, derives a sleep interval from the CPU-usage setting, scans the top-level elements
 * in ProcessWindows, then sleeps. A window is tested either directly with IsLogonWindow or, when
 * its title marks it as a container, through its child windows. IsMatched walks a ControlDesc tree
 * and records each found element by tag in m_taggedWindows, which FillLogonData later reads to
 * write the user name and password and to press OK. m_taggedWindows and m_strPrefferedUserName are
 * shared state: they are reset for each top-level element and must be filled by the matching step
 * before FillLogonData runs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Resources;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Automation;
using System.Windows.Forms;
using DatabaseSupport;

namespace AutoLogonManaged
{
    public class CFinderThread
    {
        /// <summary>
        /// ShowWindow command that restores a minimized window; used to bring the main window back
        /// before a prompt is shown over it.
        /// </summary>
        private const int SW_RESTORE = 9;
        private ResourceManager m_resMng;

        [DllImport("User32.dll", EntryPoint = "ShowWindowAsync")]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int cmdShow);

        [DllImport("User32.dll", EntryPoint = "SetForegroundWindow")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Milliseconds slept between scans; UpdateIdleTime overwrites it before the first sleep,
        /// so the initial 100 is never used.
        /// </summary>
        protected int m_nSleepTime = 100;
        /// <summary>
        /// Elements found by IsMatched, keyed by their ControlDesc tag (UserEdit, PasswordEdit,
        /// ok_button are read later). Add throws on a repeated tag; IsLogonWindow catches that and
        /// reports no match.
        /// </summary>
        protected Dictionary<string, AutomationElement> m_taggedWindows = new Dictionary<string, AutomationElement>();
        /// <summary>
        /// Time of the last completed fill; it starts at tick zero, so the first detection can
        /// never fall inside the bad-password window.
        /// </summary>
        protected DateTime m_timeLastLogon = new DateTime(0L);
        /// <summary>
        /// Milliseconds after a fill within which a newly matched logon dialog counts as a rejected
        /// password.
        /// </summary>
        protected int m_timeBadPassCheckTime = 5000;
        /// <summary>
        /// User name read from a WPF user tile by IsWPFUserEditAlreadySet; when it is non-empty,
        /// GetLogonData only accepts a stored entry whose user name ends with it.
        /// </summary>
        protected string m_strPrefferedUserName = "";

        /// <summary>
        /// Static, manually reset gate. While it is unsignaled, MainThread blocks before each scan;
        /// once Set, it stays open until Reset.
        /// </summary>
        public static EventWaitHandle m_ResumeEvent = new ManualResetEvent(false);

        public CFinderThread()
        {
            // Changes the culture only of the thread that runs the constructor.
            Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture("en-US");
            m_resMng = new ResourceManager("AutoLogonManaged.ResourceEN", GetType().Assembly);
        }

        /// <summary>
        /// Endless loop intended as a thread entry point; pausing the scanner means resetting
        /// m_ResumeEvent, since nothing here ends the loop.
        /// </summary>
        public void MainThread()
        {
            while (true)
            {
                try
                {
                    m_ResumeEvent.WaitOne();
                    UpdateIdleTime();
                    ProcessWindows();
                    Thread.Sleep(m_nSleepTime);
                }
                catch (ThreadAbortException)
                {
                    // Mono aborts background threads when the process exits: no message then.
                }
                catch (Exception)
                {
                    // Any other exception asks whether to quit. Yes calls Application.Exit; No
                    // continues with the next pass without sleeping first.
                    DialogResult result = MessageBox.Show(m_resMng.GetString("IDS_UNKNOWN_ERROR_IN_MAIN_THREAD"), "CalneLia AutoLogon", MessageBoxButtons.YesNo, MessageBoxIcon.Hand);
                    if (DialogResult.Yes == result)
                    {
                        Application.Exit();
                    }
                }
            }
        }

        private void UpdateIdleTime()
        {
            // Maps the CPU-usage setting to a delay: 5 gives (10-5)*250 = 1250 ms, 9 gives 250 ms,
            // and 10 gives 0, which is raised to 1 ms. Values above 10 give a negative delay that
            // makes Thread.Sleep throw into MainThread's general handler.
            m_nSleepTime = (10 - CGlobalObjects.Instance.Settings().CPUUsage()) * 250;
            if (m_nSleepTime == 0)
            {
                m_nSleepTime = 1;
            }
        }

        private void ProcessWindows()
        {
            // Only direct children of the desktop that are panes or windows are scanned.
            AutomationElement root = AutomationElement.RootElement;
            Condition[] conditions = new Condition[2];
            conditions[0] = new PropertyCondition(AutomationElement.ControlTypeProperty, ControlType.Pane);
            conditions[1] = new PropertyCondition(AutomationElement.ControlTypeProperty, ControlType.Window);
            OrCondition topLevelCondition = new OrCondition(conditions);
            AutomationElementCollection topElements = root.FindAll(TreeScope.Children, topLevelCondition);

            foreach (AutomationElement element in topElements)
            {
                AutomationElement logonWindow = null;
                ControlDesc matchedDesc = null;
                // Reset for each element so tags and a user name from an earlier window never
                // reach this window's fill.
                m_taggedWindows.Clear();
                m_strPrefferedUserName = String.Empty;
                // An exception while handling one element only skips that element; the scan goes
                // on with the next.
                try
                {
                    // Skips unnamed elements and the application's own window title.
                    if (String.IsNullOrEmpty(element.Current.Name) || element.Current.Name == "CalneLia AutoLogon")
                    {
                        continue;
                    }

                    // Titles matching RegexIE are containers, of pane or window type: the dialog
                    // is searched among their child windows, and the container itself is never
                    // tested.
                    if (CRegexContainer.Instance.RegexIE().Match(element.Current.Name).Success)
                    {
                        if (CheckChildWindows(element, ref logonWindow, ref matchedDesc))
                        {
                            FillLogonData(logonWindow, matchedDesc);
                        }
                        continue;
                    }

                    // Elements outside the container patterns are only considered when they are
                    // windows, not panes.
                    if (element.Current.ControlType == ControlType.Window)
                    {
                        // Titles matching RegexOL, RegexRDC or RegexOffice are also searched only
                        // through their child windows.
                        if (CRegexContainer.Instance.RegexOL().Match(element.Current.Name).Success
                            || CRegexContainer.Instance.RegexRDC().Match(element.Current.Name).Success
                            || CRegexContainer.Instance.RegexOffice().Match(element.Current.Name).Success)
                        {
                            if (CheckChildWindows(element, ref logonWindow, ref matchedDesc))
                            {
                                FillLogonData(logonWindow, matchedDesc);
                            }
                            continue;
                        }

                        // Any other named window is tested as a logon dialog itself.
                        if (IsLogonWindow(element, ref logonWindow, ref matchedDesc))
                        {
                            FillLogonData(logonWindow, matchedDesc);
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Returns true at the first child window that IsLogonWindow accepts, with logonWindow and
        /// matchedDesc set by that call. The preferred user name is cleared before each child, but
        /// m_taggedWindows is not.
        /// </summary>
        private bool CheckChildWindows(AutomationElement parentElem, ref AutomationElement logonWindow, ref ControlDesc matchedDesc)
        {
            AutomationElementCollection children = parentElem.FindAll(TreeScope.Children, new PropertyCondition(AutomationElement.ControlTypeProperty, ControlType.Window));
            if (children == null)
            {
                return false;
            }

            foreach (AutomationElement child in children)
            {
                m_strPrefferedUserName = String.Empty;
                if (IsLogonWindow(child, ref logonWindow, ref matchedDesc))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Tries the database entries in order. An entry is a candidate when its caption is a
        /// prefix of the window name; for example, caption "Connect to" fits a window named
        /// "Connect to srv01". The first candidate whose child descriptions all match wins. All
        /// children are tested even after one fails, so tags recorded for them stay in
        /// m_taggedWindows. Any exception, including a null window name or a duplicate tag, yields
        /// false.
        /// </summary>
        private bool IsLogonWindow(AutomationElement topElem, ref AutomationElement logonWindow, ref ControlDesc matchedDesc)
        {
            List<ControlDesc> dataBase = CGlobalObjects.Instance.GetDatabase();
            try
            {
                foreach (ControlDesc desc in dataBase)
                {
                    if (topElem.Current.Name.StartsWith(desc.Caption()))
                    {
                        bool bAllMatched = true;
                        foreach (ControlDesc child in desc.ChildControls())
                        {
                            if (!IsMatched(child, topElem, null))
                            {
                                bAllMatched = false;
                            }
                        }
                        if (bAllMatched)
                        {
                            logonWindow = topElem;
                            matchedDesc = desc;
                            return true;
                        }
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// Finds a direct child of elem that fits desc, then recursively requires each of desc's
        /// children beneath that element.
        /// </summary>
        private bool IsMatched(ControlDesc desc, AutomationElement elem, PropertyCondition additionalCondition)
        {
            Condition baseCondition;
            // A defined caption matches by exact Name. Otherwise a match is an AutomationId equal
            // to the string form of ID or to the window class, or a ClassName equal to the window
            // class.
            if (desc.CaptionDefined())
            {
                baseCondition = new PropertyCondition(AutomationElement.NameProperty, desc.Caption());
            }
            else
            {
                Condition[] idConditions = new Condition[3];
                idConditions[0] = new PropertyCondition(AutomationElement.AutomationIdProperty, desc.ID().ToString());
                idConditions[1] = new PropertyCondition(AutomationElement.AutomationIdProperty, desc.WindowsClass());
                idConditions[2] = new PropertyCondition(AutomationElement.ClassNameProperty, desc.WindowsClass());
                baseCondition = new OrCondition(idConditions);
            }

            Condition searchCondition;
            // Nested children arrive here with a ValuePattern condition, so they must be editable
            // fields.
            if (additionalCondition != null)
            {
                searchCondition = new AndCondition(baseCondition, additionalCondition);
            }
            else if (desc.Tag().Equals("ok_button"))
            {
                PropertyCondition invokeCondition = new PropertyCondition(AutomationElement.IsInvokePatternAvailableProperty, true);
                searchCondition = new AndCondition(baseCondition, invokeCondition);
            }
            else
            {
                searchCondition = baseCondition;
            }

            // The search goes one level deep only; deeper controls need their parent described as
            // a ControlDesc too.
            AutomationElement found = elem.FindFirst(TreeScope.Children, searchCondition);
            if (found == null)
            {
                return false;
            }

            foreach (ControlDesc child in desc.ChildControls())
            {
                PropertyCondition valueCondition = new PropertyCondition(AutomationElement.IsValuePatternAvailableProperty, true);
                if (!IsMatched(child, found, valueCondition))
                {
                    // A missing UserEdit under a WPF description is tolerated when the parent
                    // already shows a user name label, which IsWPFUserEditAlreadySet stores as the
                    // preferred user.
                    if (!desc.IsWPF() || !child.Tag().Equals("UserEdit") || !IsWPFUserEditAlreadySet(found))
                    {
                        return false;
                    }
                }
            }

            // Tags are recorded only after all children matched, so a parent's tag is added after
            // its children's tags.
            if (!String.IsNullOrEmpty(desc.Tag()))
            {
                m_taggedWindows.Add(desc.Tag(), found);
            }
            return true;
        }

        /// <summary>
        /// Looks for a visible, enabled, non-focusable text child, a label rather than an input,
        /// and treats its non-empty Name as the user name already chosen in the dialog.
        /// </summary>
        private bool IsWPFUserEditAlreadySet(AutomationElement userTileElem)
        {
            Condition[] conditions = new Condition[4];
            conditions[0] = new PropertyCondition(AutomationElement.ControlTypeProperty, ControlType.Text);
            conditions[1] = new PropertyCondition(AutomationElement.IsOffscreenProperty, false);
            conditions[2] = new PropertyCondition(AutomationElement.IsEnabledProperty, true);
            conditions[3] = new PropertyCondition(AutomationElement.IsKeyboardFocusableProperty, false);
            AndCondition textCondition = new AndCondition(conditions);

            AutomationElement userText = userTileElem.FindFirst(TreeScope.Children, textCondition);
            if (userText != null && !String.IsNullOrEmpty(userText.Current.Name))
            {
                m_strPrefferedUserName = userText.Current.Name;
                return true;
            }
            return false;
        }

        private void FillLogonData(AutomationElement logonWindow, ControlDesc matchedDesc)
        {
            if (logonWindow == null || matchedDesc == null)
            {
                return;
            }

            CLogonDataDesc logonData = new CLogonDataDesc();
            // Starts from the user name read off the dialog, so that GetLogonData can check stored
            // entries against it.
            logonData.m_strUserName = m_strPrefferedUserName;

            // With no stored entry for the parsed destination, the user is offered setup unless
            // they opted out for it. If no destination was parsed, the key is null, the lookup
            // throws, and ProcessWindows skips the window.
            if (!GetLogonData(matchedDesc, logonData, logonWindow))
            {
                if (!CGlobalObjects.Instance.Settings().AvailServers().AskForSetup(logonData.m_strDestination))
                {
                    return;
                }

                // The logon dialog's own handle becomes the owner, so the prompt is tied to that
                // dialog.
                WindowWrapper owner = new WindowWrapper(new IntPtr(logonWindow.Current.NativeWindowHandle));
                string strTargetType = logonData.m_bIsEmailBasedLogon ? m_resMng.GetString("IDS_EMAIL_ACCOUNT") : m_resMng.GetString("IDS_SERVER");
                string strDestination = logonData.m_strDestination;
                string strMessage = String.Format(m_resMng.GetString("IDS_ASK_FOR_SETUP"), strTargetType, strDestination);
                Thread.Sleep(1000);
                DialogResult result = MessageBox.Show(owner, strMessage, "CalneLia AutoLogon", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (DialogResult.Yes == result)
                {
                    // Yes restores and focuses the main window, sets m_bAskIfBadPassword, and
                    // passes the partly filled data to CDlgAutoLogon.OnBadPasswordEvent; nothing
                    // is filled.
                    ShowWindowAsync(CGlobalObjects.Instance.GetHandle(), SW_RESTORE);
                    SetForegroundWindow(CGlobalObjects.Instance.GetHandle());
                    logonData.m_bAskIfBadPassword = true;
                    IncorrectPaswordEventArgs args = new IncorrectPaswordEventArgs(logonData);
                    CDlgAutoLogon.OnBadPasswordEvent(args);
                    return;
                }
                if (DialogResult.No == result)
                {
                    // No stores the opt-out, so AskForSetup returns false for this destination
                    // from then on.
                    CGlobalObjects.Instance.Settings().AvailServers().DoNotAskAnymore(logonData.m_strDestination);
                }
                return;
            }

            // A dialog matched soon after any fill is taken as a rejected password. With a fill at
            // time t and a match at t+3.2 s, 3200 ms < 5000, so the user is warned and the
            // bad-password event is raised instead of filling again.
            if (logonData.m_bAskIfBadPassword)
            {
                TimeSpan sinceLastLogon = DateTime.Now - m_timeLastLogon;
                if (sinceLastLogon.TotalMilliseconds < m_timeBadPassCheckTime)
                {
                    IntPtr hMainWnd = CGlobalObjects.Instance.GetHandle();
                    ShowWindowAsync(hMainWnd, SW_RESTORE);
                    SetForegroundWindow(hMainWnd);
                    WindowWrapper owner = new WindowWrapper(hMainWnd);
                    string strTargetType = logonData.m_bIsEmailBasedLogon ? m_resMng.GetString("IDS_EMAIL_ACCOUNT") : m_resMng.GetString("IDS_SERVER");
                    string strMessage = String.Format(m_resMng.GetString("IDS_BAD_PASSWORD"), strTargetType, logonData.m_strDestination);
                    MessageBox.Show(owner, strMessage, "CalneLia AutoLogon", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    IncorrectPaswordEventArgs args = new IncorrectPaswordEventArgs(logonData);
                    CDlgAutoLogon.OnBadPasswordEvent(args);
                    return;
                }
            }

            // Each field is written only if its tag was found and it supports ValuePattern. An
            // exception at any step returns before the remaining steps and before m_timeLastLogon
            // is updated.
            if (m_taggedWindows.ContainsKey("UserEdit"))
            {
                AutomationElement userEdit = m_taggedWindows["UserEdit"];
                if (userEdit != null)
                {
                    try
                    {
                        object pattern = null;
                        if (userEdit.TryGetCurrentPattern(ValuePattern.Pattern, out pattern))
                        {
                            userEdit.SetFocus();
                            ((ValuePattern)pattern).SetValue(logonData.m_strUserName);
                        }
                    }
                    catch (Exception)
                    {
                        return;
                    }
                }
            }

            AutomationElement passwordEdit = m_taggedWindows.ContainsKey("PasswordEdit") ? m_taggedWindows["PasswordEdit"] : null;
            if (passwordEdit != null)
            {
                try
                {
                    object pattern = null;
                    if (passwordEdit.TryGetCurrentPattern(ValuePattern.Pattern, out pattern))
                    {
                        passwordEdit.SetFocus();
                        ((ValuePattern)pattern).SetValue(logonData.m_strPassword);
                    }
                }
                catch (Exception)
                {
                    return;
                }
            }

            // OK is invoked last, after both fields have been set.
            AutomationElement okButton = m_taggedWindows.ContainsKey("ok_button") ? m_taggedWindows["ok_button"] : null;
            if (okButton != null)
            {
                try
                {
                    object pattern = null;
                    if (okButton.TryGetCurrentPattern(InvokePattern.Pattern, out pattern))
                    {
                        okButton.SetFocus();
                        ((InvokePattern)pattern).Invoke();
                    }
                }
                catch (Exception)
                {
                    return;
                }
            }

            // Also reached when some tags were absent. This time arms the bad-password check
            // above.
            m_timeLastLogon = DateTime.Now;
        }

        /// <summary>
        /// Parses the destination from the dialog. By default the window name is matched with the
        /// per-caption pattern; WPF dialogs use the text of the MessageText child with the general
        /// pattern. Groups are checked in the order email, server, failedConnectionServer, and only
        /// email sets m_bIsEmailBasedLogon. Example: caption "Log on to" and window name "Log on to
        /// srv01" give server "srv01". On no match the destination stays unset.
        /// </summary>
        private void GetLogonTarget(AutomationElement logonWindow, ControlDesc matchedDesc, CLogonDataDesc logonData)
        {
            string strText = logonWindow.Current.Name;
            Match match = CRegexContainer.Instance.RegexDestOld(matchedDesc.Caption()).Match(strText);
            if (matchedDesc.IsWPF())
            {
                // Throws if a WPF dialog has no MessageText child; the exception reaches
                // ProcessWindows' handler.
                strText = logonWindow.FindFirst(TreeScope.Children, new PropertyCondition(AutomationElement.AutomationIdProperty, "MessageText")).Current.Name;
                match = CRegexContainer.Instance.RegexDest().Match(strText);
            }

            if (match.Success)
            {
                if (match.Groups["email"].Success)
                {
                    logonData.m_bIsEmailBasedLogon = true;
                    logonData.m_strDestination = match.Groups["email"].ToString();
                    return;
                }
                if (match.Groups["server"].Success)
                {
                    logonData.m_strDestination = match.Groups["server"].ToString();
                    return;
                }
                if (match.Groups["failedConnectionServer"].Success)
                {
                    logonData.m_strDestination = match.Groups["failedConnectionServer"].ToString();
                }
            }
        }

        private bool GetLogonData(ControlDesc matchedDesc, CLogonDataDesc logonDesc, AutomationElement logonWindow)
        {
            GetLogonTarget(logonWindow, matchedDesc, logonDesc);
            if (String.IsNullOrEmpty(logonDesc.m_strDestination))
            {
                return false;
            }

            foreach (KeyValuePair<string, CLogonDataDesc> entry in CGlobalObjects.Instance.Settings().GetLogonCollection())
            {
                string strKey = entry.Key;
                if (strKey.Equals(logonDesc.m_strDestination))
                {
                    if (String.IsNullOrEmpty(logonDesc.m_strUserName))
                    {
                        logonDesc.m_strUserName = entry.Value.m_strUserName;
                    }
                    else if (!entry.Value.m_strUserName.EndsWith(logonDesc.m_strUserName, StringComparison.CurrentCultureIgnoreCase))
                    {
                        continue;
                    }
                    logonDesc.m_strPassword = entry.Value.m_strPassword;
                    logonDesc.m_bAskIfBadPassword = entry.Value.m_bAskIfBadPassword;
                    return true;
                }
            }
            return false;
        }
    }
}
