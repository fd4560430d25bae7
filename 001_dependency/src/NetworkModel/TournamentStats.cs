/*
 * A Thrift struct with one optional integer, Wins, whose presence is tracked separately from its
 * value. Setting Wins, directly or through Read, marks it present. Write and ToString include the
 * field only when that mark is set, so a 0 that was never assigned is omitted while an assigned 0
 * is sent.
 */
using System;
using System.Text;
using Thrift.Protocol;

namespace NetworkModel
{
  [Serializable]
  public class TournamentStats : TAbstractBase, TBase
  {

    private int _wins;
    public int Wins
    {
      get
      {
        return _wins;
      }
      set
      {
        // Setting the flag here is what lets a value assigned by Read carry through to Write.
        __isset.wins = true;
        this._wins = value;
      }
    }


    /// <summary>
    /// The flags are public, so a caller can also clear one to drop the field from output without
    /// changing the stored value.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool wins;
    }

    public TournamentStats()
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
            if (field.Type == TType.I32) {
              Wins = iprot.ReadI32();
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

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("TournamentStats");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      if (__isset.wins) {
        field.Name = "wins";
        field.Type = TType.I32;
        field.ID = 1;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(Wins);
        oprot.WriteFieldEnd();
      }
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("TournamentStats(");
      if (__isset.wins) {
        __sb.Append(", Wins: ");
        __sb.Append(Wins);
      }
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
