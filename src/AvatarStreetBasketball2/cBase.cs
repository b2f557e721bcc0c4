/*
 * Holds game-wide shared state: the Game, one alpha blend state and one wrapping linear sampler
 * pushed to the device, the ball and zombie-head models and textures, fog and light settings, save
 * settings and the active player's avatar. The constructor builds the render states, applies them
 * through SetBSAndSS, loads content and starts the ball as the plain model with its first texture.
 * RecalcularIndiceTexturaBalon picks the look that cBalon copies at each throw. Once StartApretado
 * is set, Update runs a three-state machine that loads the active player's own avatar or a random
 * one, and switches between them as sign-in changes. Loading the player's avatar is asynchronous:
 * LoadAvatar disposes the old renderer and starts the request, and the callback
 * LoadAvatarDescription builds the renderer or falls back to a random avatar.
 */
namespace AvatarStreetBasketball2
{
    #region Using Statements
    using System.Collections.Generic;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.GamerServices;
    using Microsoft.Xna.Framework.Input;
    using Microsoft.Xna.Framework.Media;
    using System;
using EasyStorage;
    #endregion

    public class cBase
    {
        /// <summary>
        /// Tracks which avatar is loaded: none yet, a random one, or the active player's own.
        /// Update moves between these states as sign-in changes.
        /// </summary>
        private enum cEstadoCargaAvatar
        {
            noCargado,
            comoUser,
            comoRandom
        }




        public Game game;


        /// <summary>
        /// ZOMBIE ALFABLEND
        /// </summary>
        public BlendState GenericBlendState;
        public SamplerState GenericSamplerState;


        /// <summary>
        /// The controller whose gamer counts as the active player. The default 0 is
        /// PlayerIndex.One, and both ActualPlayerIsSigned and Update search the signed-in gamers
        /// for it.
        /// </summary>
        public PlayerIndex IndiceJugadorActivo = 0;

        /// <summary>
        /// Update does nothing until this is set, so no avatar is loaded before then.
        /// </summary>
        public bool StartApretado;
        public AvatarRenderer avatarRenderer;
        public AvatarDescription avatarDescription;
        /// <summary>
        /// Starts at noCargado, the enum's default value.
        /// </summary>
        private cEstadoCargaAvatar estadoCargaAvatar;

        private Model modeloBalon;
        private Model modeloCabezaZombie1;
        private Model modeloCabezaZombie2;

        /// <summary>
        /// Set by RecalcularIndiceTexturaBalon to a value from 0 to 3. It also changes in zombie
        /// mode, even though a zombie texture is used instead.
        /// </summary>
        public int IndiceTexturaBalon = 0;

        private Texture2D texturaZombie1;
        private Texture2D texturaZombie2;
        private List<Texture2D> listaTexturasNormalesBalon = new List<Texture2D>();

        /// <summary>
        /// The model and texture that cBalon.Tirar copies at each throw. They start as the plain
        /// ball and first texture and are changed by RecalcularIndiceTexturaBalon.
        /// </summary>
        public Model ModeloBalonActual;
        public Texture2D TexturaBalonActual;
        public TextureCube TexturaEnviroment;

        public Random random = new Random();

        public bool FogEnabled = true;
        public Vector3 FogColor = Color.White.ToVector3();
        public float FogStart = 60;
        public float FogEnd = 200;


        public Vector3 lightDirection = new Vector3(10, 10, 10);

        public bool EjesInvertidos = false;

        public PlayerSaveDevice PlayerSaveDevice;

        public string FilesContainer = "ASB2Container_0040";
        public string SaveGameFileName = "ASB2_0040";
        public bool NoSaves; // per detectar si no hi ha cap save compatible amb aquesta versio del joc
        public bool SaveDeviceSelected;

        public GameTime GameTime = null;

