/*
 * Carries a level's win flag and a 64-bit date value across a Thrift protocol, with both fields
 * optional. The property setters raise __isset flags, and Write and ToString include only flagged
 * fields. Read never rejects a struct for missing fields, so an empty struct gives default values
 * with no flags set.
 */
using System;
using System.Text;
using Thrift.Protocol;

namespace NetworkModel
{
  [Serializable]
  public class LevelStats : TAbstractBase, TBase
  {

    private bool _isWon;
    public bool IsWon
    {
      get
      {
        return _isWon;
      }
      set
      {
        // Assigning false still raises the flag, so Write emits isWon as false instead of omitting
        // it.
        __isset.isWon = true;
        this._isWon = value;
      }
    }

    private long _lastDate;
    public long LastDate
    {
      get
      {
        return _lastDate;
      }
      set
      {
        __isset.lastDate = true;
        this._lastDate = value;
      }
    }


    /// <summary>
    /// Read raises flags only through the setters, so reusing an instance keeps values that a new
    /// stream omits.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool isWon;
      public bool lastDate;
    }

    public LevelStats()
    {
    }

    /// <summary>
    /// Fields with the wrong type or an unknown ID are skipped, and a repeated ID keeps the last
    /// value read.
    /// </summary>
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
            if (field.Type == TType.Bool) {
              IsWon = iprot.ReadBool();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.I64) {
              LastDate = iprot.ReadI64();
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
    }

    /// <summary>
    /// When no property was assigned, only the stop marker is written, and a reader gets false and
    /// 0 with both flags clear.
    /// </summary>
    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("LevelStats");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      if (__isset.isWon) {
        field.Name = "isWon";
        field.Type = TType.Bool;
        field.ID = 1;
        oprot.WriteFieldBegin(field);
        oprot.WriteBool(IsWon);
        oprot.WriteFieldEnd();
      }
      if (__isset.lastDate) {
        field.Name = "lastDate";
        field.Type = TType.I64;
        field.ID = 2;
        oprot.WriteFieldBegin(field);
        oprot.WriteI64(LastDate);
        oprot.WriteFieldEnd();
      }
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("LevelStats(");
      if (__isset.isWon) {
        __sb.Append(", IsWon: ");
        __sb.Append(IsWon);
      }
      if (__isset.lastDate) {
        __sb.Append(", LastDate: ");
        __sb.Append(LastDate);
      }
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
