/*
 * Describes a request to buy extra attempts for a player and serialises it over Thrift. It pairs a
 * PlayerId from the common protocol namespace with an int count. Read accepts the fields in any
 * order and requires both, and Write always sends both in ID order.
 */
using System;
using System.Text;
using Thrift.Protocol;
using com.cyrevex.dragracing.protocol.common;

namespace com.cyrevex.dragracing.protocol.ladder
{
	[Serializable]
	public class PurchaseAttemptsRequest : TAbstractBase, TBase
	{
		public PlayerId PlayerId { get; set; }
		public int Attempts { get; set; }

		public PurchaseAttemptsRequest()
		{
		}

		public PurchaseAttemptsRequest(PlayerId playerId, int attempts) : this()
		{
			this.PlayerId = playerId;
			this.Attempts = attempts;
		}

		/// <summary>
		/// Field 1 must be a struct and field 2 an I32. A wrong type or an unknown ID is skipped. A
		/// required field that never arrived with the right type makes the method throw
		/// INVALID_DATA after the struct end.
		/// </summary>
		public void Read (TProtocol iprot)
		{
			bool isset_playerId = false;
			bool isset_attempts = false;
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
							// A new PlayerId is created for every field 1 seen, so a repeated
							// field replaces the earlier one.
							PlayerId = new PlayerId();
							PlayerId.Read(iprot);
							isset_playerId = true;
						} else {
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 2:
						if (field.Type == TType.I32) {
							Attempts = iprot.ReadI32();
							isset_attempts = true;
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
			if (!isset_attempts)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
		}

		public void Write(TProtocol oprot) {
			TStruct struc = new TStruct("PurchaseAttemptsRequest");
			oprot.WriteStructBegin(struc);
			TField field = new TField();
			field.Name = "playerId";
			field.Type = TType.Struct;
			field.ID = 1;
			oprot.WriteFieldBegin(field);
			// PlayerId must be non-null before Write, because its Write is called directly.
			PlayerId.Write(oprot);
			oprot.WriteFieldEnd();
			field.Name = "attempts";
			field.Type = TType.I32;
			field.ID = 2;
			oprot.WriteFieldBegin(field);
			oprot.WriteI32(Attempts);
			oprot.WriteFieldEnd();
			oprot.WriteFieldStop();
			oprot.WriteStructEnd();
		}

		public override string ToString() {
			StringBuilder __sb = new StringBuilder("PurchaseAttemptsRequest(");
			__sb.Append(", PlayerId: ");
			__sb.Append(PlayerId== null ? "<null>" : PlayerId.ToString());
			__sb.Append(", Attempts: ");
			__sb.Append(Attempts);
			__sb.Append(")");
			return __sb.ToString();
		}

	}
}
