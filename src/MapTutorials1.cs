/*
 * Calls Vibrate on the serialized G_Camera when CameraAction runs, so gcamera must be assigned
 * first.
 */
using UnityEngine;

public class MapTutorials1 : MonoBehaviour
{
    [SerializeField] private G_Camera gcamera;

    private void CameraAction() => gcamera.Vibrate(5, 1, 0, null);
}
