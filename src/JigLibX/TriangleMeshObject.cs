using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using JigLibX.Physics;
using JigLibX.Collision;
using JigLibX.Geometry;

namespace JigLibX
{
	/// <summary>
	/// An immovable body whose skin is the triangle mesh of a model.
	/// </summary>
	public class TriangleMeshObject : PhysicObject
	{
		public TriangleMeshObject(Game game, Model model, Matrix orientation, Vector3 position)
			: base(game, model)
		{
			List<Vector3> vertices = new List<Vector3>();
			List<int> indices = new List<int>();
			ReadTriangles(model, vertices, indices);

			body = new Body();
			collision = new CollisionSkin(body);
			collision.AddPrimitive(new TriangleMesh(vertices.ToArray(), indices.ToArray()), new MaterialProperties(0.8f, 0.7f, 0.6f));
			body.CollisionSkin = collision;
			body.Immovable = true;
			body.MoveTo(position, orientation);
			body.EnableBody();
		}

		/// <summary>
		/// Moves the mesh; while its body is inactive, the mesh takes the place when made active.
		/// </summary>
		public void NewPosition(Vector3 position)
		{
			body.MoveTo(position, body.Orientation);
		}

		public override void ApplyEffects(BasicEffect effect)
		{
			effect.DiffuseColor = color;
		}

		/// <summary>
		/// Appends the triangles of every mesh part, in the model's space (bone transforms applied).
		/// </summary>
		private static void ReadTriangles(Model model, List<Vector3> vertices, List<int> indices)
		{
			Matrix[] bones = new Matrix[model.Bones.Count];
			model.CopyAbsoluteBoneTransformsTo(bones);
			foreach (ModelMesh mesh in model.Meshes)
			{
				foreach (ModelMeshPart part in mesh.MeshParts)
				{
					VertexDeclaration declaration = part.VertexBuffer.VertexDeclaration;
					int stride = declaration.VertexStride;
					int offset = Array.Find(declaration.GetVertexElements(), e => e.VertexElementUsage == VertexElementUsage.Position).Offset;
					byte[] data = new byte[part.VertexBuffer.VertexCount * stride];
					part.VertexBuffer.GetData(data);

					int first = vertices.Count;
					for (int i = 0; i < part.NumVertices; i++)
					{
						int at = (part.VertexOffset + i) * stride + offset;
						Vector3 vertex = new Vector3(BitConverter.ToSingle(data, at), BitConverter.ToSingle(data, at + 4), BitConverter.ToSingle(data, at + 8));
						vertices.Add(Vector3.Transform(vertex, bones[mesh.ParentBone.Index]));
					}

					// Indices count from the part's first vertex.
					int count = part.PrimitiveCount * 3;
					if (part.IndexBuffer.IndexElementSize == IndexElementSize.SixteenBits)
					{
						ushort[] read = new ushort[count];
						part.IndexBuffer.GetData(part.StartIndex * 2, read, 0, count);
						foreach (ushort index in read)
						{
							indices.Add(first + index);
						}
					}
					else
					{
						uint[] read = new uint[count];
						part.IndexBuffer.GetData(part.StartIndex * 4, read, 0, count);
						foreach (uint index in read)
						{
							indices.Add(first + (int)index);
						}
					}
				}
			}
		}
	}
}
