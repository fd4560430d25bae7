/*
 * Holds a user's profile as eleven required fields and converts it to and from a Thrift struct
 * with field IDs 1 to 11. Scalar fields are read directly. Premium, Common and PaymentBase are
 * built as fresh Currency and BasePaymentInfo objects, whose own Read and Write handle their
 * contents. ExtProfile is kept as raw bytes. Read accepts fields in any order and skips unknown
 * IDs and mistyped fields. After the stop marker it throws INVALID_DATA for the first missing
 * required field, in ID order. MessageWrap nests this type as its optional field 2.
 */
using System;
using System.Text;
using Thrift.Protocol;
using com.selsario.analytics;

namespace com.selsario.polymer.model
{
	[Serializable]
	public class UserProfile : TAbstractBase, TBase
	{
		public string StrId { get; set; }
		public int IngameTime { get; set; }
		public int Sessions { get; set; }
		public int LastTutorEvent { get; set; }
		public int Level { get; set; }
		/// <summary>
		/// The three nested objects are held by reference. Read replaces them with new instances,
		/// and the constructor stores the references it is given without copying them.
		/// </summary>
		public Currency Premium { get; set; }
		public Currency Common { get; set; }
		public int CarCount { get; set; }
		public int ModCarCount { get; set; }
		public BasePaymentInfo PaymentBase { get; set; }
		/// <summary>
		/// Kept as an opaque byte array that nothing here parses.
		/// </summary>
		public byte[] ExtProfile { get; set; }

		public UserProfile()
		{
		}

		/// <summary>
		/// Sets all eleven properties. Write needs Premium, Common and PaymentBase to be non-null,
		/// because it calls Write on each of them without a check.
		/// </summary>
		public UserProfile(string strId, int ingameTime, int sessions, int lastTutorEvent, int level, Currency premium, Currency common, int carCount, int modCarCount, BasePaymentInfo paymentBase, byte[] extProfile) : this()
		{
			this.StrId = strId;
			this.IngameTime = ingameTime;
			this.Sessions = sessions;
			this.LastTutorEvent = lastTutorEvent;
			this.Level = level;
			this.Premium = premium;
			this.Common = common;
			this.CarCount = carCount;
			this.ModCarCount = modCarCount;
			this.PaymentBase = paymentBase;
			this.ExtProfile = extProfile;
		}

		public void Read (TProtocol iprot)
		{
			// Eleven local flags, one per required field, are cleared on every call. They are not
			// kept on the object, so a UserProfile cannot report afterwards which fields a stream
			// contained.
			bool isset_strId = false;
			bool isset_ingameTime = false;
			bool isset_sessions = false;
			bool isset_lastTutorEvent = false;
			bool isset_level = false;
			bool isset_premium = false;
			bool isset_common = false;
			bool isset_carCount = false;
			bool isset_modCarCount = false;
			bool isset_paymentBase = false;
			bool isset_extProfile = false;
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
							StrId = iprot.ReadString();
							isset_strId = true;
						} else {
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 2:
						if (field.Type == TType.I32) {
							IngameTime = iprot.ReadI32();
							isset_ingameTime = true;
						} else {
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 3:
						if (field.Type == TType.I32) {
							Sessions = iprot.ReadI32();
							isset_sessions = true;
						} else {
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 4:
						if (field.Type == TType.I32) {
							LastTutorEvent = iprot.ReadI32();
							isset_lastTutorEvent = true;
						} else {
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 5:
						if (field.Type == TType.I32) {
							Level = iprot.ReadI32();
							isset_level = true;
						} else {
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 6:
						// A Struct-typed field 6 creates a new Currency and lets it read itself.
						// If that nested Read throws, Premium has already been replaced by the
						// partly filled instance.
						if (field.Type == TType.Struct) {
							Premium = new Currency();
							Premium.Read(iprot);
							isset_premium = true;
						} else {
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 7:
						if (field.Type == TType.Struct) {
							Common = new Currency();
							Common.Read(iprot);
							isset_common = true;
						} else {
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 8:
						if (field.Type == TType.I32) {
							CarCount = iprot.ReadI32();
							isset_carCount = true;
						} else {
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 9:
						if (field.Type == TType.I32) {
							ModCarCount = iprot.ReadI32();
							isset_modCarCount = true;
						} else {
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 10:
						if (field.Type == TType.Struct) {
							// BasePaymentInfo requires all eight of its own fields. A payment
							// record missing any of them fails this whole Read, even when all
							// eleven profile fields are present.
							PaymentBase = new BasePaymentInfo();
							PaymentBase.Read(iprot);
							isset_paymentBase = true;
						} else {
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 11:
						// Binary data travels under the String wire type, so field 11 is matched
						// on TType.String and read with ReadBinary, which returns bytes rather
						// than decoded text.
						if (field.Type == TType.String) {
							ExtProfile = iprot.ReadBinary();
							isset_extProfile = true;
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
			// The checks run in ID order, so when fields 4 and 9 are both absent, the exception
			// comes from the LastTutorEvent check. The exception carries only INVALID_DATA and
			// does not say which field was missing.
			if (!isset_strId)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_ingameTime)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_sessions)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_lastTutorEvent)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_level)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_premium)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_common)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_carCount)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_modCarCount)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_paymentBase)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_extProfile)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
		}