        public cBase(Game game)
        {
            this.game = game;

            // Standard alpha blending for colour and alpha alike: result = source × source alpha +
            // destination × (1 − source alpha). A texel with alpha 0.25 keeps 75% of what lies
            // behind it.
            GenericBlendState = new BlendState();
            GenericBlendState.AlphaSourceBlend = Blend.SourceAlpha;
            GenericBlendState.ColorSourceBlend = GenericBlendState.AlphaSourceBlend;
            GenericBlendState.AlphaDestinationBlend = Blend.InverseSourceAlpha;
            GenericBlendState.ColorDestinationBlend = GenericBlendState.AlphaDestinationBlend;
            // Wrap addressing is copied from the built-in LinearWrap state and uses linear
            // filtering. This single object is later bound to ten sampler slots.
            GenericSamplerState = new SamplerState();
            GenericSamplerState.AddressU = SamplerState.LinearWrap.AddressU;
            GenericSamplerState.AddressV = SamplerState.LinearWrap.AddressV;
            GenericSamplerState.AddressW = SamplerState.LinearWrap.AddressW;
            GenericSamplerState.Filter = TextureFilter.Linear;
            GenericSamplerState.MaxAnisotropy = 0;
            GenericSamplerState.MaxMipLevel = 0;
            GenericSamplerState.MipMapLevelOfDetailBias = 0f;


            // Applied before any content loads, so the device starts with these states. SetBSAndSS
            // can be called again to reapply them.
            SetBSAndSS();


            modeloBalon = game.Content.Load<Model>("Mallas/balon");
            modeloCabezaZombie1 = game.Content.Load<Model>("Mallas/cabezaZombie_1");
            modeloCabezaZombie2 = game.Content.Load<Model>("Mallas/cabezaZombie_2");
            listaTexturasNormalesBalon.Add(game.Content.Load<Texture2D>("Texturas/pelota"));
            listaTexturasNormalesBalon.Add(game.Content.Load<Texture2D>("Texturas/pelota_1"));
            listaTexturasNormalesBalon.Add(game.Content.Load<Texture2D>("Texturas/pelota_2"));
            listaTexturasNormalesBalon.Add(game.Content.Load<Texture2D>("Texturas/pelota_3"));
            texturaZombie1 = game.Content.Load<Texture2D>("Texturas/zombie1");
            texturaZombie2 = game.Content.Load<Texture2D>("Texturas/zombie2");


            // The default ball is the plain model with the first of the four normal textures.
            ModeloBalonActual = modeloBalon;
            TexturaBalonActual = listaTexturasNormalesBalon[0];
        }

        public bool ActualPlayerIsSigned
        {
            get
            {
                // With no signed-in gamers there can be no match, so this returns false at once.
                if (Gamer.SignedInGamers.Count == 0) return false;

                bool signed = false;
                int index = -1;
                // True only when some signed-in gamer's PlayerIndex equals IndiceJugadorActivo.
                // Index and signed are always set together, so both final checks give the same
                // answer.
                for (int i = 0; i < Gamer.SignedInGamers.Count; ++i)
                    if (Gamer.SignedInGamers[i].PlayerIndex == IndiceJugadorActivo)
                    {
                        index = i;
                        signed = true;
                    }

                if (index == -1) return false;
                return signed;
            }
        }

        public void RecalcularIndiceTexturaBalon(bool zombie)
        {
            // Next(0, 4) yields 0 to 3, which matches the four textures loaded in the constructor.
            // The guard falls back to 0 if the list holds fewer.
            IndiceTexturaBalon = random.Next(0, 4);
            if (IndiceTexturaBalon >= listaTexturasNormalesBalon.Count)
                IndiceTexturaBalon = 0;
            if (zombie == true)
            {
                // Zombie mode picks one of two zombie heads, texture and model, with equal odds.
                if (random.Next(0, 100) < 50)
                {
                    TexturaBalonActual = texturaZombie1;
                    ModeloBalonActual = modeloCabezaZombie1;
                }
                else
                {
                    TexturaBalonActual = texturaZombie2;
                    ModeloBalonActual = modeloCabezaZombie2;
                }
            }
            else
            {
                TexturaBalonActual = listaTexturasNormalesBalon[IndiceTexturaBalon];
                ModeloBalonActual = modeloBalon;
            }
        }


        /// <summary>
        /// Wraps the message in a plain Exception and throws it, so this method never returns
        /// normally.
        /// </summary>
        public static void LanzarExcepcion(string texto)
        {
            throw new Exception(texto);
        }

        /// convert coordinades from original PreferredBackBufferWidth and PreferredBackBufferHeight
        /// to actual PreferredBackBufferWidth and PreferredBackBufferHeight
        public Vector2 ConvertToSC(Vector2 pos)
        {
            // X is scaled by width/1024, and Y by height/-768, which also flips its sign. With a
            // 1280×720 back buffer, (512, 384) becomes (640, −360).
            Vector2 res = pos;
            res.X = (OriginalPPW * pos.X) / 1024;
            res.Y = (OriginalPPH * pos.Y) / -768;

            return res;
        }

