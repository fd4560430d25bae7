/*
 * Thrift struct with two required fields, binary Sid (ID 1) and ServiceOpp Opp (ID 2), and four
 * optional ones: a UserProfile, an int env, a SessionId and a string requestUid. The optional
 * setters also raise a flag in __isset, and Write sends an optional field only when its flag is
 * set and, for reference types, the value is non-null. Read assigns through those setters, so
 * fields read off the wire come back flagged. Nested UserProfile and SessionId values are read and
 * written by their own Read and Write on the same protocol.
 */
using System;
using System.Text;
using Thrift.Protocol;

namespace com.selsario.services
{
	[Serializable]
	public class MessageWrap : TAbstractBase, TBase
	{
		/// <summary>
		/// Required field 1; Write sends it unconditionally, with no isset flag and no null check,
		/// so it has to be assigned before writing.
		/// </summary>
		public byte[] Sid { get; set; }
		public ServiceOpp Opp { get; set; }

		private UserProfile _profile;
		public UserProfile Profile
		{
			get { return _profile; }
			// The flag is raised even when null is assigned; Write and ToString still skip a null
			// Profile, so only a non-null value goes out.
			set { __isset.profile = true; this._profile = value; }
		}

		private int _env;
		public int Env
		{
			get { return _env; }
			// Env is an int, so the flag alone decides whether Write sends it: assigning 0 sends a
			// 0, while never assigning it sends nothing.
			set { __isset.env = true; this._env = value; }
		}

		private SessionId _session;
		public SessionId Session
		{
			get { return _session; }
			set { __isset.session = true; this._session = value; }
		}

		private string _requestUid;
		public string RequestUid
		{
			get { return _requestUid; }
			set { __isset.requestUid = true; this._requestUid = value; }
		}

		/// <summary>
		/// Public and writable: clearing a flag by hand keeps the value in the property but drops
		/// it from Write and ToString.
		/// </summary>
		public Isset __isset;
		[Serializable]
		public struct Isset
		{
			public bool profile;
			public bool env;
			public bool session;
			public bool requestUid;
		}

		public MessageWrap()
		{
		}

		public MessageWrap(byte[] sid, ServiceOpp opp) : this()
		{
			this.Sid = sid;
			this.Opp = opp;
		}

		public void Read (TProtocol iprot)
		{
			bool isset_sid = false;
			bool isset_opp = false;
			TField field;
			iprot.ReadStructBegin();
			while (true)
			{
				field = iprot.ReadFieldBegin();
				if (field.Type == TType.Stop) {
					break;
				}
				// Fields are matched by ID; an unknown ID, or a known ID with an unexpected wire
				// type, is skipped rather than rejected.
				switch (field.ID)
				{
					case 1:
						if (field.Type == TType.String) {
							Sid = iprot.ReadBinary();
							isset_sid = true;
						} else {
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 2:
						if (field.Type == TType.I32) {
							// No range check on the cast: a code such as 9 becomes a ServiceOpp
							// with no named member.
							Opp = (ServiceOpp)iprot.ReadI32();
							isset_opp = true;
						} else {
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 3:
						if (field.Type == TType.Struct) {
							Profile = new UserProfile();
							Profile.Read(iprot);
						} else {
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 4:
						if (field.Type == TType.I32) {
							Env = iprot.ReadI32();
						} else {
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 5:
						if (field.Type == TType.Struct) {
							Session = new SessionId();
							Session.Read(iprot);
						} else {
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 6:
						if (field.Type == TType.String) {
							RequestUid = iprot.ReadString();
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
			// Checked only after the stop marker, so fields may arrive in any order; if one is
			// missing, optional fields already read stay assigned when INVALID_DATA is thrown.
			if (!isset_sid)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_opp)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
		}

		public void Write(TProtocol oprot) {
			TStruct struc = new TStruct("MessageWrap");
			oprot.WriteStructBegin(struc);
			// One TField is reused; name, type and ID are all overwritten before each
			// WriteFieldBegin.
			TField field = new TField();
			field.Name = "sid";
			field.Type = TType.String;
			field.ID = 1;
			oprot.WriteFieldBegin(field);
			oprot.WriteBinary(Sid);
			oprot.WriteFieldEnd();
			field.Name = "opp";
			field.Type = TType.I32;
			field.ID = 2;
			oprot.WriteFieldBegin(field);
			oprot.WriteI32((int)Opp);
			oprot.WriteFieldEnd();
			if (Profile != null && __isset.profile) {
				field.Name = "profile";
				field.Type = TType.Struct;
				field.ID = 3;
				oprot.WriteFieldBegin(field);
				Profile.Write(oprot);
				oprot.WriteFieldEnd();
			}
			if (__isset.env) {
				field.Name = "env";
				field.Type = TType.I32;
				field.ID = 4;
				oprot.WriteFieldBegin(field);
				oprot.WriteI32(Env);
				oprot.WriteFieldEnd();
			}
			if (Session != null && __isset.session) {
				field.Name = "session";
				field.Type = TType.Struct;
				field.ID = 5;
				oprot.WriteFieldBegin(field);
				Session.Write(oprot);
				oprot.WriteFieldEnd();
			}
			if (RequestUid != null && __isset.requestUid) {
				field.Name = "requestUid";
				field.Type = TType.String;
				field.ID = 6;
				oprot.WriteFieldBegin(field);
				oprot.WriteString(RequestUid);
				oprot.WriteFieldEnd();
			}
			oprot.WriteFieldStop();
			oprot.WriteStructEnd();
		}

		public override string ToString() {
			StringBuilder __sb = new StringBuilder("MessageWrap(");
			// Each entry, the first included, is prefixed with a comma, so the text reads like
			// "MessageWrap(, Sid: System.Byte[], Opp: StatusCheck)"; byte arrays print their type
			// name, not their contents.
			__sb.Append(", Sid: ");
			__sb.Append(Sid);
			__sb.Append(", Opp: ");
			__sb.Append(Opp);
			if (Profile != null && __isset.profile) {
				__sb.Append(", Profile: ");
				__sb.Append(Profile== null ? "<null>" : Profile.ToString());
			}
			if (__isset.env) {
				__sb.Append(", Env: ");
				__sb.Append(Env);
			}
			if (Session != null && __isset.session) {
				__sb.Append(", Session: ");
				__sb.Append(Session== null ? "<null>" : Session.ToString());
			}
			if (RequestUid != null && __isset.requestUid) {
				__sb.Append(", RequestUid: ");
				__sb.Append(RequestUid);
			}
			__sb.Append(")");
			return __sb.ToString();
		}

	}
}
