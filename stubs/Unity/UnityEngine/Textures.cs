// Stands in for UnityEngine's Texture, Texture2D (pixels in memory, real PNG encoding) and TextAsset.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public class Texture : Object
	{
		internal int _width, _height;

		public virtual int width { get { return _width; } }
		public virtual int height { get { return _height; } }
	}

	public class Texture2D : Texture
	{
		Color32[] _pixels;

		public Texture2D(int width, int height)
		{
			_width = width;
			_height = height;
		}

		// Made on first use, so large blank textures cost nothing until touched.
		Color32[] Pixels
		{
			get { return _pixels ?? (_pixels = new Color32[_width * _height]); }
		}

		public Color32[] GetPixels32() { return (Color32[])Pixels.Clone(); }
		/// <summary>
		/// There is no GPU copy, so Apply does nothing, and pixels set with SetPixel are read
		/// straight from memory.
		/// </summary>
		public void Apply() { }

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < _width && y < _height)
				Pixels[y * _width + x] = color;
		}

		// Takes the size from a PNG header; anything else leaves an 8x8 texture and returns false.
		public bool LoadImage(byte[] data)
		{
			// Unlike Unity, pixel data is never decoded. A valid PNG gives a blank texture of the
			// header's size, and JPEG data counts as a failure.
			_pixels = null;
			if (data != null && data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				_width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
				_height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
				return true;
			}
			_width = _height = 8;
			return false;
		}

		#region PNG

		public byte[] EncodeToPNG()
		{
			Color32[] p = Pixels;
			var deflated = new MemoryStream();
			using (var z = new ZLibStream(deflated, CompressionLevel.Fastest, true))
			{
				byte[] row = new byte[1 + _width * 4];
				for (int y = _height - 1; y >= 0; y--)
				{
					for (int x = 0; x < _width; x++)
					{
						Color32 c = p[y * _width + x];
						row[1 + x * 4] = c.r;
						row[2 + x * 4] = c.g;
						row[3 + x * 4] = c.b;
						row[4 + x * 4] = c.a;
					}
					z.Write(row, 0, row.Length);
				}
			}
			byte[] header = new byte[13];
			Put(header, 0, _width);
			Put(header, 4, _height);
			header[8] = 8;
			header[9] = 6;
			var png = new MemoryStream();
			png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 }, 0, 8);
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", deflated.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] b = new byte[12 + data.Length];
			Put(b, 0, data.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, b, 4);
			data.CopyTo(b, 8);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8 + data.Length; i++)
			{
				crc ^= b[i];
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			Put(b, 8 + data.Length, (int)~crc);
			s.Write(b, 0, b.Length);
		}

		static void Put(byte[] b, int at, int value)
		{
			b[at] = (byte)(value >> 24);
			b[at + 1] = (byte)(value >> 16);
			b[at + 2] = (byte)(value >> 8);
			b[at + 3] = (byte)value;
		}

		#endregion
	}

	public class TextAsset : Object
	{
		public TextAsset(string text)
		{
			this.text = text;
			bytes = Encoding.UTF8.GetBytes(text);
		}

		internal TextAsset(byte[] data)
		{
			bytes = data;
			text = new StreamReader(new MemoryStream(data), Encoding.UTF8, true).ReadToEnd();
		}

		public string text { get; }
		public byte[] bytes { get; }
	}
}
