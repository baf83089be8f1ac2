using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using AutoLogonManaged;
using DatabaseSupport;
using LogonDialogHost;
using Xunit;

public class FinderTests
{
    private static readonly CLogonDataDesc Server1 = new CLogonDataDesc("server1", "DOMAIN\\user1", "secret", false, false);

    /// <summary>The program with these credentials and the fastest scanning.</summary>
    private static CDlgAutoLogon Start(params CLogonDataDesc[] entries)
    {
        // Frequency 10 gives the finder its shortest pause, 1 ms (see the pause tests), so dialogs
        // are filled quickly.
        Helpers.LoadStored(entries).CPUUsage(10);
        // The window is shown, and disposing it at the end of each using aborts its finder thread,
        // so no finder outlives its test.
        return Helpers.NewMain(true);
    }

    /// <summary>The dialog's user and password when its OK is pressed, null till then.</summary>
    private static Func<string> Watch(Form dialog)
    {
        string filled = null;
        // The fields are read when the dialog closes, which is how a press of OK shows up here;
        // until then the watcher returns null.
        dialog.FormClosing += delegate
        {
            // The credential fields sit in the dialog's first Panel, user first, then password.
            Control.ControlCollection credentials = dialog.Controls.OfType<Panel>().First().Controls;
            filled = credentials[0].Text + "|" + credentials[1].Text;
        };
        return () => filled;
    }

    /// <summary>Waits until the dialog's OK is pressed; returns its user and password then.</summary>
    private static string Filled(Form dialog, int milliseconds = 10000)
    {
        Func<string> filled = Watch(dialog);
        // Messages must be pumped on this thread, or the dialog can't be filled and closed; on
        // timeout the result stays null.
        Helpers.Pump(() => filled() != null, milliseconds);
        return filled();
    }

    [Fact]
    public void TheNewerDialogGetsTheStoredCredentialsAndItsOkIsPressed()
    {
        using (Start(Server1))
            Assert.Equal("DOMAIN\\user1|secret", Filled(Host.OpenDialog("new", "server1", null, null)));
    }

    [Fact]
    public void ADialogOwnedByRemoteDesktopConnectionIsFilled()
    {
        using (Start(Server1))
        using (Form owner = new Form())
        {
            owner.Text = "Remote Desktop Connection";
            owner.Show();
            Assert.Equal("DOMAIN\\user1|secret", Filled(Host.OpenDialog("new", "server1", null, owner)));
        }
    }

    [Fact]
    public void TheOlderDialogTakesTheDestinationFromItsTitle()
    {
        using (Start(Server1))
            Assert.Equal("DOMAIN\\user1|secret", Filled(Host.OpenDialog("old", "server1", null, null)));
    }

    [Fact]
    public void AUserTileIsKeptWhenTheStoredUserNameEndsWithIt()
    {
        using (Start(Server1))
            Assert.Equal("USER1|secret", Filled(Host.OpenDialog("tile", "server1", "USER1", null)));
    }

    [Fact]
    public void ATileUserIsNotCarriedOverToTheNextDialog()
    {
        using (Start(Server1, new CLogonDataDesc("server2", "user2", "pw2", false, false)))
        {
            Assert.Equal("user1|secret", Filled(Host.OpenDialog("tile", "server1", "user1", null)));
            // The second dialog must get server2's own user, not the tile user of the first one.
            Assert.Equal("user2|pw2", Filled(Host.OpenDialog("new", "server2", null, null), 3000));
        }
    }

