/*
 * Thrift struct for a championship prize, with a required integer field 1 and an optional string
 * field 2. Read decodes fields in any order until Stop and skips unknown or mistyped ones. It then
 * throws if field 1 never arrived. Write always emits field 1, and emits field 2 only when it was
 * assigned and is non-null.
 */
using System;
using System.Text;
using Thrift.Protocol;

namespace com.cyrevex.dragracing.protocol.championship
{
	[Serializable]
	public class ChampionshipPrize : TAbstractBase, TBase
	{
		/// <summary>
		/// Required field 1; it has no isset flag, so Write sends 0 if it was never assigned.
		/// </summary>
		public int RankInPercent { get; set; }

		private string _car;
		public string Car
		{
			get { return _car; }
			// Assigning, even null, marks the field as set; Write still omits a null value.
			set { __isset.car = true; this._car = value; }
		}

		public Isset __isset;
		[Serializable]
		public struct Isset
		{
			public bool car;
		}

		public ChampionshipPrize()
		{
		}

		/// <summary>
		/// Takes the one required field.
		/// </summary>
		public ChampionshipPrize(int rankInPercent) : this()
		{
			this.RankInPercent = rankInPercent;
		}

		public void Read (TProtocol iprot)
		{
			// Local, so the required check covers only fields seen in this read.
			bool isset_rankInPercent = false;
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
						if (field.Type == TType.I32) {
							RankInPercent = iprot.ReadI32();
							isset_rankInPercent = true;
						} else {
							// A field 1 of another wire type is consumed and ignored, leaving the
							// value and its flag unset.
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 2:
						if (field.Type == TType.String) {
							Car = iprot.ReadString();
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
			// The check runs after the whole struct is consumed, so the stream stays aligned even
			// when this throws.
			if (!isset_rankInPercent)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
		}

		public void Write(TProtocol oprot) {
			TStruct struc = new TStruct("ChampionshipPrize");
			oprot.WriteStructBegin(struc);
			TField field = new TField();
			field.Name = "rankInPercent";
			field.Type = TType.I32;
			field.ID = 1;
			oprot.WriteFieldBegin(field);
			oprot.WriteI32(RankInPercent);
			oprot.WriteFieldEnd();
			// Both conditions are needed, because the flag alone can be true with a null value.
			if (Car != null && __isset.car) {
				field.Name = "car";
				field.Type = TType.String;
				field.ID = 2;
				oprot.WriteFieldBegin(field);
				oprot.WriteString(Car);
				oprot.WriteFieldEnd();
			}
			oprot.WriteFieldStop();
			oprot.WriteStructEnd();
		}

		public override string ToString() {
			StringBuilder __sb = new StringBuilder("ChampionshipPrize(");
			__sb.Append(", RankInPercent: ");
			__sb.Append(RankInPercent);
			if (Car != null && __isset.car) {
				__sb.Append(", Car: ");
				__sb.Append(Car);
			}
			__sb.Append(")");
			return __sb.ToString();
		}

	}
}
