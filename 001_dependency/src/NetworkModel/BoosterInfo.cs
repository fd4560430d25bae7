/*
 * Holds one booster record and converts it to and from the Thrift wire format through a TProtocol.
 * Read walks the incoming fields by numeric ID. It fills the five required values (IDs 1–5) and
 * the three optional ones (IDs 6–8), then throws if any required one never arrived with the right
 * wire type. Write emits the required fields unconditionally and each optional field only when its
 * flag in __isset is true, and ToString follows the same flags. The Owned, RacesNum and UsagesNum
 * setters keep __isset in step with the values.
 */
using System;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Transport;

namespace NetworkModel
{
	[Serializable]
  public class BoosterInfo : TAbstractBase, TBase
  {
    /// <summary>
    /// Fields 1 to 5 are required: Read throws unless each arrives with its expected wire type, and
    /// Write always emits them.
    /// </summary>
    public int Id { get; set; }
    public int Items { get; set; }
    public double TimeLeft { get; set; }
    public long StartTime { get; set; }
    public double Duration { get; set; }

    /// <summary>
    /// Backing field for optional field 6; the property setter marks __isset.owned so that Write
    /// and ToString include it.
    /// </summary>
    private bool _owned;
    public bool Owned
    {
      get
      {
        return _owned;
      }
      set
      {
        __isset.owned = true;
        this._owned = value;
      }
    }
    private int _racesNum;
    public int RacesNum
    {
      get
      {
        return _racesNum;
      }
      set
      {
        __isset.racesNum = true;
        this._racesNum = value;
      }
    }
    private int _usagesNum;
    public int UsagesNum
    {
      get
      {
        return _usagesNum;
      }
      set
      {
        __isset.usagesNum = true;
        this._usagesNum = value;
      }
    }
    /** PelvaLix Drift Racing Schema
     *  Booster info message scheme
     */
		public Isset __isset;
		/// <summary>
		/// One flag per optional field; a true flag makes Write and ToString emit that field.
		/// Assigning through a property sets the flag, and nothing in this class clears it, so once
		/// set a field stays in the output.
		/// </summary>
		[Serializable]
		public struct Isset {
			public bool owned;
			public bool racesNum;
			public bool usagesNum;
		}

    /// <summary>
    /// Starts the optional fields at false, 0 and 0 with their flags already true, so even a
    /// freshly built instance writes fields 6 to 8 with those defaults.
    /// </summary>
    public BoosterInfo() {
      this._owned = false;
      this.__isset.owned = true;
      this._racesNum = 0;
      this.__isset.racesNum = true;
      this._usagesNum = 0;
      this.__isset.usagesNum = true;
    }

    /// <summary>
    /// Sets the five required values; chaining to this() keeps the optional defaults and their set
    /// flags.
    /// </summary>
    public BoosterInfo(int id, int items, double timeLeft, long startTime, double duration) : this() {
      this.Id = id;
      this.Items = items;
      this.TimeLeft = timeLeft;
      this.StartTime = startTime;
      this.Duration = duration;
    }

    /// <summary>
    /// Reads one struct from iprot, which must be positioned at its start. The local isset_ flags
    /// track which required fields arrived, since required fields have no entry in __isset.
    /// </summary>
    public void Read (TProtocol iprot)
    {
      bool isset_id = false;
      bool isset_items = false;
      bool isset_timeLeft = false;
      bool isset_startTime = false;
      bool isset_duration = false;
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        // A Stop field marks the end of the struct.
        if (field.Type == TType.Stop) { 
          break;
        }
        // Known IDs with an unexpected wire type are skipped, and so are unknown IDs; a skipped
        // required field still counts as missing. If an ID repeats, the later value wins.
        switch (field.ID)
        {
          case 1:
            if (field.Type == TType.I32) {
              Id = iprot.ReadI32();
              isset_id = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.I32) {
              Items = iprot.ReadI32();
              isset_items = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.Double) {
              TimeLeft = iprot.ReadDouble();
              isset_timeLeft = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.I64) {
              StartTime = iprot.ReadI64();
              isset_startTime = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 5:
            if (field.Type == TType.Double) {
              Duration = iprot.ReadDouble();
              isset_duration = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 6:
            if (field.Type == TType.Bool) {
              // Assigning through the property also sets __isset.owned, so a value read here is
              // written back out.
              Owned = iprot.ReadBool();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 7:
            if (field.Type == TType.I32) {
              RacesNum = iprot.ReadI32();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 8:
            if (field.Type == TType.I32) {
              UsagesNum = iprot.ReadI32();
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
      // Validation runs only after ReadStructEnd, so the whole struct is consumed before a missing
      // required field raises INVALID_DATA; the object may already hold the values read so far.
      if (!isset_id)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_items)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_timeLeft)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_startTime)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_duration)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    /// <summary>
    /// Writes fields in ID order and closes with a field stop; one TField instance is reused for
    /// every header.
    /// </summary>
    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("BoosterInfo");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "id";
      field.Type = TType.I32;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(Id);
      oprot.WriteFieldEnd();
      field.Name = "items";
      field.Type = TType.I32;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(Items);
      oprot.WriteFieldEnd();
      field.Name = "timeLeft";
      field.Type = TType.Double;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      oprot.WriteDouble(TimeLeft);
      oprot.WriteFieldEnd();
      field.Name = "startTime";
      field.Type = TType.I64;
      field.ID = 4;
      oprot.WriteFieldBegin(field);
      oprot.WriteI64(StartTime);
      oprot.WriteFieldEnd();
      field.Name = "duration";
      field.Type = TType.Double;
      field.ID = 5;
      oprot.WriteFieldBegin(field);
      oprot.WriteDouble(Duration);
      oprot.WriteFieldEnd();
      // Optional fields depend only on their flags; because the constructor sets all three, they
      // are present unless __isset is changed directly.
      if (__isset.owned) {
        field.Name = "owned";
        field.Type = TType.Bool;
        field.ID = 6;
        oprot.WriteFieldBegin(field);
        oprot.WriteBool(Owned);
        oprot.WriteFieldEnd();
      }
      if (__isset.racesNum) {
        field.Name = "racesNum";
        field.Type = TType.I32;
        field.ID = 7;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(RacesNum);
        oprot.WriteFieldEnd();
      }
      if (__isset.usagesNum) {
        field.Name = "usagesNum";
        field.Type = TType.I32;
        field.ID = 8;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(UsagesNum);
        oprot.WriteFieldEnd();
      }
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    /// <summary>
    /// Required values always appear, and optional ones only when flagged.
    /// </summary>
    public override string ToString() {
      System.Text.StringBuilder __sb = new System.Text.StringBuilder("BoosterInfo(");
      __sb.Append(", Id: ");
      __sb.Append(Id);
      __sb.Append(", Items: ");
      __sb.Append(Items);
      __sb.Append(", TimeLeft: ");
      __sb.Append(TimeLeft);
      __sb.Append(", StartTime: ");
      __sb.Append(StartTime);
      __sb.Append(", Duration: ");
      __sb.Append(Duration);
      if (__isset.owned) {
        __sb.Append(", Owned: ");
        __sb.Append(Owned);
      }
      if (__isset.racesNum) {
        __sb.Append(", RacesNum: ");
        __sb.Append(RacesNum);
      }
      if (__isset.usagesNum) {
        __sb.Append(", UsagesNum: ");
        __sb.Append(UsagesNum);
      }
      __sb.Append(")");
      return __sb.ToString();
    }

  }
}
