/*
 * Bundles the opponents offered for a race with a 64-bit time value and moves them across a Thrift
 * protocol. Field 1 is a list of Opponent structs, each read and written through Opponent's own
 * methods, and field 2 is an I64. Both are required. RaceContextSigned embeds this struct next to
 * a signature.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift.Protocol;

namespace com.cyrevex.dragracing.protocol.ladder
{
	[Serializable]
	public class RaceContext : TAbstractBase, TBase
	{
		public List<Opponent> Opponents { get; set; }
		public long Time { get; set; }

		public RaceContext()
		{
		}

		public RaceContext(List<Opponent> opponents, long time) : this()
		{
			this.Opponents = opponents;
			this.Time = time;
		}

		public void Read (TProtocol iprot)
		{
			bool isset_opponents = false;
			bool isset_time = false;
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
								Opponents = new List<Opponent>();
								// The list header gives the element count, and exactly that many
								// Opponent structs are read. An empty list yields an empty,
								// non-null Opponents and still counts as present.
								TList _list0 = iprot.ReadListBegin();
								for( int _i1 = 0; _i1 < _list0.Count; ++_i1)
								{
									Opponent _elem2 = new Opponent();
									_elem2.Read(iprot);
									Opponents.Add(_elem2);
								}
								iprot.ReadListEnd();
							}
							isset_opponents = true;
						} else {
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 2:
						if (field.Type == TType.I64) {
							Time = iprot.ReadI64();
							isset_time = true;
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
			if (!isset_opponents)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_time)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
		}

		public void Write(TProtocol oprot) {
			TStruct struc = new TStruct("RaceContext");
			oprot.WriteStructBegin(struc);
			TField field = new TField();
			field.Name = "opponents";
			field.Type = TType.List;
			field.ID = 1;
			oprot.WriteFieldBegin(field);
			{
				// The count in the list header comes from Opponents.Count, so the list must be
				// non-null. For example, three opponents write a header of Struct, 3, followed by
				// three Opponent bodies.
				oprot.WriteListBegin(new TList(TType.Struct, Opponents.Count));
				foreach (Opponent _iter3 in Opponents)
				{
					_iter3.Write(oprot);
				}
				oprot.WriteListEnd();
			}
			oprot.WriteFieldEnd();
			field.Name = "time";
			field.Type = TType.I64;
			field.ID = 2;
			oprot.WriteFieldBegin(field);
			oprot.WriteI64(Time);
			oprot.WriteFieldEnd();
			oprot.WriteFieldStop();
			oprot.WriteStructEnd();
		}

		public override string ToString() {
			StringBuilder __sb = new StringBuilder("RaceContext(");
			__sb.Append(", Opponents: ");
			// Appends the list object itself, not its elements.
			__sb.Append(Opponents);
			__sb.Append(", Time: ");
			__sb.Append(Time);
			__sb.Append(")");
			return __sb.ToString();
		}

	}
}
