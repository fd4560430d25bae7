/*
 * Thrift serialization for a map of named double counters, which is the struct's only field and is
 * optional. Setting Counters raises its __isset flag. Read fills it from a string-to-double map,
 * and Write sends it only when it is non-null and flagged.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift.Protocol;

namespace NetworkModel
{
  [Serializable]
  public class AchievementData : TAbstractBase, TBase
  {

    private Dictionary<string, double> _counters;
    public Dictionary<string, double> Counters
    {
      get
      {
        return _counters;
      }
      set
      {
        __isset.counters = true;
        this._counters = value;
      }
    }


    /// <summary>
    /// Reading goes through the Counters setter, which raises the flag, so a struct that was read
    /// writes its map back out.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool counters;
    }

    public AchievementData()
    {
    }

    public void Read (TProtocol iprot)
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        // No field is required, so an empty struct reads as Counters null and unflagged.
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) { 
          break;
        }
        switch (field.ID)
        {
          case 1:
            if (field.Type == TType.Map) {
              {
                // Each read replaces the dictionary, and a repeated key keeps its last value.
                Counters = new Dictionary<string, double>();
                TMap _map1 = iprot.ReadMapBegin();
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
            } else { 
              // A field 1 with another wire type is skipped.
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          // Unknown IDs are skipped, not rejected.
          default: 
            TProtocolUtil.Skip(iprot, field.Type);
            break;
        }
        iprot.ReadFieldEnd();
      }
      iprot.ReadStructEnd();
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("AchievementData");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      if (Counters != null && __isset.counters) {
        field.Name = "counters";
        field.Type = TType.Map;
        field.ID = 1;
        oprot.WriteFieldBegin(field);
        {
          // The entry count comes first, then the key and value pairs in the dictionary's
          // enumeration order.
          oprot.WriteMapBegin(new TMap(TType.String, TType.Double, Counters.Count));
          foreach (string _iter5 in Counters.Keys)
          {
            oprot.WriteString(_iter5);
            oprot.WriteDouble(Counters[_iter5]);
          }
          oprot.WriteMapEnd();
        }
        oprot.WriteFieldEnd();
      }
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("AchievementData(");
      if (Counters != null && __isset.counters) {
        __sb.Append(", Counters: ");
        // Appending the dictionary prints its type name, not its entries.
        __sb.Append(Counters);
      }
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
