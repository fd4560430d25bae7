/*
 * Wraps a single required string Id as a Thrift struct with field ID 1. Read throws INVALID_DATA
 * unless a String-typed field 1 arrives, and Write always sends Id.
 */
using System;
using System.Text;
using Thrift.Protocol;

namespace NetworkModel
{
  [Serializable]
  public class VirtualGood : TAbstractBase, TBase
  {
    public string Id { get; set; }

    public VirtualGood()
    {
    }

    public VirtualGood(string id) : this()
    {
      this.Id = id;
    }

    public void Read (TProtocol iprot)
    {
      bool isset_id = false;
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
            // Only the String wire type is accepted here; a number sent as field 1 is skipped, and
            // the struct is then rejected.
            if (field.Type == TType.String) {
              Id = iprot.ReadString();
              isset_id = true;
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
      if (!isset_id)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("VirtualGood");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "id";
      field.Type = TType.String;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      // Id is sent unconditionally because it is required; note that the default constructor does
      // not assign it.
      oprot.WriteString(Id);
      oprot.WriteFieldEnd();
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("VirtualGood(");
      __sb.Append(", Id: ");
      // Append(string) adds nothing for a null Id, so an unset Id prints as an empty value.
      __sb.Append(Id);
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
