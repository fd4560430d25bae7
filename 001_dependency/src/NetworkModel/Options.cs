/*
 * Holds four boolean settings and moves them to and from a Thrift protocol stream. Read consumes
 * fields until the stop marker and matches each one by numeric ID and wire type. It then throws if
 * any of the three required flags never arrived. Write always emits the three required fields in
 * ID order, but emits the fourth only when its presence flag is set. The VibrationEnabled setter
 * is the only code that raises that flag, and Read, Write and ToString all depend on it.
 */
using System;
using System.Text;
using Thrift.Protocol;

namespace NetworkModel
{
  [Serializable]
  public class Options : TAbstractBase, TBase
  {
    /// <summary>
    /// Fields 1 to 3 are required. Read throws if any is absent, and Write always sends all three,
    /// so an unassigned property goes out as false.
    /// </summary>
    public bool MusicEnabled { get; set; }
    public bool SoundEnabled { get; set; }
    public bool Metric { get; set; }

    private bool _vibrationEnabled;
    /// <summary>
    /// Optional field 4. Any assignment through the setter marks the field present, including an
    /// assignment of false, and Write then emits it. The getter alone cannot tell an unset value
    /// from false.
    /// </summary>
    public bool VibrationEnabled
    {
      get
      {
        return _vibrationEnabled;
      }
      set
      {
        __isset.vibrationEnabled = true;
        this._vibrationEnabled = value;
      }
    }


    /// <summary>
    /// Holds the presence flag for the optional field. The flag is false on a new instance, and
    /// nothing here clears it once set, Read included.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool vibrationEnabled;
    }

    public Options()
    {
    }

    /// <summary>
    /// Sets only the required fields. VibrationEnabled stays unflagged, so Write omits it until it
    /// is assigned.
    /// </summary>
    public Options(bool musicEnabled, bool soundEnabled, bool metric) : this()
    {
      this.MusicEnabled = musicEnabled;
      this.SoundEnabled = soundEnabled;
      this.Metric = metric;
    }

    public void Read (TProtocol iprot)
    {
      // These locals track the required fields and are checked only after the whole struct has
      // been consumed.
      bool isset_musicEnabled = false;
      bool isset_soundEnabled = false;
      bool isset_metric = false;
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
            // A field with the expected ID but a different wire type is skipped, not converted.
            // For example, a field 1 sent as I32 leaves isset_musicEnabled false, and Read throws
            // at the end.
            if (field.Type == TType.Bool) {
              MusicEnabled = iprot.ReadBool();
              isset_musicEnabled = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.Bool) {
              SoundEnabled = iprot.ReadBool();
              isset_soundEnabled = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.Bool) {
              Metric = iprot.ReadBool();
              isset_metric = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.Bool) {
              // Assigns through the setter, which raises __isset.vibrationEnabled, so writing this
              // instance again keeps field 4.
              VibrationEnabled = iprot.ReadBool();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          // Fields with IDs this class does not handle are skipped and their values dropped.
          default: 
            TProtocolUtil.Skip(iprot, field.Type);
            break;
        }
        iprot.ReadFieldEnd();
      }
      iprot.ReadStructEnd();
      // These checks run after ReadStructEnd, so the struct is fully consumed before any
      // exception. Properties already read stay assigned.
      if (!isset_musicEnabled)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_soundEnabled)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_metric)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("Options");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "musicEnabled";
      field.Type = TType.Bool;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteBool(MusicEnabled);
      oprot.WriteFieldEnd();
      field.Name = "soundEnabled";
      field.Type = TType.Bool;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteBool(SoundEnabled);
      oprot.WriteFieldEnd();
      field.Name = "metric";
      field.Type = TType.Bool;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      oprot.WriteBool(Metric);
      oprot.WriteFieldEnd();
      // Field 4 is written only when flagged. A reader of that output then leaves its own flag
      // false.
      if (__isset.vibrationEnabled) {
        field.Name = "vibrationEnabled";
        field.Type = TType.Bool;
        field.ID = 4;
        oprot.WriteFieldBegin(field);
        oprot.WriteBool(VibrationEnabled);
        oprot.WriteFieldEnd();
      }
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("Options(");
      __sb.Append(", MusicEnabled: ");
      __sb.Append(MusicEnabled);
      __sb.Append(", SoundEnabled: ");
      __sb.Append(SoundEnabled);
      __sb.Append(", Metric: ");
      __sb.Append(Metric);
      // Follows the same condition as Write, so the text shows the optional value only when it
      // would be sent.
      if (__isset.vibrationEnabled) {
        __sb.Append(", VibrationEnabled: ");
        __sb.Append(VibrationEnabled);
      }
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
