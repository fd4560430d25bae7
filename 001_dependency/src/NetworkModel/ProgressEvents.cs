/*
 * Holds a set of progress counters and nested progress records and converts them to and from
 * Thrift through a TProtocol. All seventeen members are optional. Each property setter raises a
 * matching flag in __isset, and Read assigns through those setters, so every decoded field ends up
 * flagged. Write and ToString emit only flagged members, and reference-typed members must also be
 * non-null. Read never throws over a missing field: an empty struct on the wire gives an instance
 * with all flags false, and writing that instance produces only a Stop marker.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift.Protocol;

namespace NetworkModel
{
  /// <summary>
  /// Has only a parameterless constructor. Callers fill it through the property setters, and that
  /// is what marks members for Write.
  /// </summary>
  [Serializable]
  public class ProgressEvents : TAbstractBase, TBase
  {

    /// <summary>
    /// Within this class the backing fields are reached only through their properties. Assigning
    /// _ingameTime directly would change the value without raising __isset.ingameTime, and Write
    /// would then leave it out.
    /// </summary>
    private double _ingameTime;
    public double IngameTime
    {
      get
      {
        return _ingameTime;
      }
      set
      {
        __isset.ingameTime = true;
        this._ingameTime = value;
      }
    }

    private int _sessions;
    public int Sessions
    {
      get
      {
        return _sessions;
      }
      set
      {
        __isset.sessions = true;
        this._sessions = value;
      }
    }

    private int _lastTutorEvent;
    public int LastTutorEvent
    {
      get
      {
        return _lastTutorEvent;
      }
      set
      {
        __isset.lastTutorEvent = true;
        this._lastTutorEvent = value;
      }
    }

    /// <summary>
    /// A list of I32 values at ID 4. When flagged and non-null, an empty list is still written with
    /// a count of 0.
    /// </summary>
    private List<int> _tutorial;
    public List<int> Tutorial
    {
      get
      {
        return _tutorial;
      }
      set
      {
        __isset.tutorial = true;
        this._tutorial = value;
      }
    }

    /// <summary>
    /// A list of doubles at ID 5. Both the header and the elements use the Double wire type.
    /// </summary>
    private List<double> _launchPlayerReactions;
    public List<double> LaunchPlayerReactions
    {
      get
      {
        return _launchPlayerReactions;
      }
      set
      {
        __isset.launchPlayerReactions = true;
        this._launchPlayerReactions = value;
      }
    }

    private List<int> _delayedEvents;
    public List<int> DelayedEvents
    {
      get
      {
        return _delayedEvents;
      }
      set
      {
        __isset.delayedEvents = true;
        this._delayedEvents = value;
      }
    }

    private DailyRace _dailyRace;
    public DailyRace DailyRace
    {
      get
      {
        return _dailyRace;
      }
      set
      {
        __isset.dailyRace = true;
        this._dailyRace = value;
      }
    }

    private UndergroundInfo _undergrounds;
    public UndergroundInfo Undergrounds
    {
      get
      {
        return _undergrounds;
      }
      set
      {
        __isset.undergrounds = true;
        this._undergrounds = value;
      }
    }

    private OnlineLadder _onlineLadder;
    public OnlineLadder OnlineLadder
    {
      get
      {
        return _onlineLadder;
      }
      set
      {
        __isset.onlineLadder = true;
        this._onlineLadder = value;
      }
    }

    /// <summary>
    /// This map uses int keys, so on the wire the keys are I32 rather than strings, unlike the
    /// string-keyed maps in this struct.
    /// </summary>
    private Dictionary<int, OnlineTimer> _onlineTimers;
    public Dictionary<int, OnlineTimer> OnlineTimers
    {
      get
      {
        return _onlineTimers;
      }
      set
      {
        __isset.onlineTimers = true;
        this._onlineTimers = value;
      }
    }

    private BlackMarketInfo _blackmarket;
    public BlackMarketInfo Blackmarket
    {
      get
      {
        return _blackmarket;
      }
      set
      {
        __isset.blackmarket = true;
        this._blackmarket = value;
      }
    }

    /// <summary>
    /// A bool member is written whenever it is flagged, so setting it to false still sends field 12
    /// with the value false.
    /// </summary>
    private bool _undergroundTutorPassed;
    public bool UndergroundTutorPassed
    {
      get
      {
        return _undergroundTutorPassed;
      }
      set
      {
        __isset.undergroundTutorPassed = true;
        this._undergroundTutorPassed = value;
      }
    }

    private ChampionshipResultInfo _champResult;
    public ChampionshipResultInfo ChampResult
    {
      get
      {
        return _champResult;
      }
      set
      {
        __isset.champResult = true;
        this._champResult = value;
      }
    }

    private int _purchaseNumber;
    public int PurchaseNumber
    {
      get
      {
        return _purchaseNumber;
      }
      set
      {
        __isset.purchaseNumber = true;
        this._purchaseNumber = value;
      }
    }

    private Dictionary<string, VirtualGood> _virtualGoods;
    public Dictionary<string, VirtualGood> VirtualGoods
    {
      get
      {
        return _virtualGoods;
      }
      set
      {
        __isset.virtualGoods = true;
        this._virtualGoods = value;
      }
    }

    /// <summary>
    /// Values are plain bools stored inline in the map, not nested structs.
    /// </summary>
    private Dictionary<string, bool> _careerProCollectedRewards;
    public Dictionary<string, bool> CareerProCollectedRewards
    {
      get
      {
        return _careerProCollectedRewards;
      }
      set
      {
        __isset.careerProCollectedRewards = true;
        this._careerProCollectedRewards = value;
      }
    }

    /// <summary>
    /// A 64-bit counter carried as I64 on the wire.
    /// </summary>
    private long _globalElapsed;
    public long GlobalElapsed
    {
      get
      {
        return _globalElapsed;
      }
      set
      {
        __isset.globalElapsed = true;
        this._globalElapsed = value;
      }
    }


    /// <summary>
    /// One flag per member, in the same order as field IDs 1 to 17. Nothing in this class clears a
    /// flag, so a member later set to null stays flagged and is dropped only by the null test in
    /// Write.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool ingameTime;
      public bool sessions;
      public bool lastTutorEvent;
      public bool tutorial;
      public bool launchPlayerReactions;
      public bool delayedEvents;
      public bool dailyRace;
      public bool undergrounds;
      public bool onlineLadder;
      public bool onlineTimers;
      public bool blackmarket;
      public bool undergroundTutorPassed;
      public bool champResult;
      public bool purchaseNumber;
      public bool virtualGoods;
      public bool careerProCollectedRewards;
      public bool globalElapsed;
    }

    /// <summary>
    /// Leaves all seventeen flags false, so Write on a new instance emits only the struct header
    /// and the Stop marker.
    /// </summary>
    public ProgressEvents()
    {
    }

    /// <summary>
    /// Reads field headers until the Stop marker. There are no presence checks at the end, so any
    /// subset of IDs 1 to 17, including none, is accepted.
    /// </summary>
    public void Read (TProtocol iprot)
    {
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
            // ID 1 must arrive as a Double. Any other wire type is skipped, and IngameTime keeps
            // its previous value and flag.
            if (field.Type == TType.Double) {
              IngameTime = iprot.ReadDouble();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.I32) {
              Sessions = iprot.ReadI32();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.I32) {
              LastTutorEvent = iprot.ReadI32();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.List) {
              {
                // A new list replaces any earlier one, sized by the header count. A count of 0
                // still gives an empty, non-null list with the flag raised, which Write will send
                // back as an empty list.
                Tutorial = new List<int>();
                TList _list1 = iprot.ReadListBegin();
                for( int _i2 = 0; _i2 < _list1.Count; ++_i2)
                {
                  int _elem3;
                  _elem3 = iprot.ReadI32();
                  Tutorial.Add(_elem3);
                }
                iprot.ReadListEnd();
              }
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 5:
            if (field.Type == TType.List) {
              {
                // The elements are read with ReadDouble to match the Double element type that
                // Write declares in the list header.
                LaunchPlayerReactions = new List<double>();
                TList _list4 = iprot.ReadListBegin();
                for( int _i5 = 0; _i5 < _list4.Count; ++_i5)
                {
                  double _elem6;
                  _elem6 = iprot.ReadDouble();
                  LaunchPlayerReactions.Add(_elem6);
                }
                iprot.ReadListEnd();
              }
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 6:
            if (field.Type == TType.List) {
              {
                DelayedEvents = new List<int>();
                TList _list7 = iprot.ReadListBegin();
                for( int _i8 = 0; _i8 < _list7.Count; ++_i8)
                {
                  int _elem9;
                  _elem9 = iprot.ReadI32();
                  DelayedEvents.Add(_elem9);
                }
                iprot.ReadListEnd();
              }
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 7:
            if (field.Type == TType.Struct) {
              // Nested structs are created fresh and fill themselves from the same stream. The
              // nested Read must consume through its own Stop marker before this loop reads the
              // next field header.
              DailyRace = new DailyRace();
              DailyRace.Read(iprot);
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 8:
            if (field.Type == TType.Struct) {
              Undergrounds = new UndergroundInfo();
              Undergrounds.Read(iprot);
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 9:
            if (field.Type == TType.Struct) {
              OnlineLadder = new OnlineLadder();
              OnlineLadder.Read(iprot);
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 10:
            if (field.Type == TType.Map) {
              {
                // Keys are read with ReadI32 before each OnlineTimer value. A repeated key keeps
                // the last value read.
                OnlineTimers = new Dictionary<int, OnlineTimer>();
                TMap _map10 = iprot.ReadMapBegin();
                for( int _i11 = 0; _i11 < _map10.Count; ++_i11)
                {
                  int _key12;
                  OnlineTimer _val13;
                  _key12 = iprot.ReadI32();
                  _val13 = new OnlineTimer();
                  _val13.Read(iprot);
                  OnlineTimers[_key12] = _val13;
                }
                iprot.ReadMapEnd();
              }
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 11:
            if (field.Type == TType.Struct) {
              Blackmarket = new BlackMarketInfo();
              Blackmarket.Read(iprot);
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 12:
            // If ID 12 arrives with a type other than Bool, it is skipped, and
            // UndergroundTutorPassed keeps its previous value and flag.
            if (field.Type == TType.Bool) {
              UndergroundTutorPassed = iprot.ReadBool();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 13:
            if (field.Type == TType.Struct) {
              ChampResult = new ChampionshipResultInfo();
              ChampResult.Read(iprot);
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 14:
            if (field.Type == TType.I32) {
              PurchaseNumber = iprot.ReadI32();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 15:
            if (field.Type == TType.Map) {
              {
                VirtualGoods = new Dictionary<string, VirtualGood>();
                TMap _map14 = iprot.ReadMapBegin();
                for( int _i15 = 0; _i15 < _map14.Count; ++_i15)
                {
                  string _key16;
                  VirtualGood _val17;
                  _key16 = iprot.ReadString();
                  _val17 = new VirtualGood();
                  _val17.Read(iprot);
                  VirtualGoods[_key16] = _val17;
                }
                iprot.ReadMapEnd();
              }
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 16:
            if (field.Type == TType.Map) {
              {
                // Each entry is a string key followed directly by a bool value, both read inline.
                CareerProCollectedRewards = new Dictionary<string, bool>();
                TMap _map18 = iprot.ReadMapBegin();
                for( int _i19 = 0; _i19 < _map18.Count; ++_i19)
                {
                  string _key20;
                  bool _val21;
                  _key20 = iprot.ReadString();
                  _val21 = iprot.ReadBool();
                  CareerProCollectedRewards[_key20] = _val21;
                }
                iprot.ReadMapEnd();
              }
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 17:
            // A value sent as I32 instead of I64 is skipped, not widened.
            if (field.Type == TType.I64) {
              GlobalElapsed = iprot.ReadI64();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          // An unknown ID is skipped whole with TProtocolUtil.Skip, so data that carries extra
          // fields still reads.
          default: 
            TProtocolUtil.Skip(iprot, field.Type);
            break;
        }
        iprot.ReadFieldEnd();
      }
      iprot.ReadStructEnd();
    }

    /// <summary>
    /// Writes the struct header, then each flagged member in ID order 1 to 17, then the Stop
    /// marker. A single TField is reused, with Name, Type and ID overwritten before each
    /// WriteFieldBegin.
    /// </summary>
    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("ProgressEvents");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      // The six value-type members (IngameTime, Sessions, LastTutorEvent, UndergroundTutorPassed,
      // PurchaseNumber and GlobalElapsed) are gated by their flag alone. A flagged 0, 0.0 or false
      // is therefore still written.
      if (__isset.ingameTime) {
        field.Name = "ingameTime";
        field.Type = TType.Double;
        field.ID = 1;
        oprot.WriteFieldBegin(field);
        oprot.WriteDouble(IngameTime);
        oprot.WriteFieldEnd();
      }
      if (__isset.sessions) {
        field.Name = "sessions";
        field.Type = TType.I32;
        field.ID = 2;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(Sessions);
        oprot.WriteFieldEnd();
      }
      if (__isset.lastTutorEvent) {
        field.Name = "lastTutorEvent";
        field.Type = TType.I32;
        field.ID = 3;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(LastTutorEvent);
        oprot.WriteFieldEnd();
      }
      // Reference members also need the null test, because a setter can raise the flag while
      // storing null, and the body reads Tutorial.Count.
      if (Tutorial != null && __isset.tutorial) {
        field.Name = "tutorial";
        field.Type = TType.List;
        field.ID = 4;
        oprot.WriteFieldBegin(field);
        {
          // The header holds the I32 element type and the count, and exactly that many elements
          // follow, because Read loops on the header count.
          oprot.WriteListBegin(new TList(TType.I32, Tutorial.Count));
          foreach (int _iter22 in Tutorial)
          {
            oprot.WriteI32(_iter22);
          }
          oprot.WriteListEnd();
        }
        oprot.WriteFieldEnd();
      }
      if (LaunchPlayerReactions != null && __isset.launchPlayerReactions) {
        field.Name = "launchPlayerReactions";
        field.Type = TType.List;
        field.ID = 5;
        oprot.WriteFieldBegin(field);
        {
          oprot.WriteListBegin(new TList(TType.Double, LaunchPlayerReactions.Count));
          foreach (double _iter23 in LaunchPlayerReactions)
          {
            oprot.WriteDouble(_iter23);
          }
          oprot.WriteListEnd();
        }
        oprot.WriteFieldEnd();
      }
      if (DelayedEvents != null && __isset.delayedEvents) {
        field.Name = "delayedEvents";
        field.Type = TType.List;
        field.ID = 6;
        oprot.WriteFieldBegin(field);
        {
          oprot.WriteListBegin(new TList(TType.I32, DelayedEvents.Count));
          foreach (int _iter24 in DelayedEvents)
          {
            oprot.WriteI32(_iter24);
          }
          oprot.WriteListEnd();
        }
        oprot.WriteFieldEnd();
      }
      if (DailyRace != null && __isset.dailyRace) {
        field.Name = "dailyRace";
        field.Type = TType.Struct;
        field.ID = 7;
        oprot.WriteFieldBegin(field);
        // The nested struct writes its own fields and its own Stop marker between this field's
        // begin and end calls.
        DailyRace.Write(oprot);
        oprot.WriteFieldEnd();
      }
      if (Undergrounds != null && __isset.undergrounds) {
        field.Name = "undergrounds";
        field.Type = TType.Struct;
        field.ID = 8;
        oprot.WriteFieldBegin(field);
        Undergrounds.Write(oprot);
        oprot.WriteFieldEnd();
      }
      if (OnlineLadder != null && __isset.onlineLadder) {
        field.Name = "onlineLadder";
        field.Type = TType.Struct;
        field.ID = 9;
        oprot.WriteFieldBegin(field);
        OnlineLadder.Write(oprot);
        oprot.WriteFieldEnd();
      }
      if (OnlineTimers != null && __isset.onlineTimers) {
        field.Name = "onlineTimers";
        field.Type = TType.Map;
        field.ID = 10;
        oprot.WriteFieldBegin(field);
        {
          // The header declares I32 keys and Struct values, matching the
          // ReadI32-then-OnlineTimer.Read order that Read uses.
          oprot.WriteMapBegin(new TMap(TType.I32, TType.Struct, OnlineTimers.Count));
          foreach (int _iter25 in OnlineTimers.Keys)
          {
            oprot.WriteI32(_iter25);
            OnlineTimers[_iter25].Write(oprot);
          }
          oprot.WriteMapEnd();
        }
        oprot.WriteFieldEnd();
      }
      if (Blackmarket != null && __isset.blackmarket) {
        field.Name = "blackmarket";
        field.Type = TType.Struct;
        field.ID = 11;
        oprot.WriteFieldBegin(field);
        Blackmarket.Write(oprot);
        oprot.WriteFieldEnd();
      }
      if (__isset.undergroundTutorPassed) {
        field.Name = "undergroundTutorPassed";
        field.Type = TType.Bool;
        field.ID = 12;
        oprot.WriteFieldBegin(field);
        oprot.WriteBool(UndergroundTutorPassed);
        oprot.WriteFieldEnd();
      }
      if (ChampResult != null && __isset.champResult) {
        field.Name = "champResult";
        field.Type = TType.Struct;
        field.ID = 13;
        oprot.WriteFieldBegin(field);
        ChampResult.Write(oprot);
        oprot.WriteFieldEnd();
      }
      if (__isset.purchaseNumber) {
        field.Name = "purchaseNumber";
        field.Type = TType.I32;
        field.ID = 14;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(PurchaseNumber);
        oprot.WriteFieldEnd();
      }
      if (VirtualGoods != null && __isset.virtualGoods) {
        field.Name = "virtualGoods";
        field.Type = TType.Map;
        field.ID = 15;
        oprot.WriteFieldBegin(field);
        {
          // Entries are written in the dictionary's enumeration order, with each key followed at
          // once by its value.
          oprot.WriteMapBegin(new TMap(TType.String, TType.Struct, VirtualGoods.Count));
          foreach (string _iter26 in VirtualGoods.Keys)
          {
            oprot.WriteString(_iter26);
            VirtualGoods[_iter26].Write(oprot);
          }
          oprot.WriteMapEnd();
        }
        oprot.WriteFieldEnd();
      }
      if (CareerProCollectedRewards != null && __isset.careerProCollectedRewards) {
        field.Name = "careerProCollectedRewards";
        field.Type = TType.Map;
        field.ID = 16;
        oprot.WriteFieldBegin(field);
        {
          // The header declares String keys and Bool values, matching the ReadString-then-ReadBool
          // order in Read.
          oprot.WriteMapBegin(new TMap(TType.String, TType.Bool, CareerProCollectedRewards.Count));
          foreach (string _iter27 in CareerProCollectedRewards.Keys)
          {
            oprot.WriteString(_iter27);
            oprot.WriteBool(CareerProCollectedRewards[_iter27]);
          }
          oprot.WriteMapEnd();
        }
        oprot.WriteFieldEnd();
      }
      if (__isset.globalElapsed) {
        field.Name = "globalElapsed";
        field.Type = TType.I64;
        field.ID = 17;
        oprot.WriteFieldBegin(field);
        oprot.WriteI64(GlobalElapsed);
        oprot.WriteFieldEnd();
      }
      // Read's loop ends only at this Stop marker, so it must be written even when no member was
      // flagged.
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    /// <summary>
    /// Uses the same flag-and-null gating as Write, so unflagged members do not appear. Nested
    /// structs print through their own ToString, while lists and dictionaries go through
    /// StringBuilder.Append(object) and show their type name rather than their elements.
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("ProgressEvents(");
      if (__isset.ingameTime) {
        __sb.Append(", IngameTime: ");
        __sb.Append(IngameTime);
      }
      if (__isset.sessions) {
        __sb.Append(", Sessions: ");
        __sb.Append(Sessions);
      }
      if (__isset.lastTutorEvent) {
        __sb.Append(", LastTutorEvent: ");
        __sb.Append(LastTutorEvent);
      }
      if (Tutorial != null && __isset.tutorial) {
        __sb.Append(", Tutorial: ");
        __sb.Append(Tutorial);
      }
      if (LaunchPlayerReactions != null && __isset.launchPlayerReactions) {
        __sb.Append(", LaunchPlayerReactions: ");
        __sb.Append(LaunchPlayerReactions);
      }
      if (DelayedEvents != null && __isset.delayedEvents) {
        __sb.Append(", DelayedEvents: ");
        __sb.Append(DelayedEvents);
      }
      if (DailyRace != null && __isset.dailyRace) {
        __sb.Append(", DailyRace: ");
        __sb.Append(DailyRace== null ? "<null>" : DailyRace.ToString());
      }
      if (Undergrounds != null && __isset.undergrounds) {
        __sb.Append(", Undergrounds: ");
        __sb.Append(Undergrounds== null ? "<null>" : Undergrounds.ToString());
      }
      if (OnlineLadder != null && __isset.onlineLadder) {
        __sb.Append(", OnlineLadder: ");
        __sb.Append(OnlineLadder== null ? "<null>" : OnlineLadder.ToString());
      }
      if (OnlineTimers != null && __isset.onlineTimers) {
        __sb.Append(", OnlineTimers: ");
        __sb.Append(OnlineTimers);
      }
      if (Blackmarket != null && __isset.blackmarket) {
        __sb.Append(", Blackmarket: ");
        __sb.Append(Blackmarket== null ? "<null>" : Blackmarket.ToString());
      }
      if (__isset.undergroundTutorPassed) {
        __sb.Append(", UndergroundTutorPassed: ");
        __sb.Append(UndergroundTutorPassed);
      }
      if (ChampResult != null && __isset.champResult) {
        __sb.Append(", ChampResult: ");
        __sb.Append(ChampResult== null ? "<null>" : ChampResult.ToString());
      }
      if (__isset.purchaseNumber) {
        __sb.Append(", PurchaseNumber: ");
        __sb.Append(PurchaseNumber);
      }
      if (VirtualGoods != null && __isset.virtualGoods) {
        __sb.Append(", VirtualGoods: ");
        __sb.Append(VirtualGoods);
      }
      if (CareerProCollectedRewards != null && __isset.careerProCollectedRewards) {
        __sb.Append(", CareerProCollectedRewards: ");
        __sb.Append(CareerProCollectedRewards);
      }
      if (__isset.globalElapsed) {
        __sb.Append(", GlobalElapsed: ");
        __sb.Append(GlobalElapsed);
      }
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
