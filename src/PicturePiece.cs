using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PictureSlider {
    /// <summary>
    /// Představuje kus obrázku.
    /// </summary>
    class PicturePiece {
        /// <summary>
        /// How big to make the gap between the pieces when they&apos;re spread out.
        /// </summary>
        public const float GAP_SIZE = 10f;

        private readonly Vector2 positionInSource; //Xs a Ys zdroj obrázku
        private readonly Rectangle srcRect;
        private readonly Vector2 sizeOfEachPiece;

        private Vector2 drawOrigin;
        private Vector2 drawPosition;
        private Vector2 newDrawPosition;

        /// <summary>
        /// Značky zda dílek je pohybující se
        /// </summary>
        public bool Moving { get; private set; }

        /// <summary>
        /// Kontroluje zda je součást blízká správné pozici
        /// </summary>
        public bool CloseToCorrectPosition {
            get {
                // Squared distance under 30 is roughly within 5.5 pixels of the target.
                return (drawPosition - newDrawPosition).LengthSquared() < 30f;
            }
        }

        /// <summary>
        /// Kontroluje zda je součást na správné pozici
        /// </summary>
        public bool InCorrectPosition {
            // True only when the piece sits exactly at its source offset, so a spread-out piece
            // never counts as placed.
            get { return drawPosition - drawOrigin == positionInSource; }
        }

        /// <summary>
        /// Nastaví pozici jako pohnout se na novou pozici se spreadout efektem.
        /// </summary>
        public bool Spread {
            set {
                // Dividing the pixel offset by the piece size gives the grid cell, e.g.
                // (128,64)/(64,64) = (2,1), so the gap grows with the column and row: (20,10) for
                // a GAP_SIZE of 10.
                Vector2 spreadOutOffset = positionInSource / sizeOfEachPiece; //Xs a Ys budou vždy celá čísla
                newDrawPosition = drawOrigin + positionInSource + (value ? (spreadOutOffset * GAP_SIZE) : Vector2.Zero);
            }
        }

        /// <summary>
        /// Nastavit počátek kreslení(překládat)
        /// </summary>
        public Vector2 DrawOrigin {
            set { drawOrigin = value; }
        }

        /// <summary>
        /// Nastaví novou souřadnici tažení pro díl.
        /// </summary>
        public Vector2 DrawCoord {
            set {
                // The coordinate is in grid cells; multiplying by the piece size turns it into
                // pixels.
                newDrawPosition = drawOrigin + (value * sizeOfEachPiece); //Udělejte postup
            }
        }

        /// <summary>
        /// Vytvoří nový obrázek.
        /// </summary>
        /// <param name="originalCoord">Kolektivní původní souřadnice dílu.</param>
        /// <param name="sizeOfEachPiece">Velikost dílu v pixelech.</param>
        /// <param name="drawOrigin">Původní poloha díla relativní k oknu.</param>
        public PicturePiece(Vector2 originalCoord, Vector2 sizeOfEachPiece, Vector2 drawOrigin) {
            this.sizeOfEachPiece = sizeOfEachPiece;
            this.drawOrigin = drawOrigin;
            positionInSource = originalCoord * sizeOfEachPiece; //Xs a Ys budou vždy celá čísla

            //Vytvoření zdrojových pravoúhelníků jsou obdélník velikosti kusu 
            //spuštěna(x, y) součásti je původní souřadnice (originalCoord).
            srcRect = new Rectangle(
                (int)positionInSource.X,
                (int)positionInSource.Y,
                (int)sizeOfEachPiece.X,
                (int)sizeOfEachPiece.Y);

            // Pieces start in their solved place, so a new piece never animates in.
            drawPosition = newDrawPosition = this.drawOrigin + positionInSource;
        }

        /// <summary>
        /// Aktualizace mapa
        /// </summary>
        /// <param name="secondsElapsed">Čes u pohybu MAP.</param>
        public void Update(float secondsElapsed) {
            // Moving reflects the state before this frame's step, so it stays true for the frame
            // in which the piece snaps into place.
            Moving = drawPosition != newDrawPosition;

            if(Moving) {
                Vector2 distance = newDrawPosition - drawPosition;

                // Each frame covers 9 × seconds × remaining distance, an ease-out that never quite
                // arrives, so below 0.1 squared it snaps to the target. With a frame time over 1/9
                // s the step overshoots.
                if(distance.LengthSquared() > 0.1f)
                    drawPosition += 9f * secondsElapsed * distance;
                else //dílek je na místě
                    drawPosition = newDrawPosition;
            }
        }

        /// <summary>
        /// Vykreslete PicturePiece.
        /// </summary>
        /// <param name="spriteBatch">SpriteBatch na vykreslení je používán.</param>
        /// <param name="sourcePicture">Zdrojová mapa.</param>
        public void Draw(SpriteBatch spriteBatch, Texture2D sourcePicture, float alpha) {
            spriteBatch.Draw(sourcePicture, drawPosition, srcRect, new Color(Color.White, alpha));
        }
    }
}