		public void Write(TProtocol oprot) {
			TStruct struc = new TStruct("UserProfile");
			oprot.WriteStructBegin(struc);
			// All eleven fields are written unconditionally, in ID order, using one reused TField
			// whose Name, Type and ID are reset before each header.
			TField field = new TField();
			field.Name = "strId";
			field.Type = TType.String;
			field.ID = 1;
			oprot.WriteFieldBegin(field);
			oprot.WriteString(StrId);
			oprot.WriteFieldEnd();
			field.Name = "ingameTime";
			field.Type = TType.I32;
			field.ID = 2;
			oprot.WriteFieldBegin(field);
			oprot.WriteI32(IngameTime);
			oprot.WriteFieldEnd();
			field.Name = "sessions";
			field.Type = TType.I32;
			field.ID = 3;
			oprot.WriteFieldBegin(field);
			oprot.WriteI32(Sessions);
			oprot.WriteFieldEnd();
			field.Name = "lastTutorEvent";
			field.Type = TType.I32;
			field.ID = 4;
			oprot.WriteFieldBegin(field);
			oprot.WriteI32(LastTutorEvent);
			oprot.WriteFieldEnd();
			field.Name = "level";
			field.Type = TType.I32;
			field.ID = 5;
			oprot.WriteFieldBegin(field);
			oprot.WriteI32(Level);
			oprot.WriteFieldEnd();
			field.Name = "premium";
			field.Type = TType.Struct;
			field.ID = 6;
			oprot.WriteFieldBegin(field);
			Premium.Write(oprot);
			oprot.WriteFieldEnd();
			field.Name = "common";
			field.Type = TType.Struct;
			field.ID = 7;
			oprot.WriteFieldBegin(field);
			Common.Write(oprot);
			oprot.WriteFieldEnd();
			field.Name = "carCount";
			field.Type = TType.I32;
			field.ID = 8;
			oprot.WriteFieldBegin(field);
			oprot.WriteI32(CarCount);
			oprot.WriteFieldEnd();
			field.Name = "modCarCount";
			field.Type = TType.I32;
			field.ID = 9;
			oprot.WriteFieldBegin(field);
			oprot.WriteI32(ModCarCount);
			oprot.WriteFieldEnd();
			field.Name = "paymentBase";
			field.Type = TType.Struct;
			field.ID = 10;
			oprot.WriteFieldBegin(field);
			PaymentBase.Write(oprot);
			oprot.WriteFieldEnd();
			field.Name = "extProfile";
			// Field 11 is written under the String type with WriteBinary to match how Read decodes
			// it; changing either side alone breaks the round trip.
			field.Type = TType.String;
			field.ID = 11;
			oprot.WriteFieldBegin(field);
			oprot.WriteBinary(ExtProfile);
			oprot.WriteFieldEnd();
			// The stop marker closes this struct, so an enclosing MessageWrap reader can go on to
			// its next field.
			oprot.WriteFieldStop();
			oprot.WriteStructEnd();
		}

		public override string ToString() {
			StringBuilder __sb = new StringBuilder("UserProfile(");
			__sb.Append(", StrId: ");
			__sb.Append(StrId);
			__sb.Append(", IngameTime: ");
			__sb.Append(IngameTime);
			__sb.Append(", Sessions: ");
			__sb.Append(Sessions);
			__sb.Append(", LastTutorEvent: ");
			__sb.Append(LastTutorEvent);
			__sb.Append(", Level: ");
			__sb.Append(Level);
			__sb.Append(", Premium: ");
			__sb.Append(Premium== null ? "<null>" : Premium.ToString());
			__sb.Append(", Common: ");
			__sb.Append(Common== null ? "<null>" : Common.ToString());
			__sb.Append(", CarCount: ");
			__sb.Append(CarCount);
			__sb.Append(", ModCarCount: ");
			__sb.Append(ModCarCount);
			__sb.Append(", PaymentBase: ");
			__sb.Append(PaymentBase== null ? "<null>" : PaymentBase.ToString());
			__sb.Append(", ExtProfile: ");
			__sb.Append(ExtProfile);
			__sb.Append(")");
			return __sb.ToString();
		}

	}
}
