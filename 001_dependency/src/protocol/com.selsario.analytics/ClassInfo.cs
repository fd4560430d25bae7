/*
 * Carries three values, the integer Cls, the string Model and the integer Rating, and reads or
 * writes them as a Thrift struct with field IDs 1 to 3. Read accepts fields in any order and skips
 * unknown or mistyped ones. After the stop marker it throws INVALID_DATA if any of the three was
 * not seen. ExtProfile reads and writes these records as the elements of its byClass list.
 */
using System;
using System.Text;
using Thrift.Protocol;

namespace com.selsario.analytics
{
	[Serializable]
	public class ClassInfo : TAbstractBase, TBase
	{
		public int Cls { get; set; }
		public string Model { get; set; }
		public int Rating { get; set; }

		public ClassInfo()
		{
		}

		public ClassInfo(int cls, string model, int rating) : this()
		{
			this.Cls = cls;
			this.Model = model;
			this.Rating = rating;
		}

		public void Read (TProtocol iprot)
		{
			bool isset_cls = false;
			bool isset_model = false;
			bool isset_rating = false;
			TField field;
			iprot.ReadStructBegin();
			while (true)
			{
				// Reading stops at the stop marker. A struct with no fields therefore reads
				// nothing and fails the required checks, starting with Cls.
				field = iprot.ReadFieldBegin();
				if (field.Type == TType.Stop) {
					break;
				}
				switch (field.ID)
				{
					case 1:
						if (field.Type == TType.I32) {
							Cls = iprot.ReadI32();
							isset_cls = true;
						} else {
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 2:
						if (field.Type == TType.String) {
							Model = iprot.ReadString();
							isset_model = true;
						} else {
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 3:
						if (field.Type == TType.I32) {
							Rating = iprot.ReadI32();
							isset_rating = true;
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
			// The checks run in ID order, so when both Model and Rating are missing, the exception
			// comes from the Model check.
			if (!isset_cls)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_model)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_rating)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
		}

		/// <summary>
		/// Writes all three fields unconditionally in ID order, followed by the stop marker that
		/// ends a reader's loop.
		/// </summary>
		public void Write(TProtocol oprot) {
			TStruct struc = new TStruct("ClassInfo");
			oprot.WriteStructBegin(struc);
			TField field = new TField();
			field.Name = "cls";
			field.Type = TType.I32;
			field.ID = 1;
			oprot.WriteFieldBegin(field);
			oprot.WriteI32(Cls);
			oprot.WriteFieldEnd();
			field.Name = "model";
			field.Type = TType.String;
			field.ID = 2;
			oprot.WriteFieldBegin(field);
			oprot.WriteString(Model);
			oprot.WriteFieldEnd();
			field.Name = "rating";
			field.Type = TType.I32;
			field.ID = 3;
			oprot.WriteFieldBegin(field);
			oprot.WriteI32(Rating);
			oprot.WriteFieldEnd();
			oprot.WriteFieldStop();
			oprot.WriteStructEnd();
		}

		public override string ToString() {
			StringBuilder __sb = new StringBuilder("ClassInfo(");
			__sb.Append(", Cls: ");
			__sb.Append(Cls);
			__sb.Append(", Model: ");
			__sb.Append(Model);
			__sb.Append(", Rating: ");
			__sb.Append(Rating);
			__sb.Append(")");
			return __sb.ToString();
		}

	}
}
