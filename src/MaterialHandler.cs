/*
 * Holds four color slots and four lists of materials, and on Start paints every material in each
 * list with the matching slot's color. GetBallMaterial returns the first material of list 1 for
 * numbers at or below 1, list 2 for 2, and list 3 for anything above 2.
 */
using System.Collections.Generic;
using UnityEngine;

public class MaterialHandler : MonoBehaviour
{
    public static MaterialHandler instance;
    public Color[] colorList = new Color[4];
    public List<Material> materialList0 = new List<Material>();
    public List<Material> materialList1 = new List<Material>();
    public List<Material> materialList2 = new List<Material>();
    public List<Material> materialList3 = new List<Material>();

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        UpdateMaterialColors();
    }

    public Material GetBallMaterial(int colorNumber)
    {
        if (colorNumber <= 1)
            return materialList1[0];
        else if(colorNumber == 2)
            return materialList2[0];
        return materialList3[0];
    }

    public void UpdateMaterialColors()
    {
        // Setting color on a Material asset changes it in place, so every renderer sharing it
        // shows the new color.
        foreach (Material material in materialList0)
        {
            material.color = colorList[0];
        }
        foreach (Material material in materialList1)
        {
            material.color = colorList[1];
        }
        foreach (Material material in materialList2)
        {
            material.color = colorList[2];
        }
        foreach (Material material in materialList3)
        {
            material.color = colorList[3];
        }
    }
}
