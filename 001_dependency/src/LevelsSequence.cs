using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// A chapter of races. Availability is worked out from the profile stats on every call, so it
/// changes as soon as a race result is recorded.
/// </summary>
public class LevelsSequence : MonoBehaviour
{
    public enum RaceEventMode
	{
		Story = 0, // сюжетные гонки
		Division = 1, // дивизион
		StreetRaces = 2, // стритовые гонки
		ProStreet = 3, // финалы стритовых гонок
		Underground = 4, // андеграунд
		DailyRaces = 5, // гонки недели в андеграунде
		StoryBoss = 6, // гоночный босс сюжетных гонок
		OnlineLadder = 7, // гоночные онлайн лестницы
		RuntimeLast = 8, // для внутренних лестниц, которые не отчитываются о своем прохождении на сервер и висят в гараже
		SplitScreen = 9, // split screen  with bots
		Last = 255,
    }

	public string chapterName;
	[TextArea]
	public string description;
	public bool hidden = false;   // спрятана и открывается только в ход других событий
	public bool enableLastLevel = false;
	public List<LevelData> levelsSequence = new List<LevelData>(); // если до этого уровня нужно было пройти все, все уровни в нем должно быть false
	public List<LevelData> defaultOpened = new List<LevelData>(); // уровни одного типа (например шляпные пролтотипы), которые не зависят ни от каких правил и открываются по умолчанию, хоть все уровни, хоть нет (как бы вне последовательности, но если последовательность выполнена, то уровни из defaultOpened тоже будут открыты)
	public List<LevelsSequence> previousSequences = new List<LevelsSequence>(); // если наперед был необходим пройденный сиквенс или любые итемы из списка previousLevels, то данный массив должен быть пустым (взаимоисключающие параметры)
	public List<LevelData> previousLevels = new List<LevelData>(); // предыдущие уровни, которые нужно пройти, даже если данные уровни находятся в других сиквенсах, используем когда нет возможности ссылаться на сиквенс (тестовый камп специалиста)
	public List<LevelData> previousLevelsOnceRun = new List<LevelData>(); // предыдущие уровни, нужно просто запустить, но не пройти
	public RaceEventMode mode = RaceEventMode.Last;
	public int chapter = -1;
	public GameEvents.Event onComplete = GameEvents.Event.Last;
	public List<RaceEventMode> reportProgressOnComplete = new List<RaceEventMode>();

	static string lookupName = null;

    /// <summary>
    /// Won means the stats hold an entry for the name with IsWon set. Played, below, only needs the
    /// entry to exist.
    /// </summary>
    public static bool LevelIsComplete(string name)
    {
		var stats = Settings.Instance.profile.Stats;
        return stats.ContainsKey(name) && stats[name].IsWon;
    }

	public static bool LevelIsComplete(NetworkModel.Profile profile, string name)
	{
		var stats = profile.Stats;
		return stats.ContainsKey(name) && stats[name].IsWon;
	}

	public static bool LevelIsPlayed(string name)
	{
		return Settings.Instance.profile.Stats.ContainsKey(name);
	}

	/// <summary>
	/// Returns the last level the player can reach, walking the list in order and stopping at the
	/// first locked one. Difficulty Nothing keeps every level. Returns null when the first match is
	/// locked, nothing matches, or the final level is already won while enableLastLevel is false.
	/// </summary>
	public LevelData LastAvailableLevel(LevelData.Difficulty difficulty = LevelData.Difficulty.Nothing)
    {
        LevelData ld = null;

		var uiLevelsSequence = new List<LevelData>();
		foreach( LevelData data in levelsSequence )
		{
			if ((data.difficulty == difficulty)||( difficulty == LevelData.Difficulty.Nothing ))
				uiLevelsSequence.Add( data );
		}

		for (int i = 0; i < uiLevelsSequence.Count; ++i)
		{
			string levelName = uiLevelsSequence[i].name;
			if (LevelIsAvailable(levelName))
			{
				bool isLastLevel = (i == uiLevelsSequence.Count - 1);
				if (isLastLevel && LevelIsComplete(levelName) && !enableLastLevel)
					ld = null;
				else
					ld = uiLevelsSequence[i];
			}
			else
				break;
		}

        return ld;
    }
    /// <summary>
    /// Reads the static lookupName, so the caller must set it just before each Find.
    /// </summary>
    private bool NamePredicate(LevelData data)
    {
        return data.gameObject.name == lookupName;
    }

