/*
 * Describes one car and converts it to and from the Thrift wire format. Read fills five required
 * fields (IDs 1–5) and six optional ones (IDs 6–11). It passes nested structs such as Upgrades,
 * DragTime, Paint and BoosterInfo to their own Read methods and throws if a required field is
 * missing. Write mirrors this: it emits required fields unconditionally and each optional one only
 * when its __isset flag is true and, for reference types, its value is non-null. The constructor
 * leaves every optional flag false, so optional fields appear only after a setter or Read assigns
 * them.
 */
using System;
using System.Collections.Generic;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Transport;

namespace NetworkModel
{
	[Serializable]
  public class Car : TAbstractBase, TBase
  {
    /// <summary>
    /// Fields 1 to 5 are required on the wire; Write dereferences Upgrades and DragTimes without a
    /// null check, so both must be set before writing.
    /// </summary>
    public String Model { get; set; }
    public int PaintId { get; set; }
    public Upgrades Upgrades { get; set; }
    public List<DragTime> DragTimes { get; set; }
    public double Rating { get; set; }

    /// <summary>
    /// Each optional property below sets its __isset flag in the setter even when the value
    /// assigned is null; for reference types, Write and ToString also require a non-null value.
    /// </summary>
    private Paint _customPaint;
    public Paint CustomPaint
    {
      get
      {
        return _customPaint;
      }
      set
      {
        __isset.customPaint = true;
        this._customPaint = value;
      }
    }
    private WheelPaint _customWheelPaint;
    public WheelPaint CustomWheelPaint
    {
      get
      {
        return _customWheelPaint;
      }
      set
      {
        __isset.customWheelPaint = true;
        this._customWheelPaint = value;
      }
    }
    private CustomPaintInfo _customPresetInfo;
    public CustomPaintInfo CustomPresetInfo
    {
      get
      {
        return _customPresetInfo;
      }
      set
      {
        __isset.customPresetInfo = true;
        this._customPresetInfo = value;
      }
    }
    /** PelvaLix Drift Racing Schema
     *  Car definition structure
     * 
     *  @param model - car model
     *  @param paintId - paint ID
     *  @param upgrades - car upgrades
     *  @param dragTimes - list for car DAB times
     *  @param rating - car rating
     *  @param customPaint - the user has created a paint for this car
     *  @param customWheelPaint - the user has created a wheel paint for this car
     *  @param customPresetInfo - the user has created a preset for this car
     *  @param customDecals - the user has created a decals for this car
     */
    private DecalLayers _customDecals;
    public DecalLayers CustomDecals
    {
      get
      {
        return _customDecals;
      }
      set
      {
        __isset.customDecals = true;
        this._customDecals = value;
      }
    }

    /// <summary>
    /// RatingQ is a value type, so only its flag decides whether field 10 is written; assigning 0
    /// still marks it present.
    /// </summary>
    private double _ratingQ;
    public double RatingQ
    {
      get
      {
        return _ratingQ;
      }
      set
      {
        __isset.ratingQ = true;
        this._ratingQ = value;
      }
    }

    /// <summary>
    /// Field 11; each element carries its own required fields, so one incomplete booster makes
    /// Car.Read throw.
    /// </summary>
    private List<BoosterInfo> _boosters;
    public List<BoosterInfo> Boosters
    {
      get
      {
        return _boosters;
      }
      set
      {
        __isset.boosters = true;
        this._boosters = value;
      }
    }


		public Isset __isset;
		/// <summary>
		/// All flags start false because the parameterless constructor sets none of them.
		/// </summary>
		[Serializable]
		public struct Isset {
			public bool customPaint;
			public bool customWheelPaint;
			public bool customPresetInfo;
			public bool customDecals;
			public bool ratingQ;
			public bool boosters;
		}

    /// <summary>
    /// Leaves the required references null and every optional flag false; Model, Upgrades and
    /// DragTimes must be filled, directly or via Read, before Write.
    /// </summary>
    public Car() {
    }

    /// <summary>
    /// Sets the required fields only; optional ones stay unflagged until assigned.
    /// </summary>
    public Car(String model, int paintId, Upgrades upgrades, List<DragTime> dragTimes, double rating) : this() {
      this.Model = model;
      this.PaintId = paintId;
      this.Upgrades = upgrades;
      this.DragTimes = dragTimes;
      this.Rating = rating;
    }

