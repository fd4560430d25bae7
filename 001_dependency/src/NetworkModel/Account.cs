/*
 * Thrift serialization for an account record: a required name plus an optional social data map,
 * currency conversion value and lock flag. The property setters raise the matching __isset flags.
 * Read fills the properties field by field and rejects input with no name. Write always sends the
 * name and sends each optional field only when its flag is set.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift.Protocol;

namespace NetworkModel
{
  [Serializable]
  public class Account : TAbstractBase, TBase
  {
    public string Name { get; set; }

    /// <summary>
    /// Keys map to SocialData structs that read and write themselves.
    /// </summary>
    private Dictionary<string, SocialData> _social;
    public Dictionary<string, SocialData> Social
    {
      get
      {
        return _social;
      }
      set
      {
        __isset.social = true;
        this._social = value;
      }
    }

    private int _currencyConversion;
    public int CurrencyConversion
    {
      get
      {
        return _currencyConversion;
      }
      set
      {
        // Assigning any value, even 0, marks the field as set, so it will be written.
        __isset.currencyConversion = true;
        this._currencyConversion = value;
      }
    }

    private bool _iLocked;
    public bool ILocked
    {
      get
      {
        return _iLocked;
      }
      set
      {
        __isset.iLocked = true;
        this._iLocked = value;
      }
    }


    /// <summary>
    /// Tracks which optional fields were assigned; Name has no flag because it is always written.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool social;
      public bool currencyConversion;
      public bool iLocked;
    }

    public Account()
    {
    }

    public Account(string name) : this()
    {
      this.Name = name;
    }

    public void Read (TProtocol iprot)
    {
      // Kept local because only this read needs to know whether the name arrived.
      bool isset_name = false;
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        // The Stop field ends the struct; every other field is dispatched by its ID.
        if (field.Type == TType.Stop) { 
          break;
        }
        switch (field.ID)
        {
          case 1:
            if (field.Type == TType.String) {
              Name = iprot.ReadString();
              isset_name = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.Map) {
              {
                // A new dictionary replaces any earlier one, and a repeated key keeps its last
                // value.
                Social = new Dictionary<string, SocialData>();
                TMap _map1 = iprot.ReadMapBegin();
                for( int _i2 = 0; _i2 < _map1.Count; ++_i2)
                {
                  string _key3;
                  SocialData _val4;
                  _key3 = iprot.ReadString();
                  _val4 = new SocialData();
                  _val4.Read(iprot);
                  Social[_key3] = _val4;
                }
                iprot.ReadMapEnd();
              }
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.I32) {
              CurrencyConversion = iprot.ReadI32();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.Bool) {
              ILocked = iprot.ReadBool();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          // Unknown field IDs are skipped, so fields this struct does not know do not break
          // reading.
          default: 
            TProtocolUtil.Skip(iprot, field.Type);
            break;
        }
        iprot.ReadFieldEnd();
      }
      iprot.ReadStructEnd();
      // Checked after the whole struct is consumed, so a missing name fails with INVALID_DATA.
      if (!isset_name)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("Account");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "name";
      field.Type = TType.String;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(Name);
      oprot.WriteFieldEnd();
      // A map assigned null is left out even though its flag is set.
      if (Social != null && __isset.social) {
        field.Name = "social";
        field.Type = TType.Map;
        field.ID = 2;
        oprot.WriteFieldBegin(field);
        {
          // The header carries the entry count, and then each key is followed by its struct.
          oprot.WriteMapBegin(new TMap(TType.String, TType.Struct, Social.Count));
          foreach (string _iter5 in Social.Keys)
          {
            oprot.WriteString(_iter5);
            Social[_iter5].Write(oprot);
          }
          oprot.WriteMapEnd();
        }
        oprot.WriteFieldEnd();
      }
      if (__isset.currencyConversion) {
        field.Name = "currencyConversion";
        field.Type = TType.I32;
        field.ID = 3;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(CurrencyConversion);
        oprot.WriteFieldEnd();
      }
      if (__isset.iLocked) {
        field.Name = "iLocked";
        field.Type = TType.Bool;
        field.ID = 4;
        oprot.WriteFieldBegin(field);
        oprot.WriteBool(ILocked);
        oprot.WriteFieldEnd();
      }
      // The Stop marker lets Read's loop end.
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("Account(");
      // Each part starts with ", ", so the text begins "Account(, Name: ".
      __sb.Append(", Name: ");
      __sb.Append(Name);
      if (Social != null && __isset.social) {
        __sb.Append(", Social: ");
        __sb.Append(Social);
      }
      if (__isset.currencyConversion) {
        __sb.Append(", CurrencyConversion: ");
        __sb.Append(CurrencyConversion);
      }
      if (__isset.iLocked) {
        __sb.Append(", ILocked: ");
        __sb.Append(ILocked);
      }
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
