/*
 * Thrift struct for a profile with required binary Data (ID 1) and three optional strings,
 * DeviceId, Name and SocialId (IDs 2 to 4), nested in MessageWrap as field 3. The optional setters
 * raise __isset flags that, together with a null check, gate Write and ToString; Data has no flag
 * and is always written. Read assigns through the setters, so fields read back are flagged too,
 * and throws INVALID_DATA if field 1 never arrived.
 */
using System;
using System.Text;
using Thrift.Protocol;

namespace com.selsario.services
{
	[Serializable]
	public class UserProfile : TAbstractBase, TBase
	{
		/// <summary>
		/// Required field 1 with no isset flag; Write sends it unconditionally, so it has to be
		/// assigned before writing.
		/// </summary>
		public byte[] Data { get; set; }

		private string _deviceId;
		public string DeviceId
		{
			get { return _deviceId; }
			// Assigning null still raises the flag, but Write and ToString also need a non-null
			// value, so a null DeviceId is never sent.
			set { __isset.deviceId = true; this._deviceId = value; }
		}

		private string _name;
		public string Name
		{
			get { return _name; }
			set { __isset.name = true; this._name = value; }
		}

		private string _socialId;
		public string SocialId
		{
			get { return _socialId; }
			set { __isset.socialId = true; this._socialId = value; }
		}

		public Isset __isset;
		[Serializable]
		public struct Isset
		{
			public bool deviceId;
			public bool name;
			public bool socialId;
		}

		public UserProfile()
		{
		}

		/// <summary>
		/// Sets only Data; the three optional flags stay false until their setters are used.
		/// </summary>
		public UserProfile(byte[] data) : this()
		{
			this.Data = data;
		}

		public void Read (TProtocol iprot)
		{
			bool isset_data = false;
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
							Data = iprot.ReadBinary();
							isset_data = true;
						} else {
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 2:
						if (field.Type == TType.String) {
							// Text fields and Data share the String wire type; ReadString decodes
							// text, while ReadBinary keeps Data as raw bytes.
							DeviceId = iprot.ReadString();
						} else {
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 3:
						if (field.Type == TType.String) {
							Name = iprot.ReadString();
						} else {
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 4:
						if (field.Type == TType.String) {
							SocialId = iprot.ReadString();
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
			// Only Data is required, so a profile carrying nothing but field 1 is accepted.
			if (!isset_data)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
		}

		public void Write(TProtocol oprot) {
			TStruct struc = new TStruct("UserProfile");
			oprot.WriteStructBegin(struc);
			TField field = new TField();
			field.Name = "data";
			field.Type = TType.String;
			field.ID = 1;
			oprot.WriteFieldBegin(field);
			oprot.WriteBinary(Data);
			oprot.WriteFieldEnd();
			if (DeviceId != null && __isset.deviceId) {
				field.Name = "deviceId";
				field.Type = TType.String;
				field.ID = 2;
				oprot.WriteFieldBegin(field);
				oprot.WriteString(DeviceId);
				oprot.WriteFieldEnd();
			}
			if (Name != null && __isset.name) {
				field.Name = "name";
				field.Type = TType.String;
				field.ID = 3;
				oprot.WriteFieldBegin(field);
				oprot.WriteString(Name);
				oprot.WriteFieldEnd();
			}
			if (SocialId != null && __isset.socialId) {
				field.Name = "socialId";
				field.Type = TType.String;
				field.ID = 4;
				oprot.WriteFieldBegin(field);
				oprot.WriteString(SocialId);
				oprot.WriteFieldEnd();
			}
			oprot.WriteFieldStop();
			oprot.WriteStructEnd();
		}

		public override string ToString() {
			StringBuilder __sb = new StringBuilder("UserProfile(");
			// Data prints as "System.Byte[]" through Append(object), and the first entry keeps its
			// leading comma: "UserProfile(, Data: System.Byte[])".
			__sb.Append(", Data: ");
			__sb.Append(Data);
			if (DeviceId != null && __isset.deviceId) {
				__sb.Append(", DeviceId: ");
				__sb.Append(DeviceId);
			}
			if (Name != null && __isset.name) {
				__sb.Append(", Name: ");
				__sb.Append(Name);
			}
			if (SocialId != null && __isset.socialId) {
				__sb.Append(", SocialId: ");
				__sb.Append(SocialId);
			}
			__sb.Append(")");
			return __sb.ToString();
		}

	}
}
