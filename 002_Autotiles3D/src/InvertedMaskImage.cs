using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Image drawn only where the stencil value differs from the reference, which inverts a normal
/// mask.
/// </summary>
public class InvertedMaskImage : Image
{
    public override Material materialForRendering
    {
        get
        {
            // Builds a new material copy on every read of this property.
            Material material = Instantiate(base.materialForRendering);
            material.SetInt("_StencilComp", (int)UnityEngine.Rendering.CompareFunction.NotEqual);
            return material;
        }
    }
}
