/*
 * Checks the public helper calls on small fixed inputs: AES and its keyed wrapper round-trip,
 * compression round-trips bytes and strings, the big-file pack gathers a folder into one archive
 * and unpacks it, and the protected file stores its text unreadable and reads it back. The tests
 * share no state. The ones that write to disk use fresh temp paths named with a GUID so runs
 * cannot collide, and they delete them at the end.
 */
using System.Collections;
using System.Text;
using DataSocketServer;
using Xunit;

// The public calls return the right result on given input.
public class PublicCallsTests
{
    [Fact]
    public void EncryptAESRoundTripsAndDependsOnKey()
    {
        string cipher = EncryptAES.Encrypt("0123456789abcdef", "fedcba9876543210", "hello player");
        Assert.NotEqual("hello player", cipher);
        // Decrypting with the same key and IV must give back the plain text exactly.
        Assert.Equal("hello player", EncryptAES.Decrypt("0123456789abcdef", "fedcba9876543210", cipher));
        // Changing only the key's last character must change the cipher text, which shows the key
        // is really used.
        Assert.NotEqual(cipher, EncryptAES.Encrypt("0123456789abcdeX", "fedcba9876543210", "hello player"));
    }

    [Fact]
    public void SecretEncryptRoundTripsWithItsInitKeys()
    {
        // key: k2 with k1's two letters put at 2 and 8; IV: the table's row for the time's millisecond (7)
        string k3 = EncryptAES.Encrypt("01a34567b9abcdef", "```zz8930=000094", "play-key");
        // Init has to rebuild exactly the key and IV used on the line above, or GooglePlayKey
        // would not come back as "play-key".
        SecretEncrypt.Init("ab", "0123456789abcdef", k3, new DateTime(2026, 1, 1, 0, 0, 0, 7));
        Assert.Equal("play-key", SecretEncrypt.GooglePlayKey);
        // Encrypt and Decrypt take no key here, so this round trip depends on the state Init set.
        string cipher = SecretEncrypt.Encrypt("{\"uid\":1}");
        Assert.Equal("{\"uid\":1}", SecretEncrypt.Decrypt(cipher));
    }

    [Fact]
    public void ZipCompressRoundTripsBytesAndDeflateStrings()
    {
        // 5000 repeated characters compress well, so the packed output must come out shorter.
        byte[] data = Encoding.UTF8.GetBytes(new string('x', 5000) + "end");
        byte[] packed = ZipCompress.Compress(data);
        Assert.True(packed.Length < data.Length);
        Assert.Equal(data, ZipCompress.DeCompress(packed));
        // Three bytes that are not a compressed stream make DeCompress return null instead of
        // throwing.
        Assert.Null(ZipCompress.DeCompress(new byte[] { 1, 2, 3 }));
        // NewCompress and DeCompressString are a separate string pair, checked only against each
        // other.
        Assert.Equal("some text", ZipCompress.DeCompressString(ZipCompress.NewCompress("some text")));
    }

    [Fact]
    public void BigFilePackHoldsEveryFileAndUnzipsBytesEntries()
    {
        string dir = Path.Combine(Path.GetTempPath(), "bigfile" + Guid.NewGuid().ToString("N"));
        string src = Path.Combine(dir, "src");
        Directory.CreateDirectory(src);
        // The .bytes file holds compressed data that unpacking must expand, while the .txt file
        // stays as written.
        File.WriteAllBytes(Path.Combine(src, "a.bytes"), ZipCompress.CompressToByte("table a"));
        File.WriteAllText(Path.Combine(src, "b.txt"), "plain b");
        File.WriteAllText(Path.Combine(src, "skip.meta"), "left out");
        string target = Path.Combine(dir, "content");

        // A file with an excluded extension is left out. 0 means success, and the pack is written
        // to the target path plus ".pack".
        Assert.Equal(0, ZipCompress.ZipToBigFile("Data", src, target, new[] { ".meta" }));
        ArrayList entries = ZipCompress.UnZipBigFile(File.ReadAllBytes(target + ".pack"));

        // Each entry is named with the given prefix, a slash and the file name.
        var byName = entries.Cast<BigFileEntry>().ToDictionary(e => e.name, e => e.data);
        Assert.Equal(new[] { "Data/a.bytes", "Data/b.txt" }, byName.Keys.OrderBy(k => k));
        Assert.Equal("table a", Encoding.Default.GetString(byName["Data/a.bytes"]));
        Assert.Equal("plain b", Encoding.UTF8.GetString(byName["Data/b.txt"]));
        // A source folder that does not exist gives -1.
        Assert.Equal(-1, ZipCompress.ZipToBigFile("Data", Path.Combine(dir, "missing"), target));
        Directory.Delete(dir, true);
    }

    [Fact]
    public void ProtectedFileSavesEncryptedAndLoadsBack()
    {
        var file = new ProtectedFile();
        string path = Path.Combine(Path.GetTempPath(), "pf" + Guid.NewGuid().ToString("N") + ".dat");
        // hasFile is false until CreateXML writes the path.
        Assert.False(file.hasFile(path));
        file.CreateXML(path, "<data>42</data>");
        Assert.True(file.hasFile(path));
        // The saved bytes must not contain the plain text.
        Assert.DoesNotContain("42", File.ReadAllText(path));
        Assert.Equal("<data>42</data>", file.LoadXML(path));
        File.Delete(path);
    }
}
