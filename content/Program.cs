using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Text;
using System.Text.RegularExpressions;
using StbTrueTypeSharp;

namespace ContentGenerator
{
	/// <summary>
	/// Writes blank placeholder assets as XNB files (MonoGame 3.8.1 DesktopGL, version 5, uncompressed)
	/// for every line of the list files: `dotnet ContentGenerator.dll OUTPUT_FOLDER LISTS_FOLDER`.
	/// A line is `kind name [arguments]`; a name may hold one range {a..b}; # starts a comment. Kinds:
	/// texture NAME [[R G B] A]; sound NAME; font NAME; model NAME basic|alphatest|skinned SHAPE[:SIZE] [CLIP[:SECONDS] ...]
	/// (its texture is written as NAME_textura); animations NAME BONES CLIP[:SECONDS] ...
	/// </summary>
	public static class Program
	{
		private const string Readers = "Microsoft.Xna.Framework.Content.";
		private const string SkinningDataReader = "SkinnedModel.SkinningDataReader, AvatarStreetBasketball2";

		private static string output;

		public static void Main(string[] args)
		{
			output = args[0];
			foreach (string list in Directory.GetFiles(args[1], "*.txt"))
			{
				foreach (string line in File.ReadAllLines(list))
				{
					string[] words = line.Split('#')[0].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
					if (words.Length == 0)
						continue;
					Match range = Regex.Match(words[1], @"\{(\d+)\.\.(\d+)\}");
					int first = range.Success ? int.Parse(range.Groups[1].Value) : 0;
					int last = range.Success ? int.Parse(range.Groups[2].Value) : 0;
					for (int i = first; i <= last; i++)
					{
						string name = range.Success ? words[1].Replace(range.Value, i.ToString()) : words[1];
						switch (words[0])
						{
							case "texture": WriteTexture(name, 128, words.Skip(2).Select(byte.Parse).ToArray()); break;
							case "sound": WriteSound(name); break;
							case "font": WriteFont(name); break;
							case "model": WriteModel(name, words); break;
							case "animations":
								WriteXnb(name, new[] { SkinningDataReader }, 0, w => WriteSkinningData(w, int.Parse(words[2]), words, 3));
								break;
							default: throw new InvalidDataException(list + ": unknown kind in \"" + line + "\"");
						}
					}
				}
			}
		}

		/// <summary>
		/// The file: header, type readers, the count of shared resources, the primary object's reader
		/// (the first), then the body, which holds the primary object and the shared resources.
		/// </summary>
		private static void WriteXnb(string name, string[] readers, int sharedResources, Action<BinaryWriter> body)
		{
			MemoryStream content = new MemoryStream();
			BinaryWriter w = new BinaryWriter(content);
			w.Write7BitEncodedInt(readers.Length);
			foreach (string reader in readers)
			{
				w.Write(reader);
				w.Write(0);
			}
			w.Write7BitEncodedInt(sharedResources);
			w.Write7BitEncodedInt(1);
			body(w);

			string path = Path.Combine(output, name + ".xnb");
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			using (BinaryWriter file = new BinaryWriter(File.Create(path)))
			{
				file.Write(Encoding.ASCII.GetBytes("XNBd"));
				file.Write((byte)5);
				file.Write((byte)0);
				file.Write(10 + (int)content.Length);
				file.Write(content.ToArray());
			}
		}

		/// <summary>
		/// A 4x4 Texture2D of one colour, the one given or one picked from the name, with the alpha given or
		/// the default one, not premultiplied (the game draws its 2D layers and particles with
		/// BlendState.NonPremultiplied).
		/// </summary>
		private static void WriteTexture(string name, byte alpha, params byte[] colour)
		{
			uint hash = 2166136261;
			foreach (byte b in Encoding.UTF8.GetBytes(name))
				hash = (hash ^ b) * 16777619;
			byte[] pixels = new byte[4 * 4 * 4];
			for (int i = 0; i < pixels.Length; i += 4)
			{
				for (int c = 0; c < 3; c++)
					pixels[i + c] = colour.Length == 4 ? colour[c] : (byte)(64 + (hash >> (8 * c)) % 192);
				pixels[i + 3] = colour.Length > 0 ? colour[colour.Length - 1] : alpha;
			}
			WriteXnb(name, new[] { Readers + "Texture2DReader" }, 0, w => WriteTextureData(w, 4, 4, pixels));
		}

