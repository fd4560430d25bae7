/*
 * A Thrift struct with two required fields: a 32-bit count (ID 1) and a 64-bit value (ID 2). Read
 * accepts each field only with its exact wire type, skips mismatched or unknown fields, and throws
 * INVALID_DATA after the struct ends if either is missing. Write always sends both, so defaults of
 * 0 are transmitted as real values.
 */
using System;
using System.Text;
using Thrift.Protocol;

namespace NetworkModel
{
  [Serializable]
  public class UndergroundInfo : TAbstractBase, TBase
  {
    public int TicketsCount { get; set; }
    public long LastTicketTime { get; set; }

    public UndergroundInfo()
    {
    }

    public UndergroundInfo(int ticketsCount, long lastTicketTime) : this()
    {
      this.TicketsCount = ticketsCount;
      this.LastTicketTime = lastTicketTime;
    }

    public void Read (TProtocol iprot)
    {
      bool isset_ticketsCount = false;
      bool isset_lastTicketTime = false;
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
              TicketsCount = iprot.ReadI32();
              isset_ticketsCount = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            // The type check is strict: an I32 sent for ID 2 is skipped rather than widened, which
            // then fails the presence check below.
            if (field.Type == TType.I64) {
              LastTicketTime = iprot.ReadI64();
              isset_lastTicketTime = true;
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
      // Both checks run after ReadStructEnd, so when one throws, the stream has already moved past
      // this struct and the properties may hold partly read values.
      if (!isset_ticketsCount)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_lastTicketTime)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("UndergroundInfo");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "ticketsCount";
      field.Type = TType.I32;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(TicketsCount);
      oprot.WriteFieldEnd();
      field.Name = "lastTicketTime";
      // This type must match the I64 check in Read; writing the field as I32 would make the reader
      // skip it and reject the struct.
      field.Type = TType.I64;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteI64(LastTicketTime);
      oprot.WriteFieldEnd();
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("UndergroundInfo(");
      __sb.Append(", TicketsCount: ");
      __sb.Append(TicketsCount);
      __sb.Append(", LastTicketTime: ");
      __sb.Append(LastTicketTime);
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
