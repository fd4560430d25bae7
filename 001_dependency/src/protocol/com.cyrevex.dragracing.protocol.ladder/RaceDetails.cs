/*
 * Holds a binary payload and a race time in milliseconds for one opponent, and serialises them
 * through a Thrift protocol. Both fields are required. Read throws INVALID_DATA if either is
 * absent or arrives with the wrong wire type. Write always emits the payload as field 1 and the
 * time as field 2.
 */
using System;
using System.Text;
using Thrift.Protocol;

namespace com.cyrevex.dragracing.protocol.ladder
{
	[Serializable]
	public class RaceDetails : TAbstractBase, TBase
	{
		public byte[] Payload { get; set; }
		/// <summary>
		/// A 32-bit int on the wire, so it cannot carry more than 2,147,483,647 ms, roughly 24.8
		/// days.
		/// </summary>
		public int RaceTimeInMillis { get; set; }

		public RaceDetails()
		{
		}

		public RaceDetails(byte[] payload, int raceTimeInMillis) : this()
		{
			this.Payload = payload;
			this.RaceTimeInMillis = raceTimeInMillis;
		}

		public void Read (TProtocol iprot)
		{
			bool isset_payload = false;
			bool isset_raceTimeInMillis = false;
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
						// Binary fields use Thrift's String wire type, so the payload is accepted
						// only under that type.
						if (field.Type == TType.String) {
							Payload = iprot.ReadBinary();
							isset_payload = true;
						} else {
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 2:
						if (field.Type == TType.I32) {
							RaceTimeInMillis = iprot.ReadI32();
							isset_raceTimeInMillis = true;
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
			if (!isset_payload)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_raceTimeInMillis)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
		}

		public void Write(TProtocol oprot) {
			TStruct struc = new TStruct("RaceDetails");
			oprot.WriteStructBegin(struc);
			TField field = new TField();
			field.Name = "payload";
			field.Type = TType.String;
			field.ID = 1;
			oprot.WriteFieldBegin(field);
			// Payload is passed straight to WriteBinary, so it has to be assigned before Write.
			oprot.WriteBinary(Payload);
			oprot.WriteFieldEnd();
			field.Name = "raceTimeInMillis";
			field.Type = TType.I32;
			field.ID = 2;
			oprot.WriteFieldBegin(field);
			oprot.WriteI32(RaceTimeInMillis);
			oprot.WriteFieldEnd();
			oprot.WriteFieldStop();
			oprot.WriteStructEnd();
		}

		public override string ToString() {
			StringBuilder __sb = new StringBuilder("RaceDetails(");
			__sb.Append(", Payload: ");
			__sb.Append(Payload);
			__sb.Append(", RaceTimeInMillis: ");
			__sb.Append(RaceTimeInMillis);
			__sb.Append(")");
			return __sb.ToString();
		}

	}
}
