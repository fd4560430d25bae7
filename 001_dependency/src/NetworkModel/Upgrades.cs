/*
 * Aggregates seven required lists of UpgradeCard (field IDs 1 to 7) and three optional booleans
 * (IDs 8 to 10) into one Thrift struct. Read rebuilds each list by taking the count from the list
 * header and calling UpgradeCard.Read once per element, then throws INVALID_DATA if any of the
 * seven lists never arrived. The booleans go through property setters that record their presence
 * in __isset. Write mirrors this: every list is written with its count and each element's own
 * Write, while a boolean is sent only if its presence flag is set.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift.Protocol;

namespace NetworkModel
{
  [Serializable]
  public class Upgrades : TAbstractBase, TBase
  {
    /// <summary>
    /// These lists are required on the wire, and Write reads Count from each of the seven, so all
    /// must be assigned before Write, for example through the seven-argument constructor.
    /// </summary>
    public List<UpgradeCard> Engine { get; set; }
    public List<UpgradeCard> Induction { get; set; }
    public List<UpgradeCard> Intake { get; set; }
    public List<UpgradeCard> Drivetrain { get; set; }
    public List<UpgradeCard> Tires { get; set; }
    public List<UpgradeCard> Weight { get; set; }
    public List<UpgradeCard> Nitro { get; set; }

    /// <summary>
    /// This is the backing field behind a setter that also marks presence; assigning _turboCharged
    /// directly would change the value without making Write send it.
    /// </summary>
    private bool _turboCharged;
    public bool TurboCharged
    {
      get
      {
        return _turboCharged;
      }
      set
      {
        __isset.turboCharged = true;
        this._turboCharged = value;
      }
    }

    /// <summary>
    /// Field 9 follows the same presence-marking setter pattern, and its flag is what Write and
    /// ToString consult.
    /// </summary>
    private bool _nitroSystem;
    public bool NitroSystem
    {
      get
      {
        return _nitroSystem;
      }
      set
      {
        __isset.nitroSystem = true;
        this._nitroSystem = value;
      }
    }

    private bool _raceMod;
    public bool RaceMod
    {
      get
      {
        return _raceMod;
      }
      set
      {
        __isset.raceMod = true;
        this._raceMod = value;
      }
    }


    /// <summary>
    /// These are presence flags for the three booleans only; the lists need no entry because Read
    /// checks their presence with locals and Write always sends them.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool turboCharged;
      public bool nitroSystem;
      public bool raceMod;
    }

    public Upgrades()
    {
    }

    /// <summary>
    /// This constructor sets only the seven lists, so the booleans stay absent and Write omits
    /// fields 8 to 10 for an object built here.
    /// </summary>
    public Upgrades(List<UpgradeCard> engine, List<UpgradeCard> induction, List<UpgradeCard> intake, List<UpgradeCard> drivetrain, List<UpgradeCard> tires, List<UpgradeCard> weight, List<UpgradeCard> nitro) : this()
    {
      this.Engine = engine;
      this.Induction = induction;
      this.Intake = intake;
      this.Drivetrain = drivetrain;
      this.Tires = tires;
      this.Weight = weight;
      this.Nitro = nitro;
    }

    /// <summary>
    /// Read fills this instance in place and never clears __isset or earlier values first, so a
    /// reused instance keeps booleans from a previous read when the new data lacks them.
    /// </summary>
    public void Read (TProtocol iprot)
    {
      // Presence of the required lists lives in locals scoped to this call; an empty list still
      // counts as present, because the flag is set after the loop rather than per element.
      bool isset_engine = false;
      bool isset_induction = false;
      bool isset_intake = false;
      bool isset_drivetrain = false;
      bool isset_tires = false;
      bool isset_weight = false;
      bool isset_nitro = false;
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
            if (field.Type == TType.List) {
              {
                // A fresh list is created for each occurrence, so if ID 1 appears twice, the later
                // list replaces the earlier one instead of appending to it.
                Engine = new List<UpgradeCard>();
                // The header's Count drives the loop: for a count of 3, the loop calls
                // UpgradeCard.Read three times, and each call consumes exactly one nested struct
                // from the stream.
                TList _list1 = iprot.ReadListBegin();
                for( int _i2 = 0; _i2 < _list1.Count; ++_i2)
                {
                  UpgradeCard _elem3;
                  _elem3 = new UpgradeCard();
                  // Any exception from an element, such as a card missing Grade, propagates out of
                  // Read and leaves Engine partly filled.
                  _elem3.Read(iprot);
                  Engine.Add(_elem3);
                }
                // ReadListEnd must follow the last element and come before ReadFieldEnd, matching
                // the nesting the writer used.
                iprot.ReadListEnd();
              }
              // The flag is set only after the whole list has parsed; a type mismatch for ID 1
              // takes the skip branch and leaves it false.
              isset_engine = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.List) {
              {
                // Field 2 follows the same pattern as Engine; the numbered locals only keep each
                // case's names distinct.
                Induction = new List<UpgradeCard>();
                TList _list4 = iprot.ReadListBegin();
                for( int _i5 = 0; _i5 < _list4.Count; ++_i5)
                {
                  UpgradeCard _elem6;
                  _elem6 = new UpgradeCard();
                  _elem6.Read(iprot);
                  Induction.Add(_elem6);
                }
                iprot.ReadListEnd();
              }
              isset_induction = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.List) {
              {
                Intake = new List<UpgradeCard>();
                TList _list7 = iprot.ReadListBegin();
                for( int _i8 = 0; _i8 < _list7.Count; ++_i8)
                {
                  UpgradeCard _elem9;
                  _elem9 = new UpgradeCard();
                  _elem9.Read(iprot);
                  Intake.Add(_elem9);
                }
                iprot.ReadListEnd();
              }
              isset_intake = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.List) {
              {
                Drivetrain = new List<UpgradeCard>();
                TList _list10 = iprot.ReadListBegin();
                for( int _i11 = 0; _i11 < _list10.Count; ++_i11)
                {
                  UpgradeCard _elem12;
                  _elem12 = new UpgradeCard();
                  _elem12.Read(iprot);
                  Drivetrain.Add(_elem12);
                }
                iprot.ReadListEnd();
              }
              isset_drivetrain = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 5:
            if (field.Type == TType.List) {
              {
                Tires = new List<UpgradeCard>();
                TList _list13 = iprot.ReadListBegin();
                for( int _i14 = 0; _i14 < _list13.Count; ++_i14)
                {
                  UpgradeCard _elem15;
                  _elem15 = new UpgradeCard();
                  _elem15.Read(iprot);
                  Tires.Add(_elem15);
                }
                iprot.ReadListEnd();
              }
              isset_tires = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 6:
            if (field.Type == TType.List) {
              {
                Weight = new List<UpgradeCard>();
                TList _list16 = iprot.ReadListBegin();
                for( int _i17 = 0; _i17 < _list16.Count; ++_i17)
                {
                  UpgradeCard _elem18;
                  _elem18 = new UpgradeCard();
                  _elem18.Read(iprot);
                  Weight.Add(_elem18);
                }
                iprot.ReadListEnd();
              }
              isset_weight = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 7:
            if (field.Type == TType.List) {
              {
                Nitro = new List<UpgradeCard>();
                TList _list19 = iprot.ReadListBegin();
                for( int _i20 = 0; _i20 < _list19.Count; ++_i20)
                {
                  UpgradeCard _elem21;
                  _elem21 = new UpgradeCard();
                  _elem21.Read(iprot);
                  Nitro.Add(_elem21);
                }
                iprot.ReadListEnd();
              }
              isset_nitro = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 8:
            // The value goes through the setter, so a received boolean becomes present and Write
            // will send it again; a field 8 with another type is skipped and stays absent.
            if (field.Type == TType.Bool) {
              TurboCharged = iprot.ReadBool();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 9:
            if (field.Type == TType.Bool) {
              NitroSystem = iprot.ReadBool();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 10:
            if (field.Type == TType.Bool) {
              RaceMod = iprot.ReadBool();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          // IDs beyond 10 and any other unrecognized fields are skipped whole, so senders with
          // extra fields stay readable.
          default: 
            TProtocolUtil.Skip(iprot, field.Type);
            break;
        }
        iprot.ReadFieldEnd();
      }
      iprot.ReadStructEnd();
      // The checks run in ID order after the struct is fully consumed, and the first missing list
      // throws; for example, data with lists 1 to 6 but no list 7 fails at the last check.
      if (!isset_engine)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_induction)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_intake)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_drivetrain)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_tires)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_weight)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_nitro)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    /// <summary>
    /// Fields go out in ID order 1 to 10 using one reused TField, whose name, type and ID are
    /// overwritten before each WriteFieldBegin.
    /// </summary>
    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("Upgrades");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "engine";
      field.Type = TType.List;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      {
        // The list header declares Struct elements and the current Count, which the reader's loop
        // relies on to know how many cards follow.
        oprot.WriteListBegin(new TList(TType.Struct, Engine.Count));
        foreach (UpgradeCard _iter22 in Engine)
        {
          // Each card writes its own complete struct, including its required Category and Grade.
          _iter22.Write(oprot);
        }
        oprot.WriteListEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "induction";
      field.Type = TType.List;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteListBegin(new TList(TType.Struct, Induction.Count));
        foreach (UpgradeCard _iter23 in Induction)
        {
          _iter23.Write(oprot);
        }
        oprot.WriteListEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "intake";
      field.Type = TType.List;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteListBegin(new TList(TType.Struct, Intake.Count));
        foreach (UpgradeCard _iter24 in Intake)
        {
          _iter24.Write(oprot);
        }
        oprot.WriteListEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "drivetrain";
      field.Type = TType.List;
      field.ID = 4;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteListBegin(new TList(TType.Struct, Drivetrain.Count));
        foreach (UpgradeCard _iter25 in Drivetrain)
        {
          _iter25.Write(oprot);
        }
        oprot.WriteListEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "tires";
      field.Type = TType.List;
      field.ID = 5;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteListBegin(new TList(TType.Struct, Tires.Count));
        foreach (UpgradeCard _iter26 in Tires)
        {
          _iter26.Write(oprot);
        }
        oprot.WriteListEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "weight";
      field.Type = TType.List;
      field.ID = 6;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteListBegin(new TList(TType.Struct, Weight.Count));
        foreach (UpgradeCard _iter27 in Weight)
        {
          _iter27.Write(oprot);
        }
        oprot.WriteListEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "nitro";
      field.Type = TType.List;
      field.ID = 7;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteListBegin(new TList(TType.Struct, Nitro.Count));
        foreach (UpgradeCard _iter28 in Nitro)
        {
          _iter28.Write(oprot);
        }
        oprot.WriteListEnd();
      }
      oprot.WriteFieldEnd();
      // The optional booleans are written only when flagged, so a false that was explicitly set is
      // sent, while a false that was never set is omitted.
      if (__isset.turboCharged) {
        field.Name = "turboCharged";
        field.Type = TType.Bool;
        field.ID = 8;
        oprot.WriteFieldBegin(field);
        oprot.WriteBool(TurboCharged);
        oprot.WriteFieldEnd();
      }
      if (__isset.nitroSystem) {
        field.Name = "nitroSystem";
        field.Type = TType.Bool;
        field.ID = 9;
        oprot.WriteFieldBegin(field);
        oprot.WriteBool(NitroSystem);
        oprot.WriteFieldEnd();
      }
      if (__isset.raceMod) {
        field.Name = "raceMod";
        field.Type = TType.Bool;
        field.ID = 10;
        oprot.WriteFieldBegin(field);
        oprot.WriteBool(RaceMod);
        oprot.WriteFieldEnd();
      }
      // The stop marker closes the field list; Read's loop ends on it before checking for the
      // required lists.
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    /// <summary>
    /// The lists are appended through StringBuilder.Append(object), which calls
    /// List&lt;T&gt;.ToString and shows the type name rather than the cards; a null list adds
    /// nothing.
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("Upgrades(");
      __sb.Append(", Engine: ");
      __sb.Append(Engine);
      __sb.Append(", Induction: ");
      __sb.Append(Induction);
      __sb.Append(", Intake: ");
      __sb.Append(Intake);
      __sb.Append(", Drivetrain: ");
      __sb.Append(Drivetrain);
      __sb.Append(", Tires: ");
      __sb.Append(Tires);
      __sb.Append(", Weight: ");
      __sb.Append(Weight);
      __sb.Append(", Nitro: ");
      __sb.Append(Nitro);
      if (__isset.turboCharged) {
        __sb.Append(", TurboCharged: ");
        __sb.Append(TurboCharged);
      }
      if (__isset.nitroSystem) {
        __sb.Append(", NitroSystem: ");
        __sb.Append(NitroSystem);
      }
      if (__isset.raceMod) {
        __sb.Append(", RaceMod: ");
        __sb.Append(RaceMod);
      }
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
