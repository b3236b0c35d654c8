namespace PictureSlider
{
#if WINDOWS || XBOX
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main()
        {
            using (PictureSliderGame game = new PictureSliderGame())
            {
                game.Run();
            }
        }
    }
#endif
}
