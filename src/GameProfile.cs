/*
 * Holds one player's saved progress as a ScriptableObject: settings, per-level score arrays,
 * lifetime counters, hero unlocks and tutorial flags. Reset builds a fresh profile with per-level
 * arrays sized to the LevelName enum. UpdateProfile copies another profile's values into this
 * instance's existing arrays and upgrades older versions on the way. ToString renders everything
 * for logging. The profile is stored as LitJson JSON in PlayerPrefs under
 * GameProfileController.KEY, and several editor context-menu actions wrap these steps.
 */
using UnityEngine;
using System;

public class GameProfile : ScriptableObject
{
	/// <summary>
	/// Profile version of current game, it can be used to upgrade player data.
	/// When we add, remove or modify a variable from GameProfile class.
	/// The new player will have this version number, while existing players can be upgraded.
	/// </summary>
	private const double LatestProfileVersion = 1.1;
	/// <summary>
	/// New instances start at the latest version; UpdateProfile overwrites it with the source
	/// profile's version and upgrades when that is lower.
	/// </summary>
	public double ProfileVersion = LatestProfileVersion;

	#region Properties

	public bool TutorialComplete = false;
	public bool Sound = true;
	public bool Music = true;
	public bool VoiceOvers = true;
	public double BirthTime = 0;
	public double ResetTime = 0;
	public double CopyTime = 0;
	public double PlayTime = 0;

	/// <summary>
	/// These per-level arrays are indexed by the integer value of LevelName and are null on a new
	/// instance until assigned; Reset allocates them.
	/// </summary>
	public int[] Scores;
	public bool[] CompletedAllMissions;
	public int[] MinionsKilled;
	public EncapsulatedDouble[] LevelDuration;

	/// <summary>
	/// ToString reads this int as an Achievement enum value.
	/// </summary>
	public int Achievements = 0;

	public int TotalTowersRepaired = 0;
	public int TotalMinionsKilled = 0;
	public int TotalBasesDestroyedBySpecial = 0;
	public int TotalEasterEggsClicked = 0;
	public int TotalTowersBuilt = 0;
	public int TotalTowersDestroyed = 0;

	/// <summary>
	/// Both hero arrays hold four entries, indexed by the hero index shortcuts below.
	/// </summary>
	public bool[] UnlockedHeroes;
	public bool[] ShownUnlockMessageForHero;

	public bool AskedForReview = false;

	public bool TutorialTapToMove = false;
	public bool TutorialTapToAttack = false;
	public bool TutorialXP = false;
	public bool TutorialSpecialAttack = false;
	public bool TutorialBuildTower = false;
	public bool TutorialTowerSelection = false;
	public bool TutorialRepair = false;
	public bool TutorialSwitchHero = false;
	public bool TutorialRegen = false;
	public bool TutorialTeleport = false;
	public bool TutorialLevelSelection = false;
	public bool TutorialHeroSelection = false;
	public bool TutorialWallDown = false;
	public bool TutorialZoom = false;
	public bool TutorialSlide = false;
	public bool TutorialStartingOver = false;

	#endregion


	#region Shortcuts

	/// <summary>
	/// Fixed indices into UnlockedHeroes and ShownUnlockMessageForHero; Reset allocates four slots
	/// to match them.
	/// </summary>
	public static int HeroMordecaiIndex { get { return 0; } }
	public static int HeroRigbyIndex    { get { return 1; } }
	public static int HeroSkipsIndex    { get { return 2; } }
	public static int HeroMusclemanIndex{ get { return 3; } }
	
	#endregion


	private void DebugLog(object s)
	{
		Debug.Log(s);
	}
	
