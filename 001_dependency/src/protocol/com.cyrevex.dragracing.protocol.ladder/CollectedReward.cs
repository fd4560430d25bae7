/*
 * Thrift struct for a collected ladder reward with three required fields: a 64-bit time (1), an
 * integer reward (2) and an integer rank (3). Read accepts them in any order and skips unknown or
 * mistyped fields. After the struct ends, it throws if any required field is missing. Write always
 * emits all three fields in ID order.
 */
using System;
using System.Text;
using Thrift.Protocol;

namespace com.cyrevex.dragracing.protocol.ladder
{
	[Serializable]
	public class CollectedReward : TAbstractBase, TBase
	{
		/// <summary>
		/// All three are required, so no __isset struct exists; defaults of 0 are written if never
		/// assigned.
		/// </summary>
		public long Time { get; set; }
		public int Reward { get; set; }
		public int Rank { get; set; }

		public CollectedReward()
		{
		}

		/// <summary>
		/// Sets every required field at once.
		/// </summary>
		public CollectedReward(long time, int reward, int rank) : this()
		{
			this.Time = time;
			this.Reward = reward;
			this.Rank = rank;
		}

		public void Read (TProtocol iprot)
		{
			// One flag per required field, scoped to this read.
			bool isset_time = false;
			bool isset_reward = false;
			bool isset_rank = false;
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
						// Time must come as I64; an I32 sent in field 1 is skipped and later
						// counts as missing.
						if (field.Type == TType.I64) {
							Time = iprot.ReadI64();
							isset_time = true;
						} else {
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 2:
						// Reward and rank must arrive as I32.
						if (field.Type == TType.I32) {
							Reward = iprot.ReadI32();
							isset_reward = true;
						} else {
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 3:
						if (field.Type == TType.I32) {
							Rank = iprot.ReadI32();
							isset_rank = true;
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
			// The checks run in field order, so a struct missing both time and rank fails on time;
			// all of them raise the same INVALID_DATA error.
			if (!isset_time)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_reward)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_rank)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
		}

		public void Write(TProtocol oprot) {
			TStruct struc = new TStruct("CollectedReward");
			oprot.WriteStructBegin(struc);
			TField field = new TField();
			// The TField object is reused for each field, with its name, type and ID overwritten
			// before every write.
			field.Name = "time";
			field.Type = TType.I64;
			field.ID = 1;
			oprot.WriteFieldBegin(field);
			oprot.WriteI64(Time);
			oprot.WriteFieldEnd();
			field.Name = "reward";
			field.Type = TType.I32;
			field.ID = 2;
			oprot.WriteFieldBegin(field);
			oprot.WriteI32(Reward);
			oprot.WriteFieldEnd();
			field.Name = "rank";
			field.Type = TType.I32;
			field.ID = 3;
			oprot.WriteFieldBegin(field);
			oprot.WriteI32(Rank);
			oprot.WriteFieldEnd();
			// Stop follows the last field so readers know the struct has ended.
			oprot.WriteFieldStop();
			oprot.WriteStructEnd();
		}

		public override string ToString() {
			StringBuilder __sb = new StringBuilder("CollectedReward(");
			__sb.Append(", Time: ");
			__sb.Append(Time);
			__sb.Append(", Reward: ");
			__sb.Append(Reward);
			__sb.Append(", Rank: ");
			__sb.Append(Rank);
			__sb.Append(")");
			return __sb.ToString();
		}

	}
}
