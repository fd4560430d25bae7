/*
 * Holds one saved player profile and converts it to and from the Thrift wire format through any
 * TProtocol. Read walks the incoming fields by numeric ID into the properties. Write emits them in
 * ID order 1 to 15 and ends with a Stop marker. The eight members with IDs 1 to 8 are required:
 * Read throws if any is absent, and Write emits them without checks. The seven members with IDs 9
 * to 15 are optional, and each pairs a backing field with a flag in __isset that its setter
 * raises. Write and ToString emit an optional member only when that flag is set and, for reference
 * types, the value is non-null.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift.Protocol;

namespace NetworkModel
{
  /// <summary>
  /// Derives from TAbstractBase and implements TBase, so enclosing Thrift structs can call Read and
  /// Write on it as a nested value. The Serializable mark, together with the one on the nested
  /// Isset struct, lets the runtime serialize the presence flags along with the data.
  /// </summary>
  [Serializable]
  public class ProfileLegacy : TAbstractBase, TBase
  {
    /// <summary>
    /// Required members are plain auto-properties with no presence flag, and their presence is
    /// tracked only inside Read. Write calls straight into Account, Cars, Inventory, Options, Stats
    /// and CareerData, so those must be non-null before Write is called.
    /// </summary>
    public Account Account { get; set; }
    public List<Car> Cars { get; set; }
    public string CurrentCar { get; set; }
    public Inventory Inventory { get; set; }
    public Options Options { get; set; }
    public Dictionary<string, LevelStats> Stats { get; set; }
    public CareerData CareerData { get; set; }
    public string TimeStamp { get; set; }

    /// <summary>
    /// Backing field for the optional map at ID 9. The property setter raises __isset.tournaments
    /// even when it is given null, but Write and ToString still leave the member out while the
    /// value is null.
    /// </summary>
    private Dictionary<string, TournamentStats> _tournaments;
    public Dictionary<string, TournamentStats> Tournaments
    {
      get
      {
        return _tournaments;
      }
      set
      {
        __isset.tournaments = true;
        this._tournaments = value;
      }
    }

    /// <summary>
    /// Optional nested struct at ID 10; it is read and written through ProgressEvents' own Read and
    /// Write, which accept any subset of that struct's fields.
    /// </summary>
    private ProgressEvents _progressEvents;
    public ProgressEvents ProgressEvents
    {
      get
      {
        return _progressEvents;
      }
      set
      {
        __isset.progressEvents = true;
        this._progressEvents = value;
      }
    }

    /// <summary>
    /// Optional list at ID 11. When the flag is set and the list is non-null, an empty list is
    /// still written, with a count of 0.
    /// </summary>
    private List<BoosterInfo> _boosters;
    public List<BoosterInfo> Boosters
    {
      get
      {
        return _boosters;
      }
      set
      {
        __isset.boosters = true;
        this._boosters = value;
      }
    }

    /// <summary>
    /// Optional string-to-string map at ID 12. Both keys and values travel as Thrift strings, with
    /// no nested structs involved.
    /// </summary>
    private Dictionary<string, string> _info;
    public Dictionary<string, string> Info
    {
      get
      {
        return _info;
      }
      set
      {
        __isset.info = true;
        this._info = value;
      }
    }

    private string _deviceId;
    public string DeviceId
    {
      get
      {
        return _deviceId;
      }
      set
      {
        __isset.deviceId = true;
        this._deviceId = value;
      }
    }

    /// <summary>
    /// Optional member of value type, so it can never be null and __isset.langSelected alone
    /// decides whether Write emits it. Assigning 0 through the setter still sends field 14 with
    /// value 0.
    /// </summary>
    private int _langSelected;
    public int LangSelected
    {
      get
      {
        return _langSelected;
      }
      set
      {
        __isset.langSelected = true;
        this._langSelected = value;
      }
    }

    private string _uniqSaveId;
    public string UniqSaveId
    {
      get
      {
        return _uniqSaveId;
      }
      set
      {
        __isset.uniqSaveId = true;
        this._uniqSaveId = value;
      }
    }


    /// <summary>
    /// Holds one flag per optional member. A new instance starts with every flag false. In this
    /// class only the property setters change the flags, and they only ever set them to true, so
    /// once a member has been assigned it stays flagged.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool tournaments;
      public bool progressEvents;
      public bool boosters;
      public bool info;
      public bool deviceId;
      public bool langSelected;
      public bool uniqSaveId;
    }

    /// <summary>
    /// Leaves every member at null or its default and every __isset flag false. Such an instance
    /// cannot be written until the required reference members have been assigned.
    /// </summary>
    public ProfileLegacy()
    {
    }

    /// <summary>
    /// Sets only the eight required members and leaves the optional ones unflagged. A Write right
    /// after this constructor emits exactly IDs 1 to 8 and then the Stop marker.
    /// </summary>
    public ProfileLegacy(Account account, List<Car> cars, string currentCar, Inventory inventory, Options options, Dictionary<string, LevelStats> stats, CareerData careerData, string timeStamp) : this()
    {
      this.Account = account;
      this.Cars = cars;
      this.CurrentCar = currentCar;
      this.Inventory = inventory;
      this.Options = options;
      this.Stats = stats;
      this.CareerData = careerData;
      this.TimeStamp = timeStamp;
    }

    /// <summary>
    /// Fills this instance from iprot by reading field headers until a Stop marker and dispatching
    /// on field.ID. A field whose wire type does not match the expected one is passed to
    /// TProtocolUtil.Skip, so the stream stays aligned on the next field header.
    /// </summary>
    public void Read (TProtocol iprot)
    {
      // These local flags record which required fields were actually decoded during this call.
      // They are checked only after ReadStructEnd, so the whole struct is consumed before any
      // missing field is reported.
      bool isset_account = false;
      bool isset_cars = false;
      bool isset_currentCar = false;
      bool isset_inventory = false;
      bool isset_options = false;
      bool isset_stats = false;
      bool isset_careerData = false;
      bool isset_timeStamp = false;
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
            if (field.Type == TType.Struct) {
              // A new Account is created for each occurrence, so if ID 1 appears twice the second
              // value replaces the first.
              Account = new Account();
              Account.Read(iprot);
              isset_account = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.List) {
              {
                // The list is replaced rather than added to, and its length comes from the list
                // header. For example, a header count of 3 reads exactly three Car structs in a
                // row.
                Cars = new List<Car>();
                TList _list1 = iprot.ReadListBegin();
                for( int _i2 = 0; _i2 < _list1.Count; ++_i2)
                {
                  Car _elem3;
                  _elem3 = new Car();
                  _elem3.Read(iprot);
                  Cars.Add(_elem3);
                }
                iprot.ReadListEnd();
              }
              isset_cars = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.String) {
              CurrentCar = iprot.ReadString();
              isset_currentCar = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.Struct) {
              Inventory = new Inventory();
              Inventory.Read(iprot);
              isset_inventory = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 5:
            if (field.Type == TType.Struct) {
              Options = new Options();
              Options.Read(iprot);
              isset_options = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 6:
            if (field.Type == TType.Map) {
              {
                // Entries are stored with the indexer, so a repeated key keeps the last value
                // read. For example, a header count of 2 with keys "a" and "a" leaves a single
                // entry.
                Stats = new Dictionary<string, LevelStats>();
                TMap _map4 = iprot.ReadMapBegin();
                for( int _i5 = 0; _i5 < _map4.Count; ++_i5)
                {
                  string _key6;
                  LevelStats _val7;
                  _key6 = iprot.ReadString();
                  _val7 = new LevelStats();
                  _val7.Read(iprot);
                  Stats[_key6] = _val7;
                }
                iprot.ReadMapEnd();
              }
              isset_stats = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 7:
            if (field.Type == TType.Struct) {
              CareerData = new CareerData();
              CareerData.Read(iprot);
              isset_careerData = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 8:
            if (field.Type == TType.String) {
              TimeStamp = iprot.ReadString();
              isset_timeStamp = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 9:
            if (field.Type == TType.Map) {
              {
                // Assigning through the Tournaments property, not the backing field, raises
                // __isset.tournaments, and that is what makes a later Write send the decoded map
                // back out. For the same reason the optional cases need no local isset variable.
                Tournaments = new Dictionary<string, TournamentStats>();
                TMap _map8 = iprot.ReadMapBegin();
                for( int _i9 = 0; _i9 < _map8.Count; ++_i9)
                {
                  string _key10;
                  TournamentStats _val11;
                  _key10 = iprot.ReadString();
                  _val11 = new TournamentStats();
                  _val11.Read(iprot);
                  Tournaments[_key10] = _val11;
                }
                iprot.ReadMapEnd();
              }
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 10:
            if (field.Type == TType.Struct) {
              ProgressEvents = new ProgressEvents();
              ProgressEvents.Read(iprot);
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 11:
            if (field.Type == TType.List) {
              {
                Boosters = new List<BoosterInfo>();
                TList _list12 = iprot.ReadListBegin();
                for( int _i13 = 0; _i13 < _list12.Count; ++_i13)
                {
                  BoosterInfo _elem14;
                  _elem14 = new BoosterInfo();
                  _elem14.Read(iprot);
                  Boosters.Add(_elem14);
                }
                iprot.ReadListEnd();
              }
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 12:
            if (field.Type == TType.Map) {
              {
                Info = new Dictionary<string, string>();
                TMap _map15 = iprot.ReadMapBegin();
                for( int _i16 = 0; _i16 < _map15.Count; ++_i16)
                {
                  string _key17;
                  string _val18;
                  _key17 = iprot.ReadString();
                  _val18 = iprot.ReadString();
                  Info[_key17] = _val18;
                }
                iprot.ReadMapEnd();
              }
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 13:
            if (field.Type == TType.String) {
              DeviceId = iprot.ReadString();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 14:
            if (field.Type == TType.I32) {
              // Going through the setter flags LangSelected as present, even when the value read
              // is 0.
              LangSelected = iprot.ReadI32();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 15:
            if (field.Type == TType.String) {
              UniqSaveId = iprot.ReadString();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          // Any unknown ID, such as a field 16, is skipped whole, so data that carries extra
          // fields can still be read.
          default: 
            TProtocolUtil.Skip(iprot, field.Type);
            break;
        }
        iprot.ReadFieldEnd();
      }
      iprot.ReadStructEnd();
      // Example: if ID 3 arrives with type I32, it is skipped above, isset_currentCar stays false,
      // and the check below for it throws INVALID_DATA. Members assigned earlier in this call stay
      // set on the instance.
      if (!isset_account)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_cars)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_currentCar)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_inventory)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_options)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_stats)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_careerData)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_timeStamp)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    /// <summary>
    /// Writes the struct header, then the eight required fields in ID order, then each optional
    /// field that passes its check, and finally the Stop marker. A single TField is reused, with
    /// Name, Type and ID overwritten before each WriteFieldBegin.
    /// </summary>
    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("ProfileLegacy");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "account";
      field.Type = TType.Struct;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      Account.Write(oprot);
      oprot.WriteFieldEnd();
      field.Name = "cars";
      field.Type = TType.List;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      {
        // The header carries the element type and Cars.Count. Exactly that many elements must
        // follow, because Read loops on the header count.
        oprot.WriteListBegin(new TList(TType.Struct, Cars.Count));
        foreach (Car _iter19 in Cars)
        {
          _iter19.Write(oprot);
        }
        oprot.WriteListEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "currentCar";
      field.Type = TType.String;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(CurrentCar);
      oprot.WriteFieldEnd();
      field.Name = "inventory";
      field.Type = TType.Struct;
      field.ID = 4;
      oprot.WriteFieldBegin(field);
      Inventory.Write(oprot);
      oprot.WriteFieldEnd();
      field.Name = "options";
      field.Type = TType.Struct;
      field.ID = 5;
      oprot.WriteFieldBegin(field);
      Options.Write(oprot);
      oprot.WriteFieldEnd();
      field.Name = "stats";
      field.Type = TType.Map;
      field.ID = 6;
      oprot.WriteFieldBegin(field);
      {
        // Entries are written in the dictionary's enumeration order. Each key is followed at once
        // by its value, matching the key-then-value order Read expects.
        oprot.WriteMapBegin(new TMap(TType.String, TType.Struct, Stats.Count));
        foreach (string _iter20 in Stats.Keys)
        {
          oprot.WriteString(_iter20);
          Stats[_iter20].Write(oprot);
        }
        oprot.WriteMapEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "careerData";
      field.Type = TType.Struct;
      field.ID = 7;
      oprot.WriteFieldBegin(field);
      CareerData.Write(oprot);
      oprot.WriteFieldEnd();
      field.Name = "timeStamp";
      field.Type = TType.String;
      field.ID = 8;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(TimeStamp);
      oprot.WriteFieldEnd();
      // Optional fields need both tests, because the setter can raise the flag while storing null,
      // and the body dereferences Tournaments for its Count.
      if (Tournaments != null && __isset.tournaments) {
        field.Name = "tournaments";
        field.Type = TType.Map;
        field.ID = 9;
        oprot.WriteFieldBegin(field);
        {
          oprot.WriteMapBegin(new TMap(TType.String, TType.Struct, Tournaments.Count));
          foreach (string _iter21 in Tournaments.Keys)
          {
            oprot.WriteString(_iter21);
            Tournaments[_iter21].Write(oprot);
          }
          oprot.WriteMapEnd();
        }
        oprot.WriteFieldEnd();
      }
      if (ProgressEvents != null && __isset.progressEvents) {
        field.Name = "progressEvents";
        field.Type = TType.Struct;
        field.ID = 10;
        oprot.WriteFieldBegin(field);
        ProgressEvents.Write(oprot);
        oprot.WriteFieldEnd();
      }
      if (Boosters != null && __isset.boosters) {
        field.Name = "boosters";
        field.Type = TType.List;
        field.ID = 11;
        oprot.WriteFieldBegin(field);
        {
          oprot.WriteListBegin(new TList(TType.Struct, Boosters.Count));
          foreach (BoosterInfo _iter22 in Boosters)
          {
            _iter22.Write(oprot);
          }
          oprot.WriteListEnd();
        }
        oprot.WriteFieldEnd();
      }
      if (Info != null && __isset.info) {
        field.Name = "info";
        field.Type = TType.Map;
        field.ID = 12;
        oprot.WriteFieldBegin(field);
        {
          oprot.WriteMapBegin(new TMap(TType.String, TType.String, Info.Count));
          foreach (string _iter23 in Info.Keys)
          {
            oprot.WriteString(_iter23);
            oprot.WriteString(Info[_iter23]);
          }
          oprot.WriteMapEnd();
        }
        oprot.WriteFieldEnd();
      }
      if (DeviceId != null && __isset.deviceId) {
        field.Name = "deviceId";
        field.Type = TType.String;
        field.ID = 13;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(DeviceId);
        oprot.WriteFieldEnd();
      }
      // There is no null test here because LangSelected is an int.
      if (__isset.langSelected) {
        field.Name = "langSelected";
        field.Type = TType.I32;
        field.ID = 14;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(LangSelected);
        oprot.WriteFieldEnd();
      }
      if (UniqSaveId != null && __isset.uniqSaveId) {
        field.Name = "uniqSaveId";
        field.Type = TType.String;
        field.ID = 15;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(UniqSaveId);
        oprot.WriteFieldEnd();
      }
      // Read's loop ends only when it reaches this Stop marker, so every struct written here must
      // end with it.
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    /// <summary>
    /// Builds a one-line text form that always lists the required members and lists the optional
    /// ones under the same flag-and-null rule as Write. Lists and dictionaries go through
    /// StringBuilder.Append(object), so they show their type name rather than their elements.
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("ProfileLegacy(");
      __sb.Append(", Account: ");
      __sb.Append(Account== null ? "<null>" : Account.ToString());
      __sb.Append(", Cars: ");
      __sb.Append(Cars);
      __sb.Append(", CurrentCar: ");
      __sb.Append(CurrentCar);
      __sb.Append(", Inventory: ");
      __sb.Append(Inventory== null ? "<null>" : Inventory.ToString());
      __sb.Append(", Options: ");
      __sb.Append(Options== null ? "<null>" : Options.ToString());
      __sb.Append(", Stats: ");
      __sb.Append(Stats);
      __sb.Append(", CareerData: ");
      __sb.Append(CareerData== null ? "<null>" : CareerData.ToString());
      __sb.Append(", TimeStamp: ");
      __sb.Append(TimeStamp);
      if (Tournaments != null && __isset.tournaments) {
        __sb.Append(", Tournaments: ");
        __sb.Append(Tournaments);
      }
      if (ProgressEvents != null && __isset.progressEvents) {
        __sb.Append(", ProgressEvents: ");
        __sb.Append(ProgressEvents== null ? "<null>" : ProgressEvents.ToString());
      }
      if (Boosters != null && __isset.boosters) {
        __sb.Append(", Boosters: ");
        __sb.Append(Boosters);
      }
      if (Info != null && __isset.info) {
        __sb.Append(", Info: ");
        __sb.Append(Info);
      }
      if (DeviceId != null && __isset.deviceId) {
        __sb.Append(", DeviceId: ");
        __sb.Append(DeviceId);
      }
      if (__isset.langSelected) {
        __sb.Append(", LangSelected: ");
        __sb.Append(LangSelected);
      }
      if (UniqSaveId != null && __isset.uniqSaveId) {
        __sb.Append(", UniqSaveId: ");
        __sb.Append(UniqSaveId);
      }
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
