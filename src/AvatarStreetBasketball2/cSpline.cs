using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace AvatarStreetBasketball2
{
	/// <summary>
	/// A smooth path (Catmull-Rom) through the points added, walked by UpdateUntilEnd at one segment,
	/// point to point, per msPorTramo. Adding the last point leaves the path ended there until Restart.
	/// </summary>
	public class cSpline
	{
		/// <summary>
		/// The milliseconds given to UpdateUntilEnd that take the path from one point to the next. The
		/// obstacle passes each frame's ms (4 s a path of 5 points), the faces 6 times that (slide in
		/// and out in 1/6 s each, stay 5/6 s on their repeated middle points).
		/// </summary>
		private const float msPorTramo = 1000;

		private List<Vector3> puntos = new List<Vector3>();

		/// <summary>
		/// Position along the path in segments: 0 at the first point, puntos.Count - 1 at the last.
		/// </summary>
		private float recorrido;

		private bool fin;

		public cSpline(cBase dBase)
		{
		}

		/// <summary>
		/// True once the path has reached its last point (or ForceEnd), until Restart.
		/// </summary>
		public bool EndState
		{
			get { return fin; }
		}

		public void AddPoint(Vector3 point, bool last)
		{
			puntos.Add(point);
			if (last)
			{
				ForceEnd();
			}
		}

		public void AddPoint2D(Vector2 point)
		{
			AddPoint(new Vector3(point, 0), false);
		}

		public void AddPoint2D(Vector2 point, bool last)
		{
			AddPoint(new Vector3(point, 0), last);
		}

		public void Clear()
		{
			puntos.Clear();
		}

		/// <summary>
		/// Back to the first point, running again.
		/// </summary>
		public void Restart()
		{
			recorrido = 0;
			fin = false;
		}

		/// <summary>
		/// To the last point, ended.
		/// </summary>
		public void ForceEnd()
		{
			recorrido = puntos.Count - 1;
			fin = true;
		}

		public void UpdateUntilEnd(float milliseconds)
		{
			if (fin)
			{
				return;
			}
			recorrido += milliseconds / msPorTramo;
			if (recorrido >= puntos.Count - 1)
			{
				ForceEnd();
			}
		}

		public Vector3 GetActualPoint()
		{
			// The segment from puntos[i] to puntos[i + 1]; the ends repeat the first and last points.
			int i = Math.Min((int)recorrido, puntos.Count - 2);
			return Vector3.CatmullRom(puntos[Math.Max(i - 1, 0)], puntos[i], puntos[i + 1], puntos[Math.Min(i + 2, puntos.Count - 1)], recorrido - i);
		}

		public Vector2 GetActualPoint2D()
		{
			Vector3 punto = GetActualPoint();
			return new Vector2(punto.X, punto.Y);
		}
	}
}
