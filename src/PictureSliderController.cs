/*
 * Declares a move source whose GetMove can return null to mean no move.
 */
using Microsoft.Xna.Framework;

namespace PictureSlider
{
	interface PictureSliderController
	{
		Vector2? GetMove();
	}
}
