/*
 * Converts between raw bytes and two compressed forms, a SharpZipLib zip archive holding one entry
 * and a raw Deflate stream, and packs a folder into numbered .pack archives. Compress stores its
 * input as one entry named item, and DeCompress reads the first entry back, so the two round-trip.
 * NewCompress and DeCompressString form the Deflate pair for strings. UnZipBigFile splits an
 * archive into named entries and runs DeCompress on each entry whose name contains bytes. On
 * failure, DeCompress, UnZipBigFile and NewCompress return null, and DeCompressString returns an
 * empty string.
 */
namespace DataSocketServer{
    using UnityEngine;
    using System.Collections;
    using System.IO;
    using System.IO.Compression;
    using ICSharpCode.SharpZipLib.Zip;

    public class ZipCompress {

        public static byte[] Compress(byte[] bytesToCompress) {
            byte[] tx = null;
            MemoryStream memory_file = new MemoryStream();
            // Disposing the zip stream writes the archive's closing records and also closes
            // memory_file; ToArray still works on a closed MemoryStream.
            using (ZipOutputStream zipStream = new ZipOutputStream(memory_file)) {
                ZipEntry item = new ZipEntry("item");
                zipStream.PutNextEntry(item);
                zipStream.Write(bytesToCompress, 0, bytesToCompress.Length);

                zipStream.Close();
            }
            tx = memory_file.ToArray();
            memory_file.Close();
            return tx;
        }

        private static string Compress( string stringToCompress ) {
            byte[] tx = CompressToByte( stringToCompress );
            string result = System.Convert.ToBase64String( tx );
            return result;
        }

        public static byte[] CompressToByte( string stringToCompress ) {
            // Encoding.Default is the platform's default code page, so the bytes produced for
            // non-ASCII text can differ between platforms.
            byte[] tx = System.Text.Encoding.Default.GetBytes( stringToCompress );
            return Compress(tx);
        }

        public static byte[] DeCompress( byte[] data ) {
            int length = -1, pos = 0;
            try {
                ZipInputStream s = new ZipInputStream(new MemoryStream(data));
                // Only the first entry is read; for an archive with no entries, entry is null, and
                // the resulting exception is caught so the method returns null.
                ZipEntry entry = s.GetNextEntry();

                // Size is -1 when the archive does not record it, and the loop then reads until
                // Read returns 0. For a known size of 10000, the reads return 4096, 4096 and then
                // 1808 bytes.
                long size = entry.Size;
                byte[] buff = new byte[4096];
                MemoryStream mem = new MemoryStream();

                while (size < 0 || pos < size) {
                    length = s.Read(buff, 0, size < 0 || size - pos > buff.Length ? buff.Length : (int)(size - pos));
                    if (length <= 0)
                        break;
                    mem.Write(buff, 0, length);
                    pos += length;
                }
                s.Close();
                buff = null;
                return mem.ToArray();
            }
            catch (System.Exception ex) {
                Debug.LogError(ex.Message + " length:" + length + " pos: " + pos);
            }
            return null;
        }