	/// <summary>
	/// Resets the current profile instance.
	/// Never use it while the game is running.
	/// </summary>
	public void Reset()
	{
		DebugLog("[BEFORE RESET] " + this.ToString());

		DebugLog("Creating new Profile.");

		ResetTime = Time.time;
		name = "profile@" + ResetTime;

		ProfileVersion = LatestProfileVersion;
		TutorialComplete = false;
		PlayTime = 0;
		Music = true;
		Sound = true;
		VoiceOvers = true;

		// Each per-level array gets one slot per LevelName value; if the enum has 10 values, each
		// array has length 10.
		Scores = new int[System.Enum.GetValues(typeof(LevelName)).Length];
		CompletedAllMissions = new bool[System.Enum.GetValues(typeof(LevelName)).Length];
		MinionsKilled = new int[System.Enum.GetValues(typeof(LevelName)).Length];
		LevelDuration = new EncapsulatedDouble[System.Enum.GetValues(typeof(LevelName)).Length];

		// Only the heroes at indices 0 and 1 start unlocked, and their unlock messages count as
		// already shown.
		UnlockedHeroes = new bool[4];
		UnlockedHeroes[HeroMordecaiIndex] = true;
		UnlockedHeroes[HeroRigbyIndex] = true;

		AskedForReview = false;

		ShownUnlockMessageForHero = new bool[4];
		ShownUnlockMessageForHero[HeroMordecaiIndex] = true;
		ShownUnlockMessageForHero[HeroRigbyIndex] = true;

		// Fills every LevelDuration slot with a new EncapsulatedDouble, which ToString reads
		// through .Value.
		for(int i=0; i<LevelDuration.Length; i++)
			LevelDuration[i] = new EncapsulatedDouble();

		Achievements = 0;

		TotalTowersRepaired = 0;
		TotalMinionsKilled = 0;
		TotalBasesDestroyedBySpecial = 0;
		TotalEasterEggsClicked = 0;
		TotalTowersBuilt = 0;
		TotalTowersDestroyed = 0;

		ResetTutorial();

		DebugLog("[AFTER RESET] " + this.ToString());

		// Removes the stored JSON. The fresh profile is written back only by a later save, such as
		// SavePlayerPrefs or the controller's autosave.
		PlayerPrefs.DeleteKey(GameProfileController.KEY);

	}
	
	/// <summary>
	/// Rebuilds CompletedAllMissions from Scores: a level counts as completed when
	/// LevelScoreController rates its score at three stars. Index i is cast to LevelName, so Scores
	/// must follow the enum's order. Scores must not be longer than the enum's value count, or the
	/// assignment runs past the new array.
	/// </summary>
	public void UpgradeToVersion1_1 ()
	{
		Debug.Log("[UPGRADING PROFILE TO VERSION 1.1]");
		
		CompletedAllMissions = new bool[System.Enum.GetValues(typeof(LevelName)).Length];
		for(int i = 0; i < Scores.Length; i++)
		{
			if(LevelScoreController.Instance.GetNumberStars((LevelName)i, Scores[i], false) == NumberStars.Three)
				CompletedAllMissions[i] = true;
		}

		ProfileVersion = LatestProfileVersion;
	}

