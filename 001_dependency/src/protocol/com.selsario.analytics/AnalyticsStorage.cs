/*
 * Stores analytics data for a user and serialises it over a Thrift protocol. It holds a required
 * list of UserAction entries for monetization plus three optional structs: a last action, base
 * payment info and an extended profile. Each optional member has a flag in __isset that its setter
 * turns on. Write and ToString emit an optional field only when that flag is on and the value is
 * non-null. Read requires field 1 and treats fields 2 to 4 as optional, so a stream holding only
 * the list is valid.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift.Protocol;

namespace com.selsario.analytics
{
	[Serializable]
	public class AnalyticsStorage : TAbstractBase, TBase
	{
		/// <summary>
		/// Required field 1. Write reads its Count directly, so it must be non-null before writing.
		/// </summary>
		public List<UserAction> MonetizationAction { get; set; }

		private UserAction _lastAction;
		public UserAction LastAction
		{
			get { return _lastAction; }
			set { __isset.lastAction = true; this._lastAction = value; }
		}

		private BasePaymentInfo _paymentBase;
		public BasePaymentInfo PaymentBase
		{
			get { return _paymentBase; }
			set { __isset.paymentBase = true; this._paymentBase = value; }
		}

		private ExtProfile _extProfile;
		public ExtProfile ExtProfile
		{
			get { return _extProfile; }
			set { __isset.extProfile = true; this._extProfile = value; }
		}

		/// <summary>
		/// One flag per optional member. The required list has none, because Read tracks it in a
		/// local and Write always sends it.
		/// </summary>
		public Isset __isset;
		[Serializable]
		public struct Isset
		{
			public bool lastAction;
			public bool paymentBase;
			public bool extProfile;
		}

		public AnalyticsStorage()
		{
		}

		/// <summary>
		/// Sets only the required list. The optional members stay unset, and Write leaves them out
		/// until they are assigned.
		/// </summary>
		public AnalyticsStorage(List<UserAction> monetizationAction) : this()
		{
			this.MonetizationAction = monetizationAction;
		}

		public void Read (TProtocol iprot)
		{
			bool isset_monetizationAction = false;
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
						if (field.Type == TType.List) {
							{
								MonetizationAction = new List<UserAction>();
								// The list header's count decides how many UserAction structs are
								// read. A count of zero gives an empty, non-null list that still
								// satisfies the required check.
								TList _list0 = iprot.ReadListBegin();
								for( int _i1 = 0; _i1 < _list0.Count; ++_i1)
								{
									UserAction _elem2 = new UserAction();
									_elem2.Read(iprot);
									MonetizationAction.Add(_elem2);
								}
								iprot.ReadListEnd();
							}
							isset_monetizationAction = true;
						} else {
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 2:
						if (field.Type == TType.Struct) {
							// Setting through the property marks lastAction as present, so a value
							// read here is written back out by Write.
							LastAction = new UserAction();
							LastAction.Read(iprot);
						} else {
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 3:
						if (field.Type == TType.Struct) {
							PaymentBase = new BasePaymentInfo();
							PaymentBase.Read(iprot);
						} else {
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 4:
						if (field.Type == TType.Struct) {
							ExtProfile = new ExtProfile();
							ExtProfile.Read(iprot);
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
			// Only the monetization list is checked. Missing optional fields leave their flags
			// false and their values null.
			if (!isset_monetizationAction)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
		}

		public void Write(TProtocol oprot) {
			TStruct struc = new TStruct("AnalyticsStorage");
			oprot.WriteStructBegin(struc);
			TField field = new TField();
			field.Name = "monetizationAction";
			field.Type = TType.List;
			field.ID = 1;
			oprot.WriteFieldBegin(field);
			{
				oprot.WriteListBegin(new TList(TType.Struct, MonetizationAction.Count));
				foreach (UserAction _iter3 in MonetizationAction)
				{
					_iter3.Write(oprot);
				}
				oprot.WriteListEnd();
			}
			oprot.WriteFieldEnd();
			// An optional field needs both checks. A value assigned null has its flag on but is
			// still skipped, and a value never assigned stays out.
			if (LastAction != null && __isset.lastAction) {
				field.Name = "lastAction";
				field.Type = TType.Struct;
				field.ID = 2;
				oprot.WriteFieldBegin(field);
				LastAction.Write(oprot);
				oprot.WriteFieldEnd();
			}
			if (PaymentBase != null && __isset.paymentBase) {
				field.Name = "paymentBase";
				field.Type = TType.Struct;
				field.ID = 3;
				oprot.WriteFieldBegin(field);
				PaymentBase.Write(oprot);
				oprot.WriteFieldEnd();
			}
			if (ExtProfile != null && __isset.extProfile) {
				field.Name = "extProfile";
				field.Type = TType.Struct;
				field.ID = 4;
				oprot.WriteFieldBegin(field);
				ExtProfile.Write(oprot);
				oprot.WriteFieldEnd();
			}
			oprot.WriteFieldStop();
			oprot.WriteStructEnd();
		}

		public override string ToString() {
			StringBuilder __sb = new StringBuilder("AnalyticsStorage(");
			__sb.Append(", MonetizationAction: ");
			__sb.Append(MonetizationAction);
			if (LastAction != null && __isset.lastAction) {
				__sb.Append(", LastAction: ");
				__sb.Append(LastAction== null ? "<null>" : LastAction.ToString());
			}
			if (PaymentBase != null && __isset.paymentBase) {
				__sb.Append(", PaymentBase: ");
				__sb.Append(PaymentBase== null ? "<null>" : PaymentBase.ToString());
			}
			if (ExtProfile != null && __isset.extProfile) {
				__sb.Append(", ExtProfile: ");
				__sb.Append(ExtProfile== null ? "<null>" : ExtProfile.ToString());
			}
			__sb.Append(")");
			return __sb.ToString();
		}

	}
}
