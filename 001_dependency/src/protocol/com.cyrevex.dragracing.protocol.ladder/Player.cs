/*
 * Carries a player's ladder state and moves it across a Thrift protocol stream: rank, reward
 * figures, daily attempt counters, a day-start timestamp, a cheater flag, counts since the last
 * successful game, and an optional collected daily reward. Eleven fields, IDs 1 to 11, are
 * required and written every time. Field 12 is optional and tracked through the __isset struct,
 * which the CollectedDailyReward setter turns on. Read fills the properties from the stream and
 * then throws if any required field was absent. Write emits the fields in ID order and ends with a
 * Stop marker. PurchaseAttemptsResponse and RacePrepareResponse embed this struct.
 */
using System;
using System.Text;
using Thrift.Protocol;

namespace com.cyrevex.dragracing.protocol.ladder
{
	[Serializable]
	public class Player : TAbstractBase, TBase
	{
		public int Rank { get; set; }
		public int DailyReward { get; set; }
		public int NextRewardRank { get; set; }
		public int NextReward { get; set; }
		public int AttemptsLeftThisDay { get; set; }
		public int AttemptsPurchasesThisDay { get; set; }
		/// <summary>
		/// TimeDayStarted is the only 64-bit value here and travels as I64 in field 7. The other
		/// numeric fields are 32-bit I32.
		/// </summary>
		public long TimeDayStarted { get; set; }
		public bool Cheater { get; set; }
		public int RacesLostSinceLastSuccessfulGame { get; set; }
		public int RacesTotalSinceLastSuccessfulGame { get; set; }
		public int RankLastSuccessfulGame { get; set; }

		private CollectedReward _collectedDailyReward;
		public CollectedReward CollectedDailyReward
		{
			get { return _collectedDailyReward; }
			// Any assignment, including null, marks the field as set. Write and ToString also
			// require a non-null value before they emit it, so assigning null leaves it out.
			set { __isset.collectedDailyReward = true; this._collectedDailyReward = value; }
		}

		/// <summary>
		/// Presence flags exist for the optional member only. Required fields need no flag here,
		/// because Read tracks them in locals and Write always sends them.
		/// </summary>
		public Isset __isset;
		[Serializable]
		public struct Isset
		{
			public bool collectedDailyReward;
		}

		/// <summary>
		/// Leaves every int at 0, Cheater false and the optional reward unset, which is the state
		/// Read starts from.
		/// </summary>
		public Player()
		{
		}

		/// <summary>
		/// Takes all eleven required values. The optional reward is left unset and must be assigned
		/// separately for Write to include it.
		/// </summary>
		public Player(int rank, int dailyReward, int nextRewardRank, int nextReward, int attemptsLeftThisDay, int attemptsPurchasesThisDay, long timeDayStarted, bool cheater, int racesLostSinceLastSuccessfulGame, int racesTotalSinceLastSuccessfulGame, int rankLastSuccessfulGame) : this()
		{
			this.Rank = rank;
			this.DailyReward = dailyReward;
			this.NextRewardRank = nextRewardRank;
			this.NextReward = nextReward;
			this.AttemptsLeftThisDay = attemptsLeftThisDay;
			this.AttemptsPurchasesThisDay = attemptsPurchasesThisDay;
			this.TimeDayStarted = timeDayStarted;
			this.Cheater = cheater;
			this.RacesLostSinceLastSuccessfulGame = racesLostSinceLastSuccessfulGame;
			this.RacesTotalSinceLastSuccessfulGame = racesTotalSinceLastSuccessfulGame;
			this.RankLastSuccessfulGame = rankLastSuccessfulGame;
		}

