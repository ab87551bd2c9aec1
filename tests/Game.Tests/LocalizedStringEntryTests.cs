/*
 * Checks how localized text entries resolve their text, format it and find it again. Text comes
 * from the current or a given language, with English as the fallback. Parameters can be plain
 * strings or other entries. Case styles are applied to a string, and an entry can be looked up
 * from its text. The static current language and the non-important word hook are set before use
 * and put back afterwards.
 */
using DALVERO.Core;
using DALVERO.SharedCore;
using UnityEngine;
using Xunit;

public class LocalizedStringEntryTests
{
    public LocalizedStringEntryTests()
    {
        // CurrentLanguage is static, so every construction sets it back to English; a test that
        // switched to French or German would otherwise change what the next one expects.
        Engine.Reset();
        LocalizedStringEntry.CurrentLanguage = SystemLanguage.English;
    }

    static LocalizedStringEntry Entry(int id)
    {
        return EntryManager.instance.Get<LocalizedStringEntry>(new ManagedEntryRef(id, null));
    }

    [Fact]
    public void GivesTheTextInTheCurrentOrAGivenLanguage()
    {
        var play = Entry(1001);
        Assert.Equal("Play", play.GetLocalizedString());
        // The language argument overrides CurrentLanguage for this call only, so the first assert
        // above still got English.
        Assert.Equal("Jouer", play.GetLocalizedString(SystemLanguage.French));

        LocalizedStringEntry.CurrentLanguage = SystemLanguage.French;
        Assert.Equal("Jouer", play.GetLocalizedString());
        // Each parameter here is an entry reference, resolved to that entry's French text before
        // it goes into entry 1002's French pattern.
        Assert.Equal("Nuit première sur dernière",
            Entry(1002).GetLocalizedParamString(new ManagedEntryRef(1003, null), new ManagedEntryRef(1004, null)));
        // A language the entry has no text for falls back to English.
        LocalizedStringEntry.CurrentLanguage = SystemLanguage.German;
        // Plain string parameters go into the English pattern as they are.
        Assert.Equal("Night 2 of 5", Entry(1002).GetLocalizedParamString("2", "5"));
    }

    [Fact]
    public void FormatsTheCaseOfATextByStyle()
    {
        var title = "the house on the HILL";
        var en = SystemLanguage.English;
        Assert.Equal("THE HOUSE ON THE HILL", LocalizedStringEntry.FormatString(title, LocalizedStringEntry.TextFormatOverride.CapitalizeEveryLetter, en));
        Assert.Equal("the house on the hill", LocalizedStringEntry.FormatString(title, LocalizedStringEntry.TextFormatOverride.LowerCaseEveryLetter, en));
        Assert.Equal("The House On The Hill", LocalizedStringEntry.FormatString(title, LocalizedStringEntry.TextFormatOverride.CapitalizeFirstLettersOfEveryWord, en));
        Assert.Equal("The house on the hill", LocalizedStringEntry.FormatString(title, LocalizedStringEntry.TextFormatOverride.CapitalizeFirstLetterOnly, en));
        Assert.Equal(title, LocalizedStringEntry.FormatString(title, LocalizedStringEntry.TextFormatOverride.None, en));

        // The hook names entry 1003 as the only non-important word, which keeps "first" lower case
        // in the next result.
        LocalizedStringEntry.NonImportantStrings = () => new[] { Entry(1003) };
        // "the" opens the text and is capitalized, "first" is listed and stays lower, and both
        // halves of "end-game" are capitalized.
        Assert.Equal("The first Night, The End-Game", LocalizedStringEntry.FormatString("the first night, the end-game", LocalizedStringEntry.TextFormatOverride.CapitalizeFirstLastAndImportantWords, en));
        // Here "first" is the last word, so it is capitalized even though it is listed.
        Assert.Equal("Night First", LocalizedStringEntry.FormatString("night first", LocalizedStringEntry.TextFormatOverride.CapitalizeFirstLastAndImportantWords, en));
        LocalizedStringEntry.NonImportantStrings = null;
    }

    [Fact]
    public void FindsTheEntryOfATextInAGivenLanguage()
    {
        // The match ignores case, since "jouer" finds the entry whose French text is "Jouer", but
        // it only looks in the language given.
        Assert.Equal(1001, LocalizedStringEntry.FindLocalized("jouer", SystemLanguage.French).id);
        Assert.Null(LocalizedStringEntry.FindLocalized("Jouer", SystemLanguage.English));
    }
}
