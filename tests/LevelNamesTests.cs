/*
 * Checks the LevelName to scene name mapping in both directions and its index, and checks that a
 * name matching no level falls back to Fall_1_1.
 */
using Xunit;

public class LevelNamesTests
{
    [Fact]
    public void EveryLevelMapsToItsSceneAndBack()
    {
        foreach (LevelName level in System.Enum.GetValues(typeof(LevelName)))
            Assert.Equal(level, LevelNamesExtensions.GetLevelName(level.GetSceneName()));
        Assert.Equal("winter_2.3", LevelName.Winter_2_3.GetSceneName());
        Assert.Equal(9, LevelNamesExtensions.GetLevelNameIndex(LevelName.Spring_3_2));
    }

    [Fact]
    public void UnknownSceneNameMapsToTheFirstLevel()
    {
        Assert.Equal(LevelName.Fall_1_1, LevelNamesExtensions.GetLevelName("title"));
    }
}