		/// <summary>
		/// One local flag per required field records whether that field was read with its expected
		/// wire type. The loop reads field headers until the Stop marker, and the switch dispatches
		/// on field ID. Wire order does not matter, and a repeated ID overwrites the earlier value.
		/// </summary>
		public void Read (TProtocol iprot)
		{
			bool isset_rank = false;
			bool isset_dailyReward = false;
			bool isset_nextRewardRank = false;
			bool isset_nextReward = false;
			bool isset_attemptsLeftThisDay = false;
			bool isset_attemptsPurchasesThisDay = false;
			bool isset_timeDayStarted = false;
			bool isset_cheater = false;
			bool isset_racesLostSinceLastSuccessfulGame = false;
			bool isset_racesTotalSinceLastSuccessfulGame = false;
			bool isset_rankLastSuccessfulGame = false;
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
							Rank = iprot.ReadI32();
							isset_rank = true;
						} else {
							// A known ID with an unexpected type is skipped rather than read. Its
							// flag stays false, so the checks after the loop reject the struct.
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 2:
						if (field.Type == TType.I32) {
							DailyReward = iprot.ReadI32();
							isset_dailyReward = true;
						} else {
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 3:
						if (field.Type == TType.I32) {
							NextRewardRank = iprot.ReadI32();
							isset_nextRewardRank = true;
						} else {
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 4:
						if (field.Type == TType.I32) {
							NextReward = iprot.ReadI32();
							isset_nextReward = true;
						} else {
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 5:
						if (field.Type == TType.I32) {
							AttemptsLeftThisDay = iprot.ReadI32();
							isset_attemptsLeftThisDay = true;
						} else {
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 6:
						if (field.Type == TType.I32) {
							AttemptsPurchasesThisDay = iprot.ReadI32();
							isset_attemptsPurchasesThisDay = true;
						} else {
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 7:
						if (field.Type == TType.I64) {
							TimeDayStarted = iprot.ReadI64();
							isset_timeDayStarted = true;
						} else {
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 8:
						if (field.Type == TType.Bool) {
							Cheater = iprot.ReadBool();
							isset_cheater = true;
						} else {
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 9:
						if (field.Type == TType.I32) {
							RacesLostSinceLastSuccessfulGame = iprot.ReadI32();
							isset_racesLostSinceLastSuccessfulGame = true;
						} else {
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 10:
						if (field.Type == TType.I32) {
							RacesTotalSinceLastSuccessfulGame = iprot.ReadI32();
							isset_racesTotalSinceLastSuccessfulGame = true;
						} else {
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 11:
						if (field.Type == TType.I32) {
							RankLastSuccessfulGame = iprot.ReadI32();
							isset_rankLastSuccessfulGame = true;
						} else {
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 12:
						if (field.Type == TType.Struct) {
							// Assigning through the property sets __isset.collectedDailyReward. No
							// local flag is kept, because field 12 is optional and its absence is
							// not an error.
							CollectedDailyReward = new CollectedReward();
							CollectedDailyReward.Read(iprot);
						} else {
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					default:
						// Unknown IDs, for example a field 13 from a newer schema, are skipped so
						// the rest of the struct still parses.
						TProtocolUtil.Skip(iprot, field.Type);
						break;
				}
				// ReadFieldEnd runs for every field, including skipped ones, so the protocol stays
				// aligned with the next header.
				iprot.ReadFieldEnd();
			}
			iprot.ReadStructEnd();
			// Required checks run only after ReadStructEnd, so the whole struct is consumed from
			// the stream before INVALID_DATA is thrown. The first missing field in ID order
			// triggers it, and properties read before the failure keep their new values.
			if (!isset_rank)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_dailyReward)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_nextRewardRank)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_nextReward)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_attemptsLeftThisDay)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_attemptsPurchasesThisDay)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_timeDayStarted)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_cheater)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_racesLostSinceLastSuccessfulGame)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_racesTotalSinceLastSuccessfulGame)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_rankLastSuccessfulGame)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
		}

