using System.Collections.Generic;

using UnityEngine;

using VelreNor;

/// <summary>
/// The parallax controller.
/// </summary>
public sealed class ParallaxController : PersistentSingleton<ParallaxController>
{
    /// <summary>
    /// All the parallax objects.
    /// </summary>
    private List<ParallaxObject> _listObject;

    /// <summary>
    /// The position from where the parallax controller counts the movement of the camera.
    /// </summary>
    [SerializeField]
    private Vector3 _referencePosition = Vector3.zero;

    /// <summary>
    /// Gets the list of parallax objects.
    /// </summary>
    /// <value>The list of parallax objects.</value>
    public List<ParallaxObject> listObject
    {
        get
        {
            // Created on first access, because ParallaxObject.Awake can add to the list before
            // this controller's own setup runs.
            return _listObject ?? (_listObject = new List<ParallaxObject>());
        }
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    private void Start()
    {
        // Objects are placed once for the offset of the camera from the reference point. Later
        // calls pass only the change since the last call.
        HandleCameraMovement(Camera.main.transform.position - _referencePosition);
    }

    /// <summary>
    /// Handles the camera movement.
    /// </summary>
    /// <param name="deltaMovement">Delta movement.</param>
    public void HandleCameraMovement(Vector3 deltaMovement)
    {
        for(int index = 0; index < listObject.Count; index++)
        {
            // Objects that have been destroyed compare equal to null in Unity. They are removed
            // from the list here.
            if(_listObject[index] != null)
            {
                _listObject[index].Move(deltaMovement);
            }
            else
            {
                _listObject.RemoveAt(index);
                // Steps back so the element that moved into this slot is still checked.
                index--;
            }
        }
    }
}

/// <summary>
/// The parallax object.
/// </summary>
public sealed class ParallaxObject : MonoBehaviour
{
    /// <summary>
    /// The parallax strength on both axis.
    /// </summary>
    [SerializeField, Range(0, 1)]
    private float _horizontal = 0.5f, _vertical = 0.5f;
    
    /// <summary>
    /// The parallax strength.
    /// </summary>
    private Vector2 _parallax;

    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void Awake()
    {
        // The strengths are read once in Awake, so changes made to them in the Inspector later
        // have no effect.
        _parallax = new Vector2(_horizontal, _vertical);

        ParallaxController.instance.listObject.Add(this);
    }

    /// <summary>
    /// Move the object based on the delta movement.
    /// </summary>
    /// <param name="deltaMovement">Delta movement.</param>
    public void Move(Vector3 deltaMovement)
    {
        // Each axis moves by its own fraction of the camera's movement. A strength of 0.5 with a
        // camera move of 10 gives a move of 5.
        transform.position += Vector3.Scale(deltaMovement, _parallax);
    }
}
