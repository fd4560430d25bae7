/*
 * Thrift struct wrapping one optional ChampionshipPrize in field 1. Read delegates the nested
 * struct to ChampionshipPrize.Read and skips every other field. Write emits the prize only when it
 * was assigned and is non-null. A nested prize missing its required rank makes the whole read
 * throw.
 */
using System;
using System.Text;
using Thrift.Protocol;

namespace com.cyrevex.dragracing.protocol.championship
{
	[Serializable]
	public class ChampionshipResult : TAbstractBase, TBase
	{
		private ChampionshipPrize _prize;
		public ChampionshipPrize Prize
		{
			get { return _prize; }
			// The setter flags the prize as present; Read sets it through here.
			set { __isset.prize = true; this._prize = value; }
		}

		public Isset __isset;
		[Serializable]
		public struct Isset
		{
			public bool prize;
		}

		public ChampionshipResult()
		{
		}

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
						if (field.Type == TType.Struct) {
							// A fresh prize is built for each occurrence, so a repeated field 1
							// keeps the last one.
							Prize = new ChampionshipPrize();
							Prize.Read(iprot);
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

		public void Write(TProtocol oprot) {
			TStruct struc = new TStruct("ChampionshipResult");
			oprot.WriteStructBegin(struc);
			TField field = new TField();
			// With no prize, only the Stop marker is written, giving an empty struct.
			if (Prize != null && __isset.prize) {
				field.Name = "prize";
				field.Type = TType.Struct;
				field.ID = 1;
				oprot.WriteFieldBegin(field);
				Prize.Write(oprot);
				oprot.WriteFieldEnd();
			}
			oprot.WriteFieldStop();
			oprot.WriteStructEnd();
		}

		public override string ToString() {
			StringBuilder __sb = new StringBuilder("ChampionshipResult(");
			if (Prize != null && __isset.prize) {
				__sb.Append(", Prize: ");
				__sb.Append(Prize== null ? "<null>" : Prize.ToString());
			}
			__sb.Append(")");
			return __sb.ToString();
		}

	}
}
