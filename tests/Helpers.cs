using System;
using System.IO;
using System.Reflection;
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

    /// <summary>Calls a private method of the program's object or class.</summary>
    public static object Call(object obj, string name, params object[] args)
    {
        Type type = obj as Type ?? obj.GetType();
        return type.GetMethod(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)
            .Invoke(obj is Type ? null : obj, args);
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
