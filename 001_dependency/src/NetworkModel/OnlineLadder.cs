/*
 * Carries ladder state across a Thrift protocol. It has a required start value and reward count,
 * plus an optional selected-entry struct, an optional timer struct and an optional processed-time
 * value. Read dispatches by field ID, hands the two nested structs to their own Read, and
 * afterwards throws INVALID_DATA if either required field never arrived. Write always emits fields
 * 1 and 2. Each optional field is emitted only when its __isset flag is raised and, for the
 * structs, the value is non-null.
 */
using System;
using System.Text;
using Thrift.Protocol;

namespace NetworkModel
{
  [Serializable]
  public class OnlineLadder : TAbstractBase, TBase
  {
    public long DayStarted { get; set; }
    public int PossibleDailyReward { get; set; }

    private OnlineLadderInfo _selected;
    public OnlineLadderInfo Selected
    {
      get
      {
        return _selected;
      }
      set
      {
        // Setting Selected to null still raises the flag, but Write and ToString also test for
        // null and leave the field out.
        __isset.selected = true;
        this._selected = value;
      }
    }

    private VisualTimer _timer;
    public VisualTimer Timer
    {
      get
      {
        return _timer;
      }
      set
      {
        __isset.timer = true;
        this._timer = value;
      }
    }

    private long _dailyRewardTimeProcessed;
    public long DailyRewardTimeProcessed
    {
      get
      {
        return _dailyRewardTimeProcessed;
      }
      set
      {
        __isset.dailyRewardTimeProcessed = true;
        this._dailyRewardTimeProcessed = value;
      }
    }


    /// <summary>
    /// Shared by the setters, Write and ToString. Read raises flags only through the setters, so
    /// optional values from an earlier read survive a later read that omits them.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool selected;
      public bool timer;
      public bool dailyRewardTimeProcessed;
    }

    public OnlineLadder()
    {
    }

    /// <summary>
    /// Sets only the required pair; the optional fields stay unflagged until assigned.
    /// </summary>
    public OnlineLadder(long dayStarted, int possibleDailyReward) : this()
    {
      this.DayStarted = dayStarted;
      this.PossibleDailyReward = possibleDailyReward;
    }

    public void Read (TProtocol iprot)
    {
      // The two required fields have no __isset entries, so they are tracked here. Both are
      // checked after the struct end has been read.
      bool isset_dayStarted = false;
      bool isset_possibleDailyReward = false;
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
            if (field.Type == TType.I64) {
              DayStarted = iprot.ReadI64();
              isset_dayStarted = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.I32) {
              PossibleDailyReward = iprot.ReadI32();
              isset_possibleDailyReward = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.Struct) {
              // The fresh instance is assigned, and so flagged, before its Read runs. If the
              // nested Read throws partway, Selected has already been replaced by a partly filled
              // struct.
              Selected = new OnlineLadderInfo();
              Selected.Read(iprot);
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.Struct) {
              // Same order as Selected: the new timer is stored and flagged before it is filled.
              Timer = new VisualTimer();
              Timer.Read(iprot);
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 5:
            if (field.Type == TType.I64) {
              // A value of 0 read here still raises the flag, so the next Write emits it again.
              DailyRewardTimeProcessed = iprot.ReadI64();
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
      if (!isset_dayStarted)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_possibleDailyReward)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("OnlineLadder");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "dayStarted";
      field.Type = TType.I64;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteI64(DayStarted);
      oprot.WriteFieldEnd();
      field.Name = "possibleDailyReward";
      field.Type = TType.I32;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(PossibleDailyReward);
      oprot.WriteFieldEnd();
      // Both conditions are needed: a flagged null is skipped, so the nested Write is never called
      // on null.
      if (Selected != null && __isset.selected) {
        field.Name = "selected";
        field.Type = TType.Struct;
        field.ID = 3;
        oprot.WriteFieldBegin(field);
        Selected.Write(oprot);
        oprot.WriteFieldEnd();
      }
      if (Timer != null && __isset.timer) {
        field.Name = "timer";
        field.Type = TType.Struct;
        field.ID = 4;
        oprot.WriteFieldBegin(field);
        Timer.Write(oprot);
        oprot.WriteFieldEnd();
      }
      // There is no null test because a long cannot be null. An assigned 0 is written, and a field
      // never assigned is not.
      if (__isset.dailyRewardTimeProcessed) {
        field.Name = "dailyRewardTimeProcessed";
        field.Type = TType.I64;
        field.ID = 5;
        oprot.WriteFieldBegin(field);
        oprot.WriteI64(DailyRewardTimeProcessed);
        oprot.WriteFieldEnd();
      }
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("OnlineLadder(");
      __sb.Append(", DayStarted: ");
      __sb.Append(DayStarted);
      __sb.Append(", PossibleDailyReward: ");
      __sb.Append(PossibleDailyReward);
      if (Selected != null && __isset.selected) {
        __sb.Append(", Selected: ");
        __sb.Append(Selected== null ? "<null>" : Selected.ToString());
      }
      if (Timer != null && __isset.timer) {
        __sb.Append(", Timer: ");
        __sb.Append(Timer== null ? "<null>" : Timer.ToString());
      }
      if (__isset.dailyRewardTimeProcessed) {
        __sb.Append(", DailyRewardTimeProcessed: ");
        __sb.Append(DailyRewardTimeProcessed);
      }
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
