/*
 * Client side of a two-call Thrift service: racePrepare and purchaseAttempts each send one request
 * struct and block for the reply. A call writes a Call message whose body is the matching _args
 * struct, flushes, then reads the reply message. The reply is either a TApplicationException or
 * the matching _result struct. A _result holds the return value in field 0 or a ServiceException
 * in field 1, and recv returns the one or throws the other. recv reads whatever message arrives
 * next, so each send must be paired with its recv before another call starts on the same Client.
 */
using System;
using System.Text;
using Thrift;
using Thrift.Protocol;
using com.cyrevex.dragracing.protocol.common;

namespace com.cyrevex.dragracing.protocol.ladder
{
	public class OnlineLadderService
	{
		/// <summary>
		/// Blocking call surface that Client implements; each method returns the response or
		/// throws.
		/// </summary>
		public interface Iface
		{
			RacePrepareResponse racePrepare(RacePrepareRequest request);
			PurchaseAttemptsResponse purchaseAttempts(PurchaseAttemptsRequest request);
		}

		public class Client : Iface
		{
			/// <summary>
			/// The same protocol object is used to write requests and read replies.
			/// </summary>
			public Client(TProtocol prot) : this(prot, prot)
			{
			}

			/// <summary>
			/// Lets requests and replies go through different protocol objects.
			/// </summary>
			public Client(TProtocol iprot, TProtocol oprot)
			{
				iprot_ = iprot;
				oprot_ = oprot;
			}

			protected TProtocol iprot_;
			protected TProtocol oprot_;
			/// <summary>
			/// Sequence id written into each call's message header; it starts at 0.
			/// </summary>
			protected int seqid_;

			/// <summary>
			/// Writes the request on oprot_, then waits on iprot_ for the reply and decodes it.
			/// </summary>
			public RacePrepareResponse racePrepare(RacePrepareRequest request)
			{
				send_racePrepare(request);
				return recv_racePrepare();
			}

			public void send_racePrepare(RacePrepareRequest request)
			{
				// The message name matches the service method, which a Thrift server uses to
				// dispatch the call.
				oprot_.WriteMessageBegin(new TMessage("racePrepare", TMessageType.Call, seqid_));
				racePrepare_args args = new racePrepare_args();
				// The request becomes field 1 of the args struct; a null request is left out when
				// the struct is written.
				args.Request = request;
				args.Write(oprot_);
				oprot_.WriteMessageEnd();
				// Flushing pushes buffered bytes out before the client blocks on the reply;
				// without it a buffered transport could hold the request while recv waits.
				oprot_.Transport.Flush();
			}

			public RacePrepareResponse recv_racePrepare()
			{
				TMessage msg = iprot_.ReadMessageBegin();
				// An Exception message means the server failed outside the declared results. Its
				// body is read as a TApplicationException, the message is closed, and the
				// exception is thrown.
				if (msg.Type == TMessageType.Exception) {
					TApplicationException x = TApplicationException.Read(iprot_);
					iprot_.ReadMessageEnd();
					throw x;
				}
				racePrepare_result result = new racePrepare_result();
				result.Read(iprot_);
				// The message end is read before the result is inspected, so the stream is at the
				// next message even when this method throws.
				iprot_.ReadMessageEnd();
				// Success is checked first; a reply with both fields set returns the response and
				// drops the exception.
				if (result.__isset.success) {
					return result.Success;
				}
				if (result.__isset.ex) {
					// The declared ServiceException, decoded from field 1, reaches the caller as a
					// thrown exception.
					throw result.Ex;
				}
				// A reply with neither field set ends as MissingResult.
				throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "racePrepare failed: unknown result");
			}

			/// <summary>
			/// Same send-then-receive pattern as racePrepare, for the attempts purchase.
			/// </summary>
			public PurchaseAttemptsResponse purchaseAttempts(PurchaseAttemptsRequest request)
			{
				send_purchaseAttempts(request);
				return recv_purchaseAttempts();
			}

			public void send_purchaseAttempts(PurchaseAttemptsRequest request)
			{
				// The name "purchaseAttempts" selects the server handler; the same seqid_ is used.
				oprot_.WriteMessageBegin(new TMessage("purchaseAttempts", TMessageType.Call, seqid_));
				purchaseAttempts_args args = new purchaseAttempts_args();
				args.Request = request;
				args.Write(oprot_);
				oprot_.WriteMessageEnd();
				// Flushed before recv_purchaseAttempts blocks, for the same reason as in
				// send_racePrepare.
				oprot_.Transport.Flush();
			}