    [Fact]
    public void AnUnknownDestinationIsSetUpOnYes()
    {
        using (Start())
        {
            CSettings settings = CGlobalObjects.Instance.Settings();
            Func<string> filled = Watch(Host.OpenDialog("new", "server9", null, null));
            string question = null;
            // The calls nest. The message box is answered Yes, which opens the edit dialog. The
            // innermost step pumps until server9 is stored, so both answers run while it waits.
            Helpers.Modal("MessageBoxForm", box => { question = Helpers.MessageText(box); box.DialogResult = DialogResult.Yes; },
                () => Helpers.Modal("CDlgLogonData", edit =>
                {
                    ComboBox destination = Helpers.Field<ComboBox>(edit, "m_wndComboBoxDestination");
                    Assert.Equal("server9", destination.Text);
                    // The destination comes from the dialog, so it can't be changed here.
                    Assert.False(destination.Enabled);
                    MainWindowTests.Fill(edit, "server9", "user9", "pw9");
                    MainWindowTests.Click(edit, "m_wndButtonOK");
                }, () => Helpers.Pump(() => settings.GetLogonCollection().ContainsKey("server9"))));

            // The question is IDS_ASK_FOR_SETUP, formatted with the IDS_SERVER text and the
            // destination.
            Assert.Equal(String.Format(MainWindowTests.Text("IDS_ASK_FOR_SETUP"), MainWindowTests.Text("IDS_SERVER"), "server9"), question);
            Helpers.Pump(() => filled() != null);
            Assert.Equal("user9|pw9", filled());
        }
    }

    [Fact]
    public void NoNeverAsksAgainAndTheAddDialogListsTheDestination()
    {
        using (Start(Server1))
        {
            CSettings settings = CGlobalObjects.Instance.Settings();
            // The tile's user is not the stored one, so the destination counts as unknown.
            Form dialog = Host.OpenDialog("tile", "server1", "admin", null);
            // No marks server1 as known but never to be asked: its entry in AvailServers is false.
            Helpers.Modal("MessageBoxForm", box => box.DialogResult = DialogResult.No,
                () => Helpers.Pump(() => settings.AvailServers().ContainsKey("server1") && !settings.AvailServers()["server1"]));

            // A second question within 2000 ms would mean No was not remembered.
            Assert.False(Helpers.Pump(() => Helpers.Find("MessageBoxForm") != null, 2000));
            dialog.Close();
            using (CDlgLogonData add = new CDlgLogonData())
                Assert.True(Helpers.Field<ComboBox>(add, "m_wndComboBoxDestination").Items.Contains("server1"));
        }
    }

    [Fact]
    public void TheSameDialogBackWithinFiveSecondsReportsAWrongPasswordAndOpensTheEditDialog()
    {
        using (Start(new CLogonDataDesc("server1", "DOMAIN\\user1", "secret", false, true)))
        {
            CSettings settings = CGlobalObjects.Instance.Settings();
            Assert.NotNull(Filled(Host.OpenDialog("new", "server1", null, null)));
            // The same destination comes back right after a fill, which counts as a wrong
            // password.
            Form again = Host.OpenDialog("new", "server1", null, null);
            string message = null;
            bool edited = false;
            Helpers.Modal("MessageBoxForm", box => { message = Helpers.MessageText(box); box.DialogResult = DialogResult.OK; },
                () => Helpers.Modal("CDlgLogonData", edit =>
                {
                    Helpers.Field<TextBox>(edit, "m_wndTextPassword").Text = "fixed";
                    MainWindowTests.Click(edit, "m_wndButtonOK");
                    // The repeated dialog is closed from within the edit answer, so the pump below
                    // can end.
                    again.Close();
                    edited = true;
                }, () => Helpers.Pump(() => edited)));

            Assert.Equal(String.Format(MainWindowTests.Text("IDS_BAD_PASSWORD"), MainWindowTests.Text("IDS_SERVER"), "server1"), message);
            Assert.Equal("fixed", settings.GetLogonCollection()["server1"].m_strPassword);
        }
    }

