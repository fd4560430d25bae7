/*
 * Asks to prepare a race for one player, carrying only a PlayerId from the common protocol
 * namespace as required struct field 1 over Thrift. Read skips unknown or mistyped fields and
 * throws INVALID_DATA if no valid field 1 arrived. Write always sends it.
 */
using System;
using System.Text;
using Thrift.Protocol;
using com.cyrevex.dragracing.protocol.common;

namespace com.cyrevex.dragracing.protocol.ladder
{
	[Serializable]
	public class RacePrepareRequest : TAbstractBase, TBase
	{
		public PlayerId PlayerId { get; set; }

		public RacePrepareRequest()
		{
		}

		public RacePrepareRequest(PlayerId playerId) : this()
		{
			this.PlayerId = playerId;
		}

		public void Read (TProtocol iprot)
		{
			bool isset_playerId = false;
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
							// A new PlayerId is built for each field 1 and filled by its own Read,
							// so a repeated field keeps the last value.
							PlayerId = new PlayerId();
							PlayerId.Read(iprot);
							isset_playerId = true;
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
			if (!isset_playerId)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
		}

		public void Write(TProtocol oprot) {
			TStruct struc = new TStruct("RacePrepareRequest");
			oprot.WriteStructBegin(struc);
			TField field = new TField();
			field.Name = "playerId";
			field.Type = TType.Struct;
			field.ID = 1;
			oprot.WriteFieldBegin(field);
			// PlayerId must be assigned before Write, because its Write is called without a null
			// check.
			PlayerId.Write(oprot);
			oprot.WriteFieldEnd();
			oprot.WriteFieldStop();
			oprot.WriteStructEnd();
		}

		public override string ToString() {
			StringBuilder __sb = new StringBuilder("RacePrepareRequest(");
			__sb.Append(", PlayerId: ");
			__sb.Append(PlayerId== null ? "<null>" : PlayerId.ToString());
			__sb.Append(")");
			return __sb.ToString();
		}

	}
}
