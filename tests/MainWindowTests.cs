using System;
using System.IO;
using System.Resources;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using AutoLogonManaged;
using Xunit;

public class MainWindowTests
{
    public static string Text(string id)
    {
        // Assertions compare against the program's own English strings, so rewording a resource
        // doesn't break them.
        return new ResourceManager("AutoLogonManaged.ResourceEN", typeof(CDlgAutoLogon).Assembly).GetString(id);
    }

    private static CDlgAutoLogon ShowMain()
    {
        return Helpers.NewMain(true);
    }

    public static void Click(Form form, string button)
    {
        Helpers.Field<Button>(form, button).PerformClick();
    }

    public static void Fill(Form dialog, string destination, string user, string password)
    {
        Helpers.Field<ComboBox>(dialog, "m_wndComboBoxDestination").Text = destination;
        Helpers.Field<TextBox>(dialog, "m_wndTextUser").Text = user;
        Helpers.Field<TextBox>(dialog, "m_wndTextPassword").Text = password;
    }

    private static ListView List(Form form)
    {
        return Helpers.Field<ListView>(form, "m_wndListLogon");
    }

    [Fact]
    public void AddStoresTheNewCredentialsAndListsThem()
    {
        CSettings settings = Helpers.LoadStored();
        // AskForSetup records known1 as a known server, so the add dialog must list it.
        settings.AvailServers().AskForSetup("known1");
        using (CDlgAutoLogon form = ShowMain())
        {
            Helpers.Modal("CDlgLogonData", dialog =>
            {
                Assert.True(Helpers.Field<ComboBox>(dialog, "m_wndComboBoxDestination").Items.Contains("known1"));
                // OK stays disabled until destination, user and password are filled.
                Assert.False(Helpers.Field<Button>(dialog, "m_wndButtonOK").Enabled);
                Fill(dialog, "server1", "DOMAIN\\user1", "secret");
                Click(dialog, "m_wndButtonOK");
            }, () => Click(form, "m_wndButtonAdd"));

            Assert.Equal("secret", settings.GetLogonCollection()["server1"].m_strPassword);
            Assert.Equal("server1", List(form).Items[0].Text);
            Assert.Equal("DOMAIN\\user1", List(form).Items[0].SubItems[1].Text);

            Helpers.Modal("CDlgLogonData", dialog =>
            {
                Fill(dialog, "server2", "user", "pw");
                Click(dialog, "m_wndButtonCancel");
            }, () => Click(form, "m_wndButtonAdd"));
            // Cancel stores nothing: only server1 remains.
            Assert.Single(settings.GetLogonCollection());
        }
    }

    [Fact]
    public void AddOfAStoredDestinationIsRefusedWithAMessage()
    {
        CSettings settings = Helpers.LoadStored(new CLogonDataDesc("server1", "user1", "secret", false, true));
        using (CDlgAutoLogon form = ShowMain())
        {
            string message = null;
            // The message box appears only after OK in the data dialog, so its answer is set up
            // outside.
            Helpers.Modal("MessageBoxForm", box => { message = Helpers.MessageText(box); box.DialogResult = DialogResult.OK; },
                () => Helpers.Modal("CDlgLogonData", dialog =>
                {
                    Fill(dialog, "server1", "other", "pw");
                    Click(dialog, "m_wndButtonOK");
                }, () => Click(form, "m_wndButtonAdd")));

            // The refused add leaves the stored user unchanged.
            Assert.Contains("server1 have been already defined", message);
            Assert.Equal("user1", settings.GetLogonCollection()["server1"].m_strUserName);
        }
    }

    [Fact]
    public void OkIsEnabledOnlyWhileDestinationUserAndPasswordAreFilled()
    {
        Helpers.LoadStored();
        using (CDlgLogonData dialog = new CDlgLogonData())
        {
            Button ok = Helpers.Field<Button>(dialog, "m_wndButtonOK");
            Fill(dialog, "server1", "user", "");
            Assert.False(ok.Enabled);
            Helpers.Field<TextBox>(dialog, "m_wndTextPassword").Text = "pw";
            Assert.True(ok.Enabled);
            // Clearing any one of the three fields disables OK again.
            Helpers.Field<ComboBox>(dialog, "m_wndComboBoxDestination").Text = "";
            Assert.False(ok.Enabled);
        }
    }