        public int OriginalPPW
        {
            get
            {
                // Reads the device's current back buffer width on each access. OriginalPPH does
                // the same for the height.
                return pp.BackBufferWidth;
            }
        }

        public int OriginalPPH
        {
            get
            {
                return pp.BackBufferHeight;
            }
        }

        public PresentationParameters pp
        {
            get
            {
                return this.game.GraphicsDevice.PresentationParameters;
            }
        }

        public void Update()
        {
            // No avatar is loaded or swapped until StartApretado is set.
            if (StartApretado)
            {
                bool signed = false;
                int index = -1;
                // Finds the active player among the signed-in gamers. If several share the index,
                // the last match wins.
                for (int i = 0; i < Gamer.SignedInGamers.Count; ++i)
                    if (Gamer.SignedInGamers[i].PlayerIndex == IndiceJugadorActivo)
                    {
                        signed = true;
                        index = i;
                    }

                switch (estadoCargaAvatar)
                {
                    // The first load happens only while avatarDescription is still null. It loads
                    // the player's own avatar if signed in, otherwise a random one.
                    case cEstadoCargaAvatar.noCargado:
                        if (avatarDescription == null)
                        {
                            if (signed)
                            {
                                LoadAvatar(Gamer.SignedInGamers[index]);
                                // The state becomes comoUser at once, although the description is
                                // fetched asynchronously and the renderer only appears later, in
                                // LoadAvatarDescription.
                                estadoCargaAvatar = cEstadoCargaAvatar.comoUser;
                            }
                            else
                            {
                                LoadRandomAvatar();
                                estadoCargaAvatar = cEstadoCargaAvatar.comoRandom;
                            }
                        }
                        break;
                    // A random avatar is replaced as soon as the active player signs in.
                    case cEstadoCargaAvatar.comoRandom:
                        if (signed)
                        {
                            LoadAvatar(Gamer.SignedInGamers[index]);
                            estadoCargaAvatar = cEstadoCargaAvatar.comoUser;
                        }
                        break;
                    // When the player signs out, their own avatar is swapped for a random one.
                    case cEstadoCargaAvatar.comoUser:
                        if (!signed)
                        {
                            LoadRandomAvatar();
                            estadoCargaAvatar = cEstadoCargaAvatar.comoRandom;
                        }
                        break;
                }
            }
        }


        private void LoadAvatar(Gamer gamer)
        {
            // Disposes the old renderer first, then requests the gamer's description
            // asynchronously. LoadAvatarDescription completes the work when the request finishes.
            UnloadAvatar();

            AvatarDescription.BeginGetFromGamer(gamer, LoadAvatarDescription, null);
        }

        private void LoadAvatarDescription(IAsyncResult result)
        {
            // Completes the request started in LoadAvatar. If the description is invalid, it falls
            // back to a random avatar, so a renderer is still created.
            avatarDescription = AvatarDescription.EndGetFromGamer(result);

            if (avatarDescription.IsValid)
                avatarRenderer = new AvatarRenderer(avatarDescription);
            else
                LoadRandomAvatar();
        }

        private void LoadRandomAvatar()
        {
            // Replaces any existing renderer with one built from a freshly randomised description.
            UnloadAvatar();
            avatarDescription = AvatarDescription.CreateRandom();
            avatarRenderer = new AvatarRenderer(avatarDescription);
        }

        private void UnloadAvatar()
        {
            // Disposes and clears only the renderer; avatarDescription is left as it is.
            if (avatarRenderer != null)
            {
                avatarRenderer.Dispose();
                avatarRenderer = null;
            }
        }

        public void SetBSAndSS()
        {
            // Binds the shared blend state, and the same sampler to slots 0 through 9.
            game.GraphicsDevice.BlendState = GenericBlendState;
            game.GraphicsDevice.SamplerStates[0] = GenericSamplerState;
            game.GraphicsDevice.SamplerStates[1] = GenericSamplerState;
            game.GraphicsDevice.SamplerStates[2] = GenericSamplerState;
            game.GraphicsDevice.SamplerStates[3] = GenericSamplerState;
            game.GraphicsDevice.SamplerStates[4] = GenericSamplerState;
            game.GraphicsDevice.SamplerStates[5] = GenericSamplerState;
            game.GraphicsDevice.SamplerStates[6] = GenericSamplerState;
            game.GraphicsDevice.SamplerStates[7] = GenericSamplerState;
            game.GraphicsDevice.SamplerStates[8] = GenericSamplerState;
            game.GraphicsDevice.SamplerStates[9] = GenericSamplerState;

        }
    }
}