    /// <summary>
    /// Reads one Car from iprot, which must be at the struct's start. Required-field presence is
    /// tracked in local flags rather than __isset and checked only after ReadStructEnd.
    /// </summary>
    public void Read (TProtocol iprot)
    {
      bool isset_model = false;
      bool isset_paintId = false;
      bool isset_upgrades = false;
      bool isset_dragTimes = false;
      bool isset_rating = false;
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) { 
          break;
        }
        // Unknown IDs, and known IDs with an unexpected wire type, are skipped and leave the
        // property untouched; a skipped required field then counts as missing.
        switch (field.ID)
        {
          case 1:
            if (field.Type == TType.String) {
              Model = iprot.ReadString();
              isset_model = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.I32) {
              PaintId = iprot.ReadI32();
              isset_paintId = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.Struct) {
              // A new nested instance is created before reading, so a repeated field 3 replaces
              // the earlier value instead of merging with it.
              Upgrades = new Upgrades();
              Upgrades.Read(iprot);
              isset_upgrades = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            // The list header's element type is not checked; each of its Count entries is read as
            // a DragTime struct. Example: a header with Count 3 reads three DragTime structs and
            // adds them in order to a new list, replacing any earlier one.
            if (field.Type == TType.List) {
              {
                DragTimes = new List<DragTime>();
                TList _list12 = iprot.ReadListBegin();
                for( int _i13 = 0; _i13 < _list12.Count; ++_i13)
                {
                  DragTime _elem14;
                  _elem14 = new DragTime();
                  _elem14.Read(iprot);
                  DragTimes.Add(_elem14);
                }
                iprot.ReadListEnd();
              }
              // An empty list (Count 0) still marks the field present.
              isset_dragTimes = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 5:
            if (field.Type == TType.Double) {
              Rating = iprot.ReadDouble();
              isset_rating = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 6:
            if (field.Type == TType.Struct) {
              // Assigning through the property sets __isset.customPaint, so a value read here is
              // written back by Write.
              CustomPaint = new Paint();
              CustomPaint.Read(iprot);
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 7:
            if (field.Type == TType.Struct) {
              CustomWheelPaint = new WheelPaint();
              CustomWheelPaint.Read(iprot);
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 8:
            if (field.Type == TType.Struct) {
              CustomPresetInfo = new CustomPaintInfo();
              CustomPresetInfo.Read(iprot);
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 9:
            if (field.Type == TType.Struct) {
              CustomDecals = new DecalLayers();
              CustomDecals.Read(iprot);
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 10:
            if (field.Type == TType.Double) {
              RatingQ = iprot.ReadDouble();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 11:
            if (field.Type == TType.List) {
              {
                // Each BoosterInfo.Read may throw INVALID_DATA, which aborts this Read with
                // Boosters partly filled.
                Boosters = new List<BoosterInfo>();
                TList _list16 = iprot.ReadListBegin();
                for( int _i17 = 0; _i17 < _list16.Count; ++_i17)
                {
                  BoosterInfo _elem18 = new BoosterInfo();
                  _elem18.Read(iprot);
                  Boosters.Add(_elem18);
                }
                iprot.ReadListEnd();
              }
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
      // Checks run in ID order, so the first missing required field raises INVALID_DATA; fields
      // already read stay assigned.
      if (!isset_model)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_paintId)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_upgrades)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_dragTimes)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_rating)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    /// <summary>
    /// Emits fields in ID order and ends with a field stop, reusing one TField for every header.
    /// Upgrades.Write and DragTimes.Count are called unconditionally.
    /// </summary>
    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("Car");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "model";
      field.Type = TType.String;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(Model);
      oprot.WriteFieldEnd();
      field.Name = "paintId";
      field.Type = TType.I32;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(PaintId);
      oprot.WriteFieldEnd();
      field.Name = "upgrades";
      field.Type = TType.Struct;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      Upgrades.Write(oprot);
      oprot.WriteFieldEnd();
      field.Name = "dragTimes";
      field.Type = TType.List;
      field.ID = 4;
      oprot.WriteFieldBegin(field);
      {
        // The header declares Struct elements and the element count before any element, so
        // DragTimes must not change while it is being written.
        oprot.WriteListBegin(new TList(TType.Struct, DragTimes.Count));
        foreach (DragTime _iter15 in DragTimes)
        {
          _iter15.Write(oprot);
        }
        oprot.WriteListEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "rating";
      field.Type = TType.Double;
      field.ID = 5;
      oprot.WriteFieldBegin(field);
      oprot.WriteDouble(Rating);
      oprot.WriteFieldEnd();
      // Both the flag and a non-null value are needed; a property set to null is flagged but
      // skipped, so it reads back as absent.
      if (CustomPaint != null && __isset.customPaint) {
        field.Name = "customPaint";
        field.Type = TType.Struct;
        field.ID = 6;
        oprot.WriteFieldBegin(field);
        CustomPaint.Write(oprot);
        oprot.WriteFieldEnd();
      }
      if (CustomWheelPaint != null && __isset.customWheelPaint) {
        field.Name = "customWheelPaint";
        field.Type = TType.Struct;
        field.ID = 7;
        oprot.WriteFieldBegin(field);
        CustomWheelPaint.Write(oprot);
        oprot.WriteFieldEnd();
      }
      if (CustomPresetInfo != null && __isset.customPresetInfo) {
        field.Name = "customPresetInfo";
        field.Type = TType.Struct;
        field.ID = 8;
        oprot.WriteFieldBegin(field);
        CustomPresetInfo.Write(oprot);
        oprot.WriteFieldEnd();
      }
      if (CustomDecals != null && __isset.customDecals) {
        field.Name = "customDecals";
        field.Type = TType.Struct;
        field.ID = 9;
        oprot.WriteFieldBegin(field);
        CustomDecals.Write(oprot);
        oprot.WriteFieldEnd();
      }
      if (__isset.ratingQ) {
        field.Name = "ratingQ";
        field.Type = TType.Double;
        field.ID = 10;
        oprot.WriteFieldBegin(field);
        oprot.WriteDouble(RatingQ);
        oprot.WriteFieldEnd();
      }
      // Example: a car with two boosters writes a List header of Struct with count 2, followed by
      // each BoosterInfo's own Write output.
      if (Boosters != null && __isset.boosters) {
        field.Name = "boosters";
        field.Type = TType.List;
        field.ID = 11;
        oprot.WriteFieldBegin(field);
        oprot.WriteListBegin(new TList(TType.Struct, Boosters.Count));
        foreach (BoosterInfo _iter19 in Boosters)
        {
          _iter19.Write(oprot);
        }
        oprot.WriteListEnd();
        oprot.WriteFieldEnd();
      }
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    /// <summary>
    /// Optional fields appear under the same conditions as in Write. DragTimes and Boosters are
    /// passed to StringBuilder.Append as objects, so the list's own ToString is used, which for
    /// List&lt;T&gt; gives its type name rather than its elements.
    /// </summary>
    public override string ToString() {
      System.Text.StringBuilder __sb = new System.Text.StringBuilder("Car(");
      __sb.Append(", Model: ");
      __sb.Append(Model);
      __sb.Append(", PaintId: ");
      __sb.Append(PaintId);
      __sb.Append(", Upgrades: ");
      __sb.Append(Upgrades== null ? "<null>" : Upgrades.ToString());
      __sb.Append(", DragTimes: ");
      __sb.Append(DragTimes);
      __sb.Append(", Rating: ");
      __sb.Append(Rating);
      if (CustomPaint != null && __isset.customPaint) {
        __sb.Append(", CustomPaint: ");
        __sb.Append(CustomPaint== null ? "<null>" : CustomPaint.ToString());
      }
      if (CustomWheelPaint != null && __isset.customWheelPaint) {
        __sb.Append(", CustomWheelPaint: ");
        __sb.Append(CustomWheelPaint== null ? "<null>" : CustomWheelPaint.ToString());
      }
      if (CustomPresetInfo != null && __isset.customPresetInfo) {
        __sb.Append(", CustomPresetInfo: ");
        __sb.Append(CustomPresetInfo== null ? "<null>" : CustomPresetInfo.ToString());
      }
      if (CustomDecals != null && __isset.customDecals) {
        __sb.Append(", CustomDecals: ");
        __sb.Append(CustomDecals== null ? "<null>" : CustomDecals.ToString());
      }
      if (__isset.ratingQ) {
        __sb.Append(", RatingQ: ");
        __sb.Append(RatingQ);
      }
      if (Boosters != null && __isset.boosters) {
        __sb.Append(", Boosters: ");
        __sb.Append(Boosters);
      }
      __sb.Append(")");
      return __sb.ToString();
    }

  }
}
