using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace AvatarStreetBasketball2
{
	/// <summary>
	/// Plays the avatar's own animation clips, one per action.
	/// </summary>
	public class cManejadorAnimacionesAvatar
	{
		public enum cAnimationAction
		{
			paradoA,
			caminando,
			corriendo,
			encamillado,
			preparacionParaTiroDeBalon_1a,
			preparacionParaTiroDeBalon_1b,
			preparacionParaTiroDeBalon_2,
			preparacionParaTiroDeBalon_3,
			tirarBalon_1a,
			tirarBalon_1b,
			tirarBalon_2,
			tirarBalon_3,
			finalizarTiro_1a,
			finalizarTiro_1b,
			finalizarTiro_2,
			finalizarTiro_3,
			bola
		}

		public cManejadorAnimacionesAvatar(Game game, Random random)
		{
			throw new NotImplementedException();
		}

		public bool AnimacionBloqueanteActivada
		{
			get { throw new NotImplementedException(); }
		}

		public IList<Matrix> CurrentBoneTransforms
		{
			get { throw new NotImplementedException(); }
		}

		public AvatarExpression CustomExpression
		{
			get { throw new NotImplementedException(); }
		}

		public void Activate(cAnimationAction action, bool bloqueante, float parametro)
		{
			throw new NotImplementedException();
		}

		public void Update(GameTime gameTime)
		{
			throw new NotImplementedException();
		}

		public IList<Matrix> GetActualAnimationBoneTransforms()
		{
			throw new NotImplementedException();
		}
	}
}
