namespace VelreNor
{
    // THIS MUST BE THE SAME AS THE SORTING LAYERS IN YOUR PROJECT.
    // MUST BE IN THE SAME ORDER.
    // IF YOU WANT TO SET OR GET SortingLayer.NameToID(Name)
    public enum SortingLayerType
    {
        /// <summary>
        /// Only the order counts. It must match the order of the sorting layers, and Background
        /// starts at -1.
        /// </summary>
        Background = -1,
        Default,
        Player,
        Foreground,
        UI,
    }
}