		private static void WriteTextureData(BinaryWriter w, int width, int height, byte[] pixels)
		{
			w.Write(0); // SurfaceFormat.Color
			w.Write(width);
			w.Write(height);
			w.Write(1);
			w.Write(pixels.Length);
			w.Write(pixels);
		}

		/// <summary>
		/// 0.2 s of 16-bit mono PCM silence at 22050 Hz.
		/// </summary>
		private static void WriteSound(string name)
		{
			const int samples = 4410;
			WriteXnb(name, new[] { Readers + "SoundEffectReader" }, 0, w =>
			{
				w.Write(18);
				w.Write((short)1);
				w.Write((short)1);
				w.Write(22050);
				w.Write(44100);
				w.Write((short)2);
				w.Write((short)16);
				w.Write((short)0);
				w.Write(2 * samples);
				w.Write(new byte[2 * samples]);
				w.Write(0);
				w.Write(samples);
				w.Write(200);
			});
		}

		/// <summary>
		/// Printable ASCII from DejaVu Sans at 48 px: white glyphs whose alpha is the coverage.
		/// </summary>
		private static void WriteFont(string name)
		{
			const int size = 512, firstChar = 32, count = 95;
			byte[] coverage = new byte[size * size];
			StbTrueType.stbtt_bakedchar[] chars = new StbTrueType.stbtt_bakedchar[count];
			StbTrueType.stbtt_BakeFontBitmap(File.ReadAllBytes("/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf"),
				0, 48, coverage, size, size, firstChar, count, chars);
			byte[] pixels = new byte[4 * size * size];
			for (int i = 0; i < coverage.Length; i++)
			{
				pixels[4 * i] = pixels[4 * i + 1] = pixels[4 * i + 2] = 255;
				pixels[4 * i + 3] = coverage[i];
			}
			int ascent = 0, descent = 0;
			foreach (StbTrueType.stbtt_bakedchar c in chars)
			{
				ascent = Math.Max(ascent, (int)-c.yoff);
				descent = Math.Max(descent, (int)c.yoff + c.y1 - c.y0);
			}

			string[] readers =
			{
				Readers + "SpriteFontReader", Readers + "Texture2DReader",
				Readers + "ListReader`1[[Microsoft.Xna.Framework.Rectangle, MonoGame.Framework]]", Readers + "RectangleReader",
				Readers + "ListReader`1[[System.Char]]", Readers + "CharReader",
				Readers + "ListReader`1[[Microsoft.Xna.Framework.Vector3, MonoGame.Framework]]", Readers + "Vector3Reader"
			};
			WriteXnb(name, readers, 0, w =>
			{
				w.Write7BitEncodedInt(2);
				WriteTextureData(w, size, size, pixels);
				w.Write7BitEncodedInt(3);
				w.Write(count);
				foreach (StbTrueType.stbtt_bakedchar c in chars)
					WriteInts(w, c.x0, c.y0, c.x1 - c.x0, c.y1 - c.y0);
				w.Write7BitEncodedInt(3);
				w.Write(count);
				foreach (StbTrueType.stbtt_bakedchar c in chars)
					WriteInts(w, 0, ascent + (int)c.yoff, c.x1 - c.x0, ascent + descent);
				w.Write7BitEncodedInt(5);
				w.Write(count);
				for (int i = 0; i < count; i++)
					w.Write((char)(firstChar + i));
				w.Write(ascent + descent);
				w.Write(0f);
				w.Write7BitEncodedInt(7);
				w.Write(count);
				foreach (StbTrueType.stbtt_bakedchar c in chars)
					WriteFloats(w, c.xoff, c.x1 - c.x0, c.xadvance - c.xoff - (c.x1 - c.x0));
				w.Write(true);
				w.Write('?');
			});
		}

