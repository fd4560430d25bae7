/*
 * Toggle selector whose toggle indices line up with the materials list, exposing the selected
 * entry as a clear-coat type.
 */
using System.Collections.Generic;

public class CarMaterialList : ToggleSelector
{
    public List<ClearCoatType> materials = new List<ClearCoatType>();
    
    public ClearCoatType currentMaterial
    {
        get
        {
            return materials[selected];
        }
        set
        {
            var index = materials.FindIndex(mat => mat == value);
            // A material not in the list leaves the selection as it is.
            if (index >= 0)
                Select(index);
        }
    }
}
