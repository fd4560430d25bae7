/*
 * Holds two required 32-bit integers, Ingame as field 1 and Real as field 2, and converts them to
 * and from a Thrift struct. Write always emits both, then the stop marker. Read takes fields in
 * any order, skips unknown IDs and wrong wire types, and throws INVALID_DATA once the struct ends
 * unless both arrived as I32. UserProfile and ExtProfile each nest two of these, as Premium and
 * Common.
 */
using System;
using System.Text;
using Thrift.Protocol;

namespace com.selsario.analytics
{
	[Serializable]
	public class Currency : TAbstractBase, TBase
	{
		public int Ingame { get; set; }
		public int Real { get; set; }

		public Currency()
		{
		}

		public Currency(int ingame, int real) : this()
		{
			this.Ingame = ingame;
			this.Real = real;
		}

		public void Read (TProtocol iprot)
		{
			bool isset_ingame = false;
			bool isset_real = false;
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
							Ingame = iprot.ReadI32();
							isset_ingame = true;
						} else {
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 2:
						if (field.Type == TType.I32) {
							Real = iprot.ReadI32();
							isset_real = true;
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
			// When a Currency is read inside a parent struct, this exception propagates out of the
			// nested Read call and fails the parent's Read as well.
			if (!isset_ingame)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_real)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
		}

		public void Write(TProtocol oprot) {
			TStruct struc = new TStruct("Currency");
			oprot.WriteStructBegin(struc);
			TField field = new TField();
			field.Name = "ingame";
			field.Type = TType.I32;
			field.ID = 1;
			oprot.WriteFieldBegin(field);
			oprot.WriteI32(Ingame);
			oprot.WriteFieldEnd();
			field.Name = "real";
			field.Type = TType.I32;
			field.ID = 2;
			oprot.WriteFieldBegin(field);
			oprot.WriteI32(Real);
			oprot.WriteFieldEnd();
			oprot.WriteFieldStop();
			oprot.WriteStructEnd();
		}

		public override string ToString() {
			StringBuilder __sb = new StringBuilder("Currency(");
			__sb.Append(", Ingame: ");
			__sb.Append(Ingame);
			__sb.Append(", Real: ");
			__sb.Append(Real);
			__sb.Append(")");
			return __sb.ToString();
		}

	}
}
