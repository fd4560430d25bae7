/*
 * Thrift struct for one entry of a Solution's action list: a nested CarFix, a string, a nested
 * UpgradeFix, two 32-bit deltas and a boolean, all optional. Nothing here limits how many are
 * present at once, so any combination can be set, encoded and decoded. Setters raise flags in
 * __isset, and Read assigns through them. Write and ToString emit only flagged fields, and
 * reference fields must also be non-null.
 */
using System;
using System.Text;
using Thrift.Protocol;

namespace NetworkModel.Support
{
  [Serializable]
  public class SolutionAction : TAbstractBase, TBase
  {

    /// <summary>
    /// Decoding this nested CarFix throws TProtocolException when its model or race is missing.
    /// That ends this Read and the enclosing list read.
    /// </summary>
    private CarFix _addCar;
    public CarFix AddCar
    {
      get
      {
        return _addCar;
      }
      set
      {
        __isset.addCar = true;
        this._addCar = value;
      }
    }

    private string _delCar;
    public string DelCar
    {
      get
      {
        return _delCar;
      }
      set
      {
        __isset.delCar = true;
        this._delCar = value;
      }
    }

    private UpgradeFix _upgrade;
    public UpgradeFix Upgrade
    {
      get
      {
        return _upgrade;
      }
      set
      {
        __isset.upgrade = true;
        this._upgrade = value;
      }
    }

    /// <summary>
    /// Held as a 32-bit signed value and written with WriteI32; an explicit 0 or a negative delta
    /// still counts as present once assigned.
    /// </summary>
    private int _premiumDelta;
    public int PremiumDelta
    {
      get
      {
        return _premiumDelta;
      }
      set
      {
        __isset.premiumDelta = true;
        this._premiumDelta = value;
      }
    }

    private int _commonDelta;
    public int CommonDelta
    {
      get
      {
        return _commonDelta;
      }
      set
      {
        __isset.commonDelta = true;
        this._commonDelta = value;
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
    /// Flags are only ever raised here, never cleared, so an assigned zero delta or a false ILocked
    /// is still written.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool addCar;
      public bool delCar;
      public bool upgrade;
      public bool premiumDelta;
      public bool commonDelta;
      public bool iLocked;
    }

    public SolutionAction()
    {
    }

    /// <summary>
    /// Reads until Stop; a later duplicate of an ID overwrites the earlier value.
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
            if (field.Type == TType.Struct) {
              // A fresh CarFix is created for each occurrence and reads from the same stream,
              // replacing any earlier one.
              AddCar = new CarFix();
              AddCar.Read(iprot);
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.String) {
              DelCar = iprot.ReadString();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.Struct) {
              Upgrade = new UpgradeFix();
              Upgrade.Read(iprot);
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            // Only the I32 wire type is accepted. A delta sent as I64 is skipped and its flag
            // stays false, so Write would later omit it.
            if (field.Type == TType.I32) {
              PremiumDelta = iprot.ReadI32();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 5:
            if (field.Type == TType.I32) {
              CommonDelta = iprot.ReadI32();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 6:
            if (field.Type == TType.Bool) {
              ILocked = iprot.ReadBool();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          // Unknown IDs are skipped, so fields added by a newer peer do not break decoding.
          default: 
            TProtocolUtil.Skip(iprot, field.Type);
            break;
        }
        iprot.ReadFieldEnd();
      }
      iprot.ReadStructEnd();
    }

    /// <summary>
    /// Emits flagged fields in ID order, reusing one TField, then the Stop marker that ends the
    /// reader's loop.
    /// </summary>
    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("SolutionAction");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      // Both the flag and a non-null value are needed; an AddCar assigned null is flagged yet
      // omitted.
      if (AddCar != null && __isset.addCar) {
        field.Name = "addCar";
        field.Type = TType.Struct;
        field.ID = 1;
        oprot.WriteFieldBegin(field);
        AddCar.Write(oprot);
        oprot.WriteFieldEnd();
      }
      if (DelCar != null && __isset.delCar) {
        field.Name = "delCar";
        field.Type = TType.String;
        field.ID = 2;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(DelCar);
        oprot.WriteFieldEnd();
      }
      if (Upgrade != null && __isset.upgrade) {
        field.Name = "upgrade";
        field.Type = TType.Struct;
        field.ID = 3;
        oprot.WriteFieldBegin(field);
        Upgrade.Write(oprot);
        oprot.WriteFieldEnd();
      }
      // Value fields depend on the flag alone, since they have no null state.
      if (__isset.premiumDelta) {
        field.Name = "premiumDelta";
        field.Type = TType.I32;
        field.ID = 4;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(PremiumDelta);
        oprot.WriteFieldEnd();
      }
      if (__isset.commonDelta) {
        field.Name = "commonDelta";
        field.Type = TType.I32;
        field.ID = 5;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(CommonDelta);
        oprot.WriteFieldEnd();
      }
      if (__isset.iLocked) {
        field.Name = "iLocked";
        field.Type = TType.Bool;
        field.ID = 6;
        oprot.WriteFieldBegin(field);
        oprot.WriteBool(ILocked);
        oprot.WriteFieldEnd();
      }
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    /// <summary>
    /// Lists only the fields that Write would emit, applying the same tests.
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("SolutionAction(");
      if (AddCar != null && __isset.addCar) {
        __sb.Append(", AddCar: ");
        __sb.Append(AddCar== null ? "<null>" : AddCar.ToString());
      }
      if (DelCar != null && __isset.delCar) {
        __sb.Append(", DelCar: ");
        __sb.Append(DelCar);
      }
      if (Upgrade != null && __isset.upgrade) {
        __sb.Append(", Upgrade: ");
        __sb.Append(Upgrade== null ? "<null>" : Upgrade.ToString());
      }
      if (__isset.premiumDelta) {
        __sb.Append(", PremiumDelta: ");
        __sb.Append(PremiumDelta);
      }
      if (__isset.commonDelta) {
        __sb.Append(", CommonDelta: ");
        __sb.Append(CommonDelta);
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
