// Stand-in for the game's own TCP service (SessionInfo's service address and port). It reads the
// MessageWraps of SupportRequest and AdvertisingInfo and answers each with a SupportRequestAnswer made
// from it: an advertising id is acknowledged with itself, a support request or status check gets a
// request id made from the player's uid (the session id, decrypted with the private RSA key), and a
// solution check gets the solution queued in Solutions for that request id, encrypted with the AES
// key the game sent. Start() runs one for the process and points the game's setting
// (GAME_SERVICE_ADDR/PORT) at it.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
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

        public GameServer()
        {
            rsa.FromXmlString(File.ReadAllText(KeyPath()));
        }

        static GameServer running;

        public static GameServer Start()
        {
            if (running == null)
            {
                running = new GameServer();
                Environment.SetEnvironmentVariable("GAME_SERVICE_ADDR", "127.0.0.1");
                Environment.SetEnvironmentVariable("GAME_SERVICE_PORT", running.Port.ToString());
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
    }
}
