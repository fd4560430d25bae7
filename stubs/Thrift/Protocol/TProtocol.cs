// Stand-in for the Thrift C# library (old synchronous API), handing the encoding to the ApacheThrift package.
extern alias ApacheThrift;
using System;
using System.Threading.Tasks;
using Thrift.Transport;
using Pkg = ApacheThrift::Thrift;
using E = ApacheThrift::Thrift.Protocol.Entities;

namespace Thrift.Protocol
{
    public abstract class TProtocol : IDisposable
    {
        internal readonly Pkg.Protocol.TProtocol Inner;
        protected TTransport trans;

        internal TProtocol(TTransport trans, Pkg.Protocol.TProtocol inner)
        {
            this.trans = trans;
            Inner = inner;
        }

        public TTransport Transport => trans;

        public void Dispose()
        {
            Inner.Dispose();
        }

        internal static Exception Translate(Exception e)
        {
            if (e is Pkg.Protocol.TProtocolException pe)
                return new TProtocolException(pe.GetExceptionType(), pe.Message);
            if (e is Pkg.Transport.TTransportException te)
                return new TTransportException((TTransportException.ExceptionType)(int)te.Type, te.Message);
            if (e is Pkg.TApplicationException ae)
                return new TApplicationException((TApplicationException.ExceptionType)ae.Type, ae.Message);
            return null;
        }

        internal static void Run(Func<Task> call)
        {
            try
            {
                call().GetAwaiter().GetResult();
            }
            catch (Pkg.TException e)
            {
                throw Translate(e) ?? new TException(e.Message, e);
            }
        }

        internal static T Run<T>(Func<ValueTask<T>> call)
        {
            try
            {
                return call().GetAwaiter().GetResult();
            }
            catch (Pkg.TException e)
            {
                throw Translate(e) ?? new TException(e.Message, e);
            }
        }

        static E.TType T(TType t) => (E.TType)(byte)t;
        static TType T(E.TType t) => (TType)(byte)t;

        public void WriteMessageBegin(TMessage m) => Run(() => Inner.WriteMessageBeginAsync(new E.TMessage(m.Name, (E.TMessageType)m.Type, m.SeqID), default));
        public void WriteMessageEnd() => Run(() => Inner.WriteMessageEndAsync(default));
        public void WriteStructBegin(TStruct s) => Run(() => Inner.WriteStructBeginAsync(new E.TStruct(s.Name), default));
        public void WriteStructEnd() => Run(() => Inner.WriteStructEndAsync(default));
        public void WriteFieldBegin(TField f) => Run(() => Inner.WriteFieldBeginAsync(new E.TField(f.Name, T(f.Type), f.ID), default));
        public void WriteFieldEnd() => Run(() => Inner.WriteFieldEndAsync(default));
        public void WriteFieldStop() => Run(() => Inner.WriteFieldStopAsync(default));
        public void WriteMapBegin(TMap m) => Run(() => Inner.WriteMapBeginAsync(new E.TMap(T(m.KeyType), T(m.ValueType), m.Count), default));
        public void WriteMapEnd() => Run(() => Inner.WriteMapEndAsync(default));
        public void WriteListBegin(TList l) => Run(() => Inner.WriteListBeginAsync(new E.TList(T(l.ElementType), l.Count), default));
        public void WriteListEnd() => Run(() => Inner.WriteListEndAsync(default));
        public void WriteSetBegin(TSet s) => Run(() => Inner.WriteSetBeginAsync(new E.TSet(T(s.ElementType), s.Count), default));
        public void WriteSetEnd() => Run(() => Inner.WriteSetEndAsync(default));
        public void WriteBool(bool b) => Run(() => Inner.WriteBoolAsync(b, default));
        public void WriteByte(sbyte b) => Run(() => Inner.WriteByteAsync(b, default));
        public void WriteI16(short i16) => Run(() => Inner.WriteI16Async(i16, default));
        public void WriteI32(int i32) => Run(() => Inner.WriteI32Async(i32, default));
        public void WriteI64(long i64) => Run(() => Inner.WriteI64Async(i64, default));
        public void WriteDouble(double d) => Run(() => Inner.WriteDoubleAsync(d, default));
        public void WriteString(string s) => Run(() => Inner.WriteStringAsync(s, default));
        public void WriteBinary(byte[] b) => Run(() => Inner.WriteBinaryAsync(b, default));

        public TMessage ReadMessageBegin()
        {
            var m = Run(() => Inner.ReadMessageBeginAsync(default));
            return new TMessage(m.Name, (TMessageType)m.Type, m.SeqID);
        }

        public void ReadMessageEnd() => Run(() => Inner.ReadMessageEndAsync(default));

        public TStruct ReadStructBegin() => new TStruct(Run(() => Inner.ReadStructBeginAsync(default)).Name);
        public void ReadStructEnd() => Run(() => Inner.ReadStructEndAsync(default));

        public TField ReadFieldBegin()
        {
            var f = Run(() => Inner.ReadFieldBeginAsync(default));
            return new TField(f.Name, T(f.Type), f.ID);
        }

        public void ReadFieldEnd() => Run(() => Inner.ReadFieldEndAsync(default));

        public TMap ReadMapBegin()
        {
            var m = Run(() => Inner.ReadMapBeginAsync(default));
            return new TMap(T(m.KeyType), T(m.ValueType), m.Count);
        }

        public void ReadMapEnd() => Run(() => Inner.ReadMapEndAsync(default));

        public TList ReadListBegin()
        {
            var l = Run(() => Inner.ReadListBeginAsync(default));
            return new TList(T(l.ElementType), l.Count);
        }

        public void ReadListEnd() => Run(() => Inner.ReadListEndAsync(default));

        public TSet ReadSetBegin()
        {
            var s = Run(() => Inner.ReadSetBeginAsync(default));
            return new TSet(T(s.ElementType), s.Count);
        }

        public void ReadSetEnd() => Run(() => Inner.ReadSetEndAsync(default));
        public bool ReadBool() => Run(() => Inner.ReadBoolAsync(default));
        public sbyte ReadByte() => Run(() => Inner.ReadByteAsync(default));
        public short ReadI16() => Run(() => Inner.ReadI16Async(default));
        public int ReadI32() => Run(() => Inner.ReadI32Async(default));
        public long ReadI64() => Run(() => Inner.ReadI64Async(default));
        public double ReadDouble() => Run(() => Inner.ReadDoubleAsync(default));
        public string ReadString() => Run(() => Inner.ReadStringAsync(default));
        public byte[] ReadBinary() => Run(() => Inner.ReadBinaryAsync(default));
    }
}
