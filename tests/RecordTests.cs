/*
 * Checks the record types used for saves and network messages against the Thrift encodings, and
 * checks the session-key helper. NewProfile builds one profile that reaches nested records, lists,
 * binary data and optional fields. The round-trip test serializes that profile with the binary and
 * compact protocols and compares the re-encoded bytes. A second test writes a struct by hand to
 * show how the reader treats a record of the wrong shape and an unknown field id. A third test
 * decrypts the generated session key with the private RSA key kept in the test stubs.
 */
using System.Collections.Generic;
using System.Linq;
using NetworkModel;
using Thrift.Protocol;
using Thrift.Transport;
using UnityEngine;
using Xunit;

public class RecordTests : EngineTest
{
    /// <summary>
    /// The round trip reads these optional parts back: CurrentChapter, ChampResult with IronCrates
    /// and ChampID, and an owned booster. Each one is set to a non-default value here.
    /// </summary>
    static Profile NewProfile()
    {
        // Only the first upgrade list holds a card. The test reads it back as Upgrades.Engine[0]
        // with grade 2, so the first list is the one read as Engine.
        var upgrades = new Upgrades(new List<UpgradeCard> { new UpgradeCard(0, 2) }, new List<UpgradeCard>(), new List<UpgradeCard>(),
            new List<UpgradeCard>(), new List<UpgradeCard>(), new List<UpgradeCard>(), new List<UpgradeCard>());
        var car = new Car("ford_focus_rs", 1, upgrades, new List<DragTime> { new DragTime(new List<double> { 11.5, 0 }) }, 120.5);
        var career = new CareerData(new List<string> { "UpgradeRace" }, 3.5) { CurrentChapter = new CurrentChapter(2, new List<int> { 1, 0 }) };
        var progress = new ProgressEvents { Sessions = 4, ChampResult = new ChampionshipResultInfo(new byte[] { 7, 8 }) { IronCrates = 3 } };
        return new Profile(new ProfileVersion(5, "2026-12-13", false), new Account("player"), new List<Car> { car }, car.Model,
            new Inventory(new Dictionary<string, List<UpgradeCard>>(), 10), new Options(true, false, true),
            new Dictionary<string, LevelStats>(), career, "now", new Dictionary<string, TournamentStats>(), progress,
            new List<BoosterInfo> { new BoosterInfo(2, 3, 10.0, 99L, 60.0) { Owned = true } }, new Dictionary<string, string> { { "Session", "1" } }, "device", 1);
    }

    [Fact]
    public void J9_ProfileRoundTripsThroughTheSaveEncoding()
    {
        var profile = NewProfile();
        var bytes = TMemoryBuffer.Serialize(profile);

        var read = TMemoryBuffer.DeSerialize<Profile>(bytes);

        // Comparing the whole re-encoded byte array catches any field that was dropped or changed,
        // not only the few asserted below.
        Assert.Equal(bytes, TMemoryBuffer.Serialize(read));
        Assert.Equal(120.5, read.Cars[0].Rating);
        Assert.Equal(2, read.Cars[0].Upgrades.Engine[0].Grade);
        Assert.Equal(2, read.CareerData.CurrentChapter.Chapter);
        Assert.True(read.Boosters[0].Owned);
        Assert.Equal(3, read.ProgressEvents.ChampResult.IronCrates);
        Assert.Equal(new byte[] { 7, 8 }, read.ProgressEvents.ChampResult.ChampID);

        // The compact bytes must differ from the binary bytes, which shows a different protocol
        // was used. They must also survive their own round trip unchanged.
        var compact = TMemoryBuffer.SerializeCompact(profile);
        Assert.NotEqual(bytes, compact);
        Assert.Equal(compact, TMemoryBuffer.SerializeCompact(TMemoryBuffer.DeSerializeCompact<Profile>(compact)));
    }

    [Fact]
    public void MissingRequiredFieldThrowsAndUnknownFieldsAreSkipped()
    {
        // A serialized DragTime is read as a BoosterInfo. The test expects a TProtocolException
        // because those bytes lack what BoosterInfo requires.
        var otherRecord = TMemoryBuffer.Serialize(new DragTime(new List<double> { 1 }));
        Assert.Throws<TProtocolException>(() => TMemoryBuffer.DeSerialize<BoosterInfo>(otherRecord));

        var buffer = new TMemoryBuffer();
        var writer = new TBinaryProtocol(buffer);
        writer.WriteStructBegin(new TStruct("ChampionshipResultInfo"));
        // Field id 99, holding a list of strings, is written first. The reader must skip the whole
        // list before it reaches field 1.
        writer.WriteFieldBegin(new TField("future", TType.List, 99));
        writer.WriteListBegin(new TList(TType.String, 1));
        writer.WriteString("unknown");
        writer.WriteListEnd();
        writer.WriteFieldEnd();
        // Field 1 carries the champID bytes. Reading back { 5 } shows that the skip consumed
        // exactly the unknown list and nothing more.
        writer.WriteFieldBegin(new TField("champID", TType.String, 1));
        writer.WriteBinary(new byte[] { 5 });
        writer.WriteFieldEnd();
        writer.WriteFieldStop();
        writer.WriteStructEnd();

        var read = TMemoryBuffer.DeSerialize<ChampionshipResultInfo>(buffer.GetBuffer());
        Assert.Equal(new byte[] { 5 }, read.ChampID);
    }

    [Fact]
    public void ProtectionSessionKeyReachesTheServerAndDecryptReversesIt()
    {
        // The result is expected to hold a fresh AES key, its IV, and the same key encrypted with
        // RSA using PKCS#1 v1.5 padding.
        var info = Protection.Instance.GenerateSessionAes();
        var rsa = System.Security.Cryptography.RSA.Create();
        // The private key file is found four directory levels above the build output directory.
        rsa.FromXmlString(System.IO.File.ReadAllText(System.IO.Path.Combine(System.AppContext.BaseDirectory, "../../../../stubs/Servers/private_rsa.xml")));
        var key = rsa.Decrypt(info.aes_sec_key, System.Security.Cryptography.RSAEncryptionPadding.Pkcs1);
        Assert.Equal(info.aes_key, key);

        var aes = System.Security.Cryptography.Aes.Create();
        // A default Aes instance uses CBC mode with PKCS7 padding. Protection.Decrypt must turn
        // this ciphertext back into the three plain bytes.
        var secret = aes.CreateEncryptor(key, info.IV).TransformFinalBlock(new byte[] { 1, 2, 3 }, 0, 3);
        Assert.Equal(new byte[] { 1, 2, 3 }, Protection.Decrypt(info, secret));
    }
}
