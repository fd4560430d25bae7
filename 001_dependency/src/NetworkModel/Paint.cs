/*
 * Represents a Paint value, made of four double properties A, R, G and B plus an integer Material,
 * and moves it through a Thrift protocol. All five fields are required. Read accepts them in
 * whatever order the stream delivers, and it skips unknown IDs and mismatched wire types. After
 * the struct end, Read throws INVALID_DATA if any of the five is still missing. Write always sends
 * all five in ID order and ends with the stop marker, and ToString prints them in that same order.
 */
using System;
using System.Text;
using Thrift.Protocol;

namespace NetworkModel
{
  [Serializable]
  public class Paint : TAbstractBase, TBase
  {
    /// <summary>
    /// These are fields 1 to 4, each a Thrift double. No range is checked, so any double value is
    /// read and written unchanged.
    /// </summary>
    public double A { get; set; }
    public double R { get; set; }
    public double G { get; set; }
    public double B { get; set; }
    /// <summary>
    /// Field 5 is a 32-bit integer, and no set of valid values is checked.
    /// </summary>
    public int Material { get; set; }

    /// <summary>
    /// Leaves every property at zero. There are no presence flags, so Write sends those zeros as
    /// real values.
    /// </summary>
    public Paint()
    {
    }

    public Paint(double a, double r, double g, double b, int material) : this()
    {
      this.A = a;
      this.R = r;
      this.G = g;
      this.B = b;
      this.Material = material;
    }

    public void Read (TProtocol iprot)
    {
      // The presence trackers are locals, so after Read returns the instance keeps no record of
      // which values came from the stream.
      bool isset_a = false;
      bool isset_r = false;
      bool isset_g = false;
      bool isset_b = false;
      bool isset_material = false;
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        // The stop field ends this struct's field loop. Without a stop field, the loop keeps
        // calling ReadFieldBegin.
        if (field.Type == TType.Stop) { 
          break;
        }
        switch (field.ID)
        {
          case 1:
            if (field.Type == TType.Double) {
              A = iprot.ReadDouble();
              isset_a = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.Double) {
              R = iprot.ReadDouble();
              isset_r = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.Double) {
              G = iprot.ReadDouble();
              isset_g = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.Double) {
              B = iprot.ReadDouble();
              isset_b = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 5:
            // Material must arrive as I32. A field 5 encoded as any other type, such as I64, is
            // skipped, and Read then throws because isset_material stays false.
            if (field.Type == TType.I32) {
              Material = iprot.ReadI32();
              isset_material = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          // A field with an ID outside 1 to 5 is skipped, and its value is not kept anywhere.
          default: 
            TProtocolUtil.Skip(iprot, field.Type);
            break;
        }
        iprot.ReadFieldEnd();
      }
      iprot.ReadStructEnd();
      // The checks run in ID order. If both A and Material are missing, the throw happens at A,
      // and the exception carries only the INVALID_DATA type, not the field's name.
      if (!isset_a)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_r)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_g)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_b)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_material)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("Paint");
      oprot.WriteStructBegin(struc);
      // One field descriptor is reused for every field, so Name, Type and ID must all be
      // reassigned together before each WriteFieldBegin.
      TField field = new TField();
      field.Name = "a";
      field.Type = TType.Double;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteDouble(A);
      oprot.WriteFieldEnd();
      field.Name = "r";
      field.Type = TType.Double;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteDouble(R);
      oprot.WriteFieldEnd();
      field.Name = "g";
      field.Type = TType.Double;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      oprot.WriteDouble(G);
      oprot.WriteFieldEnd();
      field.Name = "b";
      field.Type = TType.Double;
      field.ID = 4;
      oprot.WriteFieldBegin(field);
      oprot.WriteDouble(B);
      oprot.WriteFieldEnd();
      field.Name = "material";
      field.Type = TType.I32;
      field.ID = 5;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(Material);
      oprot.WriteFieldEnd();
      // Read's loop ends only on this stop marker.
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      // Every value is printed unconditionally, because all five fields are required.
      StringBuilder __sb = new StringBuilder("Paint(");
      __sb.Append(", A: ");
      __sb.Append(A);
      __sb.Append(", R: ");
      __sb.Append(R);
      __sb.Append(", G: ");
      __sb.Append(G);
      __sb.Append(", B: ");
      __sb.Append(B);
      __sb.Append(", Material: ");
      __sb.Append(Material);
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
