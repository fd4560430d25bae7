/*
 * Thrift serialization for an ad record with an optional string id and an optional byte array of
 * purchases. The setters raise __isset flags. Read fills whichever fields arrive and requires
 * none, and Write sends each field only when it is non-null and flagged.
 */
using System;
using System.Text;
using Thrift.Protocol;

namespace NetworkModel
{
  [Serializable]
  public class AdInfo : TAbstractBase, TBase
  {

    private string _id;
    public string Id
    {
      get
      {
        return _id;
      }
      set
      {
        __isset.id = true;
        this._id = value;
      }
    }

    /// <summary>
    /// Kept as raw bytes; this struct does not interpret them.
    /// </summary>
    private byte[] _purchases;
    public byte[] Purchases
    {
      get
      {
        return _purchases;
      }
      set
      {
        __isset.purchases = true;
        this._purchases = value;
      }
    }


    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool id;
      public bool purchases;
    }

    public AdInfo()
    {
    }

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
            if (field.Type == TType.String) {
              Id = iprot.ReadString();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            // Thrift carries binary data under the String wire type, so this check matches
            // ReadBinary.
            if (field.Type == TType.String) {
              Purchases = iprot.ReadBinary();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          // Unknown IDs are skipped.
          default: 
            TProtocolUtil.Skip(iprot, field.Type);
            break;
        }
        iprot.ReadFieldEnd();
      }
      // An empty struct leaves both fields null and unflagged.
      iprot.ReadStructEnd();
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("AdInfo");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      if (Id != null && __isset.id) {
        field.Name = "id";
        field.Type = TType.String;
        field.ID = 1;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(Id);
        oprot.WriteFieldEnd();
      }
      // Written with WriteBinary under the same String type that Read checks for.
      if (Purchases != null && __isset.purchases) {
        field.Name = "purchases";
        field.Type = TType.String;
        field.ID = 2;
        oprot.WriteFieldBegin(field);
        oprot.WriteBinary(Purchases);
        oprot.WriteFieldEnd();
      }
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("AdInfo(");
      // The fields left out of the text are the ones Write would skip.
      if (Id != null && __isset.id) {
        __sb.Append(", Id: ");
        __sb.Append(Id);
      }
      if (Purchases != null && __isset.purchases) {
        __sb.Append(", Purchases: ");
        // A byte array appends as its type name, not its bytes.
        __sb.Append(Purchases);
      }
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
