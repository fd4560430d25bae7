/*
 * Holds a car name and two part counts and converts them to and from a Thrift protocol stream.
 * Read consumes fields until the stop marker, matching each by numeric ID and wire type. Write
 * emits the same three fields under IDs 1 to 3, so one instance can be rebuilt from what another
 * wrote. All three fields are required on input, and a read that lacks any of them fails.
 */
using System;
using System.Text;
using Thrift.Protocol;

namespace NetworkModel
{
  [Serializable]
  public class Blueprint : TAbstractBase, TBase
  {
    public string Car { get; set; }
    public int RaceParts { get; set; }
    public int StreetParts { get; set; }

    public Blueprint()
    {
    }

    public Blueprint(string car, int raceParts, int streetParts) : this()
    {
      this.Car = car;
      this.RaceParts = raceParts;
      this.StreetParts = streetParts;
    }

    /// <summary>
    /// Unknown IDs and fields whose wire type does not match are skipped rather than rejected, so
    /// extra fields from another writer are ignored. A later field with the same ID overwrites the
    /// earlier value.
    /// </summary>
    public void Read (TProtocol iprot)
    {
      bool isset_car = false;
      bool isset_raceParts = false;
      bool isset_streetParts = false;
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
            if (field.Type == TType.String) {
              Car = iprot.ReadString();
              isset_car = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.I32) {
              RaceParts = iprot.ReadI32();
              isset_raceParts = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.I32) {
              StreetParts = iprot.ReadI32();
              isset_streetParts = true;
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
      // These checks run only after the whole struct has been consumed. Example: if field 1
      // arrives as an I32 instead of a String, it is skipped and isset_car stays false, so Read
      // throws INVALID_DATA even though the stream was otherwise well formed.
      if (!isset_car)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_raceParts)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_streetParts)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("Blueprint");
      oprot.WriteStructBegin(struc);
      // One TField instance is reused. Its name, type and ID are reset before each WriteFieldBegin
      // so that each header describes the value that follows it.
      TField field = new TField();
      field.Name = "car";
      field.Type = TType.String;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(Car);
      oprot.WriteFieldEnd();
      field.Name = "raceParts";
      field.Type = TType.I32;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(RaceParts);
      oprot.WriteFieldEnd();
      field.Name = "streetParts";
      field.Type = TType.I32;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(StreetParts);
      oprot.WriteFieldEnd();
      // The stop marker is what ends the reader's field loop.
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("Blueprint(");
      __sb.Append(", Car: ");
      __sb.Append(Car);
      __sb.Append(", RaceParts: ");
      __sb.Append(RaceParts);
      __sb.Append(", StreetParts: ");
      __sb.Append(StreetParts);
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
