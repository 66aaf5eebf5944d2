using System.Collections.Generic;
using UnityEngine;

namespace IxviVex.Utility {

public class DontDestroyAndUnique : MonoBehaviour
{
  public string UniqueID;

  static readonly List<string> _ids = new List<string>();

  void Awake () {
    // IDs are never removed, so any later object with this ID is destroyed.
    if (_ids.Contains(UniqueID)) {
      Destroy(gameObject);
      return;
    }

    // Only root objects are kept across loads, so only they take their ID.
    if (transform.parent == null) {
      DontDestroyOnLoad(this);
      _ids.Add(UniqueID);
    }
  }
}

}
