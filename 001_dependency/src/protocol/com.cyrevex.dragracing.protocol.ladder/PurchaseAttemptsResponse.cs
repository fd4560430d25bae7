/*
 * Wraps the Player state returned after an attempts purchase and carries it over a Thrift protocol
 * as the single required struct field 1. Read builds a fresh Player and lets its Read enforce that
 * struct's own required fields. An absent or wrongly typed field 1 throws INVALID_DATA.
 */
using System;
using System.Text;
using Thrift.Protocol;

namespace com.cyrevex.dragracing.protocol.ladder
{
	[Serializable]
	public class PurchaseAttemptsResponse : TAbstractBase, TBase
	{
		public Player Player { get; set; }

		public PurchaseAttemptsResponse()
		{
		}

		public PurchaseAttemptsResponse(Player player) : this()
		{
			this.Player = player;
		}

		public void Read (TProtocol iprot)
		{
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
			if (!isset_player)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
		}

		public void Write(TProtocol oprot) {
			TStruct struc = new TStruct("PurchaseAttemptsResponse");
			oprot.WriteStructBegin(struc);
			TField field = new TField();
			field.Name = "player";
			field.Type = TType.Struct;
			field.ID = 1;
			oprot.WriteFieldBegin(field);
			// Write calls Player.Write directly, so Player has to be assigned first. The optional
			// reward inside it follows Player's own rules.
			Player.Write(oprot);
			oprot.WriteFieldEnd();
			oprot.WriteFieldStop();
			oprot.WriteStructEnd();
		}

		public override string ToString() {
			StringBuilder __sb = new StringBuilder("PurchaseAttemptsResponse(");
			__sb.Append(", Player: ");
			__sb.Append(Player== null ? "<null>" : Player.ToString());
			__sb.Append(")");
			return __sb.ToString();
		}

	}
}
