/*
 * Thrift struct identifying a player by a required binary uid (field 1) and three optional strings
 * (fields 2 to 4). Read consumes fields until Stop, skipping unknown IDs and wrong wire types. It
 * throws TProtocolException if no uid arrived. Write always emits the uid and emits each optional
 * string only when it was assigned and is non-null. ToString lists the same fields Write would
 * send.
 */
using System;
using System.Text;
using Thrift.Protocol;

namespace com.cyrevex.dragracing.protocol.common
{
	[Serializable]
	public class PlayerId : TAbstractBase, TBase
	{
		/// <summary>
		/// The required binary field has no isset flag; a reader without it throws.
		/// </summary>
		public byte[] Uid { get; set; }

		private string _deviceId;
		public string DeviceId
		{
			get { return _deviceId; }
			// Each optional setter records presence in __isset, which Write and ToString consult.
			set { __isset.deviceId = true; this._deviceId = value; }
		}

		private string _name;
		public string Name
		{
			get { return _name; }
			set { __isset.name = true; this._name = value; }
		}

		private string _googleId;
		public string GoogleId
		{
			get { return _googleId; }
			set { __isset.googleId = true; this._googleId = value; }
		}

		/// <summary>
		/// Presence flags for the optional strings only; a default-constructed PlayerId has all
		/// three false.
		/// </summary>
		public Isset __isset;
		[Serializable]
		public struct Isset
		{
			public bool deviceId;
			public bool name;
			public bool googleId;
		}

		public PlayerId()
		{
		}

		/// <summary>
		/// Takes only the required uid; the optional strings stay unset.
		/// </summary>
		public PlayerId(byte[] uid) : this()
		{
			this.Uid = uid;
		}

		public void Read (TProtocol iprot)
		{
			// Tracks the required field within this read only.
			bool isset_uid = false;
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
						// Thrift binary travels under the String type code, so this check accepts
						// it, and ReadBinary returns the raw bytes.
						if (field.Type == TType.String) {
							Uid = iprot.ReadBinary();
							isset_uid = true;
						} else {
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 2:
						if (field.Type == TType.String) {
							// Reading through the property also sets the presence flag, so a
							// decoded value is written back on re-send.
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
							GoogleId = iprot.ReadString();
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
			// Thrown after ReadStructEnd, so the whole struct has been consumed first.
			if (!isset_uid)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
		}

		public void Write(TProtocol oprot) {
			TStruct struc = new TStruct("PlayerId");
			oprot.WriteStructBegin(struc);
			TField field = new TField();
			field.Name = "uid";
			field.Type = TType.String;
			field.ID = 1;
			oprot.WriteFieldBegin(field);
			// Field 1 is written with no null or flag check.
			oprot.WriteBinary(Uid);
			oprot.WriteFieldEnd();
			// Optional fields are written in ID order; any subset may be absent.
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
			if (GoogleId != null && __isset.googleId) {
				field.Name = "googleId";
				field.Type = TType.String;
				field.ID = 4;
				oprot.WriteFieldBegin(field);
				oprot.WriteString(GoogleId);
				oprot.WriteFieldEnd();
			}
			oprot.WriteFieldStop();
			oprot.WriteStructEnd();
		}

		public override string ToString() {
			StringBuilder __sb = new StringBuilder("PlayerId(");
			__sb.Append(", Uid: ");
			// Appending a byte array writes the array's type name, not its bytes.
			__sb.Append(Uid);
			if (DeviceId != null && __isset.deviceId) {
				__sb.Append(", DeviceId: ");
				__sb.Append(DeviceId);
			}
			if (Name != null && __isset.name) {
				__sb.Append(", Name: ");
				__sb.Append(Name);
			}
			if (GoogleId != null && __isset.googleId) {
				__sb.Append(", GoogleId: ");
				__sb.Append(GoogleId);
			}
			__sb.Append(")");
			return __sb.ToString();
		}

	}
}