			public PurchaseAttemptsResponse recv_purchaseAttempts()
			{
				TMessage msg = iprot_.ReadMessageBegin();
				// A server-level failure is decoded and thrown before any result struct is read.
				if (msg.Type == TMessageType.Exception) {
					TApplicationException x = TApplicationException.Read(iprot_);
					iprot_.ReadMessageEnd();
					throw x;
				}
				purchaseAttempts_result result = new purchaseAttempts_result();
				result.Read(iprot_);
				iprot_.ReadMessageEnd();
				// The order matches recv_racePrepare: the response first, then the
				// ServiceException, then MissingResult.
				if (result.__isset.success) {
					return result.Success;
				}
				if (result.__isset.ex) {
					throw result.Ex;
				}
				throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "purchaseAttempts failed: unknown result");
			}
		}

		/// <summary>
		/// Body of a racePrepare Call message: the request in field 1.
		/// </summary>
		[Serializable]
		public class racePrepare_args : TAbstractBase, TBase
		{
			private RacePrepareRequest _request;
			public RacePrepareRequest Request
			{
				get { return _request; }
				// Marks the request present; Write also needs it non-null.
				set { __isset.request = true; this._request = value; }
			}

			public Isset __isset;
			[Serializable]
			public struct Isset
			{
				public bool request;
			}

			public racePrepare_args()
			{
			}

			public void Read (TProtocol iprot)
			{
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
							// Only a struct-typed field 1 is decoded, into a new
							// RacePrepareRequest; anything else is skipped.
							if (field.Type == TType.Struct) {
								Request = new RacePrepareRequest();
								Request.Read(iprot);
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
			}

			public void Write(TProtocol oprot) {
				TStruct struc = new TStruct("racePrepare_args");
				oprot.WriteStructBegin(struc);
				TField field = new TField();
				// A missing request yields a struct containing only Stop.
				if (Request != null && __isset.request) {
					field.Name = "request";
					field.Type = TType.Struct;
					field.ID = 1;
					oprot.WriteFieldBegin(field);
					Request.Write(oprot);
					oprot.WriteFieldEnd();
				}
				oprot.WriteFieldStop();
				oprot.WriteStructEnd();
			}

			public override string ToString() {
				StringBuilder __sb = new StringBuilder("racePrepare_args(");
				if (Request != null && __isset.request) {
					__sb.Append(", Request: ");
					__sb.Append(Request== null ? "<null>" : Request.ToString());
				}
				__sb.Append(")");
				return __sb.ToString();
			}

		}

		/// <summary>
		/// Body of a racePrepare reply: the response in field 0, or a ServiceException in field 1.
		/// </summary>
		[Serializable]
		public class racePrepare_result : TAbstractBase, TBase
		{
			private RacePrepareResponse _success;
			public RacePrepareResponse Success
			{
				get { return _success; }
				// The setter's flag is what recv_racePrepare tests to decide to return.
				set { __isset.success = true; this._success = value; }
			}

			private ServiceException _ex;
			public ServiceException Ex
			{
				get { return _ex; }
				// Setting Ex flags it, which makes recv_racePrepare throw it.
				set { __isset.ex = true; this._ex = value; }
			}

			public Isset __isset;
			[Serializable]
			public struct Isset
			{
				public bool success;
				public bool ex;
			}

			public racePrepare_result()
			{
			}

			public void Read (TProtocol iprot)
			{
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
						// Field ID 0 holds the return value.
						case 0:
							if (field.Type == TType.Struct) {
								Success = new RacePrepareResponse();
								Success.Read(iprot);
							} else {
								TProtocolUtil.Skip(iprot, field.Type);
							}
							break;
						case 1:
							if (field.Type == TType.Struct) {
								// A new ServiceException is decoded in place and later thrown by
								// recv_racePrepare.
								Ex = new ServiceException();
								Ex.Read(iprot);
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
			}

			public void Write(TProtocol oprot) {
				TStruct struc = new TStruct("racePrepare_result");
				oprot.WriteStructBegin(struc);
				TField field = new TField();
				// Writes whichever fields are set and non-null; if neither is, the reader ends in
				// MissingResult.
				if (Success != null && __isset.success) {
					field.Name = "success";
					field.Type = TType.Struct;
					field.ID = 0;
					oprot.WriteFieldBegin(field);
					Success.Write(oprot);
					oprot.WriteFieldEnd();
				}
				if (Ex != null && __isset.ex) {
					field.Name = "ex";
					field.Type = TType.Struct;
					field.ID = 1;
					oprot.WriteFieldBegin(field);
					Ex.Write(oprot);
					oprot.WriteFieldEnd();
				}
				oprot.WriteFieldStop();
				oprot.WriteStructEnd();
			}

			/// <summary>
			/// Lists only the fields that Write would emit.
			/// </summary>
			public override string ToString() {
				StringBuilder __sb = new StringBuilder("racePrepare_result(");
				if (Success != null && __isset.success) {
					__sb.Append(", Success: ");
					__sb.Append(Success== null ? "<null>" : Success.ToString());
				}
				if (Ex != null && __isset.ex) {
					__sb.Append(", Ex: ");
					__sb.Append(Ex== null ? "<null>" : Ex.ToString());
				}
				__sb.Append(")");
				return __sb.ToString();
			}

		}

		/// <summary>
		/// Body of a purchaseAttempts Call message, with the same single-field shape as
		/// racePrepare_args.
		/// </summary>
		[Serializable]
		public class purchaseAttempts_args : TAbstractBase, TBase
		{
			private PurchaseAttemptsRequest _request;
			public PurchaseAttemptsRequest Request
			{
				get { return _request; }
				// Flagged on assignment; a null value is still left out by Write.
				set { __isset.request = true; this._request = value; }
			}

			public Isset __isset;
			[Serializable]
			public struct Isset
			{
				public bool request;
			}

			public purchaseAttempts_args()
			{
			}

			public void Read (TProtocol iprot)
			{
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
							// Field 1 is decoded as a PurchaseAttemptsRequest only when it arrives
							// as a struct.
							if (field.Type == TType.Struct) {
								Request = new PurchaseAttemptsRequest();
								Request.Read(iprot);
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
			}

			public void Write(TProtocol oprot) {
				TStruct struc = new TStruct("purchaseAttempts_args");
				oprot.WriteStructBegin(struc);
				TField field = new TField();
				// The request field is written only when it is present and non-null.
				if (Request != null && __isset.request) {
					field.Name = "request";
					field.Type = TType.Struct;
					field.ID = 1;
					oprot.WriteFieldBegin(field);
					Request.Write(oprot);
					oprot.WriteFieldEnd();
				}
				oprot.WriteFieldStop();
				oprot.WriteStructEnd();
			}

			public override string ToString() {
				StringBuilder __sb = new StringBuilder("purchaseAttempts_args(");
				if (Request != null && __isset.request) {
					__sb.Append(", Request: ");
					__sb.Append(Request== null ? "<null>" : Request.ToString());
				}
				__sb.Append(")");
				return __sb.ToString();
			}

		}

		/// <summary>
		/// Body of a purchaseAttempts reply: PurchaseAttemptsResponse in field 0, ServiceException
		/// in field 1.
		/// </summary>
		[Serializable]
		public class purchaseAttempts_result : TAbstractBase, TBase
		{
			private PurchaseAttemptsResponse _success;
			public PurchaseAttemptsResponse Success
			{
				get { return _success; }
				// recv_purchaseAttempts returns this value when the flag is set.
				set { __isset.success = true; this._success = value; }
			}

			private ServiceException _ex;
			public ServiceException Ex
			{
				get { return _ex; }
				// When set, recv_purchaseAttempts throws this instead of returning.
				set { __isset.ex = true; this._ex = value; }
			}

			public Isset __isset;
			[Serializable]
			public struct Isset
			{
				public bool success;
				public bool ex;
			}

			public purchaseAttempts_result()
			{
			}

			public void Read (TProtocol iprot)
			{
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
						// Field 0 carries the return value and is decoded into a new response
						// object.
						case 0:
							if (field.Type == TType.Struct) {
								Success = new PurchaseAttemptsResponse();
								Success.Read(iprot);
							} else {
								TProtocolUtil.Skip(iprot, field.Type);
							}
							break;
						// Field 1 carries the declared service error.
						case 1:
							if (field.Type == TType.Struct) {
								Ex = new ServiceException();
								Ex.Read(iprot);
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
			}

			public void Write(TProtocol oprot) {
				TStruct struc = new TStruct("purchaseAttempts_result");
				oprot.WriteStructBegin(struc);
				TField field = new TField();
				// Success is written before Ex, following field ID order.
				if (Success != null && __isset.success) {
					field.Name = "success";
					field.Type = TType.Struct;
					field.ID = 0;
					oprot.WriteFieldBegin(field);
					Success.Write(oprot);
					oprot.WriteFieldEnd();
				}
				if (Ex != null && __isset.ex) {
					field.Name = "ex";
					field.Type = TType.Struct;
					field.ID = 1;
					oprot.WriteFieldBegin(field);
					Ex.Write(oprot);
					oprot.WriteFieldEnd();
				}
				oprot.WriteFieldStop();
				oprot.WriteStructEnd();
			}

			public override string ToString() {
				StringBuilder __sb = new StringBuilder("purchaseAttempts_result(");
				if (Success != null && __isset.success) {
					__sb.Append(", Success: ");
					__sb.Append(Success== null ? "<null>" : Success.ToString());
				}
				if (Ex != null && __isset.ex) {
					__sb.Append(", Ex: ");
					__sb.Append(Ex== null ? "<null>" : Ex.ToString());
				}
				__sb.Append(")");
				return __sb.ToString();
			}

		}
	}
}