	/// <summary>
	/// Shared scratch set; ChapterIsAvailable empties it after every use, so each call starts
	/// clean.
	/// </summary>
	static HashSet<LevelData> _levelsForCheck = new HashSet<LevelData>();

    /// <summary>
    /// A defaultOpened level opens with the chapter. A sequence level opens once the level before
    /// it is won, and the first one always opens. A name in neither list is never available.
    /// </summary>
    public bool LevelIsAvailable(string name)
    {
        if (!ChapterIsAvailable())
            return false;

        lookupName = name;

        var defaultLevel = defaultOpened.Find(NamePredicate);
        if (defaultLevel)
            return true;

        var index = levelsSequence.FindIndex(NamePredicate);
        if (index < 0)
            return false;
		 
        if (index == 0)
            return true;

        return LevelIsComplete(levelsSequence[index - 1].name);
    }

    // открытые для текущего сиквенса
    public bool ChapterIsAvailable(bool ignoreHidden = false)
    {
		// The cheat flag opens everything, hidden chapters included.
		if (CheatMenu.unlockAll)
			return true;

		if (hidden && !ignoreHidden)
			return false;

		// Once the first level has been played, the chapter stays open even if the prerequisites
		// below are no longer met.
		if ((levelsSequence.Count>0)&&(LevelIsPlayed(levelsSequence[0].name)))
				return true;

        // Every level of each earlier sequence, plus previousLevels, must be won. The set drops
        // duplicates, and empty lists add no requirement.
        var count = previousSequences.Count;
        for (int i = 0; i < count; i++)
        {
            var sequenceLevels = previousSequences[i].levelsSequence;
            for (int j = 0, jcount = sequenceLevels.Count; j < jcount; j++)
                _levelsForCheck.Add(sequenceLevels[j]);
        }

		count = previousLevels.Count;
		for( int i = 0; i < count; ++i )
		{
			var level = previousLevels[i];
			if (!_levelsForCheck.Contains(level))
				_levelsForCheck.Add(level);
		}

        bool unavailable = false;
        foreach (var level in _levelsForCheck)
        {
            if (!LevelIsComplete(level.name))
            {
                unavailable = true;
                break;
            }
        }
        _levelsForCheck.Clear();

        if (unavailable)
            return false;

		// These levels only need a stats entry, not a win.
		count = previousLevelsOnceRun.Count;
		for( int i = 0; i < count; ++i )
		{
			var level = previousLevelsOnceRun[i];
			if (!LevelIsPlayed(level.name))
				return false;
		}

        return true;
    }

    public List<LevelData> GetCompletedLevels()
    {
        var completed_levels = new List<LevelData>();
        for (int i = 0, count = levelsSequence.Count; i < count; i++)
        {
            var levelData = levelsSequence[i];
            if (LevelIsComplete(levelData.name))
                completed_levels.Add(levelData);
        }
        return completed_levels;
    }

    /// <summary>
    /// An empty sequence counts as completed.
    /// </summary>
    public bool ChapterIsCompleted()
    {
        foreach( LevelData levelData in levelsSequence )
		{
			if (!LevelIsComplete(levelData.name))
                return false;
        }
		return true;
    }

	/// <summary>
	/// Earliest nonzero LastDate among the played levels, read as DateTime ticks. Zero counts as
	/// unset, and the result is null when no level has a date.
	/// </summary>
	public DateTime? GetLevelFirstDate()
	{
		var stats = Settings.Instance.profile.Stats;
		long minDate = 0;
		foreach( LevelData levelData in levelsSequence )
		{
			if (stats.ContainsKey(levelData.name))
			{
				var d = stats[levelData.name].LastDate;
				if (d > Mathf.Epsilon)
				{
					if( minDate < Mathf.Epsilon || d < minDate )
						minDate = d;
				}
			}
		}
		if (minDate > Mathf.Epsilon)
			return new DateTime(minDate);
		return null;
	}
}
