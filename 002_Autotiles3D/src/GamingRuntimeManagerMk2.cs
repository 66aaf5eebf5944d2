/*
 * Declares three types that have no fields or behaviour of their own.
 */
using UnityEngine;

public class GamingRuntimeManagerMk2 : MonoBehaviour
{
	public GamingRuntimeManagerMk2()
    {
    }
}

public class GDK_XUserManager
{
}

public class GDK_XGameSaveManager
{
}
