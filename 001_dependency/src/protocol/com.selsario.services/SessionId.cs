/*
 * Thrift struct holding two required binary fields, AesKey (ID 1) and Iv (ID 2), nested in
 * MessageWrap as field 5. It keeps no isset flags: Write always sends both, and Read throws
 * INVALID_DATA if either is missing at the stop marker.
 */
using System;
using System.Text;
using Thrift.Protocol;

namespace com.selsario.services
{
	[Serializable]
	public class SessionId : TAbstractBase, TBase
	{
		public byte[] AesKey { get; set; }
		public byte[] Iv { get; set; }

		public SessionId()
		{
		}

		/// <summary>
		/// Sets both required fields; Write never checks them, so an instance made with the empty
		/// constructor needs both assigned before writing.
		/// </summary>
		public SessionId(byte[] aesKey, byte[] iv) : this()
		{
			this.AesKey = aesKey;
			this.Iv = iv;
		}

		public void Read (TProtocol iprot)
		{
			bool isset_aesKey = false;
			bool isset_iv = false;
			TField field;
			iprot.ReadStructBegin();
			while (true)
			{
				field = iprot.ReadFieldBegin();
				if (field.Type == TType.Stop) {
					break;
				}
				// A field with the right ID but another wire type is skipped, which leaves its
				// required flag false and makes Read throw.
				switch (field.ID)
				{
					case 1:
						if (field.Type == TType.String) {
							AesKey = iprot.ReadBinary();
							isset_aesKey = true;
						} else {
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 2:
						if (field.Type == TType.String) {
							Iv = iprot.ReadBinary();
							isset_iv = true;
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
			if (!isset_aesKey)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_iv)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
		}

		public void Write(TProtocol oprot) {
			TStruct struc = new TStruct("SessionId");
			oprot.WriteStructBegin(struc);
			TField field = new TField();
			field.Name = "aesKey";
			field.Type = TType.String;
			field.ID = 1;
			oprot.WriteFieldBegin(field);
			oprot.WriteBinary(AesKey);
			oprot.WriteFieldEnd();
			field.Name = "iv";
			field.Type = TType.String;
			field.ID = 2;
			oprot.WriteFieldBegin(field);
			oprot.WriteBinary(Iv);
			oprot.WriteFieldEnd();
			oprot.WriteFieldStop();
			oprot.WriteStructEnd();
		}

		public override string ToString() {
			StringBuilder __sb = new StringBuilder("SessionId(");
			// Byte arrays are appended as objects, so the text shows "System.Byte[]" rather than
			// the key or IV bytes.
			__sb.Append(", AesKey: ");
			__sb.Append(AesKey);
			__sb.Append(", Iv: ");
			__sb.Append(Iv);
			__sb.Append(")");
			return __sb.ToString();
		}

	}
}
