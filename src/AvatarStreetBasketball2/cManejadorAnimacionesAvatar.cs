using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using SkinnedModel;

namespace AvatarStreetBasketball2
{
	/// <summary>
	/// Plays the avatar's own animation clips, one per action, out of the SkinningData asset
	/// "Animaciones/avatar" (a clip named after each cAnimationAction, over the renderer's bones).
	/// A blocking clip plays once; the others loop.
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

		private SkinningData animaciones;
		private AnimationPlayer animationPlayer;
		private cAnimationAction accionActual;
		private bool bloqueante;
		private float velocidad = 1;
		private AvatarExpression expresion = new AvatarExpression();

		public cManejadorAnimacionesAvatar(Game game, Random random)
		{
			animaciones = game.Content.Load<SkinningData>("Animaciones/avatar");
			animationPlayer = new AnimationPlayer(animaciones);
		}

		/// <summary>
		/// True while a blocking clip has not reached its end.
		/// </summary>
		public bool AnimacionBloqueanteActivada
		{
			get { return bloqueante && !animationPlayer.EndState; }
		}

		public IList<Matrix> CurrentBoneTransforms
		{
			get { return animationPlayer.BoneTransforms; }
		}

		public AvatarExpression CustomExpression
		{
			get { return expresion; }
		}

		/// <summary>
		/// Starts the clip of the action; the action already playing keeps running. velocidad is the
		/// playback speed of the clip: walking and running play at their own pace (1), the poses and
		/// throws twice as fast (2).
		/// </summary>
		public void Activate(cAnimationAction action, bool bloqueante, float velocidad)
		{
			if (animationPlayer.CurrentClip != null && action == accionActual)
				return;
			accionActual = action;
			this.bloqueante = bloqueante;
			this.velocidad = velocidad;
			animationPlayer.StartClip(animaciones.AnimationClips[action.ToString()]);
		}

		public void Update(GameTime gameTime)
		{
			if (animationPlayer.CurrentClip == null)
				return;
			TimeSpan paso = TimeSpan.FromTicks((long)(gameTime.ElapsedGameTime.Ticks * velocidad));
			if (bloqueante)
				animationPlayer.UpdateUntilEnd(paso, true, Matrix.Identity);
			else
				animationPlayer.Update(paso, true, Matrix.Identity);
		}

		public IList<Matrix> GetActualAnimationBoneTransforms()
		{
			return animationPlayer.BoneTransforms;
		}
	}
}