        public static byte[] NewCompress(string str) {
            try{
                MemoryStream msdata = new MemoryStream();
                // StreamWriter's default encoding is UTF-8 without a BOM; closing it flushes the
                // text and closes msdata, whose ToArray still works afterward.
                StreamWriter sw = new StreamWriter(msdata);
                sw.Write(str);
                sw.Close();
                byte[] originalBytes = msdata.ToArray();
                msdata.Close();
                msdata.Dispose();
                msdata = new MemoryStream();//重新创建一个内存字符流  
                msdata.Position = 0;
                // Produces raw Deflate output with no zlib or gzip header, so it must be read back
                // with a DeflateStream, as DeCompressString does.
                DeflateStream compressStream = new DeflateStream(msdata, CompressionMode.Compress);

                compressStream.Write(originalBytes, 0, originalBytes.Length);
                // Closing writes the final compressed block before ToArray runs; reading earlier
                // could return truncated data.
                compressStream.Close();
                compressStream.Dispose();
                return msdata.ToArray();
            }catch
            {
                return null;
            }
        }
		/// <summary>
		/// Inflates a NewCompress result in 128-byte reads and decodes it with StreamReader, which
		/// assumes UTF-8 unless a BOM says otherwise. Any failure returns an empty string, which
		/// looks the same as a compressed empty input.
		/// </summary>
		public static string DeCompressString(byte[] arrbts)
		{		
			try
			{
				MemoryStream ms = new MemoryStream();
				ms.Write(arrbts,0,arrbts.Length);
				ms.Position = 0;
				DeflateStream stream = new DeflateStream(ms, CompressionMode.Decompress);
				MemoryStream msreader = new MemoryStream();
				byte[] buffer = new byte[sizeof(int) * 32];
				while (true)
				{
					int read = stream.Read(buffer, 0, buffer.Length);
					if (read <= 0)
						break;
					msreader.Write(buffer, 0, read);
				}
				stream.Close();
				ms.Close();
				msreader.Position = 0;
				var reader = new StreamReader(msreader);
				return reader.ReadToEnd();
			}
			catch
			{
				return string.Empty;
			}
		}
        //壓進大檔
        public static int ZipToBigFile(string a_PreType, string a_sourceFolder, string a_targetPath, string[] a_exclude = null) {
			// Packs the top-level files of a_sourceFolder, without subfolders, into
			// a_targetPath.pack. It starts a new volume (a_targetPath1.pack, a_targetPath2.pack
			// and so on) once the current one passes 4 MiB, and it returns the count of extra
			// volumes, or -1 if the folder is missing. For example, three volumes produce .pack,
			// 1.pack and 2.pack and return 2.
			string type = ".pack";

			if( !Directory.Exists(a_sourceFolder) ) {
				Debug.LogError("source folder not exist");
				return -1;
			}

			if( File.Exists(a_targetPath + type)){
				File.Delete( a_targetPath + type);
			}

			// Deletes leftover volumes 1 to 4 from an earlier run before writing.
			for( int i = 1; i < 5; ++i ) {
				if( File.Exists(a_targetPath + i + type)){
					File.Delete( a_targetPath + i + type);
				}
			}

			FileStream tFile = File.Create(a_targetPath + type);
			tFile.Close();
            int cout = 0;
			FileStream fileStreamOut = File.Open(a_targetPath + type, FileMode.Append);
			ZipOutputStream zipOutputStream = new ZipOutputStream(fileStreamOut);

			if( zipOutputStream == null ) {
				Debug.LogError("out not create");
				return 0;
			}

			string[] files = Directory.GetFiles(a_sourceFolder);

			foreach( string file in files ) {

				// A file is skipped when its path contains any exclude string as a substring.
				if( a_exclude != null ) {
					bool _isExlude = false;
					foreach( string pattern in a_exclude ) {
					
						if( file.Contains(pattern)){
							_isExlude = true;
							break;
						}
					
					}
					if( _isExlude ) {
						continue;
					}
				}

				FileStream fileStreamIn = File.OpenRead(file);

				if( fileStreamIn == null ) {
					Debug.LogError("source not read");
					continue;
				}

				// Each entry is named a_PreType, then a slash, then the bare file name.
				ZipEntry zipEntry = new ZipEntry( a_PreType + "/" + Path.GetFileName(file));
				zipOutputStream.PutNextEntry(zipEntry);
				byte[] buffer = new byte[4096];
				int readCount = 0;
				do {
					readCount = fileStreamIn.Read(buffer,0,buffer.Length);
					zipOutputStream.Write(buffer,0,readCount);
				} while( readCount > 0 );
				fileStreamIn.Close();

				// The size is checked only after a whole file has been added, so a volume can end
				// up larger than 4*1024*1024 = 4194304 bytes.
				if( zipOutputStream.Length > 4*1024*1024 ) {
                    cout++;
					zipOutputStream.Finish();
					zipOutputStream.Close();
					tFile = File.Create(a_targetPath + cout + type);
					tFile.Close();
					fileStreamOut = File.Open(a_targetPath + cout + type, FileMode.Append);	
					zipOutputStream = new ZipOutputStream(fileStreamOut);
				}
			}

			// The last volume is finished and closed even when no file was written into it.
			zipOutputStream.Finish();
			zipOutputStream.Close();
            return cout;
        }
        //解壓大檔
        public static ArrayList UnZipBigFile(byte[] data) {
            // Reads every entry, in archive order, into a BigFileEntry holding its name and bytes.
            // It uses the same size-driven loop as DeCompress, resetting pos for each entry. Any
            // exception is logged and the method returns null.
            ArrayList resArray = new ArrayList();
            int length = -1, pos = 0;
            try {
                ZipInputStream s = new ZipInputStream(new MemoryStream(data));
                MemoryStream mem = new MemoryStream();
                ZipEntry entry;
                int i = 0;
                while ((entry = s.GetNextEntry()) != null) {
                    BigFileEntry iEntry;
                    iEntry = new BigFileEntry();
                    iEntry.name = entry.Name;
                    long size = entry.Size;
                    byte[] buff = new byte[4096];
                    mem = new MemoryStream();
                    pos = 0;
                    while (size < 0 || pos < size) {
                        length = s.Read(buff, 0, size < 0 || size - pos > buff.Length ? buff.Length : (int)(size - pos));
                        if (length <= 0)
                            break;
                        mem.Write(buff, 0, length);
                        pos += length;
                    }
                    buff = mem.ToArray();
                    // Entries whose names contain bytes are treated as nested archives made by
                    // Compress; if that decompression fails, their data is null.
                    if (entry.Name.Contains("bytes")) {
                        iEntry.data = DeCompress(buff);
                    } else {
                        iEntry.data = buff;
                    }
                    
                    resArray.Add(iEntry);
                    buff = null;
                    i++;
                }
                s.Close();
                s = null;
                mem = null;
                return resArray;
            }
            catch (System.Exception ex) {
                Debug.LogError(ex.Message + " BigFile length: " + length + " pos: " + pos);
            }
            return null;
        }
    }
}
