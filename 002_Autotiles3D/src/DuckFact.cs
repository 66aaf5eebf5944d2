/*
 * Shows a different fact key each time the object is enabled, drawing from a shuffled order of all
 * keys and reshuffling when that order runs out.
 */
using IxviVex.InputSystem;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DuckFact : MonoBehaviour {
    public List<string> factKeys = new List<string>();
    private List<int> _factOrder = new List<int>();
    private int _lastFactIndex = -1;
    public LocalizableTMPText text;

    private void OnEnable() {
        SetFact();
    }

    private void SetFact() {
        // Reshuffles all indices with the shared Random. If the new first index is the one just
        // shown and more remain, it is dropped for that round. For example, with last shown 1, [1,
        // 2, 0] becomes [2, 0]. factKeys must hold at least one key.
        if (_factOrder.Count == 0) {
            for (int i = 0; i < factKeys.Count; i++) {
                _factOrder.Add(i);
            }

            _factOrder = _factOrder.OrderBy(a => rng.Next()).ToList();

            if (_factOrder.Count > 1 && _factOrder[0] == _lastFactIndex) {
                _factOrder.RemoveAt(0);
            }
        }

        _lastFactIndex = _factOrder[0];

        text.Key = factKeys[_lastFactIndex];

        _factOrder.RemoveAt(0);
    }

    private static System.Random rng = new System.Random();
}
