/*
 * Holds a string-to-double map, a list of strings, a day number and an optional string-to-bool
 * map, and moves them through a Thrift protocol stream. Read walks fields until the stop marker
 * and builds each collection element by element from the count in its header. It requires fields 1
 * to 3 to be present. Presence of the optional map is tracked by the Isset struct through the
 * property setter. Write and ToString emit that map only when the mark is set and the map is
 * non-null.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift.Protocol;

namespace NetworkModel
{
  [Serializable]
  public class DailyQuestData : TAbstractBase, TBase
  {
    public Dictionary<string, double> Counters { get; set; }
    public List<string> Done { get; set; }
    public int Day { get; set; }

    /// <summary>
    /// Backing field for the optional map. The setter marks presence even when assigned null, which
    /// is why Write also checks for null.
    /// </summary>
    private Dictionary<string, bool> _giveReward;
    public Dictionary<string, bool> GiveReward
    {
      get
      {
        return _giveReward;
      }
      set
      {
        __isset.giveReward = true;
        this._giveReward = value;
      }
    }


    /// <summary>
    /// Presence marks; a new instance starts with giveReward false.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool giveReward;
    }

    public DailyQuestData()
    {
    }

    public DailyQuestData(Dictionary<string, double> counters, List<string> done, int day) : this()
    {
      this.Counters = counters;
      this.Done = done;
      this.Day = day;
    }

    public void Read (TProtocol iprot)
    {
      bool isset_counters = false;
      bool isset_done = false;
      bool isset_day = false;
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
            if (field.Type == TType.Map) {
              {
                // A fresh dictionary replaces any earlier one, so if field 1 appears twice only
                // the second map survives. Within one map, a repeated key is stored by indexer
                // assignment, so the last value wins instead of throwing as Add would.
                Counters = new Dictionary<string, double>();
                TMap _map1 = iprot.ReadMapBegin();
                // The loop runs exactly the count announced by the map header. Each entry is read
                // as a string key then a double value, matching the order Write uses.
                for( int _i2 = 0; _i2 < _map1.Count; ++_i2)
                {
                  string _key3;
                  double _val4;
                  _key3 = iprot.ReadString();
                  _val4 = iprot.ReadDouble();
                  Counters[_key3] = _val4;
                }
                iprot.ReadMapEnd();
              }
              isset_counters = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.List) {
              {
                // Strings are appended in wire order, so list order and duplicates are kept.
                Done = new List<string>();
                TList _list5 = iprot.ReadListBegin();
                for( int _i6 = 0; _i6 < _list5.Count; ++_i6)
                {
                  string _elem7;
                  _elem7 = iprot.ReadString();
                  Done.Add(_elem7);
                }
                iprot.ReadListEnd();
              }
              isset_done = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.I32) {
              Day = iprot.ReadI32();
              isset_day = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.Map) {
              {
                // Assigning through the property sets __isset.giveReward, which is how a map read
                // from the stream is later written back out.
                GiveReward = new Dictionary<string, bool>();
                TMap _map8 = iprot.ReadMapBegin();
                for( int _i9 = 0; _i9 < _map8.Count; ++_i9)
                {
                  string _key10;
                  bool _val11;
                  _key10 = iprot.ReadString();
                  _val11 = iprot.ReadBool();
                  GiveReward[_key10] = _val11;
                }
                iprot.ReadMapEnd();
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
      if (!isset_counters)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_done)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_day)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("DailyQuestData");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "counters";
      field.Type = TType.Map;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      {
        // The header carries key type, value type and entry count so a reader can size its loop.
        // Entries follow in the dictionary's key enumeration order, and each value is fetched by
        // its key.
        oprot.WriteMapBegin(new TMap(TType.String, TType.Double, Counters.Count));
        foreach (string _iter12 in Counters.Keys)
        {
          oprot.WriteString(_iter12);
          oprot.WriteDouble(Counters[_iter12]);
        }
        oprot.WriteMapEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "done";
      field.Type = TType.List;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteListBegin(new TList(TType.String, Done.Count));
        foreach (string _iter13 in Done)
        {
          oprot.WriteString(_iter13);
        }
        oprot.WriteListEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "day";
      field.Type = TType.I32;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(Day);
      oprot.WriteFieldEnd();
      // Both conditions are needed. The mark alone is true after assigning null, and a non-null
      // map is ignored unless it was set through the property or read from a stream.
      if (GiveReward != null && __isset.giveReward) {
        field.Name = "giveReward";
        field.Type = TType.Map;
        field.ID = 4;
        oprot.WriteFieldBegin(field);
        {
          oprot.WriteMapBegin(new TMap(TType.String, TType.Bool, GiveReward.Count));
          foreach (string _iter14 in GiveReward.Keys)
          {
            oprot.WriteString(_iter14);
            oprot.WriteBool(GiveReward[_iter14]);
          }
          oprot.WriteMapEnd();
        }
        oprot.WriteFieldEnd();
      }
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("DailyQuestData(");
      __sb.Append(", Counters: ");
      __sb.Append(Counters);
      __sb.Append(", Done: ");
      __sb.Append(Done);
      __sb.Append(", Day: ");
      __sb.Append(Day);
      if (GiveReward != null && __isset.giveReward) {
        __sb.Append(", GiveReward: ");
        __sb.Append(GiveReward);
      }
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
