/*
 * Maps the enums for input axes, layers, scenes, sorting layers and tags to the exact name strings
 * Unity expects, so callers can pass an enum value instead of a literal. Character and Jumper look
 * tags up here, for example DictTags[TagType.Finish], before calling CompareTag.
 */
using System.Collections.Generic;

namespace VelreNor
{
    public sealed class Generated
    {
        #region fields

        /// <summary>
        /// Values must match the input axis names exactly, spaces included, as in "Mouse X".
        /// Indexing with a key missing from the dictionary throws KeyNotFoundException.
        /// </summary>
        public static readonly Dictionary<InputType, string> DictInputs = new Dictionary<InputType, string>
        {
            { InputType.Horizontal, "Horizontal" },
            { InputType.Vertical, "Vertical" },
            { InputType.Fire1, "Fire1" },
            { InputType.Fire2, "Fire2" },
            { InputType.Fire3, "Fire3" },
            { InputType.Jump, "Jump" },
            { InputType.MouseX, "Mouse X" },
            { InputType.MouseY, "Mouse Y" },
            { InputType.MouseScrollWheel, "Mouse ScrollWheel" },
            { InputType.Submit, "Submit" },
            { InputType.Cancel, "Cancel" },
        };

        /// <summary>
        /// A display name can differ from its enum member, as "Ignore Raycast" does for
        /// IgnoreRaycast.
        /// </summary>
        public static readonly Dictionary<LayerType, string> DictLayers = new Dictionary<LayerType, string>
        {
            { LayerType.Default, "Default" },
            { LayerType.TransparentFX, "TransparentFX" },
            { LayerType.IgnoreRaycast, "Ignore Raycast" },
            { LayerType.Water, "Water" },
            { LayerType.UI, "UI" },
        };

        public static readonly Dictionary<SceneType, string> DictScenes = new Dictionary<SceneType, string>
        {
            { SceneType.Game, "Game" },
        };

        public static readonly Dictionary<SortingLayerType, string> DictSortingLayers = new Dictionary<SortingLayerType, string>
        {
            { SortingLayerType.Background, "Background" },
            { SortingLayerType.Default, "Default" },
            { SortingLayerType.Player, "Player" },
            { SortingLayerType.Foreground, "Foreground" },
            { SortingLayerType.UI, "UI" },
        };

        /// <summary>
        /// Each string must equal a tag defined in the project for CompareTag to match it.
        /// </summary>
        public static readonly Dictionary<TagType, string> DictTags = new Dictionary<TagType, string>
        {
            { TagType.Untagged, "Untagged" },
            { TagType.Respawn, "Respawn" },
            { TagType.Finish, "Finish" },
            { TagType.EditorOnly, "EditorOnly" },
            { TagType.MainCamera, "MainCamera" },
            { TagType.Player, "Player" },
            { TagType.GameController, "GameController" },
        };

        #endregion
    }
}