    [Fact]
    public void TheSameDialogBackAfterFiveSecondsIsFilledAgain()
    {
        using (CDlgAutoLogon form = Start(new CLogonDataDesc("server1", "DOMAIN\\user1", "secret", false, true)))
        {
            Assert.NotNull(Filled(Host.OpenDialog("new", "server1", null, null)));
            CFinderThread finder = Helpers.Field<CFinderThread>(form, "m_oFinder");
            // Setting the last logon 6 seconds back stands for the five-second window having
            // passed, without waiting.
            typeof(CFinderThread).GetField("m_timeLastLogon", BindingFlags.Instance | BindingFlags.NonPublic)
                .SetValue(finder, DateTime.Now.AddSeconds(-6));
            Assert.Equal("DOMAIN\\user1|secret", Filled(Host.OpenDialog("new", "server1", null, null)));
        }
    }

    [Fact]
    public void NothingIsFilledWhileAutomaticLogonIsOff()
    {
        using (CDlgAutoLogon form = Start(Server1))
        {
            Helpers.Field<CheckBox>(form, "m_wndCheckBoxAutoLogon").Checked = false;
            Form dialog = Host.OpenDialog("new", "server1", null, null);
            // With automatic logon off, nothing may be filled within 1500 ms.
            Assert.Null(Filled(dialog, 1500));
            dialog.Close();
        }
    }

    [Fact]
    public void ADialogLackingAControlOfTheEntryIsLeftAlone()
    {
        using (CDlgAutoLogon form = Start(Server1))
        {
            CheckBox automatic = Helpers.Field<CheckBox>(form, "m_wndCheckBoxAutoLogon");
            // The finder is paused while the dialog opens and loses its first Button, so it never
            // sees the complete dialog.
            automatic.Checked = false;
            Thread.Sleep(100);
            Form dialog = Host.OpenDialog("new", "server1", null, null);
            dialog.Controls.Remove(dialog.Controls.OfType<Button>().First());
            automatic.Checked = true;
            // A password still empty after 1500 ms shows the dialog was left alone.
            Assert.False(Helpers.Pump(() => dialog.Controls.Find("PasswordEdit", true)[0].Text != "", 1500));
            dialog.Close();
        }
    }

    [Fact]
    public void AnEntryWithNoPasswordFieldFillsTheUserAndPressesOk()
    {
        XmlDocument doc = new XmlDocument();
        // This entry has a UserEdit and an ok_button but no PasswordEdit.
        doc.LoadXml("<Window caption='Connect to'><Control class='SysCredential'><Control id='1003' tag='UserEdit'/></Control><Control id='1' tag='ok_button'/></Window>");
        List<ControlDesc> database = CGlobalObjects.Instance.GetDatabase();
        // The entry goes first in the shared database list. The finally removes it, because the
        // shipped-database test requires a PasswordEdit in every entry.
        database.Insert(0, new LoadedControlDesc(doc.DocumentElement));
        try
        {
            using (Start(Server1))
                Assert.Equal("DOMAIN\\user1|", Filled(Host.OpenDialog("old", "server1", null, null)));
        }
        finally { database.RemoveAt(0); }
    }

    [Fact]
    public void TheDestinationIsReadFromTheEmailServerAndFailedConnectionForms()
    {
        // The class and RegexDest are found by name, so renaming either breaks this test only when
        // it runs.
        Type regexes = typeof(CFinderThread).Assembly.GetType("AutoLogonManaged.CRegexContainer");
        object container = regexes.GetProperty("Instance").GetValue(null);
        Regex dest = (Regex)regexes.GetMethod("RegexDest").Invoke(container, null);

        // One regex covers three phrasings, each caught in its own named group: email, server and
        // failedConnectionServer.
        Assert.Equal("me@example.com", dest.Match("Connecting to me@example.com").Groups["email"].Value);
        Assert.Equal("server1", dest.Match("These credentials will be used to connect to server1.").Groups["server"].Value);
        Assert.Equal("srv.local", dest.Match("The credentials that were used to connect to srv.local did not work.").Groups["failedConnectionServer"].Value);
    }
}