	/// <summary>
	/// Copies p into this instance field by field. Array.Copy writes into this profile's own
	/// arrays, so each must already exist and be at least as long as p's, or it throws; p's arrays
	/// themselves are not adopted.
	/// </summary>
	public void UpdateProfile(GameProfile p)
	{
		DebugLog("[UPDATE FROM] " + this.ToString());
		DebugLog ("[UPDATE TO] " + p);

		// Set first so that, when p is older, UpgradeToVersion1_1 below raises it again to the
		// latest version.
		ProfileVersion = p.ProfileVersion;

		CopyTime = Time.time;
		name = "profile@" + CopyTime;

		TutorialComplete = p.TutorialComplete;
		PlayTime = p.PlayTime;
		Sound = p.Sound;
		Music = p.Music;
		VoiceOvers = p.VoiceOvers;
		
		Array.Copy(p.Scores, this.Scores, p.Scores.Length);
		// Profiles older than LatestProfileVersion get CompletedAllMissions rebuilt from the
		// scores just copied instead of copied.
		if(p.ProfileVersion < LatestProfileVersion)
			UpgradeToVersion1_1();
		else
			Array.Copy(p.CompletedAllMissions, this.CompletedAllMissions, p.CompletedAllMissions.Length);
		Array.Copy(p.MinionsKilled, MinionsKilled, p.MinionsKilled.Length);
		Array.Copy(p.LevelDuration, this.LevelDuration, p.LevelDuration.Length);

		Array.Copy(p.UnlockedHeroes, this.UnlockedHeroes, p.UnlockedHeroes.Length); 
		Array.Copy(p.ShownUnlockMessageForHero, this.ShownUnlockMessageForHero, p.ShownUnlockMessageForHero.Length); 

		AskedForReview = p.AskedForReview;

		Achievements = p.Achievements;

		TotalTowersRepaired = p.TotalTowersRepaired;
		TotalMinionsKilled = p.TotalMinionsKilled;
		TotalBasesDestroyedBySpecial = p.TotalBasesDestroyedBySpecial;
		TotalEasterEggsClicked = p.TotalEasterEggsClicked;
		TotalTowersBuilt = p.TotalTowersBuilt;
		TotalTowersDestroyed = p.TotalTowersDestroyed;

		TutorialTapToMove = p.TutorialTapToMove;
		TutorialTapToAttack = p.TutorialTapToAttack; 
		TutorialXP = p.TutorialXP;
		TutorialSpecialAttack = p.TutorialSpecialAttack;
		TutorialBuildTower = p.TutorialBuildTower;
		TutorialTowerSelection = p.TutorialTowerSelection;
		TutorialRepair = p.TutorialRepair;
		TutorialSwitchHero = p.TutorialSwitchHero;
		TutorialRegen = p.TutorialRegen;
		TutorialTeleport = p.TutorialTeleport;
		TutorialLevelSelection = p.TutorialLevelSelection;
		TutorialHeroSelection = p.TutorialHeroSelection;
		TutorialWallDown = p.TutorialWallDown; 
		TutorialZoom = p.TutorialZoom; 
		TutorialSlide = p.TutorialSlide;
		TutorialStartingOver = p.TutorialStartingOver;

		DebugLog("[UPDATE FINISHED] " + this.ToString());
	}

	public override string ToString()
	{
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		// Casting the int to Achievement lets the enum name the achievements; replacing ", " puts
		// each name on its own line when several are listed.
		System.Text.StringBuilder ach_sb = new System.Text.StringBuilder(((Achievement) Achievements).ToString());
		
		ach_sb.Replace(", ", "\n");
		
		sb.AppendLine("PLAYER PROFILE: " + name);
		sb.Append("   - ").Append("ProfileVersion: ").AppendLine(ProfileVersion.ToString());
		sb.Append("   - ").Append("PlayTime: ").AppendLine(PlayTime.ToString());
		sb.Append("   - ").Append("TutorialComplete: ").AppendLine(TutorialComplete.ToString());
		sb.Append("   - ").Append("Sound: ").AppendLine(Sound.ToString());
		sb.Append("   - ").Append("Music: ").AppendLine(Music.ToString());
		sb.Append("   - ").Append("BirthTime: ").AppendLine(BirthTime.ToString());
		sb.Append("   - ").Append("ResetTime: ").AppendLine(ResetTime.ToString());
		sb.Append("   - ").Append("CopyTime: ").AppendLine(CopyTime.ToString());

		// Only CompletedAllMissions is null-checked below; Scores, MinionsKilled and LevelDuration
		// must already be allocated, as Reset leaves them.
		sb.AppendLine("SCORES: " + Scores.Length);
		for(int i=0; i < Scores.Length; i++)
			sb.Append("   - ").Append("Scores["+i+"]: ").AppendLine(Scores[i].ToString());

		if(CompletedAllMissions == null){
			sb.AppendLine("COMPLETED ALL MISSIONS: null");
		}else{
			sb.AppendLine("COMPLETED ALL MISSIONS: " + CompletedAllMissions.Length);
			for(int i=0; i < CompletedAllMissions.Length; i++)
				sb.Append("   - ").Append("CompletedAllMissions["+i+"]: ").AppendLine(CompletedAllMissions[i].ToString());

		}


		sb.AppendLine("MINIONS KILLED: " + MinionsKilled.Length);
		for(int i=0; i < MinionsKilled.Length; i++)
			sb.Append("   - ").Append("MinionsKilled["+i+"]: ").AppendLine(MinionsKilled[i].ToString());

		sb.AppendLine("LEVEL DURATION: " + LevelDuration.Length);
		for(int i=0; i < LevelDuration.Length; i++)
			sb.Append("   - ").Append("LevelDuration["+i+"]: ").AppendLine(LevelDuration[i].Value.ToString());

		sb.AppendLine("ACHIEVEMENTS");
		sb.AppendLine(ach_sb.ToString());
		
		return sb.ToString();
	}