		/// <summary>
		/// One bone, one mesh, one part: vertex and index buffers and the effect, as shared resources.
		/// </summary>
		private static void WriteModel(string name, string[] words)
		{
			string effect = words[2];
			bool skinned = effect == "skinned";
			string[] shape = words[3].Split(':');
			Mesh mesh = new Mesh();
			float size = shape.Length > 1 ? float.Parse(shape[1], CultureInfo.InvariantCulture) : 0;
			switch (shape[0])
			{
				case "quad": mesh.Face(Matrix4x4.CreateScale(size > 0 ? size : 0.5f), Vector3.Zero, Vector3.UnitX, -Vector3.UnitZ); break;
				case "box": mesh.Box(Matrix4x4.CreateScale(size > 0 ? size : 1), false); break;
				case "floor": mesh.Face(Matrix4x4.Identity, new Vector3(-5, 0, 0), new Vector3(65, 0, 0), new Vector3(0, 0, -50)); break;
				case "sky": mesh.Box(Matrix4x4.CreateScale(500), true); break;
				case "hoop": mesh.Hoop(); break;
				default: throw new InvalidDataException("unknown shape " + words[3]);
			}

			WriteTexture(name + "_textura", 255);
			string texture = Path.GetFileName(name) + "_textura";
			string effectReader = effect == "basic" ? "BasicEffectReader" : effect == "alphatest" ? "AlphaTestEffectReader" : "SkinnedEffectReader";
			List<string> readers = new List<string>
			{
				Readers + "ModelReader", Readers + "VertexDeclarationReader", Readers + "VertexBufferReader",
				Readers + "IndexBufferReader", Readers + effectReader
			};
			if (skinned)
				readers.Add(SkinningDataReader);

			WriteXnb(name, readers.ToArray(), 3, w =>
			{
				w.Write(1);
				w.Write7BitEncodedInt(0);
				WriteMatrix(w, Matrix4x4.Identity);
				w.Write((byte)0);
				w.Write(0);
				w.Write(1);
				w.Write7BitEncodedInt(0);
				w.Write((byte)1);
				Vector3 min = mesh.Positions[0], max = mesh.Positions[0];
				foreach (Vector3 p in mesh.Positions)
				{
					min = Vector3.Min(min, p);
					max = Vector3.Max(max, p);
				}
				WriteFloats(w, (min.X + max.X) / 2, (min.Y + max.Y) / 2, (min.Z + max.Z) / 2, Vector3.Distance(min, max) / 2);
				w.Write7BitEncodedInt(0);
				w.Write(1);
				WriteInts(w, 0, mesh.Positions.Count, 0, mesh.Indices.Count / 3);
				w.Write7BitEncodedInt(0);
				w.Write7BitEncodedInt(1);
				w.Write7BitEncodedInt(2);
				w.Write7BitEncodedInt(3);
				w.Write((byte)1);
				if (skinned)
				{
					w.Write7BitEncodedInt(6);
					WriteSkinningData(w, 1, words, 4);
				}
				else
					w.Write7BitEncodedInt(0);

				// Shared resource 1: the vertex buffer (position, normal, texture coordinate; skinned
				// ones add blend indices and weights, all on bone 0).
				w.Write7BitEncodedInt(3);
				w.Write(skinned ? 52 : 32);
				w.Write(skinned ? 5 : 3);
				WriteInts(w, 0, 2, 0, 0, 12, 2, 3, 0, 24, 1, 2, 0);
				if (skinned)
					WriteInts(w, 32, 5, 6, 0, 36, 3, 7, 0);
				w.Write(mesh.Positions.Count);
				for (int i = 0; i < mesh.Positions.Count; i++)
				{
					WriteFloats(w, mesh.Positions[i].X, mesh.Positions[i].Y, mesh.Positions[i].Z,
						mesh.Normals[i].X, mesh.Normals[i].Y, mesh.Normals[i].Z, mesh.TextureCoordinates[i].X, mesh.TextureCoordinates[i].Y);
					if (skinned)
					{
						w.Write(0);
						WriteFloats(w, 1, 0, 0, 0);
					}
				}

				// Shared resource 2: 16-bit indices.
				w.Write7BitEncodedInt(4);
				w.Write(true);
				w.Write(2 * mesh.Indices.Count);
				foreach (ushort index in mesh.Indices)
					w.Write(index);

				// Shared resource 3: the effect, white, with the model's texture.
				w.Write7BitEncodedInt(5);
				w.Write(texture);
				if (effect == "alphatest")
					WriteInts(w, 6, 0); // CompareFunction.Greater than reference alpha 0
				else if (skinned)
					w.Write(4);
				WriteFloats(w, 1, 1, 1);
				if (effect != "alphatest")
					WriteFloats(w, 0, 0, 0, 0, 0, 0, 16);
				w.Write(1f);
				if (!skinned)
					w.Write(false);
			});
		}

