using Chopin;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace PictureSlider
{
    /// <summary>
    /// Vstup hlídá na myši, klávesnici, pro klíče a dal nad klíče a konvertuje je
    /// na pohyby dílků.
    /// </summary>
    class HumanController : PictureSliderController
    {
        /// <summary>
        /// Získá nebo nastaví InputState.
        /// </summary>
        public InputState Input { get; set; }

        /// <summary>
        /// Získá nebo nastaví ControllingPlayer value.
        /// </summary>
        public PlayerIndex? ControllingPlayer { get; set; }

        /// <summary>
        /// Návrat pohyb, pokud existuje, pro hráče.
        /// </summary>
        public Vector2? GetMove()
        {
            // Directions are inverted: pressing down moves the tile above the gap down, so the
            // move names the gap's side. Only one move is returned per call, checked in the order
            // down, left, right, up.
            Vector2? move = null;

            //Detect Input.
            if (Input.IsMenuDown(ControllingPlayer))
                move = PictureSlider.Directions.Up;
            else if (Input.IsMenuLeft(ControllingPlayer))
                move = PictureSlider.Directions.Right;
            else if (Input.IsMenuRight(ControllingPlayer))
                move = PictureSlider.Directions.Left;
            else if (Input.IsMenuUp(ControllingPlayer))
                move = PictureSlider.Directions.Down;

            return move;
        }
    }
}
