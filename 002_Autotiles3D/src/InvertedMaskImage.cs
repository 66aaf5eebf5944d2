/*
 * Draws a UI image through its own copy of the rendering material, with the stencil comparison set
 * to NotEqual. The image therefore shows only where the stencil value differs from its reference,
 * which is the inverse of a normal mask.
 */
using UnityEngine;
using UnityEngine.UI;

public class InvertedMaskImage : Image
{
    private Material _baseMaterial;
    private Material _material;

    public override Material materialForRendering
    {
        get
        {
            // The copy is kept, and made again only when the base material changes.
            Material baseMaterial = base.materialForRendering;
            if (_material == null || _baseMaterial != baseMaterial)
            {
                if (_material != null)
                {
                    // Destroying the old copy before making a new one keeps replaced materials
                    // from piling up.
                    Destroy(_material);
                }
                _baseMaterial = baseMaterial;
                _material = Instantiate(_baseMaterial);
                _material.SetInt("_StencilComp", (int)UnityEngine.Rendering.CompareFunction.NotEqual);
            }
            return _material;
        }
    }
}
