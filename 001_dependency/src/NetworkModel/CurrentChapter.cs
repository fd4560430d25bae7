/*
 * Carries a chapter index, an integer list ModeProgress and an optional maximum chapter as a
 * Thrift struct, read from and written to a TProtocol, and nested as field 11 of CareerData.
 * Chapter and ModeProgress are required; MaxChapter travels only when its __isset flag has been
 * raised by its setter.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Transport;

namespace NetworkModel
{
  [Serializable]
  public class CurrentChapter : TAbstractBase, TBase
  {
    /// <summary>
    /// Required field 1 with no flag; always written, as 0 if never assigned.
    /// </summary>
    public int Chapter { get; set; }

    /// <summary>
    /// Required field 2; Write reads ModeProgress.Count, so it must be non-null before Write.
    /// </summary>
    public List<int> ModeProgress { get; set; }

    /// <summary>
    /// The only optional field; its setter raises __isset.maxChapter.
    /// </summary>
    private int _maxChapter;
    public int MaxChapter
    {
      get
      {
        return _maxChapter;
      }
      set
      {
        __isset.maxChapter = true;
        this._maxChapter = value;
      }
    }


    /// <summary>
    /// Holds the single optional flag; the default constructor leaves it false.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool maxChapter;
    }

    public CurrentChapter()
    {
    }

    public CurrentChapter(int chapter, List<int> modeProgress) : this()
    {
      this.Chapter = chapter;
      this.ModeProgress = modeProgress;
    }

    /// <summary>
    /// Reads until Stop, skipping mismatched types and unknown IDs, then throws INVALID_DATA if
    /// field 1 or field 2 was not read with its expected type.
    /// </summary>
    public void Read (TProtocol iprot)
    {
      bool isset_chapter = false;
      bool isset_modeProgress = false;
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
            if (field.Type == TType.I32) {
              Chapter = iprot.ReadI32();
              isset_chapter = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.List) {
              {
                // A new list replaces any previous one, so a repeated field 2 keeps only its last
                // occurrence.
                ModeProgress = new List<int>();
                TList _list0 = iprot.ReadListBegin();
                for( int _i1 = 0; _i1 < _list0.Count; ++_i1)
                {
                  int _elem2;
                  _elem2 = iprot.ReadI32();
                  ModeProgress.Add(_elem2);
                }
                iprot.ReadListEnd();
              }
              isset_modeProgress = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.I32) {
              MaxChapter = iprot.ReadI32();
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
      if (!isset_chapter)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_modeProgress)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    /// <summary>
    /// Writes Chapter and ModeProgress unconditionally, then MaxChapter if flagged, then Stop. For
    /// example, new CurrentChapter(2, list) with no MaxChapter writes fields 1 and 2 only.
    /// </summary>
    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("CurrentChapter");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "chapter";
      field.Type = TType.I32;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(Chapter);
      oprot.WriteFieldEnd();
      field.Name = "modeProgress";
      field.Type = TType.List;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteListBegin(new TList(TType.I32, ModeProgress.Count));
        foreach (int _iter3 in ModeProgress)
        {
          oprot.WriteI32(_iter3);
        }
        oprot.WriteListEnd();
      }
      oprot.WriteFieldEnd();
      if  (__isset.maxChapter) {
        field.Name = "maxChapter";
        field.Type = TType.I32;
        field.ID = 3;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(MaxChapter);
        oprot.WriteFieldEnd();
      }
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    /// <summary>
    /// Shows both required fields, and MaxChapter only when flagged.
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("CurrentChapter(");
      __sb.Append(", Chapter: ");
      __sb.Append(Chapter);
      __sb.Append(", ModeProgress: ");
      __sb.Append(ModeProgress);
      if  (__isset.maxChapter) {
        __sb.Append(", MaxChapter: ");
        __sb.Append(MaxChapter);
      }
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
