// The content server: the file lists and files that AssetBundleDownloadManager fetches, built at
// start from the data folder. filelist.txt: "name,size,md5" of each file as served;
// filelistfull.txt: "name,size,md5" of the plain content; filelistbig.txt: the big-file version
// (one digit) and the pack's name; firstfilelist.txt: every name. A name holding ".bytes" is served
// zipped as one entry (ZipCompress.DeCompress form); the pack is a zip of every file as served
// (ZipCompress.UnZipBigFile form). Files at the data folder's top level and empty files are left
// out: the client makes a folder for each name and takes an empty answer for a failed download.
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;

static class Content
{
    public const string Pack = "BigFile/BigFile.pack";
    static readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();

    public static void Build(string root)
    {
        StringBuilder all = new StringBuilder(), full = new StringBuilder(), first = new StringBuilder();
        var pack = new MemoryStream();
        using (var zip = new ZipArchive(pack, ZipArchiveMode.Create, true))
        {
            if (root != null && Directory.Exists(root))
                foreach (string f in Directory.GetFiles(root, "*", SearchOption.AllDirectories).Order(StringComparer.Ordinal))
                {
                    string name = Path.GetRelativePath(root, f).Replace('\\', '/');
                    byte[] raw = File.ReadAllBytes(f);
                    if (!name.Contains('/') || raw.Length == 0) continue;
                    byte[] served = name.Contains(".bytes") ? Zip(raw) : raw;
                    files[name] = served;
                    all.Append(name + "," + served.Length + "," + Md5(served) + "\n");
                    full.Append(name + "," + raw.Length + "," + Md5(raw) + "\n");
                    first.Append(name + "\n");
                    using var s = zip.CreateEntry(name).Open();
                    s.Write(served);
                }
            else Console.WriteLine("No data folder: the file lists are empty.");
        }
        files[Pack] = pack.ToArray();
        all.Append(Pack + "," + files[Pack].Length + "," + Md5(files[Pack]) + "\n");
        Text("filelist.txt", all);
        Text("filelistfull.txt", full);
        Text("filelistbig.txt", "1\n" + Pack + "\n");
        Text("firstfilelist.txt", first);
        Text("secondfilelist.txt", "");
        Text("thirdfilelist.txt", "");
        Console.WriteLine("Content: " + (files.Count - 7) + " files and " + Pack);
    }

    static void Text(string name, object text) { files[name] = Encoding.UTF8.GetBytes(text.ToString()); }

    public static string Md5(byte[] b) { return Convert.ToHexStringLower(MD5.HashData(b)); }

    // One entry named "item", as ZipCompress.Compress writes.
    static byte[] Zip(byte[] raw)
    {
        var m = new MemoryStream();
        using (var zip = new ZipArchive(m, ZipArchiveMode.Create, true))
        using (var s = zip.CreateEntry("item").Open()) s.Write(raw);
        return m.ToArray();
    }

    // Any path ending in a known name: /<web root>/<platform>/<name>; the platform may be empty.
    public static byte[] Get(string path)
    {
        path = Uri.UnescapeDataString(path);
        for (int i = 0; i >= 0; i = path.IndexOf('/', i + 1))
            if (files.TryGetValue(path.Substring(i).TrimStart('/'), out byte[] b)) return b;
        return null;
    }
}
