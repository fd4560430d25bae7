/*
 * Thrift struct with two optional fields, Uid as a string (ID 1) and Solution as binary (ID 2).
 * Neither is required, so Read accepts an empty struct and never throws for a missing field.
 * Setters raise __isset flags, and Write and ToString include a field only when its flag is set
 * and its value is non-null.
 */
using System;
using System.Text;
using Thrift.Protocol;

namespace com.selsario.services
{
	[Serializable]
	public class SupportRequestAnswer : TAbstractBase, TBase
	{
		private string _uid;
		public string Uid
		{
			get { return _uid; }
			set { __isset.uid = true; this._uid = value; }
		}

		private byte[] _solution;
		public byte[] Solution
		{
			get { return _solution; }
			set { __isset.solution = true; this._solution = value; }
		}

		public Isset __isset;
		[Serializable]
		public struct Isset
		{
			public bool uid;
			public bool solution;
		}

		public SupportRequestAnswer()
		{
		}

		/// <summary>
		/// Read never clears properties first, so rereading into the same instance keeps any value
		/// whose field is absent from the new stream.
		/// </summary>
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
						if (field.Type == TType.String) {
							// Assigning through the property raises __isset.uid, so a value read
							// here is sent again by the next Write.
							Uid = iprot.ReadString();
						} else {
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 2:
						if (field.Type == TType.String) {
							Solution = iprot.ReadBinary();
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
			TStruct struc = new TStruct("SupportRequestAnswer");
			oprot.WriteStructBegin(struc);
			TField field = new TField();
			if (Uid != null && __isset.uid) {
				field.Name = "uid";
				field.Type = TType.String;
				field.ID = 1;
				oprot.WriteFieldBegin(field);
				oprot.WriteString(Uid);
				oprot.WriteFieldEnd();
			}
			if (Solution != null && __isset.solution) {
				field.Name = "solution";
				field.Type = TType.String;
				field.ID = 2;
				oprot.WriteFieldBegin(field);
				oprot.WriteBinary(Solution);
				oprot.WriteFieldEnd();
			}
			oprot.WriteFieldStop();
			oprot.WriteStructEnd();
		}

		public override string ToString() {
			StringBuilder __sb = new StringBuilder("SupportRequestAnswer(");
			// With neither field set the result is "SupportRequestAnswer()"; with only Uid it is
			// "SupportRequestAnswer(, Uid: ...)".
			if (Uid != null && __isset.uid) {
				__sb.Append(", Uid: ");
				__sb.Append(Uid);
			}
			if (Solution != null && __isset.solution) {
				__sb.Append(", Solution: ");
				__sb.Append(Solution);
			}
			__sb.Append(")");
			return __sb.ToString();
		}

	}
}