    [Fact]
    public void EditStoresTheChangedEntryOfTheSelectedRow()
    {
        CSettings settings = Helpers.LoadStored(new CLogonDataDesc("server1", "DOMAIN\\user1", "secret", false, true));
        using (CDlgAutoLogon form = ShowMain())
        {
            bool opened = false;
            // With no row selected, Edit opens no dialog, and the answer never runs.
            Helpers.Modal("CDlgLogonData", dialog => { opened = true; dialog.DialogResult = DialogResult.Cancel; },
                () => Click(form, "m_wndButtonEdit"));
            Assert.False(opened);

            List(form).Items[0].Selected = true;
            Helpers.Modal("CDlgLogonData", dialog =>
            {
                ComboBox destination = Helpers.Field<ComboBox>(dialog, "m_wndComboBoxDestination");
                Assert.Equal("server1", destination.Text);
                Assert.False(destination.Enabled);
                Assert.Equal("DOMAIN\\user1", Helpers.Field<TextBox>(dialog, "m_wndTextUser").Text);
                Fill(dialog, "server1", "DOMAIN\\user2", "new");
                // This box sets m_bAskIfBadPassword.
                Helpers.Field<CheckBox>(dialog, "m_wndCheckBoxAsk").Checked = false;
                Click(dialog, "m_wndButtonOK");
            }, () => Click(form, "m_wndButtonEdit"));

            CLogonDataDesc entry = settings.GetLogonCollection()["server1"];
            Assert.Equal("DOMAIN\\user2", entry.m_strUserName);
            Assert.Equal("new", entry.m_strPassword);
            Assert.False(entry.m_bAskIfBadPassword);
            Assert.Equal("DOMAIN\\user2", List(form).Items[0].SubItems[1].Text);
        }
    }

    [Fact]
    public void RemoveAsksAndRemovesTheRowOnlyOnYes()
    {
        CSettings settings = Helpers.LoadStored(new CLogonDataDesc("server1", "user1", "pw", false, true),
                                                new CLogonDataDesc("server2", "user2", "pw", false, true));
        using (CDlgAutoLogon form = ShowMain())
        {
            List(form).Items[0].Selected = true;
            string message = null;
            Helpers.Modal("MessageBoxForm", box => { message = Helpers.MessageText(box); box.DialogResult = DialogResult.No; },
                () => Click(form, "m_wndButtonRemove"));
            Assert.Equal(Text("IDS_DELETE_SERVER_CONFIRM"), message);
            // No leaves both rows.
            Assert.Equal(2, List(form).Items.Count);

            Helpers.Modal("MessageBoxForm", box => box.DialogResult = DialogResult.Yes, () => Click(form, "m_wndButtonRemove"));
            Assert.Single(List(form).Items);
            Assert.False(settings.GetLogonCollection().ContainsKey("server1"));
        }
    }

    [Fact]
    public void OptionsStoresTheScanningFrequencyOnOkOnlyAndTheFinderPauseFollows()
    {
        CSettings settings = Helpers.LoadStored();
        // Set before the window is shown, so the options slider starts at 3.
        settings.CPUUsage(3);
        using (CDlgAutoLogon form = ShowMain())
        {
            Helpers.Modal("CDlgOptions", dialog =>
            {
                TrackBar slider = Helpers.Field<TrackBar>(dialog, "m_wndTrackBarCPUUsage");
                Assert.Equal(3, slider.Value);
                slider.Value = 9;
                Click(dialog, "m_wndButtonOK");
            }, () => Click(form, "m_wndButtonOptions"));
            Assert.Equal(9, settings.CPUUsage());

            Helpers.Modal("CDlgOptions", dialog =>
            {
                Helpers.Field<TrackBar>(dialog, "m_wndTrackBarCPUUsage").Value = 1;
                Click(dialog, "m_wndButtonCancel");
            }, () => Click(form, "m_wndButtonOptions"));
            // Cancel keeps the stored 9.
            Assert.Equal(9, settings.CPUUsage());
        }
        // A fresh finder reads the stored frequency: 0 gives 2500 ms, 9 gives 250 ms and 10 gives
        // 1 ms.
        Assert.Equal(250, Pause());
    }

    private static int Pause()
    {
        CFinderThread finder = new CFinderThread();
        Helpers.Call(finder, "UpdateIdleTime");
        return Helpers.Field<int>(finder, "m_nSleepTime");
    }

    [Fact]
    public void ThePauseIsLongestAtTheSlowestEndAndOneMillisecondAtTheFastest()
    {
        CSettings settings = Helpers.LoadStored();
        settings.CPUUsage(0);
        Assert.Equal(2500, Pause());
        settings.CPUUsage(10);
        Assert.Equal(1, Pause());
    }

    [Fact]
    public void TheAutomaticLogonBoxPausesAndResumesTheFinderAndIsSaved()
    {
        CSettings settings = Helpers.LoadStored();
        using (CDlgAutoLogon form = ShowMain())
        {
            CheckBox box = Helpers.Field<CheckBox>(form, "m_wndCheckBoxAutoLogon");
            Assert.True(box.Checked);
            // WaitOne(0) tests the event without blocking; the event is set while automatic logon
            // is on.
            Assert.True(CFinderThread.m_ResumeEvent.WaitOne(0));
            box.Checked = false;
            Assert.False(CFinderThread.m_ResumeEvent.WaitOne(0));
            Assert.False(settings.AutomaticLogon());
            box.Checked = true;
            Assert.True(CFinderThread.m_ResumeEvent.WaitOne(0));
            Assert.True(settings.AutomaticLogon());
        }
    }

