namespace VelreNor
{
    // When you want to override the default names for the scenes in the gallery.
    // My scenes does not follow the correct format name, I have to override them.
    // Here you type the NAME of your scene
    public enum SceneType
    {
        /// <summary>
        /// Entries here are the names of the scenes.
        /// </summary>
        Game,
    }
}