	/// <summary>
	/// ContextMenu methods can be run from this asset's menu in the Unity inspector.
	/// </summary>
	[ContextMenu("Reset Tutorial")]
	public void ResetTutorial()
	{
		TutorialTapToMove = false;
		TutorialTapToAttack = false;
		TutorialXP = false;
		TutorialSpecialAttack = false;
		TutorialBuildTower = false;
		TutorialTowerSelection = false;
		TutorialRepair = false;
		TutorialSwitchHero = false;
		TutorialRegen = false;
		TutorialTeleport = false;
		TutorialLevelSelection = false;
		TutorialHeroSelection = false;
		TutorialWallDown = false;
		TutorialZoom = false;
		TutorialSlide = false;
		TutorialStartingOver = false;
	}

	/// <summary>
	/// Clears the six lifetime counters only, leaving scores, unlocks and tutorial flags as they
	/// are.
	/// </summary>
	public void ResetCounts()
	{
		TotalTowersRepaired = 0;
		TotalMinionsKilled = 0;
		TotalBasesDestroyedBySpecial = 0;
		TotalEasterEggsClicked = 0;
		TotalTowersBuilt = 0;
		TotalTowersDestroyed = 0;
	}

	/// <summary>
	/// Marks all sixteen tutorial steps as seen, the inverse of ResetTutorial; TutorialComplete
	/// itself is not changed.
	/// </summary>
	[ContextMenu("Tutorial Complete")]
	public void TutorialCompleted()
	{
		TutorialTapToMove = true;
		TutorialTapToAttack = true;
		TutorialXP = true;
		TutorialSpecialAttack = true;
		TutorialBuildTower = true;
		TutorialTowerSelection = true;
		TutorialRepair = true;
		TutorialSwitchHero = true;
		TutorialRegen = true;
		TutorialTeleport = true;
		TutorialLevelSelection = true;
		TutorialHeroSelection = true;
		TutorialWallDown = true;
		TutorialZoom = true;
		TutorialSlide = true;
		TutorialStartingOver = true;
	}
	
	[ContextMenu("Print")]
	public void Print()
	{
		Debug.Log(this.ToString());
	}
	
	[ContextMenu("Reset PlayerPrefs")]
	public void ResetPlayerPrefs() 
	{
		// Removes every PlayerPrefs key, not only the profile key.
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();
	}
	
	[ContextMenu("Save to PlayerPrefs")]
	public void SavePlayerPrefs()
	{
		// Serializes this whole object with LitJson and stores it under the same key
		// GameProfileController loads from.
		string json = LitJson.JsonMapper.ToJson(this);
		PlayerPrefs.SetString(GameProfileController.KEY, json);
		PlayerPrefs.Save();
	}

	[ContextMenu("Reset EVERYTHING")]
	public void ResetEverything () {
		Reset();
		ResetTutorial();
		ResetPlayerPrefs();
		SavePlayerPrefs();
	}

	/// <summary>
	/// Aliased as k by the profile loaders.
	/// </summary>
	public static class Keys
	{
	}
}
