/*
 * Holds one ranked rival for a race, pairing an int rank with a RaceDetails struct, and converts
 * it to and from a Thrift protocol stream. Read and Write mirror each other by field ID: 1 is the
 * I32 rank and 2 is the nested RaceDetails. RaceContext reads and writes a list of these.
 */
using System;
using System.Text;
using Thrift.Protocol;

namespace com.cyrevex.dragracing.protocol.ladder
{
	[Serializable]
	public class Opponent : TAbstractBase, TBase
	{
		public int Rank { get; set; }
		public RaceDetails RaceDetails { get; set; }

		public Opponent()
		{
		}

		public Opponent(int rank, RaceDetails raceDetails) : this()
		{
			this.Rank = rank;
			this.RaceDetails = raceDetails;
		}

		/// <summary>
		/// Fields may arrive in any order, and the loop runs until the Stop marker. IDs other than
		/// 1 and 2 are skipped, so extra fields from a newer sender still parse.
		/// </summary>
		public void Read (TProtocol iprot)
		{
			bool isset_rank = false;
			bool isset_raceDetails = false;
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
							Rank = iprot.ReadI32();
							isset_rank = true;
						} else {
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 2:
						if (field.Type == TType.Struct) {
							RaceDetails = new RaceDetails();
							RaceDetails.Read(iprot);
							isset_raceDetails = true;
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
			// Both fields are required. A missing one, or one skipped for having the wrong wire
			// type, throws INVALID_DATA after the struct end has been consumed.
			if (!isset_rank)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_raceDetails)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
		}

		public void Write(TProtocol oprot) {
			TStruct struc = new TStruct("Opponent");
			oprot.WriteStructBegin(struc);
			TField field = new TField();
			field.Name = "rank";
			field.Type = TType.I32;
			field.ID = 1;
			oprot.WriteFieldBegin(field);
			oprot.WriteI32(Rank);
			oprot.WriteFieldEnd();
			field.Name = "raceDetails";
			field.Type = TType.Struct;
			field.ID = 2;
			oprot.WriteFieldBegin(field);
			// RaceDetails must be set before Write, because its Write is called without a null
			// check.
			RaceDetails.Write(oprot);
			oprot.WriteFieldEnd();
			oprot.WriteFieldStop();
			oprot.WriteStructEnd();
		}

		public override string ToString() {
			StringBuilder __sb = new StringBuilder("Opponent(");
			__sb.Append(", Rank: ");
			__sb.Append(Rank);
			__sb.Append(", RaceDetails: ");
			__sb.Append(RaceDetails== null ? "<null>" : RaceDetails.ToString());
			__sb.Append(")");
			return __sb.ToString();
		}

	}
}
