using UnityEngine;

// Posé sur la caméra de la scène ; rien n'en est appelé.
public class AlignedCamera : MonoBehaviour
{
}
