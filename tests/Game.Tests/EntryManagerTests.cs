/*
 * Checks the store that holds the game's data entries by id: lookups by reference and by
 * predicate, adding single entries and ranges, entries added before the data loads, and what comes
 * back for missing or mistyped ids. The constructor resets the engine, so each test starts from
 * the loaded data without another test's additions.
 */
using System.Collections.Generic;
using System.Linq;
using DALVERO.Core;
using DALVERO.SharedCore;
using UnityEngine;
using Xunit;

public class EntryManagerTests
{
    public EntryManagerTests()
    {
        Engine.Reset();
    }

    [Fact]
    public void LooksUpAndAddsTheEntriesOfTheData()
    {
        var entries = EntryManager.instance;

        // Looked up by id; the reference also carries an internal name.
        Assert.Equal("Play", entries.Get<LocalizedStringEntry>(new ManagedEntryRef(1001, "Example_Play")).English);
        Assert.Equal("Example_Last", entries.Get<LocalizedStringEntry>(e => e.English == "last").internalName);
        // Counted before the additions, so the later total checks only them.
        var count = entries.GetAll<LocalizedStringEntry>().Count;
        Assert.Equal("Android_Release", entries.GetAll<BuildSetting>().Single().internalName);

        entries.Add(new LocalizedStringEntry { id = 1101, internalName = "Added", English = "added" });
        // The entry with id 0 isn't kept, so the range adds one and the total grows by two.
        entries.AddRange(new List<LocalizedStringEntry>
        {
            new LocalizedStringEntry { id = 1102, English = "second" },
            new LocalizedStringEntry { id = 0, English = "no id: not kept" }
        });
        Assert.Equal("added", entries.Get<LocalizedStringEntry>(new ManagedEntryRef(1101, null)).English);
        Assert.Equal(count + 2, entries.GetAll<LocalizedStringEntry>().Count);
    }

    [Fact]
    public void AnEntryAddedBeforeTheLoadIsStoredAndKept()
    {
        // A processor made directly, before any load; its early entry must survive LoadInstant,
        // which then brings in the data as well.
        var processor = new EntryManagerProcessor();
        processor.Add(new LocalizedStringEntry { id = 1103, English = "early" });
        Assert.Equal("early", processor.Get<LocalizedStringEntry>(new ManagedEntryRef(1103, null)).English);

        processor.LoadInstant();
        Assert.Equal("early", processor.Get<LocalizedStringEntry>(new ManagedEntryRef(1103, null)).English);
        Assert.Equal("Play", processor.Get<LocalizedStringEntry>(new ManagedEntryRef(1001, null)).English);
    }

    [Fact]
    public void AMissingEntryThrowsWhenRequiredAndIsNullWhenOptional()
    {
        var entries = EntryManager.instance;
        var missing = new ManagedEntryRef(999, "Missing");

        Assert.Throws<ManagedEntryNotFoundException>(() => entries.Get<LocalizedStringEntry>(missing));
        Assert.Null(entries.Get<LocalizedStringEntry>(missing, false));
        // A default reference throws as well when the entry is required.
        Assert.Throws<ManagedEntryNotFoundException>(() => entries.Get<LocalizedStringEntry>(new ManagedEntryRef()));
        // An entry of another type under that id is not handed out as this type.
        Assert.Null(entries.Get<LocalizedStringEntry>(new ManagedEntryRef(2001, null), false));
        // The lookup of several references gives one result each, null where an entry is missing,
        // rather than throwing.
        Assert.Equal(new[] { "Play", null }, entries.Get<LocalizedStringEntry>(new[] { new ManagedEntryRef(1001, null), missing })
            .Select(e => e?.English));
    }
}