		/// <summary>
		/// Reuses one TField for every header, changing name, type and ID before each
		/// WriteFieldBegin. The required fields are written unconditionally in ID order.
		/// </summary>
		public void Write(TProtocol oprot) {
			TStruct struc = new TStruct("Player");
			oprot.WriteStructBegin(struc);
			TField field = new TField();
			field.Name = "rank";
			field.Type = TType.I32;
			field.ID = 1;
			oprot.WriteFieldBegin(field);
			oprot.WriteI32(Rank);
			oprot.WriteFieldEnd();
			field.Name = "dailyReward";
			field.Type = TType.I32;
			field.ID = 2;
			oprot.WriteFieldBegin(field);
			oprot.WriteI32(DailyReward);
			oprot.WriteFieldEnd();
			field.Name = "nextRewardRank";
			field.Type = TType.I32;
			field.ID = 3;
			oprot.WriteFieldBegin(field);
			oprot.WriteI32(NextRewardRank);
			oprot.WriteFieldEnd();
			field.Name = "nextReward";
			field.Type = TType.I32;
			field.ID = 4;
			oprot.WriteFieldBegin(field);
			oprot.WriteI32(NextReward);
			oprot.WriteFieldEnd();
			field.Name = "attemptsLeftThisDay";
			field.Type = TType.I32;
			field.ID = 5;
			oprot.WriteFieldBegin(field);
			oprot.WriteI32(AttemptsLeftThisDay);
			oprot.WriteFieldEnd();
			field.Name = "attemptsPurchasesThisDay";
			field.Type = TType.I32;
			field.ID = 6;
			oprot.WriteFieldBegin(field);
			oprot.WriteI32(AttemptsPurchasesThisDay);
			oprot.WriteFieldEnd();
			field.Name = "timeDayStarted";
			field.Type = TType.I64;
			field.ID = 7;
			oprot.WriteFieldBegin(field);
			oprot.WriteI64(TimeDayStarted);
			oprot.WriteFieldEnd();
			field.Name = "cheater";
			field.Type = TType.Bool;
			field.ID = 8;
			oprot.WriteFieldBegin(field);
			oprot.WriteBool(Cheater);
			oprot.WriteFieldEnd();
			field.Name = "racesLostSinceLastSuccessfulGame";
			field.Type = TType.I32;
			field.ID = 9;
			oprot.WriteFieldBegin(field);
			oprot.WriteI32(RacesLostSinceLastSuccessfulGame);
			oprot.WriteFieldEnd();
			field.Name = "racesTotalSinceLastSuccessfulGame";
			field.Type = TType.I32;
			field.ID = 10;
			oprot.WriteFieldBegin(field);
			oprot.WriteI32(RacesTotalSinceLastSuccessfulGame);
			oprot.WriteFieldEnd();
			field.Name = "rankLastSuccessfulGame";
			field.Type = TType.I32;
			field.ID = 11;
			oprot.WriteFieldBegin(field);
			oprot.WriteI32(RankLastSuccessfulGame);
			oprot.WriteFieldEnd();
			// Field 12 goes out only when the reward is non-null and was assigned through its
			// setter, mirroring how Read treats it as optional.
			if (CollectedDailyReward != null && __isset.collectedDailyReward) {
				field.Name = "collectedDailyReward";
				field.Type = TType.Struct;
				field.ID = 12;
				oprot.WriteFieldBegin(field);
				CollectedDailyReward.Write(oprot);
				oprot.WriteFieldEnd();
			}
			// The Stop marker ends the field list; Read's loop relies on it to exit.
			oprot.WriteFieldStop();
			oprot.WriteStructEnd();
		}

		/// <summary>
		/// Lists every required field, then the optional reward only when Write would also send it.
		/// </summary>
		public override string ToString() {
			StringBuilder __sb = new StringBuilder("Player(");
			__sb.Append(", Rank: ");
			__sb.Append(Rank);
			__sb.Append(", DailyReward: ");
			__sb.Append(DailyReward);
			__sb.Append(", NextRewardRank: ");
			__sb.Append(NextRewardRank);
			__sb.Append(", NextReward: ");
			__sb.Append(NextReward);
			__sb.Append(", AttemptsLeftThisDay: ");
			__sb.Append(AttemptsLeftThisDay);
			__sb.Append(", AttemptsPurchasesThisDay: ");
			__sb.Append(AttemptsPurchasesThisDay);
			__sb.Append(", TimeDayStarted: ");
			__sb.Append(TimeDayStarted);
			__sb.Append(", Cheater: ");
			__sb.Append(Cheater);
			__sb.Append(", RacesLostSinceLastSuccessfulGame: ");
			__sb.Append(RacesLostSinceLastSuccessfulGame);
			__sb.Append(", RacesTotalSinceLastSuccessfulGame: ");
			__sb.Append(RacesTotalSinceLastSuccessfulGame);
			__sb.Append(", RankLastSuccessfulGame: ");
			__sb.Append(RankLastSuccessfulGame);
			if (CollectedDailyReward != null && __isset.collectedDailyReward) {
				__sb.Append(", CollectedDailyReward: ");
				__sb.Append(CollectedDailyReward== null ? "<null>" : CollectedDailyReward.ToString());
			}
			__sb.Append(")");
			return __sb.ToString();
		}

	}
}
