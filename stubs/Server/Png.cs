// Stand-in for the app's backend server: blank placeholder PNG images of a given size.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Server
{
	public static class Png
	{
		static readonly uint[] _crcTable = _MakeCrcTable();

		// An RGB image of w x h black pixels.
		public static byte[] Blank(int w, int h)
		{
			MemoryStream rows = new MemoryStream();
			using (ZLibStream z = new ZLibStream(rows, CompressionLevel.Fastest, true))
			{
				byte[] row = new byte[1 + w * 3];
				for (int y = 0; y < h; y++)
					z.Write(row, 0, row.Length);
			}
			byte[] ihdr = new byte[13];
			_WriteInt(ihdr, 0, (uint)w);
			_WriteInt(ihdr, 4, (uint)h);
			ihdr[8] = 8;
			ihdr[9] = 2;
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			_Chunk(png, "IHDR", ihdr);
			_Chunk(png, "IDAT", rows.ToArray());
			_Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void _Chunk(Stream s, string type, byte[] data)
		{
			byte[] head = new byte[8];
			_WriteInt(head, 0, (uint)data.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8; i++)
				crc = _crcTable[(crc ^ head[i]) & 0xFF] ^ (crc >> 8);
			foreach (byte b in data)
				crc = _crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
			byte[] tail = new byte[4];
			_WriteInt(tail, 0, crc ^ 0xFFFFFFFF);
			s.Write(head, 0, 8);
			s.Write(data, 0, data.Length);
			s.Write(tail, 0, 4);
		}

		static void _WriteInt(byte[] b, int at, uint v)
		{
			b[at] = (byte)(v >> 24);
			b[at + 1] = (byte)(v >> 16);
			b[at + 2] = (byte)(v >> 8);
			b[at + 3] = (byte)v;
		}

		static uint[] _MakeCrcTable()
		{
			uint[] table = new uint[256];
			for (uint n = 0; n < 256; n++)
			{
				uint c = n;
				for (int k = 0; k < 8; k++)
					c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
				table[n] = c;
			}
			return table;
		}
	}
}
