// Stand-in for the game's own TCP service (SessionInfo's service address and port). It reads the
// MessageWraps of SupportRequest and AdvertisingInfo and answers each with a SupportRequestAnswer made
// from it: an advertising id is acknowledged with itself, a support request or status check gets a
// request id made from the player's uid (the session id, decrypted with the private RSA key), and a
// solution check gets the solution queued in Solutions for that request id, encrypted with the AES
// key the game sent. It also answers the online ladder's Thrift calls over HTTP (LadderUrl): racePrepare
// gives the player's record (made on first sight from the player id: rank 100 and up, 3 attempts) and a
// context of the LadderOpponents queued here; purchaseAttempts adds the attempts bought. Start() runs one
// for the process and points the game's settings (GAME_SERVICE_ADDR/PORT, LADDER_SERVICE_URL) at it.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using Thrift.Protocol;
using Thrift.Transport;

namespace Servers
{
    public class GameServer : FramedServer
    {
        readonly RSA rsa = RSA.Create();
        int requests;

        public readonly ConcurrentDictionary<string, byte[]> Solutions = new ConcurrentDictionary<string, byte[]>();
        public readonly ConcurrentQueue<string> Log = new ConcurrentQueue<string>();
        public readonly List<(byte[] Payload, int TimeMs)> LadderOpponents = new List<(byte[], int)>();
        readonly ConcurrentDictionary<string, object> ladderPlayers = new ConcurrentDictionary<string, object>();
        readonly TcpListener http = new TcpListener(IPAddress.Loopback, 0);

        public GameServer()
        {
            rsa.FromXmlString(File.ReadAllText(KeyPath()));
            http.Start();
            new System.Threading.Thread(AcceptHttp) { IsBackground = true }.Start();
        }

        public string LadderUrl => "http://127.0.0.1:" + ((IPEndPoint)http.LocalEndpoint).Port + "/ladder";

        static GameServer running;

        public static GameServer Start()
        {
            if (running == null)
            {
                running = new GameServer();
                Environment.SetEnvironmentVariable("GAME_SERVICE_ADDR", "127.0.0.1");
                Environment.SetEnvironmentVariable("GAME_SERVICE_PORT", running.Port.ToString());
                Environment.SetEnvironmentVariable("LADDER_SERVICE_URL", running.LadderUrl);
            }
            return running;
        }

