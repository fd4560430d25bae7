/*
 * Returns the outcome of a race preparation as two required structs: a RaceContextSigned in field
 * 1, holding the opponents and their signature, and the Player ladder state in field 2. Read
 * delegates each nested struct to its own Read. A failure deep inside, such as an Opponent missing
 * its rank, therefore surfaces from here as INVALID_DATA. Write likewise delegates to each
 * struct's Write in ID order.
 */
using System;
using System.Text;
using Thrift.Protocol;

namespace com.cyrevex.dragracing.protocol.ladder
{
	[Serializable]
	public class RacePrepareResponse : TAbstractBase, TBase
	{
		public RaceContextSigned RaceContextSigned { get; set; }
		public Player Player { get; set; }

		public RacePrepareResponse()
		{
		}

		public RacePrepareResponse(RaceContextSigned raceContextSigned, Player player) : this()
		{
			this.RaceContextSigned = raceContextSigned;
			this.Player = player;
		}

		/// <summary>
		/// Fields are matched by ID, not position, so a sender may put the player before the signed
		/// context. Unknown IDs are skipped.
		/// </summary>
		public void Read (TProtocol iprot)
		{
			bool isset_raceContextSigned = false;
			bool isset_player = false;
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
							RaceContextSigned = new RaceContextSigned();
							RaceContextSigned.Read(iprot);
							isset_raceContextSigned = true;
						} else {
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 2:
						if (field.Type == TType.Struct) {
							Player = new Player();
							Player.Read(iprot);
							isset_player = true;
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
			// Both structs must have arrived with the Struct wire type; otherwise INVALID_DATA is
			// thrown after the struct end.
			if (!isset_raceContextSigned)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_player)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
		}

		public void Write(TProtocol oprot) {
			TStruct struc = new TStruct("RacePrepareResponse");
			oprot.WriteStructBegin(struc);
			TField field = new TField();
			field.Name = "raceContextSigned";
			field.Type = TType.Struct;
			field.ID = 1;
			oprot.WriteFieldBegin(field);
			// Both properties must be non-null before Write, as neither call is guarded.
			RaceContextSigned.Write(oprot);
			oprot.WriteFieldEnd();
			field.Name = "player";
			field.Type = TType.Struct;
			field.ID = 2;
			oprot.WriteFieldBegin(field);
			Player.Write(oprot);
			oprot.WriteFieldEnd();
			oprot.WriteFieldStop();
			oprot.WriteStructEnd();
		}

		public override string ToString() {
			StringBuilder __sb = new StringBuilder("RacePrepareResponse(");
			__sb.Append(", RaceContextSigned: ");
			__sb.Append(RaceContextSigned== null ? "<null>" : RaceContextSigned.ToString());
			__sb.Append(", Player: ");
			__sb.Append(Player== null ? "<null>" : Player.ToString());
			__sb.Append(")");
			return __sb.ToString();
		}

	}
}
