using System;
using Microsoft.Xna.Framework;

namespace AvatarStreetBasketball2
{
	/// <summary>
	/// A smooth path through the points added, walked by UpdateUntilEnd.
	/// </summary>
	public class cSpline
	{
		public cSpline(cBase dBase)
		{
			throw new NotImplementedException();
		}

		public bool EndState
		{
			get { throw new NotImplementedException(); }
		}

		public void AddPoint(Vector3 point, bool last)
		{
			throw new NotImplementedException();
		}

		public void AddPoint2D(Vector2 point)
		{
			throw new NotImplementedException();
		}

		public void AddPoint2D(Vector2 point, bool last)
		{
			throw new NotImplementedException();
		}

		public void Clear()
		{
			throw new NotImplementedException();
		}

		public void Restart()
		{
			throw new NotImplementedException();
		}

		public void ForceEnd()
		{
			throw new NotImplementedException();
		}

		public void UpdateUntilEnd(float milliseconds)
		{
			throw new NotImplementedException();
		}

		public Vector3 GetActualPoint()
		{
			throw new NotImplementedException();
		}

		public Vector2 GetActualPoint2D()
		{
			throw new NotImplementedException();
		}
	}
}
