/*
 * Sends one length-prefixed message over TCP and can read one length-prefixed reply. DoRequest
 * runs SendWorker on a background thread and yields a frame at a time until the thread ends. It
 * then logs any caught error and hands the reply bytes to the callback, which gets null when the
 * send or read failed. With leaveConnection the client and stream are kept in fields for reuse.
 */
using System;
using System.Collections;
using System.Net.Sockets;
using System.Threading;
using Thrift.Protocol;
using Thrift.Transport;
using UnityEngine;

public class TcpRequest
{
	public delegate void OnResponse(byte[] answer);

	public class RequestResult
	{
		public string Error;

		public Exception reason;

		public byte[] response;
	}

	private bool requestInProgress;

	private string addr;

	private int port;

	private TcpClient mClient;

	private NetworkStream mStream;

	public TcpRequest(string addr, int port)
	{
		this.port = port;
		this.addr = addr;
	}

	private int DoWrite(byte[] data, NetworkStream stream)
	{
		byte[] payload = data;
		// The length goes out as four big-endian bytes, so a 300-byte payload is prefixed with 00
		// 00 01 2C.
		byte[] temp = BitConverter.GetBytes(payload.Length);
		if (BitConverter.IsLittleEndian)
		{
			Array.Reverse(temp);
		}
		stream.Write(temp, 0, 4);
		stream.Write(payload, 0, payload.Length);
		return 4 + payload.Length;
	}

	private byte[] ReadBuff(NetworkStream stream, int len)
	{
		byte[] buff = new byte[len];
		int readed = 0;
		while (readed < len)
		{
			// Read may return fewer bytes than asked, so the loop repeats until len bytes arrive;
			// a count of 0 means the peer closed.
			int count = stream.Read(buff, readed, len - readed);
			if (count <= 0)
			{
				throw new Exception("Connection closed");
			}
			readed += count;
		}
		return buff;
	}

	private byte[] ReadAnswer(NetworkStream stream)
	{
		byte[] lendata = ReadBuff(stream, 4);
		if (BitConverter.IsLittleEndian)
		{
			Array.Reverse(lendata);
		}
		int len = BitConverter.ToInt32(lendata, 0);
		// Replies longer than 1 MiB (1048576 bytes) or with a negative length are rejected before
		// the buffer is allocated.
		if (len < 0 || len > 1048576)
		{
			throw new Exception("Invalid answer");
		}
		byte[] buff = ReadBuff(stream, len);
		return buff;
	}

	private RequestResult SendWorker(byte[] data, bool waitForAnswer, string addr = "localhost", int port = 159, bool leaveConnection = false)
	{
		RequestResult req = new RequestResult();
		TcpClient mClient0 = null;
		NetworkStream mStream0 = null;

		if (leaveConnection)
		{
			mClient0 = mClient;
			mStream0 = mStream;
		}

		try
		{
			// A cached connection is reused only while it is connected and writable; otherwise a
			// new one is opened with a 10-second receive timeout.
			if (mClient0 == null || (!mClient0.Connected || !mStream0.CanWrite))
			{
				mClient0 = new TcpClient(addr, port);
				mClient0.ReceiveTimeout = 10000;
				mStream0 = mClient0.GetStream();

				if (leaveConnection)
				{
					mClient = mClient0;
					mStream = mStream0;
				}
			}

			DoWrite(data, mStream0);
			mStream0.Flush();

			if (waitForAnswer)
			{
				req.response = ReadAnswer(mStream0);
			}
		}
		catch (SocketException ex)
		{
			req.Error = "SocketException";
			req.reason = ex;
		}
		catch (Exception ex2)
		{
			req.Error = "Exception";
			req.reason = ex2;
		}

		// Without leaveConnection the socket is closed after each request.
		if (!leaveConnection)
		{
			mClient0?.Close();
			mStream0?.Close();
		}
		return req;
	}

	public IEnumerator DoRequest(TAbstractBase data, bool waitForAnswer, bool leaveConnection, OnResponse onResponse = null)
	{
		return DoRequest(TMemoryBuffer.SerializeCompact(data), waitForAnswer, leaveConnection, onResponse);
	}

	public IEnumerator DoRequest(byte[] data, bool waitForAnswer, bool leaveConnection, OnResponse onResponse = null)
	{
		RequestResult result = null;
		Action worker = delegate
		{
			result = SendWorker(data, waitForAnswer, addr, port, leaveConnection);
			return;
		};
		Thread oThread = new Thread(worker.Invoke);
		oThread.Start();
		do
		{
			yield return null;
		}
		while (oThread.IsAlive);
		try
		{
			if (result.Error != null)
			{
				Debug.LogException(result.reason);
			}
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}
		if (waitForAnswer && onResponse != null)
		{
			onResponse(result.response);
		}
	}
}
