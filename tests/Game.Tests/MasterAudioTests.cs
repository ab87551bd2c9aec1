/*
 * Checks the MasterAudio bridge. Loading a sound group creator prefab puts its groups under one
 * SoundGroups object, and a second load adds nothing. A sound entry plays the group that matches
 * its name.
 */
using DALVERO.Core;
using DALVERO.SharedCore;
using DarkTonic.MasterAudio;
using UnityEngine;
using Xunit;

public class MasterAudioTests
{
    public MasterAudioTests()
    {
        Engine.Reset();
        // The "_Screams" prefab holds a DynamicSoundGroupCreator with a single child, "Scream",
        // which is the group both tests look for.
        Engine.AddPrefab("_Screams", root =>
        {
            root.AddComponent<DynamicSoundGroupCreator>();
            new GameObject("Scream").transform.SetParent(root.transform);
        });
    }

    [Fact]
    public void LoadsASoundGroupCreatorOnceUnderSoundGroups()
    {
        var creator = new AssetManagerRef("_Screams");
        Assert.False(MasterAudioIntegration.SoundGroupIsLoaded("Scream"));

        MasterAudioIntegration.LoadSoundGroupCreator(creator);
        // The second load of the same prefab leaves SoundGroups with one child, so repeated loads
        // are ignored.
        MasterAudioIntegration.LoadSoundGroupCreator(creator);

        Assert.True(MasterAudioIntegration.SoundGroupIsLoaded("Scream"));
        Assert.Equal(1, GameObject.Find("SoundGroups").transform.childCount);
    }

    [Fact]
    public void PlaysTheGroupNamedAfterASoundEntry()
    {
        MasterAudioIntegration.LoadSoundGroupCreator(new AssetManagerRef("_Screams"));
        using (var console = new ConsoleCapture())
        {
            // The entry's name ends in ".wav", yet the logged group is "Scream", so the extension
            // is dropped before the group is chosen.
            new SoundEntry { internalName = "Scream.wav" }.PlaySoundAtVolume(0.5f, Vector3.zero);

            Assert.Contains("MasterAudio: plays Scream at volume 0.5", console.Text);
        }
    }
}
