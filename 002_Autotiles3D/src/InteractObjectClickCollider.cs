/*
 * Links a clickable collider's object to the InteractObject it stands for.
 */
using UnityEngine;

public class InteractObjectClickCollider : MonoBehaviour
{
    public InteractObject interactObject;
}
