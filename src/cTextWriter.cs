/*
 * Draws one string from a SpriteFont at a 2D position that is anchored left, centre or right, with
 * its alpha set by a clamped fade value. Draw calls CalculateFinalScaleAndPosition each time, so
 * scale and anchor follow the current text, size and fade. Each Draw opens and closes its own
 * SpriteBatch, so it must not be called inside another Begin/End pair.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using AvatarStreetBasketball2;

public class cTextWriter
{
    cBase dBase;
    SpriteFont contenedorTexto;
    string texto;
    Vector2 position2D = Vector2.Zero;
    float size = 40;
    Vector3 diffuseColor = Color.White.ToVector3();
    Vector2 measureString = Vector2.One;
    float realSize = 1;
    /// <summary>
    /// Has no setter, so it stays 0 and the fade cannot go below 0.
    /// </summary>
    float minFading;
    Vector2 offset2D = Vector2.Zero;
    Vector2 relativeToPosition2D = Vector2.Zero;
    public cRelative relativeTo = cRelative.left;
    float maxFading = 1;
    float fading = 1;
    bool dibujarEstreFrame = true;

    public cTextWriter(cBase dBase, string fuente)
    {
        Load(dBase, fuente);
    }
    public cTextWriter(cBase dBase)
    {
        Load(dBase, "Fuentes/Fuente1");
    }
    void Load(cBase dBase, string fuente)
    {
        this.dBase = dBase;
        texto = "";
        contenedorTexto = dBase.game.Content.Load<SpriteFont>(fuente);
        position2D = new Vector2(0, 0);
    }
    public Vector3 DiffuseColor
    {
        get { return diffuseColor; }
        set { diffuseColor = value; }
    }
    public Vector2 Position2D
    {
        get { return position2D; }
        set { position2D = value; }
    }

    public float Position2DX
    {
        get { return position2D.X; }
        set { position2D.X = value; }
    }

    public float Position2DY
    {
        get { return position2D.Y; }
        set { position2D.Y = value; }
    }

    public float Size { set { size = value; } }

    public string Texto
    {
        get { return texto; }
        set { texto = value; }
    }

    public float MaxFading
    {
        get { return maxFading; }
        set { maxFading = value; }
    }

    /// <summary>
    /// Cada segundo
    /// </summary>
    public void IncrementarFading(float f)
    {
        // The amount is divided by 1000, so passing 500 adds 0.5 before the Fading setter clamps
        // it.
        Fading += f / 1000;
    }

    /// <summary>
    /// Cada segundo
    /// </summary>
    public void DecrementarFading(float f)
    {
        Fading -= f / 1000;
    }

    public float Fading
    {
        get { return fading; }
        set
        {
            fading = value;
            // The minimum is applied first, so if maxFading were below minFading the maximum would
            // win.
            if (fading < minFading)
                fading = minFading;
            if (fading > maxFading)
                fading = maxFading;
        }
    }

    Vector2 MeasureString
    {
        get 
        {
            measureString.X = contenedorTexto.MeasureString(texto).X;
            // The height is measured from a fixed sample string rather than texto, so the scale
            // does not change with the characters shown, even when texto is empty.
            measureString.Y = contenedorTexto.MeasureString("measureString").Y;
            return measureString;
        }
    }
    public void CalculateFinalScaleAndPosition()
    {
        dibujarEstreFrame = false;
        if (Fading > 0)
        {
            // Makes the drawn line height size/768 of OriginalPPH: for example, with OriginalPPH
            // 1536, size 40 and a 20-pixel font line, 1536*40/768/20 gives a scale of 4.
            realSize = dBase.OriginalPPH * size / 768f / MeasureString.Y;
            offset2D = Vector2.Zero;
            switch (relativeTo)
            {
                case cRelative.center:
                    // Moves left by half the measured width, scaled by OriginalPPW/1024, so the
                    // text is centred on position2D.X.
                    relativeToPosition2D.X = position2D.X - (0.5f * (dBase.OriginalPPW * MeasureString.X / 1024f));
                    relativeToPosition2D.Y = position2D.Y + (0.5f * (size));
                    break;

                case cRelative.left:
                    relativeToPosition2D.X = position2D.X;
                    relativeToPosition2D.Y = position2D.Y + (0.5f*size);
                    break;

                case cRelative.right:
                    relativeToPosition2D.X = position2D.X - (dBase.OriginalPPW * MeasureString.X / 1024f);
                    relativeToPosition2D.Y = position2D.Y + (0.5f * size);
                    break;
            }
            dibujarEstreFrame = true;
        }
    }

    public void Draw(SpriteBatch spriteBatch)
    {
        CalculateFinalScaleAndPosition();
        // False when fading is 0 or below, so fully faded text skips the SpriteBatch calls.
        if (dibujarEstreFrame)
        {
            spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.NonPremultiplied);
            spriteBatch.DrawString(contenedorTexto, texto, dBase.ConvertToSC(relativeToPosition2D + offset2D), new Color(diffuseColor.X, diffuseColor.Y, diffuseColor.Z, fading), 0, new Vector2(0,0), realSize, SpriteEffects.None, 0);
            spriteBatch.End();
        }
    }
}
