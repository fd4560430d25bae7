/*
 * Thrift serialization for black market progress: level, points, last open time as a 64-bit value
 * and selected pack, all four required. The properties are plain, with no __isset tracking. Read
 * accepts the fields in any order and throws if any is missing, and Write always sends all four in
 * ID order.
 */
using System;
using System.Text;
using Thrift.Protocol;

namespace NetworkModel
{
  [Serializable]
  public class BlackMarketInfo : TAbstractBase, TBase
  {
    /// <summary>
    /// Defaults are 0, and Write sends them as they are, since nothing marks a field as assigned.
    /// </summary>
    public int Level { get; set; }
    public int Points { get; set; }
    public long LastOpenTime { get; set; }
    public int SelectedPack { get; set; }

    public BlackMarketInfo()
    {
    }

    /// <summary>
    /// Sets all four required values in one call.
    /// </summary>
    public BlackMarketInfo(int level, int points, long lastOpenTime, int selectedPack) : this()
    {
      this.Level = level;
      this.Points = points;
      this.LastOpenTime = lastOpenTime;
      this.SelectedPack = selectedPack;
    }

    public void Read (TProtocol iprot)
    {
      // One flag for each required field, local to this read.
      bool isset_level = false;
      bool isset_points = false;
      bool isset_lastOpenTime = false;
      bool isset_selectedPack = false;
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
            if (field.Type == TType.I32) {
              Level = iprot.ReadI32();
              isset_level = true;
            } else { 
              // A field with the right ID but the wrong type is skipped and its flag stays false,
              // so the read fails later.
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.I32) {
              Points = iprot.ReadI32();
              isset_points = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.I64) {
              LastOpenTime = iprot.ReadI64();
              isset_lastOpenTime = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.I32) {
              SelectedPack = iprot.ReadI32();
              isset_selectedPack = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          // Unknown IDs are skipped without affecting the required checks.
          default: 
            TProtocolUtil.Skip(iprot, field.Type);
            break;
        }
        iprot.ReadFieldEnd();
      }
      iprot.ReadStructEnd();
      // The checks run only after ReadStructEnd, so the whole struct is consumed first. For
      // example, input with only level and points throws INVALID_DATA at the lastOpenTime check.
      if (!isset_level)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_points)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_lastOpenTime)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_selectedPack)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("BlackMarketInfo");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      // There are no conditions: every field goes out, so a default-built instance writes four
      // zeros.
      field.Name = "level";
      field.Type = TType.I32;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(Level);
      oprot.WriteFieldEnd();
      field.Name = "points";
      field.Type = TType.I32;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(Points);
      oprot.WriteFieldEnd();
      field.Name = "lastOpenTime";
      // I64 matches the long property and the type that Read expects for ID 3.
      field.Type = TType.I64;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      oprot.WriteI64(LastOpenTime);
      oprot.WriteFieldEnd();
      field.Name = "selectedPack";
      field.Type = TType.I32;
      field.ID = 4;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(SelectedPack);
      oprot.WriteFieldEnd();
      // The Stop marker ends Read's field loop.
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("BlackMarketInfo(");
      // Each part begins with ", ", giving "BlackMarketInfo(, Level: ...".
      __sb.Append(", Level: ");
      __sb.Append(Level);
      __sb.Append(", Points: ");
      __sb.Append(Points);
      __sb.Append(", LastOpenTime: ");
      __sb.Append(LastOpenTime);
      __sb.Append(", SelectedPack: ");
      __sb.Append(SelectedPack);
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
