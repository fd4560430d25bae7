/*
 * Carries a championship result keyed by a binary ChampID as a Thrift struct, moved to and from a
 * TProtocol by Read and Write, with ToString listing the same fields Write emits. ChampID is the
 * only required field. The seven others (crate counts, map-screen and announce flags, the announce
 * day and two integer lists) are optional and go on the wire only when their __isset flag is
 * raised. Unlike CareerData, the parameterless constructor presets nothing, so a fresh instance
 * writes ChampID alone until properties are assigned.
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
  public class ChampionshipResultInfo : TAbstractBase, TBase
  {
    /// <summary>
    /// Required field 1, carried as binary under the String wire type. It has no __isset flag, and
    /// Write sends it whether or not it was ever assigned.
    /// </summary>
    public byte[] ChampID { get; set; }

    /// <summary>
    /// Optional I32 field 2; the setter raises its flag, so assigning 0 still makes Write emit the
    /// field.
    /// </summary>
    private int _ironCrates;
    /// <summary>
    /// количество сундуков всего ,полученных
    /// </summary>
    public int IronCrates
    {
      get
      {
        return _ironCrates;
      }
      set
      {
        __isset.ironCrates = true;
        this._ironCrates = value;
      }
    }

    private int _platinumCrates;
    public int PlatinumCrates
    {
      get
      {
        return _platinumCrates;
      }
      set
      {
        __isset.platinumCrates = true;
        this._platinumCrates = value;
      }
    }

    /// <summary>
    /// Optional Bool field 4; once flagged it is written even when false.
    /// </summary>
    private bool _needToShowOnMapScreen;
    /// <summary>
    /// этот признак плюсанут тогда, когда игрок дойдет до бандита первого и вообще будет нужно отобразить первые таймеры и бокс серебрянный
    /// </summary>
    public bool NeedToShowOnMapScreen
    {
      get
      {
        return _needToShowOnMapScreen;
      }
      set
      {
        __isset.needToShowOnMapScreen = true;
        this._needToShowOnMapScreen = value;
      }
    }

    /// <summary>
    /// Optional field 5, a list of I32 values; Read replaces any existing list with a new one built
    /// from the wire.
    /// </summary>
    private List<int> _rankInPercentList;
    /// <summary>
    /// информация о ранге
    /// </summary>
    public List<int> RankInPercentList
    {
      get
      {
        return _rankInPercentList;
      }
      set
      {
        __isset.rankInPercentList = true;
        this._rankInPercentList = value;
      }
    }

    private int _currentAnnounceDay;
    /// <summary>
    /// анонс перед чемпионатом видео
    /// </summary>
    public int CurrentAnnounceDay
    {
      get
      {
        return _currentAnnounceDay;
      }
      set
      {
        __isset.currentAnnounceDay = true;
        this._currentAnnounceDay = value;
      }
    }

    private bool _isShowedAnnounceBeforeChampionship;
    public bool IsShowedAnnounceBeforeChampionship
    {
      get
      {
        return _isShowedAnnounceBeforeChampionship;
      }
      set
      {
        __isset.isShowedAnnounceBeforeChampionship = true;
        this._isShowedAnnounceBeforeChampionship = value;
      }
    }

    /// <summary>
    /// Optional field 8, an I32 list handled like RankInPercentList: replaced on read, written only
    /// when non-null and flagged.
    /// </summary>
    private List<int> _receivedSilverParts;
    public List<int> ReceivedSilverParts
    {
      get
      {
        return _receivedSilverParts;
      }
      set
      {
        __isset.receivedSilverParts = true;
        this._receivedSilverParts = value;
      }
    }


    /// <summary>
    /// Flags for the seven optional fields, raised only by the property setters. Write and ToString
    /// read them, and the parameterless constructor leaves all of them false.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool ironCrates;
      public bool platinumCrates;
      public bool needToShowOnMapScreen;
      public bool rankInPercentList;
      public bool currentAnnounceDay;
      public bool isShowedAnnounceBeforeChampionship;
      public bool receivedSilverParts;
    }

    public ChampionshipResultInfo()
    {
    }

    /// <summary>
    /// Sets the single required field; every optional field stays unflagged.
    /// </summary>
    public ChampionshipResultInfo(byte[] champID) : this()
    {
      this.ChampID = champID;
    }

    /// <summary>
    /// Reads fields until Stop and dispatches on ID; mismatched wire types and unknown IDs are
    /// skipped. Nothing is cleared first, so reading into a reused instance leaves absent optional
    /// fields with their old values and flags.
    /// </summary>
    public void Read (TProtocol iprot)
    {
      bool isset_champID = false;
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
            // Binary data uses the String wire type in Thrift, so this type test accepts ChampID
            // and ReadBinary returns the raw bytes.
            if (field.Type == TType.String) {
              ChampID = iprot.ReadBinary();
              // Set only on a type match; a field 1 of another type is skipped and leads to the
              // INVALID_DATA throw after the loop.
              isset_champID = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.I32) {
              IronCrates = iprot.ReadI32();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.I32) {
              PlatinumCrates = iprot.ReadI32();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.Bool) {
              NeedToShowOnMapScreen = iprot.ReadBool();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 5:
            if (field.Type == TType.List) {
              {
                RankInPercentList = new List<int>();
                TList _list36 = iprot.ReadListBegin();
                for( int _i37 = 0; _i37 < _list36.Count; ++_i37)
                {
                  int _elem38;
                  _elem38 = iprot.ReadI32();
                  RankInPercentList.Add(_elem38);
                }
                iprot.ReadListEnd();
              }
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 6:
            if (field.Type == TType.I32) {
              CurrentAnnounceDay = iprot.ReadI32();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 7:
            if (field.Type == TType.Bool) {
              IsShowedAnnounceBeforeChampionship = iprot.ReadBool();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 8:
            if (field.Type == TType.List) {
              {
                ReceivedSilverParts = new List<int>();
                TList _list39 = iprot.ReadListBegin();
                for( int _i40 = 0; _i40 < _list39.Count; ++_i40)
                {
                  int _elem41;
                  _elem41 = iprot.ReadI32();
                  ReceivedSilverParts.Add(_elem41);
                }
                iprot.ReadListEnd();
              }
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          // Unknown IDs are consumed with Skip, keeping the stream aligned.
          default: 
            TProtocolUtil.Skip(iprot, field.Type);
            break;
        }
        iprot.ReadFieldEnd();
      }
      iprot.ReadStructEnd();
      // Checked once the struct end has been read, so the exception comes only after all fields
      // were consumed, including optional ones already assigned.
      if (!isset_champID)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    /// <summary>
    /// Writes ChampID first, then each optional field in ID order. For example, an instance built
    /// with new ChampionshipResultInfo(id) and IronCrates = 3 writes field 1, then field 2 with
    /// value 3, and then the Stop marker.
    /// </summary>
    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("ChampionshipResultInfo");
      oprot.WriteStructBegin(struc);
      // One TField is reused, its Name, Type and ID overwritten before each WriteFieldBegin.
      TField field = new TField();
      field.Name = "champID";
      field.Type = TType.String;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteBinary(ChampID);
      oprot.WriteFieldEnd();
      // I32 and Bool fields need only their flag; the two lists at IDs 5 and 8 also need a
      // non-null value.
      if  (__isset.ironCrates) {
        field.Name = "ironCrates";
        field.Type = TType.I32;
        field.ID = 2;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(IronCrates);
        oprot.WriteFieldEnd();
      }
      if  (__isset.platinumCrates) {
        field.Name = "platinumCrates";
        field.Type = TType.I32;
        field.ID = 3;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(PlatinumCrates);
        oprot.WriteFieldEnd();
      }
      if  (__isset.needToShowOnMapScreen) {
        field.Name = "needToShowOnMapScreen";
        field.Type = TType.Bool;
        field.ID = 4;
        oprot.WriteFieldBegin(field);
        oprot.WriteBool(NeedToShowOnMapScreen);
        oprot.WriteFieldEnd();
      }
      if (RankInPercentList != null && __isset.rankInPercentList) {
        field.Name = "rankInPercentList";
        field.Type = TType.List;
        field.ID = 5;
        oprot.WriteFieldBegin(field);
        {
          // The list header declares I32 elements and the list's current count, and the elements
          // follow in list order.
          oprot.WriteListBegin(new TList(TType.I32, RankInPercentList.Count));
          foreach (int _iter42 in RankInPercentList)
          {
            oprot.WriteI32(_iter42);
          }
          oprot.WriteListEnd();
        }
        oprot.WriteFieldEnd();
      }
      if  (__isset.currentAnnounceDay) {
        field.Name = "currentAnnounceDay";
        field.Type = TType.I32;
        field.ID = 6;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(CurrentAnnounceDay);
        oprot.WriteFieldEnd();
      }
      if  (__isset.isShowedAnnounceBeforeChampionship) {
        field.Name = "isShowedAnnounceBeforeChampionship";
        field.Type = TType.Bool;
        field.ID = 7;
        oprot.WriteFieldBegin(field);
        oprot.WriteBool(IsShowedAnnounceBeforeChampionship);
        oprot.WriteFieldEnd();
      }
      if (ReceivedSilverParts != null && __isset.receivedSilverParts) {
        field.Name = "receivedSilverParts";
        field.Type = TType.List;
        field.ID = 8;
        oprot.WriteFieldBegin(field);
        {
          // Same header-then-elements layout as field 5; an empty list is still written, with a
          // count of 0, when flagged.
          oprot.WriteListBegin(new TList(TType.I32, ReceivedSilverParts.Count));
          foreach (int _iter43 in ReceivedSilverParts)
          {
            oprot.WriteI32(_iter43);
          }
          oprot.WriteListEnd();
        }
        oprot.WriteFieldEnd();
      }
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    /// <summary>
    /// Always shows ChampID, then each optional field under the same conditions Write uses.
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("ChampionshipResultInfo(");
      __sb.Append(", ChampID: ");
      __sb.Append(ChampID);
      if  (__isset.ironCrates) {
        __sb.Append(", IronCrates: ");
        __sb.Append(IronCrates);
      }
      if  (__isset.platinumCrates) {
        __sb.Append(", PlatinumCrates: ");
        __sb.Append(PlatinumCrates);
      }
      if  (__isset.needToShowOnMapScreen) {
        __sb.Append(", NeedToShowOnMapScreen: ");
        __sb.Append(NeedToShowOnMapScreen);
      }
      if (RankInPercentList != null && __isset.rankInPercentList) {
        __sb.Append(", RankInPercentList: ");
        __sb.Append(RankInPercentList);
      }
      if  (__isset.currentAnnounceDay) {
        __sb.Append(", CurrentAnnounceDay: ");
        __sb.Append(CurrentAnnounceDay);
      }
      if  (__isset.isShowedAnnounceBeforeChampionship) {
        __sb.Append(", IsShowedAnnounceBeforeChampionship: ");
        __sb.Append(IsShowedAnnounceBeforeChampionship);
      }
      if (ReceivedSilverParts != null && __isset.receivedSilverParts) {
        __sb.Append(", ReceivedSilverParts: ");
        __sb.Append(ReceivedSilverParts);
      }
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
