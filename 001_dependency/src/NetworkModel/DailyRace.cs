/*
 * Holds a 64-bit number, a required list of nested structs and two optional collections (an
 * int-to-long map and a second list of nested structs), and moves them through a Thrift protocol
 * stream. Nested list entries are read and written by calling each element's own Read or Write.
 * Each element therefore consumes or emits its own fields up to its stop marker before the outer
 * loop continues. Presence of the optional collections is tracked in the Isset struct through
 * their property setters, and only fields 1 and 2 are required on input.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift.Protocol;

namespace NetworkModel
{
  [Serializable]
  public class DailyRace : TAbstractBase, TBase
  {
    public long LastDailyRaceEnd { get; set; }
    public List<DailyRaceElement> Elements { get; set; }

    private Dictionary<int, long> _dailyBosses;
    public Dictionary<int, long> DailyBosses
    {
      get
      {
        return _dailyBosses;
      }
      set
      {
        __isset.dailyBosses = true;
        this._dailyBosses = value;
      }
    }

    /// <summary>
    /// Like DailyBosses, this setter marks presence on any assignment, including null.
    /// </summary>
    private List<DailyRaceUsedCar> _usedCars;
    public List<DailyRaceUsedCar> UsedCars
    {
      get
      {
        return _usedCars;
      }
      set
      {
        __isset.usedCars = true;
        this._usedCars = value;
      }
    }


    /// <summary>
    /// Presence marks for fields 3 and 4. Both start false, so a constructed instance writes
    /// neither optional field until it is assigned.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool dailyBosses;
      public bool usedCars;
    }

    public DailyRace()
    {
    }

    /// <summary>
    /// Sets only the required fields; the optional collections stay null and unmarked.
    /// </summary>
    public DailyRace(long lastDailyRaceEnd, List<DailyRaceElement> elements) : this()
    {
      this.LastDailyRaceEnd = lastDailyRaceEnd;
      this.Elements = elements;
    }

    public void Read (TProtocol iprot)
    {
      bool isset_lastDailyRaceEnd = false;
      bool isset_elements = false;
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
            if (field.Type == TType.I64) {
              LastDailyRaceEnd = iprot.ReadI64();
              isset_lastDailyRaceEnd = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.List) {
              {
                // Each element gets a new instance whose Read parses one complete nested struct.
                // The outer list header's count decides how many such structs follow.
                Elements = new List<DailyRaceElement>();
                TList _list1 = iprot.ReadListBegin();
                for( int _i2 = 0; _i2 < _list1.Count; ++_i2)
                {
                  DailyRaceElement _elem3;
                  _elem3 = new DailyRaceElement();
                  _elem3.Read(iprot);
                  Elements.Add(_elem3);
                }
                iprot.ReadListEnd();
              }
              isset_elements = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.Map) {
              {
                // Keys are 32-bit and values 64-bit on the wire. A repeated key keeps the last
                // value because the indexer overwrites.
                DailyBosses = new Dictionary<int, long>();
                TMap _map4 = iprot.ReadMapBegin();
                for( int _i5 = 0; _i5 < _map4.Count; ++_i5)
                {
                  int _key6;
                  long _val7;
                  _key6 = iprot.ReadI32();
                  _val7 = iprot.ReadI64();
                  DailyBosses[_key6] = _val7;
                }
                iprot.ReadMapEnd();
              }
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.List) {
              {
                UsedCars = new List<DailyRaceUsedCar>();
                TList _list8 = iprot.ReadListBegin();
                for( int _i9 = 0; _i9 < _list8.Count; ++_i9)
                {
                  DailyRaceUsedCar _elem10;
                  _elem10 = new DailyRaceUsedCar();
                  _elem10.Read(iprot);
                  UsedCars.Add(_elem10);
                }
                iprot.ReadListEnd();
              }
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          default: 
            TProtocolUtil.Skip(iprot, field.Type);
            break;
        }
        iprot.ReadFieldEnd();
      }
      iprot.ReadStructEnd();
      // Fields 3 and 4 have no checks here. If absent, they keep whatever value they held before
      // Read, which is null on a new instance.
      if (!isset_lastDailyRaceEnd)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_elements)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("DailyRace");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "lastDailyRaceEnd";
      field.Type = TType.I64;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteI64(LastDailyRaceEnd);
      oprot.WriteFieldEnd();
      field.Name = "elements";
      field.Type = TType.List;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      {
        // Elements are written with the struct element type and their count, then each through its
        // own Write, in list order.
        oprot.WriteListBegin(new TList(TType.Struct, Elements.Count));
        foreach (DailyRaceElement _iter11 in Elements)
        {
          _iter11.Write(oprot);
        }
        oprot.WriteListEnd();
      }
      oprot.WriteFieldEnd();
      // Skipped when null even if marked, and also when non-null but never assigned through the
      // property.
      if (DailyBosses != null && __isset.dailyBosses) {
        field.Name = "dailyBosses";
        field.Type = TType.Map;
        field.ID = 3;
        oprot.WriteFieldBegin(field);
        {
          oprot.WriteMapBegin(new TMap(TType.I32, TType.I64, DailyBosses.Count));
          foreach (int _iter12 in DailyBosses.Keys)
          {
            oprot.WriteI32(_iter12);
            oprot.WriteI64(DailyBosses[_iter12]);
          }
          oprot.WriteMapEnd();
        }
        oprot.WriteFieldEnd();
      }
      // Same rule as field 3: written only when non-null and marked.
      if (UsedCars != null && __isset.usedCars) {
        field.Name = "usedCars";
        field.Type = TType.List;
        field.ID = 4;
        oprot.WriteFieldBegin(field);
        {
          oprot.WriteListBegin(new TList(TType.Struct, UsedCars.Count));
          foreach (DailyRaceUsedCar _iter13 in UsedCars)
          {
            _iter13.Write(oprot);
          }
          oprot.WriteListEnd();
        }
        oprot.WriteFieldEnd();
      }
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("DailyRace(");
      __sb.Append(", LastDailyRaceEnd: ");
      __sb.Append(LastDailyRaceEnd);
      __sb.Append(", Elements: ");
      __sb.Append(Elements);
      if (DailyBosses != null && __isset.dailyBosses) {
        __sb.Append(", DailyBosses: ");
        __sb.Append(DailyBosses);
      }
      if (UsedCars != null && __isset.usedCars) {
        __sb.Append(", UsedCars: ");
        __sb.Append(UsedCars);
      }
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
