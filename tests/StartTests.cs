using System.IO;
using System.Windows.Forms;
using AutoLogonManaged;
using DatabaseSupport;
using Xunit;

public class StartTests
{
    [Fact]
    public void MainWindowListsTheStoredCredentials()
    {
        // The list must show entries in the order they were stored.
        Helpers.LoadStored(new CLogonDataDesc("server1", "DOMAIN\\user1", "secret", false, true),
                           new CLogonDataDesc("me@example.com", "me", "pw", true, false));
        using (CDlgAutoLogon form = Helpers.NewMain(false))
        {
            ListView list = Helpers.Field<ListView>(form, "m_wndListLogon");
            Assert.Equal(2, list.Items.Count);
            Assert.Equal("server1", list.Items[0].Text);
            Assert.Equal("DOMAIN\\user1", list.Items[0].SubItems[1].Text);
            Assert.Equal("me@example.com", list.Items[1].Text);
        }
    }

    private static WinDefsLoader Load(string text)
    {
        string file = Path.GetTempFileName();
        File.WriteAllText(file, text);
        WinDefsLoader loader = new WinDefsLoader();
        loader.GetDatabase(file);
        // The loader keeps the parsed items, so the file can be deleted at once.
        File.Delete(file);
        return loader;
    }

    [Fact]
    public void GetDatabaseReadsTheTreeOfControls()
    {
        WinDefsLoader loader = Load(
            "<Windows><Window caption='Connect to'>" +
            "<Control class='SysCredential' wpf='true'><Control id='1003' tag='UserEdit'/></Control>" +
            "<Control caption='OK' tag='ok_button'/></Window><Window caption='Second'/></Windows>");

        // Only Window elements count as items; Control elements become their children.
        Assert.Equal(2, loader.GetAllItems().Count);
        ControlDesc window = loader.GetAllItems()[0];
        Assert.Equal("Connect to", window.Caption());
        Assert.Equal(2, window.ChildControls().Count);
        ControlDesc credential = window.ChildControls()[0];
        Assert.Equal("SysCredential", credential.WindowsClass());
        Assert.True(credential.IsWPF());
        Assert.Equal(1003, credential.ChildControls()[0].ID());
        Assert.Equal("UserEdit", credential.ChildControls()[0].Tag());
        ControlDesc ok = window.ChildControls()[1];
        // A caption attribute makes CaptionDefined true.
        Assert.True(ok.CaptionDefined());
        Assert.Equal("OK", ok.Caption());
        Assert.Equal("ok_button", ok.Tag());
    }

    [Fact]
    public void AControlWithoutCaptionIsFoundByIdOrClassAndHasAnEmptyTag()
    {
        ControlDesc control = Load("<Windows><Window caption='W'><Control id='7'/></Window></Windows>")
            .GetAllItems()[0].ChildControls()[0];
        Assert.False(control.CaptionDefined());
        Assert.False(control.IsWPF());
        Assert.Equal(7, control.ID());
        // A missing class or tag reads as "".
        Assert.Equal("", control.WindowsClass());
        Assert.Equal("", control.Tag());
    }

    [Fact]
    public void TheShippedDatabaseTagsTheControlsThatTheFinderFills()
    {
        foreach (ControlDesc window in CGlobalObjects.Instance.GetDatabase())
        {
            string tags = "";
            foreach (ControlDesc child in window.ChildControls())
            {
                // Tags are gathered from two levels, because the user field may sit inside a
                // SysCredential control.
                tags += child.Tag() + " ";
                foreach (ControlDesc grandChild in child.ChildControls()) tags += grandChild.Tag() + " ";
            }
            Assert.Contains("UserEdit", tags);
            Assert.Contains("PasswordEdit", tags);
            Assert.Contains("ok_button", tags);
        }
        // Without this check, an empty database would pass the loop unseen.
        Assert.NotEmpty(CGlobalObjects.Instance.GetDatabase());
    }
}
