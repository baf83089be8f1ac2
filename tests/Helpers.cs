using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AutoLogonManaged;
using Xunit;

// Forms share one settings object and one finder pause: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Helpers
{
    /// <summary>A private field of the program's object, such as a form's control.</summary>
    public static T Field<T>(object obj, string name)
    {
        return (T)obj.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(obj);
    }

    /// <summary>Calls a private method of the program's object.</summary>
    public static object Call(object obj, string name, params object[] args)
    {
        return obj.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(obj, args);
    }

    /// <summary>
    /// The main window as Program.Main builds it, shown or not. Disposing it ends its finder
    /// thread, so that only one finder runs at a time, as in the program.
    /// </summary>
    public static CDlgAutoLogon NewMain(bool show)
    {
        CDlgAutoLogon form = new CDlgAutoLogon(false);
        form.Disposed += delegate { Field<Thread>(form, "m_oMainThread").Abort(); };
        if (show) form.Show();
        return form;
    }

    /// <summary>Pumps this thread's messages until done is true or the time (ms) runs out.</summary>
    public static bool Pump(Func<bool> done, int milliseconds = 10000)
    {
        DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
        while (!done() && DateTime.Now < end)
        {
            Application.DoEvents();
            Thread.Sleep(10);
        }
        return done();
    }

    /// <summary>
    /// Runs open, which shows a modal form; answer then runs on the first visible form of the
    /// class named formClass, on that form's thread, and must close it. A failed answer closes
    /// the form and is thrown again once open returns.
    /// </summary>
    public static void Modal(string formClass, Action<Form> answer, Action open)
    {
        Exception failure = null;
        System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
        timer.Interval = 100;
        timer.Tick += delegate
        {
            Form form = Find(formClass);
            if (form == null) return;
            timer.Stop();
            form.Invoke(new MethodInvoker(delegate
            {
                try { answer(form); }
                catch (Exception e) { failure = e; form.DialogResult = DialogResult.Cancel; }
            }));
        };
        timer.Start();
        try { open(); }
        finally { timer.Dispose(); }
        if (failure != null) throw new Exception("answer failed", failure);
    }

    /// <summary>The first visible open form of the class named formClass, or null.</summary>
    public static Form Find(string formClass)
    {
        foreach (Form form in Application.OpenForms)
            if (form.GetType().Name == formClass && form.Visible) return form;
        return null;
    }

    /// <summary>The text of a message box (Mono's MessageBoxForm).</summary>
    public static string MessageText(Form box)
    {
        return Field<string>(box, "msgbox_text");
    }

    /// <summary>The settings file the program reads and writes (the test run's own folder).</summary>
    public static string SettingsFile
    {
        get { return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "/CalneLia/AutoLogon/settings.dat"; }
    }

    /// <summary>Stores these credentials as the program does, then the shared settings load them.</summary>
    public static CSettings LoadStored(params CLogonDataDesc[] entries)
    {
        CSettings stored = new CSettings();
        foreach (CLogonDataDesc entry in entries) stored.GetLogonCollection().Add(entry);
        stored.Store();
        CSettings settings = CGlobalObjects.Instance.Settings();
        settings.Load();
        return settings;
    }
}
