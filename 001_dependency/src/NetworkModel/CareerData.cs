/*
 * Carries a set of career fields (shown tips, fame, rate-us counters, achievements, race stages,
 * daily quest, current chapter) as a Thrift struct and converts it to and from any TProtocol. Read
 * rebuilds the object field by field from the wire. Write emits the fields in ascending field-ID
 * order, and ToString prints the same fields Write would send. TipsShowed and Fame are required
 * and always written; the other nine fields are optional and go out only when their flag in
 * __isset is set. Each optional property setter raises that flag, so assigning a property,
 * including from Read, is what makes the field appear on the next Write. Nested TimeStat,
 * AchievementData, DailyQuestData and CurrentChapter values are read and written through their own
 * Read and Write.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Transport;

namespace NetworkModel
{
  [Serializable]
  public class CareerData : TAbstractBase, TBase
  {
    /// <summary>
    /// Required field 1 with no __isset flag. Read throws TProtocolException if it is missing, and
    /// Write dereferences it unconditionally, so it must be non-null before Write is called.
    /// </summary>
    public List<string> TipsShowed { get; set; }


    /// <summary>
    /// Required field 2, always written; if it was never assigned, Write sends the default 0.0.
    /// </summary>
    public double Fame { get; set; }

    private List<TimeStat> _timeStats;
    /// <summary>
    /// Setting this flags the field even when the value is null, but Write and ToString still skip
    /// it then because they test for null as well as the flag.
    /// </summary>
    public List<TimeStat> TimeStats
    {
      get
      {
        return _timeStats;
      }
      set
      {
        __isset.timeStats = true;
        this._timeStats = value;
      }
    }

    private int _rateUsWinCounter;
    public int RateUsWinCounter
    {
      get
      {
        return _rateUsWinCounter;
      }
      set
      {
        __isset.rateUsWinCounter = true;
        this._rateUsWinCounter = value;
      }
    }

    private string _rateUsTimestamp;
    public string RateUsTimestamp
    {
      get
      {
        return _rateUsTimestamp;
      }
      set
      {
        __isset.rateUsTimestamp = true;
        this._rateUsTimestamp = value;
      }
    }

    private bool _gameWasRated;
    public bool GameWasRated
    {
      get
      {
        return _gameWasRated;
      }
      set
      {
        __isset.gameWasRated = true;
        this._gameWasRated = value;
      }
    }

    /// <summary>
    /// Nested struct field 7; Read creates a fresh AchievementData and lets it read its own fields,
    /// and Write delegates the same way.
    /// </summary>
    private AchievementData _achievementData;
    /// <summary>
    /// достижения
    /// </summary>
    public AchievementData AchievementData
    {
      get
      {
        return _achievementData;
      }
      set
      {
        __isset.achievementData = true;
        this._achievementData = value;
      }
    }

    private int _rateUsPopupCounter;
    public int RateUsPopupCounter
    {
      get
      {
        return _rateUsPopupCounter;
      }
      set
      {
        __isset.rateUsPopupCounter = true;
        this._rateUsPopupCounter = value;
      }
    }

    /// <summary>
    /// Field 9, a string-to-I32 map; when the input repeats a key, Read keeps the last value for
    /// it.
    /// </summary>
    private Dictionary<string, int> _streetRaceStages;
    /// <summary>
    /// зачетные заезды по разбиению на чаптеры
    /// </summary>
    public Dictionary<string, int> StreetRaceStages
    {
      get
      {
        return _streetRaceStages;
      }
      set
      {
        __isset.streetRaceStages = true;
        this._streetRaceStages = value;
      }
    }

    private DailyQuestData _dailyQuest;
    public DailyQuestData DailyQuest
    {
      get
      {
        return _dailyQuest;
      }
      set
      {
        __isset.dailyQuest = true;
        this._dailyQuest = value;
      }
    }

    private CurrentChapter _currentChapter;
    public CurrentChapter CurrentChapter
    {
      get
      {
        return _currentChapter;
      }
      set
      {
        __isset.currentChapter = true;
        this._currentChapter = value;
      }
    }


    /// <summary>
    /// One flag per optional field, raised by the matching property setter; Write and ToString
    /// consult these flags. Assigning a backing field directly bypasses the flag, and clearing a
    /// flag suppresses the field on the wire without clearing its value.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool timeStats;
      public bool rateUsWinCounter;
      public bool rateUsTimestamp;
      public bool gameWasRated;
      public bool achievementData;
      public bool rateUsPopupCounter;
      public bool streetRaceStages;
      public bool dailyQuest;
      public bool currentChapter;
    }

    /// <summary>
    /// Presets both rate-us counters to 0 and flags them, so fields 4 and 8 are written even if
    /// never assigned. For example, new CareerData(tips, 1.5) with nothing else set writes fields
    /// 1, 2, 4 and 8, the last two as 0.
    /// </summary>
    public CareerData()
    {
      this._rateUsWinCounter = 0;
      this.__isset.rateUsWinCounter = true;
      this._rateUsPopupCounter = 0;
      this.__isset.rateUsPopupCounter = true;
    }

    /// <summary>
    /// Takes the two required fields and chains to the parameterless constructor, so the counter
    /// presets still apply.
    /// </summary>
    public CareerData(List<string> tipsShowed, double fame) : this()
    {
      this.TipsShowed = tipsShowed;
      this.Fame = fame;
    }

    /// <summary>
    /// Reads fields until the Stop marker, dispatching on field ID. A field whose wire type does
    /// not match the expected one, or whose ID is unknown, is skipped rather than rejected. Fields
    /// absent from the input keep their current values and flags, since nothing is reset before
    /// reading.
    /// </summary>
    public void Read (TProtocol iprot)
    {
      bool isset_tipsShowed = false;
      bool isset_fame = false;
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) { 
          break;
        }
        switch (field.ID)
        {
          case 1:
            if (field.Type == TType.List) {
              {
                // The list is replaced, not appended to, so a repeated field 1 in the input leaves
                // only its last occurrence.
                TipsShowed = new List<string>();
                TList _list0 = iprot.ReadListBegin();
                for( int _i1 = 0; _i1 < _list0.Count; ++_i1)
                {
                  string _elem2;
                  _elem2 = iprot.ReadString();
                  TipsShowed.Add(_elem2);
                }
                iprot.ReadListEnd();
              }
              // The required marker is raised only when the wire type matched, so a field 1 sent
              // with another type is skipped and then causes the INVALID_DATA throw at the end.
              isset_tipsShowed = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.Double) {
              Fame = iprot.ReadDouble();
              isset_fame = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.List) {
              {
                TimeStats = new List<TimeStat>();
                TList _list3 = iprot.ReadListBegin();
                for( int _i4 = 0; _i4 < _list3.Count; ++_i4)
                {
                  TimeStat _elem5 = new TimeStat();
                  _elem5.Read(iprot);
                  TimeStats.Add(_elem5);
                }
                iprot.ReadListEnd();
              }
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.I32) {
              RateUsWinCounter = iprot.ReadI32();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 5:
            if (field.Type == TType.String) {
              RateUsTimestamp = iprot.ReadString();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 6:
            if (field.Type == TType.Bool) {
              GameWasRated = iprot.ReadBool();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 7:
            if (field.Type == TType.Struct) {
              AchievementData = new AchievementData();
              AchievementData.Read(iprot);
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 8:
            if (field.Type == TType.I32) {
              RateUsPopupCounter = iprot.ReadI32();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 9:
            if (field.Type == TType.Map) {
              {
                StreetRaceStages = new Dictionary<string, int>();
                TMap _map6 = iprot.ReadMapBegin();
                for( int _i7 = 0; _i7 < _map6.Count; ++_i7)
                {
                  string _key8;
                  int _val9;
                  _key8 = iprot.ReadString();
                  _val9 = iprot.ReadI32();
                  // Indexer assignment rather than Add, so a duplicate key overwrites the earlier
                  // value instead of throwing.
                  StreetRaceStages[_key8] = _val9;
                }
                iprot.ReadMapEnd();
              }
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 10:
            if (field.Type == TType.Struct) {
              DailyQuest = new DailyQuestData();
              DailyQuest.Read(iprot);
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 11:
            if (field.Type == TType.Struct) {
              // Each read of field 11 builds a new CurrentChapter, whose own Read throws if its
              // required fields are missing.
              CurrentChapter = new CurrentChapter();
              CurrentChapter.Read(iprot);
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          // Unknown field IDs are consumed with Skip so the stream stays aligned for the next
          // ReadFieldBegin.
          default: 
            TProtocolUtil.Skip(iprot, field.Type);
            break;
        }
        iprot.ReadFieldEnd();
      }
      iprot.ReadStructEnd();
      // The required checks run after ReadStructEnd, so the whole struct has been consumed before
      // the exception is thrown; optional fields read before that point are already assigned.
      if (!isset_tipsShowed)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_fame)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    /// <summary>
    /// Writes fields 1 and 2 unconditionally, then each optional field in ID order. Reference-typed
    /// fields need both a non-null value and their flag; value-typed ones need only the flag. The
    /// closing WriteFieldStop is the marker that ends Read's loop on the receiving side.
    /// </summary>
    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("CareerData");
      oprot.WriteStructBegin(struc);
      // A single TField is reused; each field overwrites Name, Type and ID before WriteFieldBegin.
      TField field = new TField();
      field.Name = "tipsShowed";
      field.Type = TType.List;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      {
        // The list header carries element type and count, taken from TipsShowed.Count, so a null
        // TipsShowed throws NullReferenceException here.
        oprot.WriteListBegin(new TList(TType.String, TipsShowed.Count));
        foreach (string _iter10 in TipsShowed)
        {
          oprot.WriteString(_iter10);
        }
        oprot.WriteListEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "fame";
      field.Type = TType.Double;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteDouble(Fame);
      oprot.WriteFieldEnd();
      if (TimeStats != null && __isset.timeStats) {
        field.Name = "timeStats";
        field.Type = TType.List;
        field.ID = 3;
        oprot.WriteFieldBegin(field);
        {
          oprot.WriteListBegin(new TList(TType.Struct, TimeStats.Count));
          foreach (TimeStat _iter11 in TimeStats)
          {
            _iter11.Write(oprot);
          }
          oprot.WriteListEnd();
        }
        oprot.WriteFieldEnd();
      }
      // Value-typed optional fields need only the flag, so a counter still at 0 is written as long
      // as its flag is set.
      if  (__isset.rateUsWinCounter) {
        field.Name = "rateUsWinCounter";
        field.Type = TType.I32;
        field.ID = 4;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(RateUsWinCounter);
        oprot.WriteFieldEnd();
      }
      if (RateUsTimestamp != null && __isset.rateUsTimestamp) {
        field.Name = "rateUsTimestamp";
        field.Type = TType.String;
        field.ID = 5;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(RateUsTimestamp);
        oprot.WriteFieldEnd();
      }
      if  (__isset.gameWasRated) {
        field.Name = "gameWasRated";
        field.Type = TType.Bool;
        field.ID = 6;
        oprot.WriteFieldBegin(field);
        oprot.WriteBool(GameWasRated);
        oprot.WriteFieldEnd();
      }
      if (AchievementData != null && __isset.achievementData) {
        field.Name = "achievementData";
        field.Type = TType.Struct;
        field.ID = 7;
        oprot.WriteFieldBegin(field);
        AchievementData.Write(oprot);
        oprot.WriteFieldEnd();
      }
      if  (__isset.rateUsPopupCounter) {
        field.Name = "rateUsPopupCounter";
        field.Type = TType.I32;
        field.ID = 8;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(RateUsPopupCounter);
        oprot.WriteFieldEnd();
      }
      if (StreetRaceStages != null && __isset.streetRaceStages) {
        field.Name = "streetRaceStages";
        field.Type = TType.Map;
        field.ID = 9;
        oprot.WriteFieldBegin(field);
        {
          // The map header declares String keys, I32 values and the entry count; the pairs follow
          // in the dictionary's enumeration order.
          oprot.WriteMapBegin(new TMap(TType.String, TType.I32, StreetRaceStages.Count));
          foreach (string _iter12 in StreetRaceStages.Keys)
          {
            oprot.WriteString(_iter12);
            oprot.WriteI32(StreetRaceStages[_iter12]);
          }
          oprot.WriteMapEnd();
        }
        oprot.WriteFieldEnd();
      }
      if (DailyQuest != null && __isset.dailyQuest) {
        field.Name = "dailyQuest";
        field.Type = TType.Struct;
        field.ID = 10;
        oprot.WriteFieldBegin(field);
        DailyQuest.Write(oprot);
        oprot.WriteFieldEnd();
      }
      if (CurrentChapter != null && __isset.currentChapter) {
        field.Name = "currentChapter";
        field.Type = TType.Struct;
        field.ID = 11;
        oprot.WriteFieldBegin(field);
        CurrentChapter.Write(oprot);
        oprot.WriteFieldEnd();
      }
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    /// <summary>
    /// Always shows TipsShowed and Fame, then each optional field under the same conditions Write
    /// uses to emit it.
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("CareerData(");
      __sb.Append(", TipsShowed: ");
      __sb.Append(TipsShowed);
      __sb.Append(", Fame: ");
      __sb.Append(Fame);
      if (TimeStats != null && __isset.timeStats) {
        __sb.Append(", TimeStats: ");
        __sb.Append(TimeStats);
      }
      if  (__isset.rateUsWinCounter) {
        __sb.Append(", RateUsWinCounter: ");
        __sb.Append(RateUsWinCounter);
      }
      if (RateUsTimestamp != null && __isset.rateUsTimestamp) {
        __sb.Append(", RateUsTimestamp: ");
        __sb.Append(RateUsTimestamp);
      }
      if  (__isset.gameWasRated) {
        __sb.Append(", GameWasRated: ");
        __sb.Append(GameWasRated);
      }
      if (AchievementData != null && __isset.achievementData) {
        __sb.Append(", AchievementData: ");
        __sb.Append(AchievementData== null ? "<null>" : AchievementData.ToString());
      }
      if  (__isset.rateUsPopupCounter) {
        __sb.Append(", RateUsPopupCounter: ");
        __sb.Append(RateUsPopupCounter);
      }
      if (StreetRaceStages != null && __isset.streetRaceStages) {
        __sb.Append(", StreetRaceStages: ");
        __sb.Append(StreetRaceStages);
      }
      if (DailyQuest != null && __isset.dailyQuest) {
        __sb.Append(", DailyQuest: ");
        __sb.Append(DailyQuest== null ? "<null>" : DailyQuest.ToString());
      }
      if (CurrentChapter != null && __isset.currentChapter) {
        __sb.Append(", CurrentChapter: ");
        __sb.Append(CurrentChapter== null ? "<null>" : CurrentChapter.ToString());
      }
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
