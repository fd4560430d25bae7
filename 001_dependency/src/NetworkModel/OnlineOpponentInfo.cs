/*
 * Carries an opponent's name, car struct, avatar URL and an extra string across a Thrift protocol,
 * all four required. Read fills them by field ID, passing the car struct to Car.Read. After the
 * struct end, it throws INVALID_DATA if any of the four is absent. Write emits all four
 * unconditionally.
 */
using System;
using System.Text;
using Thrift.Protocol;

namespace NetworkModel
{
  [Serializable]
  public class OnlineOpponentInfo : TAbstractBase, TBase
  {
    public string PlayerName { get; set; }
    /// <summary>
    /// Required like the strings. Write calls CarInfo.Write directly, so a null CarInfo throws a
    /// NullReferenceException during writing.
    /// </summary>
    public Car CarInfo { get; set; }
    public string AvatarUrl { get; set; }
    public string Extra { get; set; }

    /// <summary>
    /// Leaves all four fields null; Write needs CarInfo assigned first.
    /// </summary>
    public OnlineOpponentInfo()
    {
    }

    /// <summary>
    /// Sets every required field in one step.
    /// </summary>
    public OnlineOpponentInfo(string playerName, Car carInfo, string avatarUrl, string extra) : this()
    {
      this.PlayerName = playerName;
      this.CarInfo = carInfo;
      this.AvatarUrl = avatarUrl;
      this.Extra = extra;
    }

    public void Read (TProtocol iprot)
    {
      // One local flag per required field, checked only after the whole struct has been read.
      bool isset_playerName = false;
      bool isset_carInfo = false;
      bool isset_avatarUrl = false;
      bool isset_extra = false;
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
              PlayerName = iprot.ReadString();
              isset_playerName = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            // A car sent with any type other than a struct is skipped and leaves isset_carInfo
            // false, so Read fails.
            if (field.Type == TType.Struct) {
              CarInfo = new Car();
              CarInfo.Read(iprot);
              // Set only after the nested Read returns. If that Read throws, the exception
              // propagates and no required check is reached.
              isset_carInfo = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.String) {
              AvatarUrl = iprot.ReadString();
              isset_avatarUrl = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.String) {
              Extra = iprot.ReadString();
              isset_extra = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          // Unknown IDs are skipped, so extra fields from a sender do not cause failure.
          default: 
            TProtocolUtil.Skip(iprot, field.Type);
            break;
        }
        iprot.ReadFieldEnd();
      }
      iprot.ReadStructEnd();
      if (!isset_playerName)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_carInfo)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_avatarUrl)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_extra)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("OnlineOpponentInfo");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "playerName";
      field.Type = TType.String;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(PlayerName);
      oprot.WriteFieldEnd();
      field.Name = "carInfo";
      field.Type = TType.Struct;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      CarInfo.Write(oprot);
      oprot.WriteFieldEnd();
      field.Name = "avatarUrl";
      field.Type = TType.String;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(AvatarUrl);
      oprot.WriteFieldEnd();
      field.Name = "extra";
      field.Type = TType.String;
      field.ID = 4;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(Extra);
      oprot.WriteFieldEnd();
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("OnlineOpponentInfo(");
      __sb.Append(", PlayerName: ");
      __sb.Append(PlayerName);
      __sb.Append(", CarInfo: ");
      // Unlike the strings, the car is printed through its own ToString, with "<null>" shown when
      // it is absent.
      __sb.Append(CarInfo== null ? "<null>" : CarInfo.ToString());
      __sb.Append(", AvatarUrl: ");
      __sb.Append(AvatarUrl);
      __sb.Append(", Extra: ");
      __sb.Append(Extra);
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
