/*
 * Round-trips a profile's unlocked level and coins through GameData's save file, in a temporary
 * folder that is new on every run.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class GameDataTests
{
    [Fact]
    public void ProgressSavedForAProfileIsLoadedBackByAFreshGameData()
    {
        EngineHost.Reset();
        string folder = Path.Combine(Path.GetTempPath(), "GameDataTests-" + Guid.NewGuid());
        EngineHost.SetDataFolder(folder);

        // The true argument lets Activator use GameData's non-public constructor, giving an object
        // separate from any shared instance.
        GameData saved = (GameData)Activator.CreateInstance(typeof(GameData), true);
        saved.UnlockLevel(1, 2);
        saved.AddCoins(7);
        saved.SaveData("Ann");
        // The file name is the profile name followed by GameData.bin.
        Assert.True(File.Exists(Path.Combine(folder, "AnnGameData.bin")));

        GameData fresh = (GameData)Activator.CreateInstance(typeof(GameData), true);
        // A fresh object has level 1, 2 locked, so the later true can only come from the file.
        Assert.False(fresh.IsLevelUnlocked(1, 2));
        fresh.LoadData("Ann");
        Assert.True(fresh.IsLevelUnlocked(1, 2));
        Assert.Equal(7u, fresh.NumberOfCoins);
        Assert.Equal("Ann", fresh.m_ProfileName);
    }
}
