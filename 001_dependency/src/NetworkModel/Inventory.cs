/*
 * Holds an inventory record and converts it to and from a Thrift protocol stream. Read walks the
 * incoming fields by numeric ID, fills the properties, and then requires that both the map and the
 * gas count were present. Write always emits those two required fields, and emits the two optional
 * ones only when their __isset flags show they were assigned. The optional properties share the
 * __isset struct with Read, Write and ToString: the setters raise the flags and the other three
 * methods check them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift.Protocol;

namespace NetworkModel
{
  [Serializable]
  public class Inventory : TAbstractBase, TBase
  {
    /// <summary>
    /// Field 1, required. Write reads its Count and each list's Count, so it and every list value
    /// must be non-null before Write is called, or a NullReferenceException follows.
    /// </summary>
    public Dictionary<string, List<UpgradeCard>> UpgradeCardsByClass { get; set; }
    public int Gas { get; set; }

    private List<UpgradeCard> _premiumCards;
    public List<UpgradeCard> PremiumCards
    {
      get
      {
        return _premiumCards;
      }
      set
      {
        // Any assignment raises the flag, even null. Write still leaves the field out while the
        // value is null.
        __isset.premiumCards = true;
        this._premiumCards = value;
      }
    }

    private int _additionalGasSlots;
    public int AdditionalGasSlots
    {
      get
      {
        return _additionalGasSlots;
      }
      set
      {
        // Any assignment counts, including 0. After AdditionalGasSlots = 0, Write emits field 4
        // with value 0, while a fresh instance that was never assigned omits field 4.
        __isset.additionalGasSlots = true;
        this._additionalGasSlots = value;
      }
    }


    /// <summary>
    /// This struct is public and mutable, so clearing a flag by hand hides an assigned value from
    /// Write and ToString without changing the value. Read only ever sets flags, so reading into a
    /// reused instance keeps earlier optional values when the stream omits them.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool premiumCards;
      public bool additionalGasSlots;
    }

    public Inventory()
    {
    }

    /// <summary>
    /// Sets only the two required fields; the optional ones stay unflagged until assigned.
    /// </summary>
    public Inventory(Dictionary<string, List<UpgradeCard>> upgradeCardsByClass, int gas) : this()
    {
      this.UpgradeCardsByClass = upgradeCardsByClass;
      this.Gas = gas;
    }

    public void Read (TProtocol iprot)
    {
      // Required fields are tracked in locals, not in __isset. They are checked only after the
      // whole struct is consumed, so a failure still leaves the stream positioned past this
      // struct.
      bool isset_upgradeCardsByClass = false;
      bool isset_gas = false;
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) { 
          break;
        }
        // A known ID with an unexpected wire type is skipped like an unknown ID. For fields 1 and
        // 2 this leaves the required flag false, and Read ends with an exception.
        switch (field.ID)
        {
          case 1:
            if (field.Type == TType.Map) {
              {
                UpgradeCardsByClass = new Dictionary<string, List<UpgradeCard>>();
                TMap _map1 = iprot.ReadMapBegin();
                for( int _i2 = 0; _i2 < _map1.Count; ++_i2)
                {
                  string _key3;
                  List<UpgradeCard> _val4;
                  _key3 = iprot.ReadString();
                  {
                    _val4 = new List<UpgradeCard>();
                    TList _list5 = iprot.ReadListBegin();
                    for( int _i6 = 0; _i6 < _list5.Count; ++_i6)
                    {
                      UpgradeCard _elem7;
                      _elem7 = new UpgradeCard();
                      _elem7.Read(iprot);
                      _val4.Add(_elem7);
                    }
                    iprot.ReadListEnd();
                  }
                  // The indexer overwrites, so a repeated key keeps the last list read. For
                  // example, two "a" entries with 2 and then 3 cards give one key holding 3 cards.
                  UpgradeCardsByClass[_key3] = _val4;
                }
                iprot.ReadMapEnd();
              }
              isset_upgradeCardsByClass = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.I32) {
              Gas = iprot.ReadI32();
              isset_gas = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.List) {
              {
                PremiumCards = new List<UpgradeCard>();
                TList _list8 = iprot.ReadListBegin();
                for( int _i9 = 0; _i9 < _list8.Count; ++_i9)
                {
                  UpgradeCard _elem10;
                  _elem10 = new UpgradeCard();
                  _elem10.Read(iprot);
                  PremiumCards.Add(_elem10);
                }
                iprot.ReadListEnd();
              }
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.I32) {
              AdditionalGasSlots = iprot.ReadI32();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          // Unknown IDs are skipped, so fields added by a newer writer do not break reading.
          default: 
            TProtocolUtil.Skip(iprot, field.Type);
            break;
        }
        iprot.ReadFieldEnd();
      }
      iprot.ReadStructEnd();
      if (!isset_upgradeCardsByClass)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_gas)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("Inventory");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "upgradeCardsByClass";
      field.Type = TType.Map;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteMapBegin(new TMap(TType.String, TType.List, UpgradeCardsByClass.Count));
        // Entries are written in the dictionary's enumeration order, after a map header that
        // carries the count.
        foreach (string _iter11 in UpgradeCardsByClass.Keys)
        {
          oprot.WriteString(_iter11);
          {
            oprot.WriteListBegin(new TList(TType.Struct, UpgradeCardsByClass[_iter11].Count));
            foreach (UpgradeCard _iter12 in UpgradeCardsByClass[_iter11])
            {
              _iter12.Write(oprot);
            }
            oprot.WriteListEnd();
          }
        }
        oprot.WriteMapEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "gas";
      field.Type = TType.I32;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(Gas);
      oprot.WriteFieldEnd();
      if (PremiumCards != null && __isset.premiumCards) {
        field.Name = "premiumCards";
        field.Type = TType.List;
        field.ID = 3;
        oprot.WriteFieldBegin(field);
        {
          oprot.WriteListBegin(new TList(TType.Struct, PremiumCards.Count));
          foreach (UpgradeCard _iter13 in PremiumCards)
          {
            _iter13.Write(oprot);
          }
          oprot.WriteListEnd();
        }
        oprot.WriteFieldEnd();
      }
      if (__isset.additionalGasSlots) {
        field.Name = "additionalGasSlots";
        field.Type = TType.I32;
        field.ID = 4;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(AdditionalGasSlots);
        oprot.WriteFieldEnd();
      }
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("Inventory(");
      __sb.Append(", UpgradeCardsByClass: ");
      __sb.Append(UpgradeCardsByClass);
      __sb.Append(", Gas: ");
      __sb.Append(Gas);
      if (PremiumCards != null && __isset.premiumCards) {
        __sb.Append(", PremiumCards: ");
        __sb.Append(PremiumCards);
      }
      if (__isset.additionalGasSlots) {
        __sb.Append(", AdditionalGasSlots: ");
        __sb.Append(AdditionalGasSlots);
      }
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
