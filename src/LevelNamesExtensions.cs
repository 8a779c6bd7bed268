/* Utility class for converting LevelName to known strings */
public static class LevelNamesExtensions {

    /* Returns the scene name associated with this LevelName */
    public static string GetSceneName(this LevelName p_level) {
        // Each of the sixteen listed levels maps to a lower-case scene name, with the enum's
        // second underscore turned into a dot; for example Winter_2_3 gives "winter_2.3".
        switch (p_level) {
            case LevelName.Fall_1_1: return "fall_1.1";
            case LevelName.Fall_1_2: return "fall_1.2";
            case LevelName.Fall_1_3: return "fall_1.3";
            case LevelName.Fall_1_4: return "fall_1.4";
            case LevelName.Winter_2_1: return "winter_2.1";
            case LevelName.Winter_2_2: return "winter_2.2";
            case LevelName.Winter_2_3: return "winter_2.3";
            case LevelName.Winter_2_4: return "winter_2.4";
            case LevelName.Spring_3_1: return "spring_3.1";
            case LevelName.Spring_3_2: return "spring_3.2";
            case LevelName.Spring_3_3: return "spring_3.3";
            case LevelName.Spring_3_4: return "spring_3.4";
            case LevelName.Summer_4_1: return "summer_4.1";
            case LevelName.Summer_4_2: return "summer_4.2";
            case LevelName.Summer_4_3: return "summer_4.3";
            case LevelName.Summer_4_4: return "summer_4.4";
            // Any other value yields a placeholder that GetLevelName does not recognise, so
            // passing it back there gives Fall_1_1.
            default: return "<INVALID SCENE NAME>";
        }
    }

    /// <summary>
    /// Reverses GetSceneName for the same sixteen strings; matching is exact and case-sensitive, so
    /// "Fall_1.1" falls to the default.
    /// </summary>
    public static LevelName GetLevelName(string p_sceneName) {
        switch (p_sceneName) {
            case "fall_1.1": return LevelName.Fall_1_1;
            case "fall_1.2": return LevelName.Fall_1_2;
            case "fall_1.3": return LevelName.Fall_1_3;
            case "fall_1.4": return LevelName.Fall_1_4;
            case "winter_2.1": return LevelName.Winter_2_1;
            case "winter_2.2": return LevelName.Winter_2_2;
            case "winter_2.3": return LevelName.Winter_2_3;
            case "winter_2.4": return LevelName.Winter_2_4;
            case "spring_3.1": return LevelName.Spring_3_1;
            case "spring_3.2": return LevelName.Spring_3_2;
            case "spring_3.3": return LevelName.Spring_3_3;
            case "spring_3.4": return LevelName.Spring_3_4;
            case "summer_4.1": return LevelName.Summer_4_1;
            case "summer_4.2": return LevelName.Summer_4_2;
            case "summer_4.3": return LevelName.Summer_4_3;
            case "summer_4.4": return LevelName.Summer_4_4;
            // Unknown, null or empty names silently become the first fall level rather than
            // signalling an error.
            default: return LevelName.Fall_1_1;
        }
    }

    /// <summary>
    /// Gives the enum's underlying integer, so the index follows how LevelName assigns its values
    /// rather than any order in these switches.
    /// </summary>
    public static int GetLevelNameIndex(LevelName p_levelName) {
        return (int)p_levelName;
    }
}
