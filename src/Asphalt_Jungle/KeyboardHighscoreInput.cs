namespace Asphalt_Jungle
{
    /// <summary>
    /// The name typed on a keyboard for a new highscore.
    /// </summary>
    class KeyboardHighscoreInput
    {
        private string typedName = "";

        /// <summary>
        /// Starts a new name input by clearing what was typed.
        /// </summary>
        public void startNewInput()
        {
            typedName = "";
        }
    }
}
