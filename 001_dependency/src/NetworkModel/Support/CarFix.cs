/*
 * Thrift struct with two required fields, a model string and a race flag, held in plain
 * auto-properties without presence tracking. Read enforces both fields by throwing once the struct
 * is fully consumed, and Write always emits both.
 */
using System;
using System.Text;
using Thrift.Protocol;

namespace NetworkModel.Support
{
  [Serializable]
  public class CarFix : TAbstractBase, TBase
  {
    public string Model { get; set; }
    public bool Race { get; set; }

    public CarFix()
    {
    }

    /// <summary>
    /// Fills both required values so the instance can be written with no further setup.
    /// </summary>
    public CarFix(string model, bool race) : this()
    {
      this.Model = model;
      this.Race = race;
    }

    public void Read (TProtocol iprot)
    {
      // Local flags record arrival for this call only. A field with the wrong wire type is skipped
      // and not counted, so a model sent as I32, for example, leads to the exception below.
      bool isset_model = false;
      bool isset_race = false;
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
            if (field.Type == TType.String) {
              Model = iprot.ReadString();
              isset_model = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.Bool) {
              Race = iprot.ReadBool();
              isset_race = true;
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
      // These checks run after ReadStructEnd, so the stream is already past this struct when the
      // exception leaves. A SolutionAction or Solution being decoded around it aborts as well.
      if (!isset_model)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_race)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    /// <summary>
    /// No presence checks here: both fields are written every time, with their current values.
    /// </summary>
    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("CarFix");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "model";
      field.Type = TType.String;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(Model);
      oprot.WriteFieldEnd();
      field.Name = "race";
      field.Type = TType.Bool;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteBool(Race);
      oprot.WriteFieldEnd();
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("CarFix(");
      __sb.Append(", Model: ");
      __sb.Append(Model);
      __sb.Append(", Race: ");
      __sb.Append(Race);
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
