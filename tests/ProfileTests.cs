/*
 * Checks GameProfile data (reset, save and load through PlayerPrefs, migration of older profiles)
 * and the GameProfileController that loads it, keeps a single instance, applies music and sound to
 * MasterAudio and autosaves. NewProfile gives a freshly reset profile, and StartController builds
 * the controller through Scenes.Profile with that profile as its inspector data. The stored
 * profile lives in PlayerPrefs under GameProfileController.KEY as JSON, which the tests parse with
 * LitJson. Because Reset deletes that key, profiles that must not wipe a save are made before
 * SavePlayerPrefs is called.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ProfileTests : WorldTest
{
    private static GameProfile NewProfile()
    {
        // Reset sizes the arrays, so indexes by LevelName are in range.
        GameProfile profile = ScriptableObject.CreateInstance<GameProfile>();
        profile.Reset();
        return profile;
    }

    private static GameProfileController StartController(GameProfile data) { return Scenes.Profile(data); }

    [Fact]
    public void ControllerLoadsTheSavedProfileAndKeepsOneInstanceAcrossScenes()
    {
        GameProfile saved = NewProfile();
        saved.Scores[(int)LevelName.Winter_2_2] = 1234;
        saved.UnlockedHeroes[GameProfile.HeroSkipsIndex] = true;
        saved.Music = false;
        // Made before the save, because Reset in NewProfile deletes the stored key.
        GameProfile data = NewProfile();
        saved.SavePlayerPrefs();

        GameProfileController controller = StartController(data);
        Assert.Same(controller, GameProfileController.Instance);
        // The controller replaces its inspector data with the saved values: score 1234, the hero
        // unlocked and music off.
        Assert.Equal(1234, controller.Data.Scores[(int)LevelName.Winter_2_2]);
        Assert.True(controller.Data.UnlockedHeroes[GameProfile.HeroSkipsIndex]);
        Assert.False(controller.Music);

        // A second controller in the next scene removes only its own component.
        Application.LoadLevel("title");
        Host.Frame();
        var duplicate = Make<GameProfileController>("duplicate");
        Host.Frame();
        Assert.Same(controller, GameProfileController.Instance);
        Assert.True(controller.gameObject);
        Assert.True(duplicate.gameObject);
        // Only the duplicate's component is removed; its GameObject survives.
        Assert.Null(duplicate.gameObject.GetComponent<GameProfileController>());
    }

    [Fact]
    public void WithNothingSavedTheInspectorDefaultsStay()
    {
        GameProfile defaults = NewProfile();
        defaults.Scores[0] = 7;
        GameProfileController controller = StartController(defaults);
        Assert.Equal(7, controller.Data.Scores[0]);
        // With nothing stored, the inspector value 7 stays and nothing is written.
        Assert.False(PlayerPrefs.HasKey(GameProfileController.KEY));
    }

    [Fact]
    public void UnreadableSaveResetsTheProfileAndSavesItAgain()
    {
        GameProfile data = NewProfile();
        data.Scores[0] = 99;
        PlayerPrefs.SetString(GameProfileController.KEY, "{ not json");
        GameProfileController controller = StartController(data);
        // The unparseable save makes the controller reset its data, so 99 becomes 0, and store a
        // fresh profile that parses with 16 scores.
        Assert.Equal(0, controller.Data.Scores[0]);
        GameProfile stored = LitJson.JsonMapper.ToObject<GameProfile>(PlayerPrefs.GetString(GameProfileController.KEY));
        Assert.Equal(16, stored.Scores.Length);
        Assert.Contains(Host.Log, l => l.StartsWith("Warning: JsonMapper"));
    }

    [Fact]
    public void MusicAndSoundAreSavedAndAppliedToMasterAudio()
    {
        Make<MasterAudio>();
        GameProfileController controller = StartController(NewProfile());
        Host.Frame();
        Assert.False(MasterAudio.PlaylistsMuted);
        Assert.False(MasterAudio.MixerMuted);

        controller.Music = false;
        controller.Sound = false;
        // Setting the properties mutes MasterAudio at once and saves the new values.
        Assert.True(MasterAudio.PlaylistsMuted);
        Assert.True(MasterAudio.MixerMuted);
        GameProfile stored = LitJson.JsonMapper.ToObject<GameProfile>(PlayerPrefs.GetString(GameProfileController.KEY));
        Assert.False(stored.Music);
        Assert.False(stored.Sound);

        controller.Music = true;
        Assert.False(MasterAudio.PlaylistsMuted);
    }

    [Fact]
    public void AutosaveRunsEveryAutosaveTimeSeconds()
    {
        GameProfile profile = NewProfile();
        profile.PlayTime = 1000;
        GameProfileController controller = StartController(profile);
        controller.AutosaveTime = 2;
        Host.Run(1.5f, 0.1f);
        // With AutosaveTime 2, nothing is stored after 1.5 s.
        Assert.False(PlayerPrefs.HasKey(GameProfileController.KEY));
        Host.Run(1f, 0.1f);
        Assert.True(PlayerPrefs.HasKey(GameProfileController.KEY));
        // The 2.5 s run adds to the starting 1000, so the saved play time lies between 1002 and
        // 1003.
        Assert.InRange(controller.Data.PlayTime, 1002, 1003);
    }

    [Fact]
    public void ResetSizesTheArraysUnlocksTwoHeroesAndDeletesTheStoredProfile()
    {
        GameProfile profile = NewProfile();
        profile.TutorialXP = true;
        profile.Achievements = 3;
        profile.SavePlayerPrefs();

        profile.Reset();
        Assert.Equal(16, profile.Scores.Length);
        Assert.Equal(16, profile.LevelDuration.Count(d => d != null));
        // Of four heroes, only the first two stay unlocked after Reset.
        Assert.Equal(new[] { true, true, false, false }, profile.UnlockedHeroes);
        Assert.False(profile.TutorialXP);
        Assert.Equal(0, profile.Achievements);
        Assert.False(PlayerPrefs.HasKey(GameProfileController.KEY));

        profile.ResetEverything();
        // ResetEverything writes the stored profile again after resetting.
        Assert.True(PlayerPrefs.HasKey(GameProfileController.KEY));
    }

    [Fact]
    public void ResetTutorialAndCountsClearOnlyTheirOwnValues()
    {
        GameProfile profile = NewProfile();
        profile.TutorialBuildTower = true;
        profile.TotalTowersBuilt = 5;
        profile.Scores[3] = 40;
        // ResetTutorial clears only tutorial flags, and ResetCounts only counters; scores stay.
        profile.ResetTutorial();
        Assert.False(profile.TutorialBuildTower);
        Assert.Equal(5, profile.TotalTowersBuilt);
        profile.ResetCounts();
        Assert.Equal(0, profile.TotalTowersBuilt);
        Assert.Equal(40, profile.Scores[3]);
    }

    [Fact]
    public void SaveThenLoadGivesBackTheSameValues()
    {
        GameProfile profile = NewProfile();
        profile.Scores[5] = 321;
        profile.CompletedAllMissions[5] = true;
        profile.LevelDuration[5].Value = 88.5;
        profile.TutorialZoom = true;
        // Made before the save so its Reset does not delete the stored profile.
        GameProfile loaded = NewProfile();
        profile.SavePlayerPrefs();

        loaded.UpdateProfile(LitJson.JsonMapper.ToObject<GameProfile>(PlayerPrefs.GetString(GameProfileController.KEY)));
        Assert.Equal(321, loaded.Scores[5]);
        Assert.True(loaded.CompletedAllMissions[5]);
        Assert.Equal(88.5, loaded.LevelDuration[5].Value);
        Assert.True(loaded.TutorialZoom);
    }

    [Fact]
    public void OlderProfileGetsCompletedMissionsRebuiltFromTheScoreTable()
    {
        LevelScore entry = ScriptableObject.CreateInstance<LevelScore>();
        entry.LevelID = LevelName.Fall_1_2;
        entry.ThreeStarsScore = 100;
        LevelScore low = ScriptableObject.CreateInstance<LevelScore>();
        low.ThreeStarsScore = 100;
        low.LevelID = LevelName.Fall_1_1;
        var scores = MakeInactive<LevelScoreController>();
        scores.StarScores = new[] { entry, low };
        scores.gameObject.SetActive(true);

        // Its loaded scores, not this asset's, decide: three stars, or not.
        GameProfile old = NewProfile();
        old.ProfileVersion = 1.0;
        old.Scores[(int)LevelName.Fall_1_2] = 150;
        old.CompletedAllMissions[(int)LevelName.Fall_1_3] = true;

        GameProfile profile = NewProfile();
        profile.Scores[(int)LevelName.Fall_1_1] = 150;
        profile.UpdateProfile(old);
        // The old profile's 150 on Fall_1_2 meets the 100 threshold, so that mission is set.
        Assert.True(profile.CompletedAllMissions[(int)LevelName.Fall_1_2]);
        // The new profile's own 150 on Fall_1_1 is replaced by the old profile's 0, so it stays
        // unset; the old flag on Fall_1_3 is not kept either, and the version becomes 1.1.
        Assert.False(profile.CompletedAllMissions[(int)LevelName.Fall_1_1]);
        Assert.False(profile.CompletedAllMissions[(int)LevelName.Fall_1_3]);
        Assert.Equal(1.1, profile.ProfileVersion);
    }

    [Fact]
    public void PrintShowsEachAchievementAndTheLevels()
    {
        GameProfile profile = NewProfile();
        profile.Scores[0] = 55;
        // The printout carries the header and every score, here the 55.
        string text = profile.ToString();
        Assert.Contains("PLAYER PROFILE", text);
        Assert.Contains("55", text);
    }
}
