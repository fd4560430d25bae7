/*
 * Aggregates fifteen required values and six optional ones into one record and serialises it
 * through a Thrift protocol. Nested structs read and write themselves. Read walks fields until the
 * stop marker and builds fresh lists and dictionaries, using the count in each header as the loop
 * bound. It skips unknown IDs and mismatched wire types, then throws INVALID_DATA after the struct
 * end if any required field is missing. Write emits the required fields unconditionally in ID
 * order, then each optional field only when it is non-null and flagged in __isset. The optional
 * setters raise those flags, including when Read assigns them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift.Protocol;
using com.selsario.analytics;

namespace NetworkModel
{
  [Serializable]
  public class Profile : TAbstractBase, TBase
  {
    /// <summary>
    /// Fields 1 to 15 are required plain auto-properties with no presence flag. Write dereferences
    /// the struct, list and map ones without a null check, so each must be assigned before Write or
    /// a NullReferenceException is thrown.
    /// </summary>
    public ProfileVersion Version { get; set; }
    public Account Account { get; set; }
    /// <summary>
    /// Write sends the elements in list order, and Read appends them in stream order, so element
    /// order survives a round trip.
    /// </summary>
    public List<Car> Cars { get; set; }
    public string CurrentCar { get; set; }
    public Inventory Inventory { get; set; }
    public Options Options { get; set; }
    /// <summary>
    /// Write iterates Keys, so entry order on the wire follows the dictionary's enumeration order.
    /// No sorting is applied.
    /// </summary>
    public Dictionary<string, LevelStats> Stats { get; set; }
    public CareerData CareerData { get; set; }
    /// <summary>
    /// Carried as a plain string. Nothing here parses or validates it.
    /// </summary>
    public string TimeStamp { get; set; }
    public Dictionary<string, TournamentStats> Tournaments { get; set; }
    public ProgressEvents ProgressEvents { get; set; }
    public List<BoosterInfo> Boosters { get; set; }
    /// <summary>
    /// A string-to-string map in field 13. Keys and values are both written with WriteString.
    /// </summary>
    public Dictionary<string, string> Info { get; set; }
    public string DeviceId { get; set; }
    /// <summary>
    /// Field 15 is a 32-bit integer with no range check.
    /// </summary>
    public int LangSelected { get; set; }

    private AnalyticsStorage _analytics;
    /// <summary>
    /// Optional field 16. The setter raises __isset.analytics even when it is given null. In that
    /// case Write still omits the field, because Write also requires a non-null value.
    /// </summary>
    public AnalyticsStorage Analytics
    {
      get
      {
        return _analytics;
      }
      set
      {
        __isset.analytics = true;
        this._analytics = value;
      }
    }

    private List<Blueprint> _blueprints;
    /// <summary>
    /// Optional list in field 17. Assigning an empty list still raises the flag, and Write then
    /// sends a list header with count 0 instead of omitting the field.
    /// </summary>
    public List<Blueprint> Blueprints
    {
      get
      {
        return _blueprints;
      }
      set
      {
        __isset.blueprints = true;
        this._blueprints = value;
      }
    }

    private List<string> _unlockedCars;
    /// <summary>
    /// Optional list of strings in field 18. Write sends the elements as they are, in list order.
    /// </summary>
    public List<string> UnlockedCars
    {
      get
      {
        return _unlockedCars;
      }
      set
      {
        __isset.unlockedCars = true;
        this._unlockedCars = value;
      }
    }

    private Dictionary<string, OfferData> _offerData;
    /// <summary>
    /// Optional map in field 19. The property and its value type share the name OfferData. C#
    /// resolves that name to the type in new expressions and generic arguments, and to the property
    /// elsewhere in this class.
    /// </summary>
    public Dictionary<string, OfferData> OfferData
    {
      get
      {
        return _offerData;
      }
      set
      {
        __isset.offerData = true;
        this._offerData = value;
      }
    }

    private ServiceData _serviceData;
    /// <summary>
    /// Optional struct in field 20. Its setter flags it in the same way as the other optional
    /// properties.
    /// </summary>
    public ServiceData ServiceData
    {
      get
      {
        return _serviceData;
      }
      set
      {
        __isset.serviceData = true;
        this._serviceData = value;
      }
    }

    private TournamentProgress _currentTournament;
    /// <summary>
    /// Optional struct in field 21. It is written only when non-null and flagged by its setter.
    /// </summary>
    public TournamentProgress CurrentTournament
    {
      get
      {
        return _currentTournament;
      }
      set
      {
        __isset.currentTournament = true;
        this._currentTournament = value;
      }
    }


    /// <summary>
    /// Holds the presence flags for the six optional fields, all false on a new instance. Only the
    /// setters raise these flags, and nothing clears them. Calling Read on a reused instance
    /// therefore keeps earlier optional values and flags for any field the new stream lacks.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool analytics;
      public bool blueprints;
      public bool unlockedCars;
      public bool offerData;
      public bool serviceData;
      public bool currentTournament;
    }

    /// <summary>
    /// Leaves every reference property null and every flag false. Write on such an instance throws
    /// when it reaches Version.Write.
    /// </summary>
    public Profile()
    {
    }

    /// <summary>
    /// Sets only the fifteen required fields. The optional ones stay null and unflagged, so Write
    /// omits them.
    /// </summary>
    public Profile(ProfileVersion version, Account account, List<Car> cars, string currentCar, Inventory inventory, Options options, Dictionary<string, LevelStats> stats, CareerData careerData, string timeStamp, Dictionary<string, TournamentStats> tournaments, ProgressEvents progressEvents, List<BoosterInfo> boosters, Dictionary<string, string> info, string deviceId, int langSelected) : this()
    {
      this.Version = version;
      this.Account = account;
      this.Cars = cars;
      this.CurrentCar = currentCar;
      this.Inventory = inventory;
      this.Options = options;
      this.Stats = stats;
      this.CareerData = careerData;
      this.TimeStamp = timeStamp;
      this.Tournaments = tournaments;
      this.ProgressEvents = progressEvents;
      this.Boosters = boosters;
      this.Info = info;
      this.DeviceId = deviceId;
      this.LangSelected = langSelected;
    }

    public void Read (TProtocol iprot)
    {
      // These locals track only the required fields 1 to 15. Optional fields 16 to 21 rely on the
      // flags raised by the property setters instead.
      bool isset_version = false;
      bool isset_account = false;
      bool isset_cars = false;
      bool isset_currentCar = false;
      bool isset_inventory = false;
      bool isset_options = false;
      bool isset_stats = false;
      bool isset_careerData = false;
      bool isset_timeStamp = false;
      bool isset_tournaments = false;
      bool isset_progressEvents = false;
      bool isset_boosters = false;
      bool isset_info = false;
      bool isset_deviceId = false;
      bool isset_langSelected = false;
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
            // Each nested struct is constructed fresh and reads itself from the same protocol. It
            // consumes exactly its own fields, and the loop here then resumes at the next field
            // header.
            if (field.Type == TType.Struct) {
              Version = new ProfileVersion();
              Version.Read(iprot);
              isset_version = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.Struct) {
              Account = new Account();
              Account.Read(iprot);
              isset_account = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.List) {
              {
                // A new list always replaces any existing one. The loop runs exactly the count
                // given in the list header, so a count of 0 yields an empty list that still counts
                // as present.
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
          case 4:
            if (field.Type == TType.String) {
              CurrentCar = iprot.ReadString();
              isset_currentCar = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 5:
            if (field.Type == TType.Struct) {
              Inventory = new Inventory();
              Inventory.Read(iprot);
              isset_inventory = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 6:
            if (field.Type == TType.Struct) {
              Options = new Options();
              Options.Read(iprot);
              isset_options = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 7:
            if (field.Type == TType.Map) {
              {
                Stats = new Dictionary<string, LevelStats>();
                TMap _map4 = iprot.ReadMapBegin();
                for( int _i5 = 0; _i5 < _map4.Count; ++_i5)
                {
                  string _key6;
                  LevelStats _val7;
                  _key6 = iprot.ReadString();
                  _val7 = new LevelStats();
                  _val7.Read(iprot);
                  // The indexer assignment means a repeated key overwrites the earlier entry
                  // instead of throwing. For example, a header count of 3 with keys a, b, a leaves
                  // two entries, and a holds the third value.
                  Stats[_key6] = _val7;
                }
                iprot.ReadMapEnd();
              }
              isset_stats = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 8:
            if (field.Type == TType.Struct) {
              CareerData = new CareerData();
              CareerData.Read(iprot);
              isset_careerData = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 9:
            if (field.Type == TType.String) {
              TimeStamp = iprot.ReadString();
              isset_timeStamp = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 10:
            if (field.Type == TType.Map) {
              {
                Tournaments = new Dictionary<string, TournamentStats>();
                TMap _map8 = iprot.ReadMapBegin();
                for( int _i9 = 0; _i9 < _map8.Count; ++_i9)
                {
                  string _key10;
                  TournamentStats _val11;
                  _key10 = iprot.ReadString();
                  _val11 = new TournamentStats();
                  _val11.Read(iprot);
                  // A duplicate tournament key keeps the last value read, in the same way as
                  // Stats.
                  Tournaments[_key10] = _val11;
                }
                iprot.ReadMapEnd();
              }
              isset_tournaments = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 11:
            if (field.Type == TType.Struct) {
              ProgressEvents = new ProgressEvents();
              ProgressEvents.Read(iprot);
              isset_progressEvents = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 12:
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
              isset_boosters = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 13:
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
                  // Keys and values are read as alternating strings, in the order Write produces
                  // them.
                  Info[_key17] = _val18;
                }
                iprot.ReadMapEnd();
              }
              isset_info = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 14:
            if (field.Type == TType.String) {
              DeviceId = iprot.ReadString();
              isset_deviceId = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 15:
            if (field.Type == TType.I32) {
              LangSelected = iprot.ReadI32();
              isset_langSelected = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 16:
            if (field.Type == TType.Struct) {
              // Assigning through the setter raises __isset.analytics. That flag is what makes
              // Write send an optional field back out after it has been read. The same applies to
              // fields 17 to 21.
              Analytics = new AnalyticsStorage();
              Analytics.Read(iprot);
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 17:
            if (field.Type == TType.List) {
              {
                Blueprints = new List<Blueprint>();
                TList _list19 = iprot.ReadListBegin();
                for( int _i20 = 0; _i20 < _list19.Count; ++_i20)
                {
                  Blueprint _elem21;
                  _elem21 = new Blueprint();
                  _elem21.Read(iprot);
                  Blueprints.Add(_elem21);
                }
                iprot.ReadListEnd();
              }
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 18:
            if (field.Type == TType.List) {
              {
                // Elements are read one string at a time, in stream order, and appended.
                UnlockedCars = new List<string>();
                TList _list22 = iprot.ReadListBegin();
                for( int _i23 = 0; _i23 < _list22.Count; ++_i23)
                {
                  string _elem24;
                  _elem24 = iprot.ReadString();
                  UnlockedCars.Add(_elem24);
                }
                iprot.ReadListEnd();
              }
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 19:
            if (field.Type == TType.Map) {
              {
                OfferData = new Dictionary<string, OfferData>();
                TMap _map25 = iprot.ReadMapBegin();
                for( int _i26 = 0; _i26 < _map25.Count; ++_i26)
                {
                  string _key27;
                  OfferData _val28;
                  _key27 = iprot.ReadString();
                  _val28 = new OfferData();
                  _val28.Read(iprot);
                  // A repeated key here also overwrites the earlier entry, which leaves fewer
                  // entries than the header count.
                  OfferData[_key27] = _val28;
                }
                iprot.ReadMapEnd();
              }
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 20:
            if (field.Type == TType.Struct) {
              ServiceData = new ServiceData();
              ServiceData.Read(iprot);
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 21:
            if (field.Type == TType.Struct) {
              CurrentTournament = new TournamentProgress();
              CurrentTournament.Read(iprot);
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          default: 
            // A field with an unknown ID is skipped whole, including any nested content, so the
            // next ReadFieldBegin lands on a field header.
            TProtocolUtil.Skip(iprot, field.Type);
            break;
        }
        iprot.ReadFieldEnd();
      }
      iprot.ReadStructEnd();
      // The required checks run only after ReadStructEnd, in ID order. The first missing field
      // throws, and any properties already read from this stream stay assigned on the instance.
      if (!isset_version)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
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
      if (!isset_tournaments)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_progressEvents)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_boosters)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_info)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_deviceId)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_langSelected)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("Profile");
      oprot.WriteStructBegin(struc);
      // One descriptor is reused for every field, so Name, Type and ID are all reassigned before
      // each WriteFieldBegin.
      TField field = new TField();
      field.Name = "version";
      field.Type = TType.Struct;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      Version.Write(oprot);
      oprot.WriteFieldEnd();
      field.Name = "account";
      field.Type = TType.Struct;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      Account.Write(oprot);
      oprot.WriteFieldEnd();
      field.Name = "cars";
      field.Type = TType.List;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      {
        // The header records the struct element type and Cars.Count. Read uses that count as its
        // loop bound, so exactly that many elements must follow.
        oprot.WriteListBegin(new TList(TType.Struct, Cars.Count));
        foreach (Car _iter29 in Cars)
        {
          _iter29.Write(oprot);
        }
        oprot.WriteListEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "currentCar";
      field.Type = TType.String;
      field.ID = 4;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(CurrentCar);
      oprot.WriteFieldEnd();
      field.Name = "inventory";
      field.Type = TType.Struct;
      field.ID = 5;
      oprot.WriteFieldBegin(field);
      Inventory.Write(oprot);
      oprot.WriteFieldEnd();
      field.Name = "options";
      field.Type = TType.Struct;
      field.ID = 6;
      oprot.WriteFieldBegin(field);
      Options.Write(oprot);
      oprot.WriteFieldEnd();
      field.Name = "stats";
      field.Type = TType.Map;
      field.ID = 7;
      oprot.WriteFieldBegin(field);
      {
        // Each key is written as a string and followed by its value's own Write. That costs one
        // dictionary lookup per entry.
        oprot.WriteMapBegin(new TMap(TType.String, TType.Struct, Stats.Count));
        foreach (string _iter30 in Stats.Keys)
        {
          oprot.WriteString(_iter30);
          Stats[_iter30].Write(oprot);
        }
        oprot.WriteMapEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "careerData";
      field.Type = TType.Struct;
      field.ID = 8;
      oprot.WriteFieldBegin(field);
      CareerData.Write(oprot);
      oprot.WriteFieldEnd();
      field.Name = "timeStamp";
      field.Type = TType.String;
      field.ID = 9;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(TimeStamp);
      oprot.WriteFieldEnd();
      field.Name = "tournaments";
      field.Type = TType.Map;
      field.ID = 10;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteMapBegin(new TMap(TType.String, TType.Struct, Tournaments.Count));
        foreach (string _iter31 in Tournaments.Keys)
        {
          oprot.WriteString(_iter31);
          Tournaments[_iter31].Write(oprot);
        }
        oprot.WriteMapEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "progressEvents";
      field.Type = TType.Struct;
      field.ID = 11;
      oprot.WriteFieldBegin(field);
      ProgressEvents.Write(oprot);
      oprot.WriteFieldEnd();
      field.Name = "boosters";
      field.Type = TType.List;
      field.ID = 12;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteListBegin(new TList(TType.Struct, Boosters.Count));
        foreach (BoosterInfo _iter32 in Boosters)
        {
          _iter32.Write(oprot);
        }
        oprot.WriteListEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "info";
      field.Type = TType.Map;
      field.ID = 13;
      oprot.WriteFieldBegin(field);
      {
        // Both the key type and the value type are declared as String, matching the two ReadString
        // calls in Read.
        oprot.WriteMapBegin(new TMap(TType.String, TType.String, Info.Count));
        foreach (string _iter33 in Info.Keys)
        {
          oprot.WriteString(_iter33);
          oprot.WriteString(Info[_iter33]);
        }
        oprot.WriteMapEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "deviceId";
      field.Type = TType.String;
      field.ID = 14;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(DeviceId);
      oprot.WriteFieldEnd();
      field.Name = "langSelected";
      field.Type = TType.I32;
      field.ID = 15;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(LangSelected);
      oprot.WriteFieldEnd();
      // Each optional field is written only when it is both non-null and flagged. A flagged null
      // value is omitted entirely rather than written as empty.
      if (Analytics != null && __isset.analytics) {
        field.Name = "analytics";
        field.Type = TType.Struct;
        field.ID = 16;
        oprot.WriteFieldBegin(field);
        Analytics.Write(oprot);
        oprot.WriteFieldEnd();
      }
      if (Blueprints != null && __isset.blueprints) {
        field.Name = "blueprints";
        field.Type = TType.List;
        field.ID = 17;
        oprot.WriteFieldBegin(field);
        {
          // A flagged list that is empty is still written, as a header with count 0 and no
          // elements.
          oprot.WriteListBegin(new TList(TType.Struct, Blueprints.Count));
          foreach (Blueprint _iter34 in Blueprints)
          {
            _iter34.Write(oprot);
          }
          oprot.WriteListEnd();
        }
        oprot.WriteFieldEnd();
      }
      if (UnlockedCars != null && __isset.unlockedCars) {
        field.Name = "unlockedCars";
        field.Type = TType.List;
        field.ID = 18;
        oprot.WriteFieldBegin(field);
        {
          oprot.WriteListBegin(new TList(TType.String, UnlockedCars.Count));
          foreach (string _iter35 in UnlockedCars)
          {
            oprot.WriteString(_iter35);
          }
          oprot.WriteListEnd();
        }
        oprot.WriteFieldEnd();
      }
      if (OfferData != null && __isset.offerData) {
        field.Name = "offerData";
        field.Type = TType.Map;
        field.ID = 19;
        oprot.WriteFieldBegin(field);
        {
          oprot.WriteMapBegin(new TMap(TType.String, TType.Struct, OfferData.Count));
          foreach (string _iter36 in OfferData.Keys)
          {
            oprot.WriteString(_iter36);
            OfferData[_iter36].Write(oprot);
          }
          oprot.WriteMapEnd();
        }
        oprot.WriteFieldEnd();
      }
      if (ServiceData != null && __isset.serviceData) {
        field.Name = "serviceData";
        field.Type = TType.Struct;
        field.ID = 20;
        oprot.WriteFieldBegin(field);
        ServiceData.Write(oprot);
        oprot.WriteFieldEnd();
      }
      if (CurrentTournament != null && __isset.currentTournament) {
        field.Name = "currentTournament";
        field.Type = TType.Struct;
        field.ID = 21;
        oprot.WriteFieldBegin(field);
        CurrentTournament.Write(oprot);
        oprot.WriteFieldEnd();
      }
      // The stop marker terminates the reader's field loop for this struct.
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("Profile(");
      __sb.Append(", Version: ");
      // Nested structs print through their own ToString, and a null struct prints as <null>.
      __sb.Append(Version== null ? "<null>" : Version.ToString());
      __sb.Append(", Account: ");
      __sb.Append(Account== null ? "<null>" : Account.ToString());
      __sb.Append(", Cars: ");
      // Collections pass through StringBuilder.Append(object), which uses the collection's own
      // ToString. For List and Dictionary that returns the type name, not the elements.
      __sb.Append(Cars);
      __sb.Append(", CurrentCar: ");
      // A null string appends nothing, so an unset CurrentCar shows as an empty value after its
      // label.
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
      __sb.Append(", Tournaments: ");
      __sb.Append(Tournaments);
      __sb.Append(", ProgressEvents: ");
      __sb.Append(ProgressEvents== null ? "<null>" : ProgressEvents.ToString());
      __sb.Append(", Boosters: ");
      __sb.Append(Boosters);
      __sb.Append(", Info: ");
      __sb.Append(Info);
      __sb.Append(", DeviceId: ");
      __sb.Append(DeviceId);
      __sb.Append(", LangSelected: ");
      __sb.Append(LangSelected);
      // Optional fields are printed under the same non-null-and-flagged condition that Write uses.
      // The text therefore lists exactly the optional fields Write would send.
      if (Analytics != null && __isset.analytics) {
        __sb.Append(", Analytics: ");
        __sb.Append(Analytics== null ? "<null>" : Analytics.ToString());
      }
      if (Blueprints != null && __isset.blueprints) {
        __sb.Append(", Blueprints: ");
        __sb.Append(Blueprints);
      }
      if (UnlockedCars != null && __isset.unlockedCars) {
        __sb.Append(", UnlockedCars: ");
        __sb.Append(UnlockedCars);
      }
      if (OfferData != null && __isset.offerData) {
        __sb.Append(", OfferData: ");
        __sb.Append(OfferData);
      }
      if (ServiceData != null && __isset.serviceData) {
        __sb.Append(", ServiceData: ");
        __sb.Append(ServiceData== null ? "<null>" : ServiceData.ToString());
      }
      if (CurrentTournament != null && __isset.currentTournament) {
        __sb.Append(", CurrentTournament: ");
        __sb.Append(CurrentTournament== null ? "<null>" : CurrentTournament.ToString());
      }
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
