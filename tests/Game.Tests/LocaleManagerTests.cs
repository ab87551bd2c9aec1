/*
 * Checks how LocaleManager picks its culture: the device locale first, then the system language,
 * then the thread's current culture. Also checks that LocalizedStringEntry keeps a language set
 * before its first read. The constructor pins English and the invariant culture, and each test
 * puts back what it changed.
 */
using System.Globalization;
using System.Reflection;
using DALVERO.Core;
using DALVERO.SharedCore;
using UnityEngine;
using Xunit;

public class LocaleManagerTests
{
    public LocaleManagerTests()
    {
        Engine.Reset();
        Application.systemLanguage = SystemLanguage.English;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
    }

    static string Culture()
    {
        // Each call builds a new manager, which works the culture out again from the current
        // settings.
        return new LocaleManager().CurrentCulture.Name;
    }

    [Fact]
    public void FindsTheDeviceLocaleElseTheSystemLanguageElseTheCurrentCulture()
    {
        Engine.SetDeviceLocale("fr", "CA");
        Application.systemLanguage = SystemLanguage.German;
        Assert.Equal("fr-CA", Culture());

        Engine.SetDeviceLocale(null, null);
        // With no device locale, the German system language gives a de- culture.
        Assert.StartsWith("de-", Culture());

        Application.systemLanguage = SystemLanguage.Unknown;
        CultureInfo.CurrentCulture = new CultureInfo("pt-BR");
        // With the system language unknown, the thread's culture is used as it stands.
        Assert.Equal("pt-BR", Culture());
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Application.systemLanguage = SystemLanguage.English;
    }

    [Fact]
    public void ALanguageAloneGetsARegionAndAnUnknownLocaleFallsBack()
    {
        var boot = ServiceLocator.instance;
        using (var console = new ConsoleCapture())
        {
            Engine.SetDeviceLocale("es", "");
            var manager = new LocaleManager();
            // A language with an empty region still gets an es- culture with some region, which is
            // reported as a guess, while fr-CA is reported as good.
            Assert.StartsWith("es-", manager.CurrentCulture.Name);
            manager.PrintCulturesShort();
            Assert.Contains("Current locale: " + manager.CurrentCulture.Name + " (guess)", console.Text);

            Engine.SetDeviceLocale("fr", "CA");
            new LocaleManager().PrintCulturesShort();
            Assert.Contains("Current locale: fr-CA (good)", console.Text);

            Engine.SetDeviceLocale("qq", "ZZ");
            Application.systemLanguage = SystemLanguage.Italian;
            // A device locale the manager does not match falls back to the system language.
            Assert.StartsWith("it-", Culture());
        }
        Application.systemLanguage = SystemLanguage.English;
    }

    [Fact]
    public void ALanguageSetBeforeTheFirstReadIsKept()
    {
        // As at the start of a run: the language has not been read yet.
        typeof(LocalizedStringEntry).GetField("isCurrentLanguageInitialized", BindingFlags.Static | BindingFlags.NonPublic)
            .SetValue(null, false);
        Application.systemLanguage = SystemLanguage.German;

        LocalizedStringEntry.CurrentLanguage = SystemLanguage.French;

        Assert.Equal(SystemLanguage.French, LocalizedStringEntry.CurrentLanguage);
        // Entry 1001 is read in French, the language set, not in the German system language.
        Assert.Equal("Jouer", EntryManager.instance.Get<LocalizedStringEntry>(new ManagedEntryRef(1001, null)).GetLocalizedString());
        LocalizedStringEntry.CurrentLanguage = SystemLanguage.English;
        Application.systemLanguage = SystemLanguage.English;
    }
}