        static string KeyPath([CallerFilePath] string source = "")
        {
            var path = Path.Combine(Path.GetDirectoryName(source), "private_rsa.xml");
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); !File.Exists(path) && dir != null; dir = dir.Parent)
                path = Path.Combine(dir.FullName, "stubs", "Servers", "private_rsa.xml");
            return path;
        }

        protected override byte[] Answer(byte[] request)
        {
            dynamic answer = Activator.CreateInstance(Record("com.selsario.services.SupportRequestAnswer", "Uid"));
            try
            {
                dynamic msg = Read(Record("com.selsario.services.MessageWrap", "RequestUid"), request);
                var props = ((object)msg).GetType().GetProperties();
                string opp = props.First(p => p.PropertyType.Name == "ServiceOpp").GetValue(msg).ToString();
                byte[] uid = rsa.Decrypt((byte[])props.First(p => p.PropertyType == typeof(byte[])).GetValue(msg), RSAEncryptionPadding.Pkcs1);
                string requestUid = msg.RequestUid;
                Log.Enqueue(opp + " " + Convert.ToHexString(uid) + " " + requestUid);
                switch (opp)
                {
                    case "AdvertisingInfo":
                        answer.Uid = requestUid;
                        break;
                    case "SupportRequest":
                    case "StatusCheck":
                        answer.Uid = Convert.ToHexString(uid, 0, 3) + "-" + System.Threading.Interlocked.Increment(ref requests);
                        break;
                    case "SolutionCheck":
                        if (requestUid != null && Solutions.TryRemove(requestUid, out var solution))
                            answer.Solution = Encrypt(msg.Session, solution);
                        break;
                }
            }
            catch (Exception e)
            {
                Log.Enqueue("bad request: " + e.Message);
            }
            return TMemoryBuffer.SerializeCompact((TAbstractBase)answer);
        }

        byte[] Encrypt(object session, byte[] data)
        {
            var keys = session.GetType().GetProperties().Where(p => p.PropertyType == typeof(byte[])).Select(p => (byte[])p.GetValue(session)).ToArray();
            using (var aes = Aes.Create())
            {
                aes.Key = rsa.Decrypt(keys[0], RSAEncryptionPadding.Pkcs1);
                aes.IV = keys[1];
                return aes.EncryptCbc(data, aes.IV);
            }
        }

        public dynamic LadderPlayer(byte[] uid) => ladderPlayers.GetOrAdd(Convert.ToHexString(uid ?? new byte[0]), _ =>
        {
            dynamic player = New("Player", "AttemptsLeftThisDay");
            player.Rank = 100 + ladderPlayers.Count;
            player.DailyReward = 10;
            player.NextRewardRank = 50;
            player.NextReward = 20;
            player.AttemptsLeftThisDay = 3;
            player.TimeDayStarted = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            return player;
        });

        static object New(string record, string member) => Activator.CreateInstance(Record(record, member));

        void AcceptHttp()
        {
            try
            {
                while (true)
                {
                    var client = http.AcceptTcpClient();
                    new System.Threading.Thread(() => ServeHttp(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
            }
        }

        void ServeHttp(TcpClient client)
        {
            using (client)
            {
                try
                {
                    var stream = client.GetStream();
                    for (string line; (line = ReadLine(stream)) != null;)
                    {
                        int length = 0;
                        while (!string.IsNullOrEmpty(line = ReadLine(stream)))
                            if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                                length = int.Parse(line.Substring(15).Trim());
                        var answer = Ladder(ReadExact(stream, length));
                        stream.Write(System.Text.Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/x-thrift\r\nContent-Length: " + answer.Length + "\r\n\r\n"));
                        stream.Write(answer);
                    }
                }
                catch (IOException)
                {
                }
            }
        }

        static string ReadLine(Stream stream)
        {
            var line = new System.Text.StringBuilder();
            for (int b; (b = stream.ReadByte()) != '\n';)
            {
                if (b < 0)
                    return null;
                if (b != '\r')
                    line.Append((char)b);
            }
            return line.ToString();
        }

        byte[] Ladder(byte[] body)
        {
            var input = new TCompactProtocol(new TMemoryBuffer(body));
            var call = input.ReadMessageBegin();
            dynamic args = New(call.Name + "_args", "Request");
            args.Read(input);
            dynamic request = args.Request;
            dynamic player = LadderPlayer(request.PlayerId.Uid);
            dynamic response = New(call.Name == "racePrepare" ? "RacePrepareResponse" : "PurchaseAttemptsResponse", "Player");
            lock (player)
            {
                Log.Enqueue(call.Name + " " + player.Rank);
                if (call.Name == "purchaseAttempts")
                {
                    player.AttemptsLeftThisDay += request.Attempts;
                    player.AttemptsPurchasesThisDay += 1;
                }
                else
                    response.RaceContextSigned = Context(player.Rank);
                response.Player = player;
                dynamic result = New(call.Name + "_result", "Success");
                result.Success = response;
                var buffer = new TMemoryBuffer();
                var output = new TCompactProtocol(buffer);
                output.WriteMessageBegin(new TMessage(call.Name, TMessageType.Reply, call.SeqID));
                result.Write(output);
                output.WriteMessageEnd();
                return buffer.GetBuffer();
            }
        }

        object Context(int rank)
        {
            dynamic context = New("RaceContext", "Opponents");
            var opponents = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(Record("Opponent", "RaceDetails")));
            lock (LadderOpponents)
                foreach (var (payload, time) in LadderOpponents)
                {
                    dynamic details = New("RaceDetails", "Payload");
                    details.Payload = payload;
                    details.RaceTimeInMillis = time;
                    dynamic opponent = New("Opponent", "RaceDetails");
                    opponent.Rank = Math.Max(1, rank - 1 - opponents.Count);
                    opponent.RaceDetails = details;
                    opponents.Add(opponent);
                }
            context.Opponents = (dynamic)opponents;
            context.Time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            dynamic signed = New("RaceContextSigned", "Signature");
            signed.Context = context;
            signed.Signature = SHA256.HashData(TMemoryBuffer.SerializeCompact((TAbstractBase)context));
            return signed;
        }
    }
}