    [Fact]
    public void CloseStoresVersionTwoSettingsAndHidesWhileAutomaticLogonIsOn()
    {
        CSettings settings = Helpers.LoadStored(new CLogonDataDesc("server1", "user1", "pw", false, true));
        settings.CPUUsage(7);
        settings.AvailServers().DoNotAskAnymore("known1");
        using (CDlgAutoLogon form = ShowMain())
        {
            Click(form, "m_wndButtonClose");
            // With automatic logon on, Close only hides the window.
            Assert.False(form.Visible);
        }
        using (FileStream file = File.OpenRead(Helpers.SettingsFile))
            Assert.Equal(2, new BinaryFormatter().Deserialize(file));
        CSettings next = new CSettings();
        next.Load();
        Assert.True(next.AutomaticLogon());
        Assert.Equal(7, next.CPUUsage());
        Assert.Equal("user1", next.GetLogonCollection()["server1"].m_strUserName);
        // The do-not-ask mark survives a store and load.
        Assert.False(next.AvailServers().AskForSetup("known1"));
    }

    [Fact]
    public void LoadReadsAVersionOneFileAndReportsADamagedOne()
    {
        new CSettings().Store();
        CLogonCollection logons = new CLogonCollection();
        logons.Add(new CLogonDataDesc("server1", "user1", "pw", false, true));
        using (FileStream file = File.Create(Helpers.SettingsFile))
        {
            BinaryFormatter fmt = new BinaryFormatter();
            // This is the version-one layout: version 1, automatic logon, frequency, logons, and
            // no server list, so AvailServers loads empty.
            fmt.Serialize(file, 1);
            fmt.Serialize(file, false);
            fmt.Serialize(file, 4);
            fmt.Serialize(file, logons);
        }
        CSettings settings = new CSettings();
        settings.Load();
        Assert.False(settings.AutomaticLogon());
        Assert.Equal(4, settings.CPUUsage());
        Assert.Equal("user1", settings.GetLogonCollection()["server1"].m_strUserName);
        Assert.Empty(settings.AvailServers());

        // A file that isn't a serialized stream is reported, and the logons stay empty.
        File.WriteAllText(Helpers.SettingsFile, "not settings");
        string message = null;
        CSettings damaged = new CSettings();
        Helpers.Modal("MessageBoxForm", box => { message = Helpers.MessageText(box); box.DialogResult = DialogResult.OK; },
            () => damaged.Load());
        Assert.Equal("Error while reading settings from file 'settings.dat'", message);
        Assert.Empty(damaged.GetLogonCollection());
    }

    [Fact]
    public void CollectionAndServerListRules()
    {
        CLogonCollection logons = new CLogonCollection();
        // Removing a missing key must not throw, and Change adds an entry that is missing.
        logons.Remove("server1");
        logons.Change(new CLogonDataDesc("server1", "user1", "pw", false, true));
        Assert.Equal("user1", logons["server1"].m_strUserName);

        CAvailServerList servers = new CAvailServerList();
        // The first ask answers true and records the server.
        Assert.True(servers.AskForSetup("server1"));
        Assert.True(servers.ContainsKey("server1"));
        servers.DoNotAskAnymore("server1");
        Assert.False(servers.AskForSetup("server1"));
    }

    [Fact]
    public void EachLinkOpensItsWebAddressOrReportsTheError()
    {
        Helpers.LoadStored();
        using (CDlgAutoLogon form = ShowMain())
        {
            string[,] links = { { "LinkAutoLogon_LinkClicked", "IDS_AUTOLOGON_LINK" }, { "LinkPF_LinkClicked", "IDS_LINK_PF" },
                                { "LinkFreeware_LinkClicked", "IDS_LINK_FREEWARE" }, { "LinkC2_LinkClicked", "IDS_LINK_C2" } };
            for (int i = 0; i < links.GetLength(0); i++)
            {
                Assert.StartsWith("http://", Text(links[i, 1]));
                string message = null;
                Helpers.Modal("MessageBoxForm", box => { message = Helpers.MessageText(box); box.DialogResult = DialogResult.OK; },
                    () => Helpers.Call(form, links[i, 0], null, null));
                // Debian's Mono can't open a web address: the click ends in the program's own message.
                Assert.Equal("Error while openning website hyperlink.", message);
            }
        }
    }
}
