/*
 * Holds one record of eight payment values and converts it to and from a Thrift protocol stream.
 * Write emits all eight fields in ID order 1 to 8 and then a stop marker. Read loops over whatever
 * fields arrive and matches each one by ID and wire type. Only after the stop marker does it check
 * that all eight were seen. Read matches on the IDs and types, not on names, so any change to them
 * must be made the same way in both Read and Write. UserProfile nests this record as its field 10.
 */
using System;
using System.Text;
using Thrift.Protocol;

namespace com.selsario.analytics
{
	[Serializable]
	public class BasePaymentInfo : TAbstractBase, TBase
	{
		/// <summary>
		/// Each property maps to one wire field: Pay_date 1, Last_pay_date 2, Pay_level 3, Country
		/// 4, Sku 5, Pay_count 6, Pay_total 7, Pay_days 8. Read requires all eight.
		/// </summary>
		public long Pay_date { get; set; }
		public long Last_pay_date { get; set; }
		public int Pay_level { get; set; }
		public string Country { get; set; }
		public string Sku { get; set; }
		public int Pay_count { get; set; }
		public double Pay_total { get; set; }
		public int Pay_days { get; set; }

		public BasePaymentInfo()
		{
		}

		/// <summary>
		/// Sets all eight properties; the parameterless constructor leaves Country and Sku null and
		/// the numbers at zero until they are assigned.
		/// </summary>
		public BasePaymentInfo(long pay_date, long last_pay_date, int pay_level, string country, string sku, int pay_count, double pay_total, int pay_days) : this()
		{
			this.Pay_date = pay_date;
			this.Last_pay_date = last_pay_date;
			this.Pay_level = pay_level;
			this.Country = country;
			this.Sku = sku;
			this.Pay_count = pay_count;
			this.Pay_total = pay_total;
			this.Pay_days = pay_days;
		}

		public void Read (TProtocol iprot)
		{
			// There is one local flag per field, cleared on every call, so presence is tracked
			// only for the duration of this Read and is not kept on the object.
			bool isset_pay_date = false;
			bool isset_last_pay_date = false;
			bool isset_pay_level = false;
			bool isset_country = false;
			bool isset_sku = false;
			bool isset_pay_count = false;
			bool isset_pay_total = false;
			bool isset_pay_days = false;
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
						// If an ID matches but the wire type does not, the field is skipped
						// instead of read. The property keeps its old value and its flag stays
						// false, so Read later throws. For example, a field 1 sent as I32 is
						// skipped and INVALID_DATA follows.
						if (field.Type == TType.I64) {
							Pay_date = iprot.ReadI64();
							isset_pay_date = true;
						} else {
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 2:
						if (field.Type == TType.I64) {
							Last_pay_date = iprot.ReadI64();
							isset_last_pay_date = true;
						} else {
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 3:
						if (field.Type == TType.I32) {
							Pay_level = iprot.ReadI32();
							isset_pay_level = true;
						} else {
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 4:
						if (field.Type == TType.String) {
							Country = iprot.ReadString();
							isset_country = true;
						} else {
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 5:
						if (field.Type == TType.String) {
							Sku = iprot.ReadString();
							isset_sku = true;
						} else {
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 6:
						if (field.Type == TType.I32) {
							Pay_count = iprot.ReadI32();
							isset_pay_count = true;
						} else {
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 7:
						if (field.Type == TType.Double) {
							Pay_total = iprot.ReadDouble();
							isset_pay_total = true;
						} else {
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 8:
						if (field.Type == TType.I32) {
							Pay_days = iprot.ReadI32();
							isset_pay_days = true;
						} else {
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					// Unknown IDs, such as a field 9, are skipped whole so the stream stays
					// aligned on the next header. If an ID appears twice, the later value
					// overwrites the earlier one.
					default:
						TProtocolUtil.Skip(iprot, field.Type);
						break;
				}
				iprot.ReadFieldEnd();
			}
			iprot.ReadStructEnd();
			// The required checks run only after the whole struct is consumed, so the stream is
			// already past this record when one throws. Properties read before the failure remain
			// set on the object.
			if (!isset_pay_date)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_last_pay_date)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_pay_level)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_country)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_sku)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_pay_count)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_pay_total)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_pay_days)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
		}

		public void Write(TProtocol oprot) {
			// One TField instance is reused: its Name, Type and ID are overwritten before each
			// WriteFieldBegin.
			TStruct struc = new TStruct("BasePaymentInfo");
			oprot.WriteStructBegin(struc);
			TField field = new TField();
			field.Name = "pay_date";
			field.Type = TType.I64;
			field.ID = 1;
			oprot.WriteFieldBegin(field);
			oprot.WriteI64(Pay_date);
			oprot.WriteFieldEnd();
			field.Name = "last_pay_date";
			field.Type = TType.I64;
			field.ID = 2;
			oprot.WriteFieldBegin(field);
			oprot.WriteI64(Last_pay_date);
			oprot.WriteFieldEnd();
			field.Name = "pay_level";
			field.Type = TType.I32;
			field.ID = 3;
			oprot.WriteFieldBegin(field);
			oprot.WriteI32(Pay_level);
			oprot.WriteFieldEnd();
			field.Name = "country";
			field.Type = TType.String;
			field.ID = 4;
			oprot.WriteFieldBegin(field);
			oprot.WriteString(Country);
			oprot.WriteFieldEnd();
			field.Name = "sku";
			field.Type = TType.String;
			field.ID = 5;
			oprot.WriteFieldBegin(field);
			oprot.WriteString(Sku);
			oprot.WriteFieldEnd();
			field.Name = "pay_count";
			field.Type = TType.I32;
			field.ID = 6;
			oprot.WriteFieldBegin(field);
			oprot.WriteI32(Pay_count);
			oprot.WriteFieldEnd();
			field.Name = "pay_total";
			field.Type = TType.Double;
			field.ID = 7;
			oprot.WriteFieldBegin(field);
			oprot.WriteDouble(Pay_total);
			oprot.WriteFieldEnd();
			field.Name = "pay_days";
			field.Type = TType.I32;
			field.ID = 8;
			oprot.WriteFieldBegin(field);
			oprot.WriteI32(Pay_days);
			oprot.WriteFieldEnd();
			// The stop marker is what ends Read's loop on the receiving side; without it, the
			// reader would take the following bytes as another field header.
			oprot.WriteFieldStop();
			oprot.WriteStructEnd();
		}

		public override string ToString() {
			StringBuilder __sb = new StringBuilder("BasePaymentInfo(");
			__sb.Append(", Pay_date: ");
			__sb.Append(Pay_date);
			__sb.Append(", Last_pay_date: ");
			__sb.Append(Last_pay_date);
			__sb.Append(", Pay_level: ");
			__sb.Append(Pay_level);
			__sb.Append(", Country: ");
			__sb.Append(Country);
			__sb.Append(", Sku: ");
			__sb.Append(Sku);
			__sb.Append(", Pay_count: ");
			__sb.Append(Pay_count);
			__sb.Append(", Pay_total: ");
			__sb.Append(Pay_total);
			__sb.Append(", Pay_days: ");
			__sb.Append(Pay_days);
			__sb.Append(")");
			return __sb.ToString();
		}

	}
}
