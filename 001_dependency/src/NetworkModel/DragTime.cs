/*
 * Wraps a single required list of doubles and moves it through a Thrift protocol stream. Read
 * rebuilds the list in wire order from the count in the list header. It throws if field 1 is
 * absent or arrives with another wire type. Write emits the list header with its count, followed
 * by each value.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift.Protocol;

namespace NetworkModel
{
  [Serializable]
  public class DragTime : TAbstractBase, TBase
  {
    public List<double> TypeTime { get; set; }

    public DragTime()
    {
    }

    public DragTime(List<double> typeTime) : this()
    {
      this.TypeTime = typeTime;
    }

    public void Read (TProtocol iprot)
    {
      bool isset_typeTime = false;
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
                // A new list replaces any earlier one, so a repeated field 1 leaves only the last
                // list's values. An empty list on the wire yields an empty, non-null list that
                // still counts as present.
                TypeTime = new List<double>();
                TList _list1 = iprot.ReadListBegin();
                for( int _i2 = 0; _i2 < _list1.Count; ++_i2)
                {
                  double _elem3;
                  _elem3 = iprot.ReadDouble();
                  TypeTime.Add(_elem3);
                }
                iprot.ReadListEnd();
              }
              isset_typeTime = true;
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
      if (!isset_typeTime)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("DragTime");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "typeTime";
      field.Type = TType.List;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      {
        // The element type and count go first so the reader knows how many doubles follow.
        oprot.WriteListBegin(new TList(TType.Double, TypeTime.Count));
        foreach (double _iter4 in TypeTime)
        {
          oprot.WriteDouble(_iter4);
        }
        oprot.WriteListEnd();
      }
      oprot.WriteFieldEnd();
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("DragTime(");
      __sb.Append(", TypeTime: ");
      __sb.Append(TypeTime);
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
