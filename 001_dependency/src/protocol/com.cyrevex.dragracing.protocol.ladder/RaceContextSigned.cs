/*
 * Pairs a RaceContext with a byte-array signature and carries both over a Thrift protocol as
 * required fields 1 and 2. Read parses the nested context through RaceContext.Read and the
 * signature as binary. Write emits them in the same order.
 */
using System;
using System.Text;
using Thrift.Protocol;

namespace com.cyrevex.dragracing.protocol.ladder
{
	[Serializable]
	public class RaceContextSigned : TAbstractBase, TBase
	{
		public RaceContext Context { get; set; }
		public byte[] Signature { get; set; }

		public RaceContextSigned()
		{
		}

		public RaceContextSigned(RaceContext context, byte[] signature) : this()
		{
			this.Context = context;
			this.Signature = signature;
		}

		public void Read (TProtocol iprot)
		{
			bool isset_context = false;
			bool isset_signature = false;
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
							Context = new RaceContext();
							Context.Read(iprot);
							isset_context = true;
						} else {
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 2:
						// Thrift sends binary data under the String wire type, so that is the type
						// checked here. ReadBinary returns the raw bytes.
						if (field.Type == TType.String) {
							Signature = iprot.ReadBinary();
							isset_signature = true;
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
			// A missing context or signature, including one skipped for a wrong wire type, throws
			// INVALID_DATA once the struct has been read to its end.
			if (!isset_context)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_signature)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
		}

		public void Write(TProtocol oprot) {
			TStruct struc = new TStruct("RaceContextSigned");
			oprot.WriteStructBegin(struc);
			TField field = new TField();
			field.Name = "context";
			field.Type = TType.Struct;
			field.ID = 1;
			oprot.WriteFieldBegin(field);
			Context.Write(oprot);
			oprot.WriteFieldEnd();
			field.Name = "signature";
			field.Type = TType.String;
			field.ID = 2;
			oprot.WriteFieldBegin(field);
			// The signature bytes are written as given; nothing in this method computes or checks
			// them.
			oprot.WriteBinary(Signature);
			oprot.WriteFieldEnd();
			oprot.WriteFieldStop();
			oprot.WriteStructEnd();
		}

		public override string ToString() {
			StringBuilder __sb = new StringBuilder("RaceContextSigned(");
			__sb.Append(", Context: ");
			__sb.Append(Context== null ? "<null>" : Context.ToString());
			__sb.Append(", Signature: ");
			__sb.Append(Signature);
			__sb.Append(")");
			return __sb.ToString();
		}

	}
}
