/*
 * Thrift struct carrying a request uid, a forced flag, a nested GoogleSave profile, a list of
 * SolutionAction entries and a message, all optional. As in the other structs, setters raise
 * per-field flags in __isset, and Read, Write and ToString decide presence from those flags.
 * Nested values are not parsed here: Read and Write hand the stream to each GoogleSave or
 * SolutionAction instance. A decoding error inside one of them, such as a CarFix missing a
 * required field, therefore aborts the whole Solution.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift.Protocol;

namespace NetworkModel.Support
{
  [Serializable]
  public class Solution : TAbstractBase, TBase
  {

    private string _requestUid;
    public string RequestUid
    {
      get
      {
        return _requestUid;
      }
      set
      {
        __isset.requestUid = true;
        this._requestUid = value;
      }
    }

    private bool _forced;
    public bool Forced
    {
      get
      {
        return _forced;
      }
      set
      {
        __isset.forced = true;
        this._forced = value;
      }
    }

    private GoogleSave _profile;
    public GoogleSave Profile
    {
      get
      {
        return _profile;
      }
      set
      {
        __isset.profile = true;
        this._profile = value;
      }
    }

    /// <summary>
    /// The flag is raised only when a list is assigned. Adding to the list afterwards does not
    /// touch it, and an assigned empty list is still written as a list of count 0.
    /// </summary>
    private List<SolutionAction> _actions;
    public List<SolutionAction> Actions
    {
      get
      {
        return _actions;
      }
      set
      {
        __isset.actions = true;
        this._actions = value;
      }
    }

    private string _message;
    public string Message
    {
      get
      {
        return _message;
      }
      set
      {
        __isset.message = true;
        this._message = value;
      }
    }


    /// <summary>
    /// Presence flags shared by Read, Write and ToString. A flag stays true even if its reference
    /// value is later set to null; Write then skips that field.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool requestUid;
      public bool forced;
      public bool profile;
      public bool actions;
      public bool message;
    }

    public Solution()
    {
    }

    /// <summary>
    /// Unknown IDs and mismatched wire types are skipped, leaving the matching flag false.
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
            if (field.Type == TType.String) {
              RequestUid = iprot.ReadString();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.Bool) {
              Forced = iprot.ReadBool();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.Struct) {
              // A fresh GoogleSave is created for each occurrence and reads its own fields from
              // the same stream.
              Profile = new GoogleSave();
              Profile.Read(iprot);
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            // Only the field's wire type is tested, not the element type in the list header; every
            // element is decoded as a SolutionAction struct.
            if (field.Type == TType.List) {
              {
                // A new list replaces any earlier one, so if field 4 occurs twice only the second
                // list survives.
                Actions = new List<SolutionAction>();
                TList _list1 = iprot.ReadListBegin();
                // The loop is bounded by the header count: a header announcing 3 elements causes
                // exactly three SolutionAction reads before ReadListEnd.
                for( int _i2 = 0; _i2 < _list1.Count; ++_i2)
                {
                  SolutionAction _elem3;
                  _elem3 = new SolutionAction();
                  _elem3.Read(iprot);
                  Actions.Add(_elem3);
                }
                iprot.ReadListEnd();
              }
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 5:
            if (field.Type == TType.String) {
              Message = iprot.ReadString();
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
    }

    /// <summary>
    /// Writes the present fields in ID order with one reused TField, then the Stop marker that ends
    /// the reader's loop.
    /// </summary>
    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("Solution");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      if (RequestUid != null && __isset.requestUid) {
        field.Name = "requestUid";
        field.Type = TType.String;
        field.ID = 1;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(RequestUid);
        oprot.WriteFieldEnd();
      }
      if (__isset.forced) {
        field.Name = "forced";
        field.Type = TType.Bool;
        field.ID = 2;
        oprot.WriteFieldBegin(field);
        oprot.WriteBool(Forced);
        oprot.WriteFieldEnd();
      }
      if (Profile != null && __isset.profile) {
        field.Name = "profile";
        field.Type = TType.Struct;
        field.ID = 3;
        oprot.WriteFieldBegin(field);
        Profile.Write(oprot);
        oprot.WriteFieldEnd();
      }
      if (Actions != null && __isset.actions) {
        field.Name = "actions";
        field.Type = TType.List;
        field.ID = 4;
        oprot.WriteFieldBegin(field);
        {
          // The header carries element type Struct and the count taken before iterating, so the
          // reader expects exactly Actions.Count entries. The list must not change while it is
          // being written.
          oprot.WriteListBegin(new TList(TType.Struct, Actions.Count));
          foreach (SolutionAction _iter4 in Actions)
          {
            _iter4.Write(oprot);
          }
          oprot.WriteListEnd();
        }
        oprot.WriteFieldEnd();
      }
      if (Message != null && __isset.message) {
        field.Name = "message";
        field.Type = TType.String;
        field.ID = 5;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(Message);
        oprot.WriteFieldEnd();
      }
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    /// <summary>
    /// Shows only the fields that Write would emit.
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("Solution(");
      if (RequestUid != null && __isset.requestUid) {
        __sb.Append(", RequestUid: ");
        __sb.Append(RequestUid);
      }
      if (__isset.forced) {
        __sb.Append(", Forced: ");
        __sb.Append(Forced);
      }
      if (Profile != null && __isset.profile) {
        __sb.Append(", Profile: ");
        __sb.Append(Profile== null ? "<null>" : Profile.ToString());
      }
      if (Actions != null && __isset.actions) {
        __sb.Append(", Actions: ");
        __sb.Append(Actions);
      }
      if (Message != null && __isset.message) {
        __sb.Append(", Message: ");
        __sb.Append(Message);
      }
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