		/// <summary>
		/// The format of SkinnedModel.SkinningDataReader: bones at rest (identity, children of bone 0),
		/// then each clip from words[first] on with identity keyframes for every bone at 0 and at its
		/// end (1 s unless written CLIP:SECONDS).
		/// </summary>
		private static void WriteSkinningData(BinaryWriter w, int bones, string[] words, int first)
		{
			w.Write(bones);
			for (int bone = 0; bone < bones; bone++)
			{
				WriteMatrix(w, Matrix4x4.Identity);
				WriteMatrix(w, Matrix4x4.Identity);
				w.Write(bone == 0 ? -1 : 0);
			}
			w.Write(words.Length - first);
			for (int i = first; i < words.Length; i++)
			{
				string[] clip = words[i].Split(':');
				long duration = TimeSpan.FromSeconds(clip.Length > 1 ? double.Parse(clip[1], CultureInfo.InvariantCulture) : 1).Ticks;
				w.Write(clip[0]);
				w.Write(duration);
				w.Write(2 * bones);
				foreach (long time in new[] { 0, duration })
				{
					for (int bone = 0; bone < bones; bone++)
					{
						w.Write(bone);
						w.Write(time);
						WriteMatrix(w, Matrix4x4.Identity);
					}
				}
			}
		}

		private static void WriteMatrix(BinaryWriter w, Matrix4x4 m)
		{
			WriteFloats(w, m.M11, m.M12, m.M13, m.M14, m.M21, m.M22, m.M23, m.M24,
				m.M31, m.M32, m.M33, m.M34, m.M41, m.M42, m.M43, m.M44);
		}

		private static void WriteInts(BinaryWriter w, params int[] values)
		{
			foreach (int value in values)
				w.Write(value);
		}

		private static void WriteFloats(BinaryWriter w, params float[] values)
		{
			foreach (float value in values)
				w.Write(value);
		}
	}

	/// <summary>
	/// Triangles made of quads, each clockwise seen from its front (XNA's front faces).
	/// </summary>
	public class Mesh
	{
		public List<Vector3> Positions = new List<Vector3>();
		public List<Vector3> Normals = new List<Vector3>();
		public List<Vector2> TextureCoordinates = new List<Vector2>();
		public List<ushort> Indices = new List<ushort>();

		/// <summary>
		/// The quad centre ± u ± v, transformed by m, facing u × v.
		/// </summary>
		public void Face(Matrix4x4 m, Vector3 centre, Vector3 u, Vector3 v)
		{
			int first = Positions.Count;
			Vector3 normal = Vector3.Normalize(Vector3.TransformNormal(Vector3.Cross(u, v), m));
			Vector3[] corners = { centre - u - v, centre - u + v, centre + u + v, centre + u - v };
			for (int i = 0; i < 4; i++)
			{
				Positions.Add(Vector3.Transform(corners[i], m));
				Normals.Add(normal);
				TextureCoordinates.Add(new Vector2(i < 2 ? 0 : 1, i == 1 || i == 2 ? 0 : 1));
			}
			foreach (int i in new[] { 0, 1, 2, 0, 2, 3 })
				Indices.Add((ushort)(first + i));
		}

		/// <summary>
		/// The cube -1..1 transformed by m, seen from outside, or from inside for a sky.
		/// </summary>
		public void Box(Matrix4x4 m, bool inside)
		{
			foreach (Vector3 axis in new[] { Vector3.UnitX, Vector3.UnitY, Vector3.UnitZ })
			{
				foreach (Vector3 normal in new[] { axis, -axis })
				{
					Vector3 u = new Vector3(normal.Y, normal.Z, normal.X);
					Vector3 v = Vector3.Cross(normal, u);
					if (inside)
						Face(m, normal, v, u);
					else
						Face(m, normal, u, v);
				}
			}
		}

		/// <summary>
		/// A post at the origin, an arm, a backboard at x 10 and a ring of radius 1.5 around
		/// (12, 12, 0), between the basket's sensors at heights 10 and 13.5.
		/// </summary>
		public void Hoop()
		{
			Box(Matrix4x4.CreateScale(0.4f, 8, 0.4f) * Matrix4x4.CreateTranslation(0, 8, 0), false);
			Box(Matrix4x4.CreateScale(5, 0.3f, 0.3f) * Matrix4x4.CreateTranslation(5, 15.5f, 0), false);
			Box(Matrix4x4.CreateScale(0.2f, 3, 4) * Matrix4x4.CreateTranslation(10.2f, 14, 0), false);
			for (int i = 0; i < 8; i++)
			{
				float angle = i * MathF.PI / 4;
				Box(Matrix4x4.CreateScale(0.08f, 0.08f, 0.63f) * Matrix4x4.CreateRotationY(-angle) *
					Matrix4x4.CreateTranslation(12 + 1.5f * MathF.Cos(angle), 12, 1.5f * MathF.Sin(angle)), false);
			}
		}
	}
}
