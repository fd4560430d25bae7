/*
 * Carries a ladder entry's start time, player and race context across a Thrift protocol, all three
 * optional. The setters raise __isset flags. Write and ToString include the time when it is
 * flagged, and each struct when it is flagged and non-null. Read hands the two nested structs to
 * their own Read methods. Read enforces no required fields, so an empty struct gives an instance
 * with all flags clear.
 */
using System;
using System.Text;
using Thrift.Protocol;
using com.cyrevex.dragracing.protocol.common;
using com.cyrevex.dragracing.protocol.ladder;

namespace NetworkModel
{
  [Serializable]
  public class OnlineLadderInfo : TAbstractBase, TBase
  {

    private long _startTime;
    public long StartTime
    {
      get
      {
        return _startTime;
      }
      set
      {
        // Any assignment raises the flag, so StartTime = 0 is still written by Write.
        __isset.startTime = true;
        this._startTime = value;
      }
    }

    private Player _player;
    public Player Player
    {
      get
      {
        return _player;
      }
      set
      {
        __isset.player = true;
        this._player = value;
      }
    }

    private RaceContext _context;
    public RaceContext Context
    {
      get
      {
        return _context;
      }
      set
      {
        __isset.context = true;
        this._context = value;
      }
    }


    /// <summary>
    /// Read only raises flags, so a reused instance keeps values that the new stream omits.
    /// Clearing a flag here hides a value from Write and ToString.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool startTime;
      public bool player;
      public bool context;
    }

    public OnlineLadderInfo()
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
        // A wrong wire type or an unknown ID is skipped, leaving the previous value and its flag
        // untouched.
        switch (field.ID)
        {
          case 1:
            if (field.Type == TType.I64) {
              StartTime = iprot.ReadI64();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.Struct) {
              // The new instance is stored and flagged before it is filled. An exception inside
              // its Read therefore leaves a partly read Player in place.
              Player = new Player();
              Player.Read(iprot);
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.Struct) {
              // Same order as Player: Context is replaced and flagged before the nested Read fills
              // it.
              Context = new RaceContext();
              Context.Read(iprot);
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
      TStruct struc = new TStruct("OnlineLadderInfo");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      if (__isset.startTime) {
        field.Name = "startTime";
        field.Type = TType.I64;
        field.ID = 1;
        oprot.WriteFieldBegin(field);
        oprot.WriteI64(StartTime);
        oprot.WriteFieldEnd();
      }
      // The null test keeps a flagged null from being written. The nested Write then serializes
      // the player struct inside this field.
      if (Player != null && __isset.player) {
        field.Name = "player";
        field.Type = TType.Struct;
        field.ID = 2;
        oprot.WriteFieldBegin(field);
        Player.Write(oprot);
        oprot.WriteFieldEnd();
      }
      if (Context != null && __isset.context) {
        field.Name = "context";
        field.Type = TType.Struct;
        field.ID = 3;
        oprot.WriteFieldBegin(field);
        Context.Write(oprot);
        oprot.WriteFieldEnd();
      }
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("OnlineLadderInfo(");
      if (__isset.startTime) {
        __sb.Append(", StartTime: ");
        __sb.Append(StartTime);
      }
      if (Player != null && __isset.player) {
        __sb.Append(", Player: ");
        __sb.Append(Player== null ? "<null>" : Player.ToString());
      }
      if (Context != null && __isset.context) {
        __sb.Append(", Context: ");
        __sb.Append(Context== null ? "<null>" : Context.ToString());
      }
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
