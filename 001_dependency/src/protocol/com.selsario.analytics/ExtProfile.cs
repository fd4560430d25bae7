/*
 * Groups a list of ClassInfo records, two Currency values and two lists of SpendInfo records into
 * one Thrift struct with fields 1 to 5, all of them required. To build each list, Read reads a
 * list header and then calls Read on a fresh element once per counted entry. Element decoding is
 * left to ClassInfo, Currency and SpendInfo, and any failure there aborts this Read. Write mirrors
 * this: a list header with element type Struct and the list's count, then each element's own
 * Write.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift.Protocol;

namespace com.selsario.analytics
{
	[Serializable]
	public class ExtProfile : TAbstractBase, TBase
	{
		/// <summary>
		/// All five properties must be non-null before Write is called, because Write uses Count on
		/// the lists and Write on the Currency values without checking. The parameterless
		/// constructor leaves them null.
		/// </summary>
		public List<ClassInfo> ByClass { get; set; }
		public Currency Premium { get; set; }
		public Currency Common { get; set; }
		public List<SpendInfo> PremiumSpend { get; set; }
		public List<SpendInfo> CommonSpend { get; set; }

		public ExtProfile()
		{
		}

		public ExtProfile(List<ClassInfo> byClass, Currency premium, Currency common, List<SpendInfo> premiumSpend, List<SpendInfo> commonSpend) : this()
		{
			this.ByClass = byClass;
			this.Premium = premium;
			this.Common = common;
			this.PremiumSpend = premiumSpend;
			this.CommonSpend = commonSpend;
		}

		public void Read (TProtocol iprot)
		{
			bool isset_byClass = false;
			bool isset_premium = false;
			bool isset_common = false;
			bool isset_premiumSpend = false;
			bool isset_commonSpend = false;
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
						// Only a List-typed field 1 is decoded. ByClass is replaced with a new
						// list rather than appended to, so if field 1 is repeated, only the last
						// list's elements are kept.
						if (field.Type == TType.List) {
							{
								ByClass = new List<ClassInfo>();
								TList _list0 = iprot.ReadListBegin();
								// The loop reads exactly as many ClassInfo structs as the header's
								// count says. A count of 0 produces an empty but non-null list,
								// which still sets the flag and passes the required check.
								for( int _i1 = 0; _i1 < _list0.Count; ++_i1)
								{
									ClassInfo _elem2 = new ClassInfo();
									// Each element reads its own struct begin, fields and stop
									// marker, which leaves the stream at the next element or at
									// the list end.
									_elem2.Read(iprot);
									ByClass.Add(_elem2);
								}
								iprot.ReadListEnd();
							}
							isset_byClass = true;
						} else {
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 2:
						// Premium and Common are separate Currency instances; the field ID, not
						// the position in the stream, decides which one a struct fills.
						if (field.Type == TType.Struct) {
							Premium = new Currency();
							Premium.Read(iprot);
							isset_premium = true;
						} else {
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 3:
						if (field.Type == TType.Struct) {
							Common = new Currency();
							Common.Read(iprot);
							isset_common = true;
						} else {
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 4:
						if (field.Type == TType.List) {
							{
								// Follows the same pattern as byClass, but with SpendInfo
								// elements. SpendInfo keeps no fields, so each element just
								// consumes and discards whatever its struct holds.
								PremiumSpend = new List<SpendInfo>();
								TList _list3 = iprot.ReadListBegin();
								for( int _i4 = 0; _i4 < _list3.Count; ++_i4)
								{
									SpendInfo _elem5 = new SpendInfo();
									_elem5.Read(iprot);
									PremiumSpend.Add(_elem5);
								}
								iprot.ReadListEnd();
							}
							isset_premiumSpend = true;
						} else {
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 5:
						if (field.Type == TType.List) {
							{
								CommonSpend = new List<SpendInfo>();
								TList _list6 = iprot.ReadListBegin();
								for( int _i7 = 0; _i7 < _list6.Count; ++_i7)
								{
									SpendInfo _elem8 = new SpendInfo();
									_elem8.Read(iprot);
									CommonSpend.Add(_elem8);
								}
								iprot.ReadListEnd();
							}
							isset_commonSpend = true;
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
			if (!isset_byClass)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_premium)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_common)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_premiumSpend)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_commonSpend)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
		}

		public void Write(TProtocol oprot) {
			TStruct struc = new TStruct("ExtProfile");
			oprot.WriteStructBegin(struc);
			TField field = new TField();
			field.Name = "byClass";
			field.Type = TType.List;
			field.ID = 1;
			oprot.WriteFieldBegin(field);
			{
				// The header declares Struct elements and ByClass.Count. With 3 items the header
				// says 3, and exactly 3 ClassInfo writes follow, which is the number the reader's
				// loop relies on.
				oprot.WriteListBegin(new TList(TType.Struct, ByClass.Count));
				foreach (ClassInfo _iter9 in ByClass)
				{
					_iter9.Write(oprot);
				}
				oprot.WriteListEnd();
			}
			oprot.WriteFieldEnd();
			field.Name = "premium";
			field.Type = TType.Struct;
			field.ID = 2;
			oprot.WriteFieldBegin(field);
			Premium.Write(oprot);
			oprot.WriteFieldEnd();
			field.Name = "common";
			field.Type = TType.Struct;
			field.ID = 3;
			oprot.WriteFieldBegin(field);
			Common.Write(oprot);
			oprot.WriteFieldEnd();
			field.Name = "premiumSpend";
			field.Type = TType.List;
			field.ID = 4;
			oprot.WriteFieldBegin(field);
			{
				oprot.WriteListBegin(new TList(TType.Struct, PremiumSpend.Count));
				foreach (SpendInfo _iter10 in PremiumSpend)
				{
					_iter10.Write(oprot);
				}
				oprot.WriteListEnd();
			}
			oprot.WriteFieldEnd();
			field.Name = "commonSpend";
			field.Type = TType.List;
			field.ID = 5;
			oprot.WriteFieldBegin(field);
			{
				oprot.WriteListBegin(new TList(TType.Struct, CommonSpend.Count));
				foreach (SpendInfo _iter11 in CommonSpend)
				{
					_iter11.Write(oprot);
				}
				oprot.WriteListEnd();
			}
			oprot.WriteFieldEnd();
			oprot.WriteFieldStop();
			oprot.WriteStructEnd();
		}

		public override string ToString() {
			StringBuilder __sb = new StringBuilder("ExtProfile(");
			__sb.Append(", ByClass: ");
			__sb.Append(ByClass);
			__sb.Append(", Premium: ");
			__sb.Append(Premium== null ? "<null>" : Premium.ToString());
			__sb.Append(", Common: ");
			__sb.Append(Common== null ? "<null>" : Common.ToString());
			__sb.Append(", PremiumSpend: ");
			__sb.Append(PremiumSpend);
			__sb.Append(", CommonSpend: ");
			__sb.Append(CommonSpend);
			__sb.Append(")");
			return __sb.ToString();
		}

	}
}
